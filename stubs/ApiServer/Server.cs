// Stand-in for the streaming service's web API server (token, channel list, streaming key), written from what the add-in calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;

namespace ApiServer
{
    #region Accounts file

    // The fields below are filled in by the serializer.
#pragma warning disable 0649

    /// <summary>
    /// Root of the accounts file.
    /// </summary>
    [DataContract]
    internal class AccountsFile
    {
        [DataMember(Name = "accounts")] public List<Account> Accounts;
    }

    /// <summary>
    /// One user account with its login and channels.
    /// </summary>
    [DataContract]
    internal class Account
    {
        [DataMember(Name = "username")] public string Username;
        [DataMember(Name = "password")] public string Password;
        [DataMember(Name = "channels")] public List<ChannelData> Channels;
    }

    /// <summary>
    /// One channel as stored in the accounts file; the streaming key is only served by its own request.
    /// </summary>
    [DataContract]
    internal class ChannelData
    {
        [DataMember(Name = "id")] public string Id;
        [DataMember(Name = "title")] public string Title;
        [DataMember(Name = "url")] public string Url;
        [DataMember(Name = "tiny_url")] public string TinyUrl;
        [DataMember(Name = "status")] public string Status;
        [DataMember(Name = "hls_url")] public string HlsUrl;
        [DataMember(Name = "broadcast_urls")] public List<string> BroadcastUrls;
        [DataMember(Name = "streaming_key")] public string StreamingKey;
        [DataMember(Name = "default")] public bool IsDefault;
    }

#pragma warning restore 0649

    #endregion

    /// <summary>
    /// Small HTTP server answering the token, channel list and streaming key requests.
    /// </summary>
    public class Server
    {
        private const string KeyPrefix = "/channels/";
        private const string KeySuffix = "/settings/streaming-key.json";

        private readonly List<Account> accounts;
        private readonly Dictionary<string, Account> tokens = new Dictionary<string, Account>();
        private HttpListener listener;

        /// <summary>
        /// Creates a server for the accounts in the given JSON file.
        /// </summary>
        /// <param name="accountsFile">Path of the accounts file.</param>
        public Server(string accountsFile)
        {
            using (var stream = File.OpenRead(accountsFile))
            {
                var serializer = new DataContractJsonSerializer(typeof(AccountsFile));
                accounts = ((AccountsFile)serializer.ReadObject(stream)).Accounts ?? new List<Account>();
            }
        }

        /// <summary>
        /// Starts listening on http://127.0.0.1:{port}/ and serves requests on a background thread.
        /// </summary>
        /// <param name="port">TCP port to listen on.</param>
        public void Start(int port)
        {
            listener = new HttpListener();
            listener.Prefixes.Add(String.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops listening.
        /// </summary>
        public void Stop()
        {
            listener.Stop();
        }

        /// <summary>
        /// Entry point: args[0] is the accounts file, args[1] the port. Runs until the process is killed.
        /// </summary>
        static void Main(string[] args)
        {
            int port = Int32.Parse(args[1]);
            new Server(args[0]).Start(port);
            Console.WriteLine("Listening on http://127.0.0.1:{0}/", port);
            Thread.Sleep(Timeout.Infinite);
        }

        #region Request handling

        // Requests are served one at a time on this thread, so the token map needs no lock.
        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                try
                {
                    int status = 404;
                    string body = "{\"error\":\"not_found\"}";
                    Handle(context.Request, ref status, ref body);

                    var bytes = Encoding.UTF8.GetBytes(body);
                    context.Response.StatusCode = status;
                    context.Response.ContentType = "application/json; charset=utf-8";
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // A broken exchange (such as one the listener already answered itself) must not stop the server.
                    context.Response.Abort();
                }
            }
        }

