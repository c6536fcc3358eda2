/*
 * Gives derived web API clients one shared way to issue HTTP calls and parse replies. A subclass
 * supplies a display name, a base URL and a deserializer, then calls the protected Send*Request
 * helpers. All of those funnel into one method that builds or reuses a WebClient, sends the
 * request and passes the reply text to TryParseResponse. A WebException is first offered to
 * TryHandleWebException and rethrown if that declines it. Debug logging runs only when it was
 * switched on at construction.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using SplitMediaLabs.Xsplit.AddinFramework;

namespace UStreamAddIn.ApiBase
{
    public abstract class IApi
    {
        /// <summary>
        /// Default request timeout of 20 seconds. It is copied into Timeout by the constructor and
        /// given to each client that GetPresetWebClient builds.
        /// </summary>
        private const int _Timeout = 20 * 1000 /* ms */;

        protected IApi(string displayName, string baseUrl)
            : this(displayName, baseUrl, false)
        { }

        protected IApi(string displayName, string baseUrl, bool showDebugMessages)
        {
            this.DisplayName = displayName;
            this.BaseUrl = baseUrl;
            this.Timeout = _Timeout;
            ShowDebugMessages = showDebugMessages;
        }

        private bool ShowDebugMessages
        { get; set; }

        /// <summary>
        /// Read each time GetPresetWebClient builds a client, so a change affects only requests
        /// sent after it. It has no effect on a client the caller passes in.
        /// </summary>
        public virtual int Timeout
        { get; set; }

        protected string DisplayName
        { get; private set; }

        protected string BaseUrl
        { get; private set; }

        /// <summary>
        /// Must throw or return null when the text does not fit T. TryParseResponse turns both
        /// outcomes into an ArgumentException.
        /// </summary>
        protected abstract T Deserialize<T>(string s)
            where T : IResponse;

        protected virtual string PrintResponse<T>(T response)
            where T : IResponse
        {
            // Gives one log line, such as "Request failed. Response Type: Foo; " followed by the
            // response's own ToString text.
            return (response.IsSuccessful ? "Request succeeded. Response Type: " : "Request failed. Response Type: ") + typeof(T).ToString()
                + "; " + response.ToString();
        }

        protected virtual void WriteToDebug(string message)
        {
            // Messages are prefixed with the display name, so logging "x" from an API named "Api"
            // writes "Api :: x".
            if (ShowDebugMessages)
                Utils.WriteToDebugView(String.Format("{0} :: {1}", DisplayName, message), "devdebug");
        }

        protected virtual WebClient GetPresetWebClient()
        {
            // A new client is built for every request that does not supply one. Relative request
            // paths are resolved against BaseUrl.
            return new TimedWebClient(Timeout)
            {
                BaseAddress = BaseUrl,
            };
        }

        /// <summary>
        /// By default this declines, so the WebException is rethrown. An override that returns true
        /// supplies a response string, which is then parsed like a normal reply.
        /// </summary>
        protected virtual bool TryHandleWebException(WebException e, out string response)
        {
            response = null;
            return false;
        }

        protected virtual void WriteHttpRequestToDebug(string request, IDictionary<string, string> queries, HttpRequestType requestType)
        {
            // Only dictionary queries are logged. A null dictionary adds no query-string part.
            WriteToDebug(String.Format("Sending {0} request. Relative URL: {1}{2}", requestType.Value, request,
                queries == null ? "" : "; Query string: " + queries.ToQueryString()));
        }

        protected virtual string UrlEncode(string input)
        { return input.EscapeUriDataStringRfc3986(); }

        protected T SendGetRequest<T>(string request)
            where T : IResponse
        {
            return SendGetRequest<T>(request, null);
        }

        protected T SendGetRequest<T>(string request, IDictionary<string, string> queries)
            where T : IResponse
        {
            return SendHttpUploadRequest<T>(request, queries, HttpRequestType.GET);
        }

        protected T SendPostRequest<T>(string request, IDictionary<string, string> queries)
            where T : IResponse
        {
            return SendHttpUploadRequest<T>(request, queries, HttpRequestType.POST);
        }

        /// <summary>
        /// The caller keeps ownership of the supplied client, and it is not disposed here. A query
        /// object that is not a dictionary is sent as its ToString text.
        /// </summary>
        protected T SendPostRequest<T>(string request, object queries, WebClient client)
            where T : IResponse
        {
            return SendHttpUploadRequest<T>(request, queries, HttpRequestType.POST, client);
        }

        protected T SendPutRequest<T>(string request, IDictionary<string, string> queries)
            where T : IResponse
        {
            return SendHttpUploadRequest<T>(request, queries, HttpRequestType.PUT);
        }

        protected T SendDeleteRequest<T>(string request)
            where T : IResponse
        {
            return SendHttpUploadRequest<T>(request, null, HttpRequestType.DELETE);
        }

        private T SendHttpUploadRequest<T>(string request, object queries, HttpRequestType requestType)
            where T : IResponse
        {
            return SendHttpUploadRequest<T>(request, queries, requestType, null);
        }

        private T SendHttpUploadRequest<T>(string request, object queries, HttpRequestType requestType, WebClient client)
            where T : IResponse
        {
            // Tracks whether this method created the client, so only its own clients are disposed
            // and a caller's client stays usable.
            var disposeClient = false;
            if (client == null)
            {
                client = GetPresetWebClient();
                disposeClient = true;
            }

            if (request == null)
            {
                var uri = new Uri(client.BaseAddress);
                // Skipped when there is no query; otherwise the request is the path with the query
                // and the base address keeps only the scheme and host.
                if (!String.IsNullOrEmpty(uri.Query) && uri.PathAndQuery != uri.Query)
                {
                    request = uri.PathAndQuery;
                    client.BaseAddress = uri.GetLeftPart(UriPartial.Authority);
                }
            }

            try
            {
                // A non-dictionary query object gives null here and is used only as raw body text
                // in the POST/PUT branch.
                var queries_dictionary = queries as IDictionary<string, String>;

                if (queries_dictionary != null)
                    WriteHttpRequestToDebug(request, queries_dictionary, requestType);

                string responseString;
                try
                {
                    if (requestType.Equals(HttpRequestType.GET))
                    {
                        // For GET, only a dictionary is sent, appended to the URL as the query
                        // string.
                        if (queries_dictionary != null)
                            client.QueryString = queries_dictionary.ToNameValueCollection();
                        responseString = client.DownloadString(request);
                    }
                    else if (requestType.Equals(HttpRequestType.DELETE))
                    {
                        // DELETE is sent through UploadString with the method name and an empty
                        // body.
                        responseString = client.UploadString(request, requestType.Value, String.Empty);
                    }
                    else
                    {
                        // With a dictionary, POST and PUT send form-encoded values and decode the
                        // reply bytes as UTF-8. Otherwise the object's text is the body, or an
                        // empty body when it is null.
                        if (queries_dictionary != null)
                            responseString = Encoding.UTF8.GetString(client.UploadValues(request, requestType.Value, queries_dictionary.ToNameValueCollection()));
                        else
                            responseString = client.UploadString(request, requestType.Value, queries == null ? String.Empty : queries.ToString());
                    }
                }
                catch (WebException e)
                {
                    // If the above statement throws an exception, give an opportunity to overriding class to handle it
                    // Otherwise, re-throw it
                    if (!TryHandleWebException(e, out responseString))
                        throw;
                }
                // Parsing runs inside the try, so a client created here is disposed only after the
                // reply has been read and parsed.
                return TryParseResponse<T>(responseString);
            }
            finally
            {
                if (disposeClient && client != null)
                    client.Dispose();
            }
        }

        private IApi() { }

        /// <summary>
        /// Despite its name, this throws rather than returning a flag. The raw text is logged
        /// first, so it shows up even when parsing fails.
        /// </summary>
        protected T TryParseResponse<T>(string s)
            where T : IResponse
        {
            WriteToDebug(String.Format("Parsing response string: {0}", s));

            T response;
            try
            {
                response = Deserialize<T>(s);
            }
            catch
            {
                // Any deserializer exception, whatever its type, is replaced by this
                // ArgumentException, and the inner exception is not kept.
                throw new ArgumentException("TryParseResponse: Invalid response string");
            }

            // A null result means the text parsed but did not match T.
            if (response == null)
                throw new ArgumentException("TryParseResponse: Response string does not match type argument");

            WriteToDebug(String.Format("Deserialized response: {0}", PrintResponse(response)));
            return response;
        }
    }
}
