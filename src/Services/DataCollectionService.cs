/*
 * Pages items of type T from an HTTP endpoint into an observable collection. It either appends
 * every fetched page or keeps a window of at most BucketSizeLimit items, caching the items pushed
 * out so LoadPrevItem can bring them back at the front. RefreshData, LoadNextPage and LoadPrevItem
 * pass their work to WorkerService.RunNewTask and run it under loadLock, and GetData then blocks
 * on the HTTP call. Failures are not thrown to callers but recorded in ErrorOccured,
 * ErrorException and ErrorMessage, which a successful load clears. Endpoint, Params, Headers and,
 * for the window, ItemId are read during loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Mobile.Model;
using Mobile.Utility;
using Xamarin.Forms;

namespace Mobile.Services
{
    public class DataCollectionService<T>
    {
        public DataCollectionService(ObservableRangeCollection<T> collection)
        {
            // Feed is the page size sent as top; Page starts at zero, and Page times Feed gives
            // skip.
            Feed = 50;
            this.Page = 0;
            BucketSizeLimit = 50;
            LimitToBucketSize = false;
            DataBucket = collection;
            CachedData = new List<T>();
        }
        public String Endpoint { get; set; }
        public Dictionary<String, String> Params { get; set; }
        public Dictionary<String, String> Headers { get; set; }
        public int Feed { get; set; }
        public int Page { get; set; }
        public ObservableRangeCollection<T> DataBucket { get; set; }
        /// <summary>
        /// Items pushed out of a full bucket, oldest first; the newest entry is the first one
        /// restored.
        /// </summary>
        protected List<T> CachedData { get; set; }
        public int BucketSizeLimit { get; set; }
        public bool LimitToBucketSize { get; set; }
        public string ItemId { get; set; }
        public bool ErrorOccured { get; set; }
        public Exception ErrorException { get; set; }
        public string ErrorMessage { get; set; }

        // Loads run one at a time, each to its end, so pages are neither skipped nor added twice.
        private readonly object loadLock = new object();

        public void RefreshData()
        {
            WorkerService.RunNewTask(() =>
            {
                lock (this.loadLock)
                {
                    try
                    {
                        // Bucket, cache and page are reset together, so the refetch starts at the
                        // first item with nothing cached.
                        DataBucket.Clear();
                        CachedData.Clear();
                        this.Page = 0;
                        GetData();
                    }
                    catch (Exception e)
                    {
                        LogService.Log(e);
                        LogService.Log(e.ToString());
                        ErrorOccured = true;
                        ErrorException = e;
                        ErrorMessage = e.Message;
                    }
                }
            });

        }

        public void LoadNextPage()
        {
            WorkerService.RunNewTask(() =>
            {
                lock (this.loadLock)
                {
                    // Page advances before the fetch and stays advanced if the fetch records an
                    // error.
                    this.Page += 1;
                    GetData();
                }
            });
        }

        public void LoadPrevItem()
        {
            if (LimitToBucketSize)
            {
                WorkerService.RunNewTask(() =>
                {
                    lock (this.loadLock)
                    {
                        AddPreviousToBucket();
                    }
                });
            }
        }

        private void GetData()
        {
            var task = Task.Run(async () => 
            {
                try
                {
                    // With Feed 50 and Page 2 this asks for top 50 and skip 100; on Page 0, skip
                    // is 0 and is left out of the query.
                    var response = await HttpService<List<T>>.GetAsync(Endpoint, Params, Headers, Feed, (Page * Feed));
                    if (response != null)
                    {
                        if (LimitToBucketSize)
                        {
                            AddToBucket(response.PayLoad);
                        }
                        else
                        {
                            DataBucket.AddCollection(response.PayLoad);
                        }
                    }
                    ErrorOccured = false;
                    ErrorException = null;
                    ErrorMessage = "";
                }
                catch (Exception e)
                {
                    LogService.Log(e);
                    LogService.Log(e.ToString());
                    ErrorOccured = true;
                    ErrorException = e;
                    ErrorMessage = e.Message;
                }
            });
            // Blocks until the fetch ends, so the caller's loadLock stays held for the whole load.
            task.Wait();
        }

        /// <summary>
        /// Adds each item unless the bucket already holds one with the same ItemId property value,
        /// compared through reflection with object.Equals; items without that property are skipped.
        /// Adds and evictions here don't notify, and a single NotifyAdd for the batch follows.
        /// </summary>
        private void AddToBucket(List<T> data)
        {
            foreach (var i in data)
            {
                var exists = false;

                var info = i.GetType().GetRuntimeProperty(ItemId);
                if (info != null)
                {
                    foreach (var j in DataBucket)
                    {
                        var cinfo = j.GetType().GetRuntimeProperty(ItemId);
                        if (Equals(info.GetValue(i), cinfo.GetValue(j)))
                        {
                            exists = true;
                        }
                    }
                    if (!exists)
                    {
                        // A full bucket moves its front item to CachedData first, so with a limit
                        // of 50 the bucket stays at 50; eviction only happens when the count
                        // equals the limit exactly.
                        if (DataBucket.Count == BucketSizeLimit)
                        {
                            var t = DataBucket.ElementAt(0);
                            CachedData.Add(t);
                            DataBucket.RemoveItemNoNotify(t);
                        }
                        DataBucket.AddItemNoNotify(i);
                    }
                }
            }

            DataBucket.NotifyAdd(data);
        }

        /// <summary>
        /// Moves the window back by one: the newest cached item goes in at index 0, after the last
        /// item is dropped from a full bucket. With an empty cache or an empty bucket nothing
        /// changes.
        /// </summary>
        private void AddPreviousToBucket()
        {
            try
            {
                if (CachedData.Count > 0)
                {
                    if (DataBucket.Count > 0)
                    {
                        if (DataBucket.Count == BucketSizeLimit)
                        {
                            var old = DataBucket.Last();
                            DataBucket.RemoveAt(DataBucket.IndexOf(old));
                        }

                        DataBucket.Insert(0, CachedData.Last());
                        CachedData.RemoveAt(CachedData.IndexOf(CachedData.Last()));
                    }
                }
                ErrorOccured = false;
                ErrorException = null;
                ErrorMessage = "";
            }
            catch (Exception e)
            {
                LogService.Log(e.ToString());
                ErrorOccured = true;
                ErrorException = e;
                ErrorMessage = e.Message;
            }
        }

    }
}