        // Sets status and body for the request; they start out as the 404 answer.
        private void Handle(HttpListenerRequest request, ref int status, ref string body)
        {
            string path = request.Url.AbsolutePath;

            if (request.HttpMethod == "POST" && path == "/oauth2/token")
            {
                HandleToken(request, ref status, ref body);
                return;
            }

            bool isChannels = path == "/users/self/channels.json";
            bool isKey = path.StartsWith(KeyPrefix) && path.EndsWith(KeySuffix)
                && path.Length > KeyPrefix.Length + KeySuffix.Length;
            if (request.HttpMethod != "GET" || !(isChannels || isKey))
            {
                return;
            }

            Account account = FindAccount(request.Headers["Authorization"]);
            if (account == null)
            {
                status = 401;
                body = "{\"error\":\"invalid_token\"}";
                return;
            }

            if (isChannels)
            {
                status = 200;
                body = ChannelsJson(account);
                return;
            }

            // A channel that is not the account's keeps the default 404 answer.
            string id = path.Substring(KeyPrefix.Length, path.Length - KeyPrefix.Length - KeySuffix.Length);
            foreach (var channel in account.Channels ?? new List<ChannelData>())
            {
                if (channel.Id == id)
                {
                    status = 200;
                    body = String.Format("{{\"streaming_key\":{0}}}", Quote(channel.StreamingKey));
                    return;
                }
            }
        }

        private void HandleToken(HttpListenerRequest request, ref int status, ref string body)
        {
            var form = new Dictionary<string, string>();
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                foreach (var pair in reader.ReadToEnd().Split('&'))
                {
                    var parts = pair.Split(new[] { '=' }, 2);
                    form[WebUtility.UrlDecode(parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : "";
                }
            }

            string grantType, username, password;
            form.TryGetValue("grant_type", out grantType);
            form.TryGetValue("username", out username);
            form.TryGetValue("password", out password);

            Account match = null;
            if (grantType == "password")
            {
                match = accounts.Find(a => a.Username == username && a.Password == password && username != null);
            }

            if (match == null)
            {
                status = 400;
                body = "{\"error\":\"invalid_grant\",\"error_description\":\"Invalid username or password.\"}";
                return;
            }

            string token = Guid.NewGuid().ToString("N");
            tokens[token] = match;
            status = 200;
            body = String.Format("{{\"access_token\":{0},\"token_type\":\"bearer\",\"expires_in\":\"3600\"}}", Quote(token));
        }

        private Account FindAccount(string authorization)
        {
            const string scheme = "Bearer ";
            Account account = null;
            if (authorization != null && authorization.StartsWith(scheme, StringComparison.OrdinalIgnoreCase))
            {
                tokens.TryGetValue(authorization.Substring(scheme.Length).Trim(), out account);
            }
            return account;
        }

        #endregion

        #region JSON output

        private static string ChannelsJson(Account account)
        {
            var sb = new StringBuilder("{\"channels\":{");
            bool first = true;
            foreach (var c in account.Channels ?? new List<ChannelData>())
            {
                var urls = new List<string>();
                foreach (var u in c.BroadcastUrls ?? new List<string>())
                {
                    urls.Add(Quote(u));
                }

                sb.AppendFormat(
                    "{0}{1}:{{\"id\":{1},\"title\":{2},\"url\":{3},\"tiny_url\":{4},\"status\":{5},\"hls_url\":{6},\"broadcast_urls\":[{7}],\"default\":{8}}}",
                    first ? "" : ",", Quote(c.Id), Quote(c.Title), Quote(c.Url), Quote(c.TinyUrl), Quote(c.Status),
                    Quote(c.HlsUrl), String.Join(",", urls), c.IsDefault ? "true" : "false");
                first = false;
            }
            sb.Append("},\"paging\":{}}");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the value as a quoted JSON string, or null when the value is null.
        /// </summary>
        private static string Quote(string value)
        {
            if (value == null)
            {
                return "null";
            }

            var sb = new StringBuilder("\"");
            foreach (char ch in value)
            {
                switch (ch)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (ch < ' ')
                        {
                            sb.AppendFormat("\\u{0:x4}", (int)ch);
                        }
                        else
                        {
                            sb.Append(ch);
                        }
                        break;
                }
            }
            return sb.Append('"').ToString();
        }

        #endregion
    }
}
