/*
 * Data contract for an authentication token response; success requires both the base response
 * check and a non-empty access token.
 */
using System;
using System.Xml.Serialization;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Net.Security;

using UStreamAddIn.ApiBase;

namespace UStreamAddIn.Auth
{
    [DataContract]
    class Token : Response
    {
        [DataMember]
        public string access_token;

        [DataMember]
        public string token_type;

        [DataMember]
        public string expires_in;

        public override bool IsSuccessful
        {
            get
            {
                // A response whose access_token is null or empty counts as failed even when the
                // base check passes.
                return base.IsSuccessful && !String.IsNullOrEmpty(access_token);
            }
        }
    }
}
