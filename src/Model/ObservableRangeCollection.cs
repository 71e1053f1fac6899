using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Mobile.Model
{
    /// <summary>
    ///     Implements INotifyCollectionChanged interface.
    /// </summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        #region Constructors

        /// <summary>
        ///     Constructs ObservableRangeCollection
        /// </summary>
        public ObservableRangeCollection()
            : base()
        {
        }

        /// <summary>
        ///     Constructs ObservableRangeCollection by coping data fromregular
        ///     collection.
        /// </summary>
        public ObservableRangeCollection(IEnumerable<T> collection)
            : base(collection)
        {
        }
        #endregion

        /// <summary>
        /// Adds an Item, But does not raise Events
        /// </summary>
        /// <param name="item">Item</param>
        public void AddItemNoNotify(T item)
        {
            // The NoNotify methods change Items without raising events. Call NotifyAdd or
            // NotifyRemove afterwards so bindings stay in step. Null items are ignored.
            if (item == null)
                return;
            Items.Add(item);
        }

        /// <summary>
        /// Removes an item, but does not raise events.
        /// </summary>
        /// <param name="item">Item</param>
        public void RemoveItemNoNotify(T item)
        {
            if (item == null)
                return;
            Items.Remove(item);
        }


        /// <summary>
        ///     Adds new collection to the observable collection and raises events.
        /// </summary>
        /// <param name="collection">Observable collection</param>
        public void AddCollection(IEnumerable<T> collection)
        {
            // Throws if called from inside a CollectionChanged handler while more than one handler
            // is attached.
            CheckReentrancy();

            if (collection == null)
                return;
            // Copied once, so the collection is enumerated once and the event reports exactly the
            // items added.
            var items = collection as T[] ?? collection.ToArray();
            foreach (var item in items)
            {
                Items.Add(item);
            }
            NotifyAllChanges(NotifyCollectionChangedAction.Add, items);
        }

        /// <summary>
        ///     Removes range from this collection and raises events.
        /// </summary>
        /// <param name="collection">Observable collection</param>
        public void RemoveCollection(IEnumerable<T> collection)
        {
            CheckReentrancy();

            if (collection == null)
                return;
            var items = collection as T[] ?? collection.ToArray();
            var removed = new List<T>();
            foreach (var item in items)
            {
                // Removes the first equal occurrence only. Items not present are skipped and not
                // reported in the event.
                if (Items.Remove(item))
                    removed.Add(item);
            }

            NotifyAllChanges(NotifyCollectionChangedAction.Remove, removed);
        }

        /// <summary>
        /// Clears current collection and repopulates.
        /// </summary>
        /// <param name="item"></param>
        public void ReplaceWithItem(T item)
        {
            // Unlike AddItemNoNotify, a null item is added here.
            ReplaceWithCollection(new[] {item});
        }

        /// <summary>
        /// Clears current observable collection and replaces its data with newCollection.
        /// </summary>
        /// <param name="collection">Colleciton to replace with.</param>
        public void ReplaceWithCollection(IEnumerable<T> collection)
        {
            if (collection == null)
                return;
            Items.Clear();
            foreach (var item in collection)
            {
                Items.Add(item);
            }

            // Reset carries no item list, so listeners must reload the whole collection.
            NotifyAllChanges(NotifyCollectionChangedAction.Reset);
        }

        /// <summary>
        ///     Notifies that collection has been changed by adding.
        /// </summary>
        /// <param name="item">Item to add</param>
        public void NotifyAdd(T item)
        {
            NotifyAdd(item == null ? null : new[] {item});
        }

        /// <summary>
        ///     Notifies that collection has been changed by adding.
        /// </summary>
        /// <param name="collection">Collection range that has been added.</param>
        public void NotifyAdd(IEnumerable<T> collection)
        {
            NotifyAllChanges(NotifyCollectionChangedAction.Add, collection);
        }

        /// <summary>
        ///     Notifies that item has been removed/
        /// </summary>
        /// <param name="item">Item that has been removed.</param>
        public void NotifyRemove(T item)
        {
            NotifyRemove(item == null ? null : new[] {item});
        }

        /// <summary>
        ///     Notify that items from this collection has been removed.
        /// </summary>
        /// <param name="collection">Collection that has been removed.</param>
        public void NotifyRemove(IEnumerable<T> collection)
        {
            NotifyAllChanges(NotifyCollectionChangedAction.Remove, collection);
        }

        private void NotifyAllChanges(NotifyCollectionChangedAction collectionChangeAction,
            IEnumerable<T> changedItems = null)
        {
            // "Count" and "Item[]" are the names bindings watch for the count and the indexer.
            // They are raised before CollectionChanged.
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));


            if (changedItems == null)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(collectionChangeAction));
            }
            else
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(collectionChangeAction, changedItems.ToList()));
            }
        }
    }
}
