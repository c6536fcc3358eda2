/*
 * Data contracts for two single-value responses: a streaming key string and a channel protection
 * flag, both built on the shared Response base.
 */
using System.Xml.Serialization;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Net.Security;

using UStreamAddIn.ApiBase;

namespace UStreamAddIn.Resource
{
    [DataContract]
    class RStreamKey : Response
    {
        // Fields
        [DataMember]
        public string streaming_key;
    }

    [DataContract]
    class RChannelProtection : Response
    {
        [DataMember]
        public bool enabled;
    }
}
