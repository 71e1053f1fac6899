/*
 * Exercises HttpService and DataCollectionService against TestServer, a local listener the app is
 * pointed at. The tests check the query GetAsync builds, how failed replies become errors, the
 * form body DeleteAsync sends, and that GetAsync hands back an unfinished task. They also show
 * DataCollectionService paging with Feed as the page size and, when limited, keeping its bucket at
 * BucketSizeLimit items.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using Mobile.Model;
using Mobile.Services;
using Xunit;

namespace Mobile.Tests
{
    public class ServiceTests
    {
        /// <summary>
        /// Id is the only field in the served JSON; the limited service names it through ItemId.
        /// </summary>
        public class Item
        {
            public int Id { get; set; }
        }

        /// <summary>
        /// Serves items 0 to 99 a page at a time, as top and skip ask.
        /// </summary>
        static TestServer ItemServer() => new TestServer(request =>
        {
            // Missing skip and top default to 0 and 100, so a plain request gets items 0 to 99.
            // With top=2&skip=4 the reply is [{"Id":4},{"Id":5}].
            var query = HttpUtility.ParseQueryString(request.Url.Query);
            var items = Enumerable.Range(int.Parse(query["skip"] ?? "0"), int.Parse(query["top"] ?? "100"));
            return (200, "[" + string.Join(",", items.Select(i => $"{{\"Id\":{i}}}")) + "]");
        });

        [Fact]
        public async System.Threading.Tasks.Task GetAsyncSendsParametersWithTopAndSkipAndReadsTheJson()
        {
            using var server = ItemServer();

            var response = await HttpService<List<Item>>.GetAsync("items", new Dictionary<string, string> { { "q", "x" }, { "name", "Ann & Bo=1" } }, null, 2, 4);

            // Parameters are URL-encoded in the order given, then top and skip follow, and every
            // pair ends with &, the last included. In "Ann & Bo=1", spaces become +, & becomes %26
            // and = becomes %3D.
            Assert.Equal("?q=x&name=Ann+%26+Bo%3D1&top=2&skip=4&", server.Queries.Single());
            Assert.True(response.IsSuccessful);
            Assert.Equal(new[] { 4, 5 }, response.PayLoad.Select(i => i.Id));
        }

        [Fact]
        public async System.Threading.Tasks.Task GetAsyncReadsTheErrorsOfAFailedReply()
        {
            // Each path fails differently: a JSON body with a message and two errors, null errors,
            // an empty 500 body, and a non-JSON 500 body.
            using var server = new TestServer(request => request.Url.AbsolutePath switch
            {
                "/items" => (400, "{\"succeeded\":true,\"message\":\"Bad request\"," +
                    "\"errors\":[{\"errorName\":\"A\",\"description\":\"First\"},{\"errorName\":\"B\",\"description\":\"Second\"}]}"),
                "/null" => (400, "{\"errors\":null}"),
                "/empty" => (500, ""),
                _ => (500, "Server error")
            });

            var response = await HttpService<List<Item>>.GetAsync("items");

            // IsSuccessful is false though the body says succeeded true, so the HTTP status
            // decides it.
            Assert.False(response.IsSuccessful);
            Assert.True(response.HasErrors);
            Assert.Equal("First", response.GetFirstError());
            // Every description is followed by a newline, the last one too. The message, not the
            // errors, becomes the single exception.
            Assert.Equal("First\nSecond\n", response.GetAllErrorsAsString());
            Assert.Equal("Bad request", response.Exceptions.Single().Message);
            // Null errors give no errors. An empty or non-JSON body is read as a failure, and none
            // of these calls throws.
            Assert.False((await HttpService<List<Item>>.GetAsync("null")).HasErrors);
            Assert.False((await HttpService<List<Item>>.GetAsync("empty")).IsSuccessful);
            Assert.False((await HttpService<List<Item>>.GetAsync("text")).IsSuccessful);
        }

        [Fact]
        public async System.Threading.Tasks.Task DeleteAsyncSendsItsForm()
        {
            var received = new List<string>();
            using var server = new TestServer(request =>
            {
                // The handler runs on the server's task, hence the lock. The body is read as text
                // so the form encoding can be compared.
                lock (received) received.Add(request.HttpMethod + " " + new StreamReader(request.InputStream).ReadToEnd());
                return (200, "{}");
            });

            await HttpService<string>.DeleteAsync("items/7", new Dictionary<string, string> { { "reason", "old" } });

            // The form goes in the body of a DELETE request as name=value.
            Assert.Equal("DELETE reason=old", received.Single());
        }

        [Fact]
        public async System.Threading.Tasks.Task GetAsyncReturnsToItsCallerBeforeTheReplyComes()
        {
            using var answer = new ManualResetEventSlim();
            using var server = new TestServer(request =>
            {
                // The reply is held until the test sets the event, capped at five seconds so a
                // failing test still ends.
                answer.Wait(TimeSpan.FromSeconds(5));
                return (200, "[]");
            });

            var reply = HttpService<List<Item>>.GetAsync("items");

            // The task is still running when GetAsync returns it, so the call does not wait for
            // the reply.
            Assert.False(reply.IsCompleted);
            answer.Set();
            Assert.Empty((await reply).PayLoad);
        }

        [Fact]
        public void DataCollectionLoadsPageAfterPageWithTheCallersParams()
        {
            using var server = ItemServer();
            var bucket = new ObservableRangeCollection<Item>();
            // Feed of 2 is the page size sent as top, and Params are the caller's extra query
            // values.
            var service = new DataCollectionService<Item>(bucket)
            {
                Endpoint = "items", Feed = 2, Params = new Dictionary<string, string> { { "q", "x" } }
            };

            service.RefreshData();
            // Loading runs on the service's own tasks, so each step is awaited with Eventually
            // rather than checked at once.
            TestServer.Eventually(() => bucket.Count == 2);
            service.LoadNextPage();
            TestServer.Eventually(() => bucket.Count == 4);

            Assert.Equal(new[] { 0, 1, 2, 3 }, bucket.Select(i => i.Id));
            Assert.False(service.ErrorOccured);
            // Two calls in a row still add 4,5 then 6,7, leaving 0 to 7 in order with no page lost
            // or repeated.
            service.LoadNextPage();
            service.LoadNextPage();
            TestServer.Eventually(() => bucket.Count == 8);
            Assert.Equal(Enumerable.Range(0, 8), bucket.Select(i => i.Id));
        }

        [Fact]
        public void DataCollectionLimitedToItsBucketBringsBackWhatItLetGo()
        {
            using var server = ItemServer();
            var bucket = new ObservableRangeCollection<Item>();
            // With LimitToBucketSize set, loading the next page of 2 replaces 0,1 with 2,3 instead
            // of growing the bucket to four.
            var service = new DataCollectionService<Item>(bucket)
            {
                Endpoint = "items", Feed = 2, BucketSizeLimit = 2, LimitToBucketSize = true, ItemId = "Id"
            };

            service.RefreshData();
            TestServer.Eventually(() => bucket.Count == 2);
            service.LoadNextPage();
            TestServer.Eventually(() => bucket.FirstOrDefault()?.Id == 2);
            Assert.Equal(new[] { 2, 3 }, bucket.Select(i => i.Id));

            // LoadPrevItem brings back one item from before the window and lets one go at its end,
            // so 2,3 becomes 1,2.
            service.LoadPrevItem();
            TestServer.Eventually(() => bucket.FirstOrDefault()?.Id == 1);
            Assert.Equal(new[] { 1, 2 }, bucket.Select(i => i.Id));
        }
    }
}
