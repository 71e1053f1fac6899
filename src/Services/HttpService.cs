/*
 * Sends GET, POST, PUT and DELETE requests to the web service and turns each reply into an
 * HttpServiceResponse<T>. Every call builds its own HttpClient through GetHttpClient, which
 * resolves relative endpoints against the configured base address and is disposed when the call
 * ends. Caller headers are added as default headers on that client. The dictionary overloads wrap
 * their values as form-urlencoded content and hand off to the HttpContent overloads. Each send is
 * chained to ProcessResult, which chooses how to read the body from T and the status code; errors
 * are logged and rethrown, except in PostBigAsync, which returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Mobile.Services;
using Newtonsoft.Json;
using Xamarin.Forms;
using ModernHttpClient;
using Mobile.Utility;


namespace Mobile.Services
{
    public class HttpService<T> where T : class
    {
        public static async Task<HttpServiceResponse<T>> GetAsync(String endPoint, Dictionary<string, string> param = null, Dictionary<string, string> head = null, int top = 0, int skip = 0)
        {
            using (var client = GetHttpClient())
            {
                try
                {
                    if (param == null)
                    {
                        param = new Dictionary<string, string>();
                    }
                    // A copy, so that top and skip don't stay in the caller's dictionary for its next call.
                    param = new Dictionary<string, string>(param);
                    // top and skip are added only when positive, so 0 leaves them out of the
                    // query; if the caller's params already hold either key, Add throws
                    // ArgumentException.
                    if (top > 0)
                    {
                        param.Add("top", top+"");
                    }
                    if(skip > 0)
                    {
                        param.Add("skip",skip+"");
                    }

                    // Each pair is URL-encoded and followed by '&', so the string keeps a trailing
                    // '&'; params {q: "a b"} with top 50 and skip 100 yield pairs q=a+b&, top=50&
                    // and skip=100&.
                    var paramString = param.Aggregate(string.Empty, (current, item) => string.Format("{0}{1}={2}&", current, WebUtility.UrlEncode(item.Key), WebUtility.UrlEncode(item.Value)));
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        // The query is joined with '&' when the endpoint already carries a query
                        // string and with '?' otherwise.
                        paramString = (endPoint.Contains("?") ? "&" : "?") + paramString;
                    }
                    foreach (var h in head ?? new Dictionary<string, string>())
                    {
                        // Headers go on DefaultRequestHeaders, which throws for content headers
                        // such as Content-Type.
                        client.DefaultRequestHeaders.Add(h.Key, h.Value);
                    }
                    // Trailing slashes and spaces are trimmed before the query is appended, so
                    // api/items/ and api/items give the same URL.
                    var url = string.Format("{0}{1}", endPoint.TrimEnd("/ ".ToCharArray()), paramString);
                    // The continuation runs even when the send fails; ProcessResult then rethrows
                    // the task's AggregateException, which the catch below logs and passes on.
                    return await client.GetAsync(url)
                                       .ContinueWith(async r => { return await ProcessResult(r); })
                                       .Unwrap();
                }
                catch (Exception e)
                {
                    LogService.Log(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Unlike the other senders, failures here are logged and swallowed, and the caller gets
        /// null instead of an exception.
        /// </summary>
        public static async Task<HttpServiceResponse<T>> PostBigAsync(String endPoint, MultipartFormDataContent content, Dictionary<string, string> head = null)
        {
            using (var client = GetHttpClient())
            {
                try
                {
                    client.DefaultRequestHeaders.Accept.Clear();
                    foreach (var h in head ?? new Dictionary<string, string>())
                    {
                        client.DefaultRequestHeaders.Add(h.Key, h.Value);
                    }
                    var request = new HttpRequestMessage(HttpMethod.Post, endPoint) {Content = content};
                    return await client.SendAsync(request)
                                       .ContinueWith(async r => { return await ProcessResult(r); })
                                       .Unwrap();
                }
                catch (Exception ex)
                {
                    LogService.Log(ex);
                }
                return null;
            }
        }

        /// <summary>
        /// param must not be null, since FormUrlEncodedContent rejects it; the content is disposed
        /// only after the awaited delete finishes.
        /// </summary>
        public static async Task<HttpServiceResponse<T>> DeleteAsync(String endPoint, Dictionary<string, string> param, Dictionary<string, string> head = null)
        {
            using (var content = new FormUrlEncodedContent(param))
            {
                return await DeleteAsync(endPoint, content, head);
            }
        }

        public static async Task<HttpServiceResponse<T>> DeleteAsync(String endPoint, HttpContent content, Dictionary<string, string> head = null)
        {
            using (var client = GetHttpClient())
            {
                foreach (var h in head ?? new Dictionary<string, string>())
                {
                    client.DefaultRequestHeaders.Add(h.Key, h.Value);
                }
                var request = new HttpRequestMessage(HttpMethod.Delete, endPoint);
                // The body is set on the message because HttpClient.DeleteAsync has no overload
                // that takes content.
                request.Content = content;
                return await client.SendAsync(request)
                                   .ContinueWith(async r => { return await ProcessResult(r); })
                                   .Unwrap();
            }
        }

        public static async Task<HttpServiceResponse<T>> PutAsync(String endPoint, Dictionary<string, string> param, Dictionary<string, string> head = null)
        {
            using (var content = new FormUrlEncodedContent(param))
            {
                return await PutAsync(endPoint, content, head);
            }
        }

        public static async Task<HttpServiceResponse<T>> PutAsync(String endPoint, HttpContent content, Dictionary<string, string> head = null)
        {
            using (var client = GetHttpClient())
            {
                foreach (var h in head ?? new Dictionary<string, string>())
                {
                    client.DefaultRequestHeaders.Add(h.Key, h.Value);
                }
                var request = new HttpRequestMessage(HttpMethod.Put, endPoint) { Content = content };
                // The message only parses the endpoint into a URI; client.PutAsync resolves it
                // against BaseAddress and sends the content itself.
                return await client.PutAsync(request.RequestUri, content)
                                   .ContinueWith(async r => { return await ProcessResult(r); })
                                   .Unwrap();
            }
        }

        public static async Task<HttpServiceResponse<T>> PostAsync(String endPoint, Dictionary<string, string> param, Dictionary<string, string> head = null)
        {
            using (var content = new FormUrlEncodedContent(param))
            {
                return await PostAsync(endPoint, content, head);
            }
        }

        public static async Task<HttpServiceResponse<T>> PostAsync(String endPoint, HttpContent content, Dictionary<string, string> head = null)
        {
            using (var client = GetHttpClient())
            {
                foreach (var h in head ?? new Dictionary<string, string>())
                {
                    client.DefaultRequestHeaders.Add(h.Key, h.Value);
                }
                var request = new HttpRequestMessage(HttpMethod.Post, endPoint) { Content = content };
                return await client.SendAsync(request)
                                   .ContinueWith(async r => { return await ProcessResult(r); })
                                   .Unwrap();
            }
        }


        /// <summary>
        /// Builds the response from a completed send task: a faulted task rethrows its
        /// AggregateException, a missing response or body raises HttpRequestException, and every
        /// failure is logged here before being rethrown.
        /// </summary>
        static async Task<HttpServiceResponse<T>> ProcessResult(Task<HttpResponseMessage> r)
        {
            if (r.IsFaulted)
            {
                throw r.Exception;
            }
            try
            {
                if (r.Result != null && r.Result.Content != null)
                {
                    var httpResponse = r.Result;
                    var stringResponse = await httpResponse.Content.ReadAsStringAsync();
                    var response = new HttpServiceResponse<T>();
                    try
                    {
                        if (httpResponse.IsSuccessStatusCode)
                        {
                            // For T = String the raw body is the payload, with no JSON parsing.
                            if (typeof(T).Equals(typeof(String)))
                            {
                                response.PayLoad = stringResponse as T;
                            }
                            else if (typeof(T).Equals(typeof(HttpServiceResponse<object>)))
                            {
                                // When T is HttpServiceResponse<object>, the body is read as the
                                // whole envelope rather than as a payload.
                                response = JsonConvert.DeserializeObject<HttpServiceResponse<T>>(stringResponse);
                            }
                            else
                            {
                                // Otherwise the body is the payload alone; for T = List<string>, a
                                // JSON array becomes the list in PayLoad.
                                response.PayLoad = JsonConvert.DeserializeObject<T>(stringResponse);
                            }
                        }
                        else
                        {
                            // An empty or non-JSON body still gives an unsuccessful response.
                            try
                            {
                                // A failing status may still carry an envelope in the body; when
                                // it deserializes to null, the fresh response is kept.
                                response = JsonConvert.DeserializeObject<HttpServiceResponse<T>>(stringResponse) ?? response;
                            }
                            catch (JsonException)
                            {
                            }
                            response.IsSuccessful = false;
                        }

                        // Attached on both paths so callers can read the status code and headers.
                        response.HttpResponse = httpResponse;
                    }
                    catch (Exception e)
                    {
                        LogService.Log(e);
                        LogService.Log(stringResponse);
                        // The raw body is logged next to the exception, which the outer catch logs
                        // again.
                        throw;
                    }
                    return response;
                }
                throw new HttpRequestException("No response received from the webservice");
            }
            catch (Exception e)
            {
                LogService.Log(e);
                throw;
            }
        }

        /// <summary>
        /// Returns a new client for each request, using the native message handler, with
        /// BaseAddress taken from Constant.APIBaseAddress; the Uri constructor throws if that value
        /// is not an absolute address. The caller owns and disposes it.
        /// </summary>
        private static HttpClient GetHttpClient()
        {
            var httpClient = new HttpClient(new NativeMessageHandler())
            {
                BaseAddress = new Uri(Constant.APIBaseAddress)
            };
            httpClient.DefaultRequestHeaders.Accept.Clear();

            return httpClient;
        }

    }
}
