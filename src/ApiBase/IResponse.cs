/*
 * Declares the single success flag that API response types expose to callers.
 */
using System.Xml.Serialization;

using System.Runtime.Serialization.Json;
using System.Net.Security;

namespace UStreamAddIn.ApiBase
{
    public interface IResponse
    {
        bool IsSuccessful { get; }
    }
}
