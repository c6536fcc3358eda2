using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

using UStreamAddIn.ApiBase;
using UStreamAddIn.Auth;
using UStreamAddIn.Misc;
using UStreamAddIn.Resource;

namespace UStreamAddIn
{
    /// <summary>
    /// The service's web API: the OAuth token, the account's channels and a channel's streaming
    /// key. USTREAM_API_URL and USTREAM_TOKEN_URL point it at another server.
    /// </summary>
    class Api : IApi
    {
        public static readonly string FlashVer = "FMLE/3.0 (compatible; FMSc/1.0)";

        private static readonly string TokenUrl = Environment.GetEnvironmentVariable("USTREAM_TOKEN_URL") ?? "https://video.ibm.com/oauth2/token";

        public Api()
            : base(UStreamProps.ServiceName, Environment.GetEnvironmentVariable("USTREAM_API_URL") ?? "https://api.ustream.tv/")
        { }

        /// <summary>
        /// Sent as the Authorization header of every call when set.
        /// </summary>
        public string BearerToken
        { get; set; }

        /// <summary>
        /// The URL without any query, carrying the streaming key.
        /// </summary>
        public static string GetAuthorizedRtmpUrl(string url, string key)
        {
            return String.Format("{0}?streamingKey={1}", url.Split('?')[0], key);
        }

        public Token GetToken(string username, string password)
        {
            return SendPostRequest<Token>(TokenUrl, new Dictionary<string, string>
            {
                { "grant_type", "password" },
                { "username", username },
                { "password", password }
            });
        }

        public RChannel GetChannels()
        {
            return SendGetRequest<RChannel>("users/self/channels.json");
        }

        public RStreamKey GetStreamKey(string channelId)
        {
            return SendGetRequest<RStreamKey>(String.Format("channels/{0}/settings/streaming-key.json", UrlEncode(channelId)));
        }

        protected override WebClient GetPresetWebClient()
        {
            var client = base.GetPresetWebClient();
            if (!String.IsNullOrEmpty(BearerToken))
                client.Headers[HttpRequestHeader.Authorization] = "Bearer " + BearerToken;
            return client;
        }

        /// <summary>
        /// RChannel is read from the XML form of the JSON; the other replies through their data
        /// contracts, which fill Response's error fields as well.
        /// </summary>
        protected override T Deserialize<T>(string s)
        {
            if (typeof(T) != typeof(RChannel))
                return Utility.DeserializeJsonDataContract<T>(s);

            var root = JsonXml.Parse(s);
            var channels = RChannel.Deserialize(root);
            channels.error = (string)root.Element("error");
            channels.error_description = (string)root.Element("error_description");
            return (T)(IResponse)channels;
        }

        /// <summary>
        /// An HTTP error with a body hands the body back, so the error reply parses as a normal
        /// response.
        /// </summary>
        protected override bool TryHandleWebException(WebException e, out string response)
        {
            response = null;
            if (e.Response == null)
                return false;

            using (var reader = new StreamReader(e.Response.GetResponseStream()))
                response = reader.ReadToEnd();
            return response.Length > 0;
        }
    }
}
