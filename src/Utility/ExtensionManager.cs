/*
 * Copies each property value from source onto the destination property with the same name and
 * type, then returns destination; a null source returns null and leaves destination untouched.
 */
using System.Linq;
using System.Reflection;

namespace Mobile.Utility
{
    public static class ExtensionManager
    {
        static public object MapObjects(object source, object destination)
        {
            if (source == null)
            {
                return null;
            }

            var s = source.GetType();
            var d = destination.GetType();

            var sps = s.GetRuntimeProperties();
            var dps = d.GetRuntimeProperties();

            // The join needs exact type equality, so an int property never fills a long one.
            foreach (var i in sps.Join(dps,
                sp => new { sp.Name, sp.PropertyType },
                dp => new { dp.Name, dp.PropertyType },
                (sp, dp) => new { sp, dp }))
            {
                i.dp.SetValue(destination, i.sp.GetValue(source, null), null);
            }
            return destination;

        }
    }
}
