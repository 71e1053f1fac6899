/*
 * Icon choices for a message dialog. None is the zero-valued default member.
 */
namespace Mobile.Component
{
    // ReSharper disable InconsistentNaming
    public enum MessageIconType
    {
        None,
        Warning,
        NoDevice,
        Scanning
    }
}
