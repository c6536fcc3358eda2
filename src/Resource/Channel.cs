/*
 * Turns an XML channel-list reply into objects. RChannel.Deserialize gathers every matching item
 * element, hands each one to Channel.Deserialize, and passes the first paging descendant to
 * Paging.Deserialize. Each Deserialize method is static and builds a new object, so no state is
 * shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Net.Security;
using System.Xml.Linq;

using UStreamAddIn.ApiBase;

namespace UStreamAddIn.Resource
{
    [DataContract]
    class RChannel : Response
    {
        [DataMember]
        public IList<Channel> Channels;

        [DataMember]
        public Paging PagingItem;

        public static RChannel Deserialize(XElement e)
        {
            // The namespace URI is the literal text "item", so unqualified item elements do not
            // match and are skipped.
            var nsItem = (XNamespace)"item";

            var channelList = e.Descendants(nsItem + "item").Select(
                channel => Channel.Deserialize(channel)).ToList();

            // When no paging element exists, FirstOrDefault yields null and Paging.Deserialize
            // returns a Paging whose types is null.
            var p = Paging.Deserialize(e.Descendants("paging").FirstOrDefault());

            return new RChannel() { Channels = channelList, PagingItem = p };
        }
    }

    [DataContract]
    class Paging
    {
        [DataMember]
        public List<string> types;

        public static Paging Deserialize(XElement e)
        {

            List<string> types = null;

            if (e != null)
            {
                // Records only the names of the direct children; for example, a paging element
                // holding next and prev children gives ["next", "prev"].
                types = e.Elements().Select(page => page.Name.ToString()).ToList();
            }

            return new Paging() { types = types };

        }
    }

    [DataContract]
    class Channel
    {
        // Fields
        [DataMember]
        public string id;

        [DataMember]
        public string title;

        [DataMember]
        public string url;

        [DataMember]
        public string tiny_url;

        [DataMember]
        public string status;

        [DataMember]
        public string hls_url;

        [DataMember]
        public IList<string> broadcast_url;

        [DataMember]
        public bool isDefaultChannel;

        public static Channel Deserialize(XElement e)
        {
            var def = e.Element("default");

            bool isDefaultChannel = false;

            if (def != null)
            {
                // Convert.ToBoolean accepts "true" or "false" in any case; text such as "1" throws
                // FormatException.
                isDefaultChannel = Convert.ToBoolean(def.Value);
            }

            var ele = e.Element("broadcast_urls");

            // A channel without broadcast_urls gets an empty list rather than null.
            IList<string> broadcasts = new List<string>();

            if (ele != null)
            {
                // Descendants walks every depth, and the string cast concatenates nested text, so
                // a nested element adds both its parent's text and its own.
                broadcasts = ele.Descendants().Select(url => (string)url).ToList();
            }

            // The explicit string casts return null for missing elements instead of throwing.
            return new Channel()
            {
                id = (string)e.Element("id"),
                title = (string)e.Element("title"),
                url = (string)e.Element("url"),
                tiny_url = (string)e.Element("tiny_url"),
                status = (string)e.Element("status"),
                hls_url = (string)e.Element("hls_url"),
                broadcast_url = broadcasts,
                isDefaultChannel = isDefaultChannel
            };
        }
    }
}
