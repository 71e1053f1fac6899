using Xamarin.Forms;

namespace Mobile.Views
{
    /// <summary>
    /// Uses RecycleElement caching, so cells are reused and must take everything from their binding
    /// context.
    /// </summary>
    public class CustomListView : ListView
    {
        public CustomListView() : base(ListViewCachingStrategy.RecycleElement)
        {
        }
    }
}
