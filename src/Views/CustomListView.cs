using System.Collections.Specialized;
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
            ItemTapped += (sender, e) => SelectionChanged?.Invoke(this,
                new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, e.Item, e.ItemIndex));
        }

        /// <summary>
        /// Raised on each tap of a row, with the row's item as the one new item, at the row's index.
        /// </summary>
        public event NotifyCollectionChangedEventHandler SelectionChanged;
    }
}
