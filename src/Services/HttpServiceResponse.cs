/*
 * Wraps the result of an HTTP call: the typed payload, the raw HttpResponseMessage, and success
 * and error fields whose JSON names match a server reply body. The constructor starts it as
 * successful with an empty Errors list, so it reports success until IsSuccessful is set to false.
 * Exceptions gathers message, auth and model-state errors. GetFirstError and GetAllErrorsAsString
 * read only the Errors list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace Mobile.Services
{
    public class HttpServiceResponse<T>
    {
        public HttpServiceResponse()
        {
            IsSuccessful = true;
            Errors = new List<ResponseError>();        
        }

        public T PayLoad { get; set; }
        public HttpResponseMessage HttpResponse { get; set; }

        [JsonProperty(PropertyName = "succeeded")]
        public bool IsSuccessful { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "errors")]
        public List<ResponseError> Errors { get; set; }

        /// <summary>
        /// Field messages keyed by name. It has no JsonProperty attribute, so Json.NET maps it by
        /// its own name.
        /// </summary>
        public Dictionary<string ,string[]> ModelState { get; set; }

        /// <summary>
        /// Order is Message, AuthError, AuthErrorDescription, then one exception per ModelState
        /// entry with its messages joined by newlines. For example, an "Email" entry holding
        /// "Required" and "Invalid" adds one exception reading "Required", a newline, then
        /// "Invalid". Reading it also replaces a null ModelState with an empty dictionary.
        /// </summary>
        public List<Exception> Exceptions
        {
            get
            {
                var exceptions = new List<Exception>();

                if (!string.IsNullOrWhiteSpace(Message))
                {
                    exceptions.Add(new Exception(Message));
                }

                if (!string.IsNullOrWhiteSpace(AuthError))
                {
                    exceptions.Add(new Exception(AuthError));
                }

                if (!string.IsNullOrWhiteSpace(AuthErrorDescription))
                {
                    exceptions.Add(new Exception(AuthErrorDescription));
                }

                ModelState = ModelState ?? new Dictionary<string, string[]>();

                foreach (var error in ModelState)
                {
                    exceptions.Add(new Exception(string.Join("\n", error.Value)));
                }

                return exceptions;
            }
        }

        [JsonProperty(PropertyName = "error")]
        public string AuthError { get; set; }

        [JsonProperty(PropertyName = "error_description")]
        public string AuthErrorDescription { get; set; }

        public bool HasAuthenticationErrors
        {
            get
            {
                // True when either auth field has non-blank text.
                return !(string.IsNullOrWhiteSpace(AuthError) && string.IsNullOrWhiteSpace(AuthErrorDescription));
            }
        }

        public bool HasErrors
        {
            get
            {
                // Counts only the Errors list; auth errors and ModelState are not included.
                return Errors != null && Errors.Count > 0;
            }
        }

        public string GetFirstError()
        {
            // Description of the first entry, or an empty string when the list is null or empty.
            return ((Errors != null && Errors.Count > 0) ? Errors.FirstOrDefault().Description : string.Empty);
        }
     
        public string GetAllErrorsAsString()
        {
            // Each description goes on its own line, so the result ends with a line break.
            if ((Errors != null) && (Errors.Count > 0))
            {
                var sb = new StringBuilder();
                foreach (ResponseError error in Errors)
                {
                    sb.AppendLine(error.Description);
                }
                return sb.ToString();
            }
            return String.Empty;
        }

        public class ResponseError
        {
            [JsonProperty(PropertyName = "errorName")]
            public string Error { get; set; }

            [JsonProperty(PropertyName = "description")]
            public string Description { get; set; }
        }
    }
}
