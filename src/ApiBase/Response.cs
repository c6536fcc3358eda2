using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UStreamAddIn.ApiBase
{
    /// <summary>
    /// Base of the service's replies: an error body fills error and error_description.
    /// </summary>
    [DataContract]
    public class Response : IResponse
    {
        [DataMember]
        public string error;

        [DataMember]
        public string error_description;

        /// <summary>
        /// Successful when no error code came back.
        /// </summary>
        public virtual bool IsSuccessful
        {
            get { return String.IsNullOrEmpty(error); }
        }

        /// <summary>
        /// The error code as an Error, or null when it is missing or unknown.
        /// </summary>
        public Error ErrorValue
        {
            get { return Error.FromValue(error); }
        }
    }

    /// <summary>
    /// The service's error codes; each value is a single instance.
    /// </summary>
    public sealed class Error : TypeSafeStringEnum
    {
        private static readonly IDictionary<string, Error> Values = new Dictionary<string, Error>();

        public static readonly Error InvalidCredentials = new Error("invalid_grant");
        public static readonly Error InvalidToken = new Error("invalid_token");
        public static readonly Error ServerError = new Error("server_error");

        private Error(String value) : base(value)
        {
            Values.Add(value, this);
        }

        public static Error FromValue(string value)
        {
            Error error;
            return value != null && Values.TryGetValue(value, out error) ? error : null;
        }
    }

    /// <summary>
    /// Base of the string-valued enumerations: a fixed set of instances, each with its text.
    /// </summary>
    public abstract class TypeSafeStringEnum
    {
        protected TypeSafeStringEnum(String value)
        {
            Value = value;
        }

        public String Value
        { get; private set; }

        public override string ToString()
        {
            return Value;
        }
    }

    public sealed class HttpRequestType : TypeSafeStringEnum
    {
        public static readonly HttpRequestType GET = new HttpRequestType("GET");
        public static readonly HttpRequestType POST = new HttpRequestType("POST");
        public static readonly HttpRequestType PUT = new HttpRequestType("PUT");
        public static readonly HttpRequestType DELETE = new HttpRequestType("DELETE");

        private HttpRequestType(String value) : base(value) { }
    }
}
