/*
 * Holds helpers for the add-in's web and UI code. They read and write data-contract JSON as UTF-8
 * text and run actions on a control's UI thread. They log exceptions through the host's Utils.
 * They build RFC 3986 escaped query strings and form collections from dictionaries. TimedWebClient
 * sets one fixed timeout on each request it creates.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows.Forms;
using SplitMediaLabs.Xsplit.AddinFramework;

namespace UStreamAddIn.ApiBase
{
    public static class Utility
    {
        /// <summary>
        /// Null text reads back as null.
        /// </summary>
        public static T DeserializeJsonDataContract<T>(string json)
        {
            if (json == null)
                return default(T);

            // Encodes as UTF-8, the same encoding SerializeToJsonDataContract decodes with, so the
            // two round-trip.
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
        }

        /// <summary>
        /// Null gives "null", which reads back as null.
        /// </summary>
        public static string SerializeToJsonDataContract(this object value)
        {
            if (value == null)
                return "null";

            using (var stream = new MemoryStream())
            {
                new DataContractJsonSerializer(value.GetType()).WriteObject(stream, value);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// Runs the action on the control's UI thread.
        /// </summary>
        public static void InvokeIfRequired(Control control, Action action)
        {
            // Invoke waits until the action finishes on the UI thread, so in both branches the
            // action is done when this method returns.
            if (control.InvokeRequired)
                control.Invoke(action);
            else
                action();
        }

        public static void WriteException(this Exception e)
        {
            Utils.LogException(e);
        }

        public static string EscapeUriDataStringRfc3986(this string value)
        {
            var escaped = new StringBuilder(Uri.EscapeDataString(value));
            // Each of !*'() still present after EscapeDataString is replaced by its percent
            // escape, for example "(" becomes "%28".
            foreach (var c in "!*'()")
                escaped.Replace(c.ToString(), Uri.HexEscape(c));
            return escaped.ToString();
        }

        public static string ToQueryString(this IDictionary<string, string> queries)
        {
            // Escapes keys and values. A null value becomes empty, so {a: "x y", b: null} gives
            // "a=x%20y&b=".
            return String.Join("&", queries.Select(q => String.Format("{0}={1}", q.Key.EscapeUriDataStringRfc3986(), (q.Value ?? "").EscapeUriDataStringRfc3986())));
        }

        public static NameValueCollection ToNameValueCollection(this IDictionary<string, string> queries)
        {
            var collection = new NameValueCollection();
            foreach (var q in queries)
                collection.Add(q.Key, q.Value);
            return collection;
        }
    }

    /// <summary>
    /// A WebClient whose requests time out after the given milliseconds.
    /// </summary>
    public class TimedWebClient : WebClient
    {
        private readonly int _timeout;

        public TimedWebClient(int timeout)
        {
            _timeout = timeout;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address);
            // Applies the timeout given at construction, in milliseconds, to every request this
            // client creates.
            request.Timeout = _timeout;
            return request;
        }
    }
}
