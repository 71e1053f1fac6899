using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Mobile.Tests
{
    /// <summary>
    /// A local HTTP listener that the app's HttpService is pointed at: each request is answered by
    /// the given function from its path and query, and the queries are kept.
    /// </summary>
    sealed class TestServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();

        public TestServer(Func<HttpListenerRequest, (int Status, string Json)> answer)
        {
            TestPhone.PointAtGateway();
            listener.Prefixes.Add(Environment.GetEnvironmentVariable("SMS_GATEWAY_URL"));
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    var context = await listener.GetContextAsync();
                    lock (Queries) Queries.Add(context.Request.Url.Query);
                    var (status, json) = answer(context.Request);
                    var bytes = Encoding.UTF8.GetBytes(json);
                    context.Response.StatusCode = status;
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            });
        }

        public List<string> Queries { get; } = new List<string>();

        public void Dispose() => listener.Close();

        /// <summary>
        /// Waits for work the code under test runs on its own tasks.
        /// </summary>
        public static void Eventually(Func<bool> condition)
        {
            var end = DateTime.UtcNow.AddSeconds(10);
            while (!condition() && DateTime.UtcNow < end) Thread.Sleep(20);
            Assert.True(condition());
        }
    }
}
