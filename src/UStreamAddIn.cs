/*
 * Declares a callback type that checks a username and password, together with shared string
 * constants used elsewhere in the add-in.
 */
using System.Windows.Forms;
using System.Xml.Serialization;

using SplitMediaLabs.Addin;
using SplitMediaLabs.Stream;

using UStreamAddIn.Resource;
using UStreamAddIn.Auth;
using UStreamAddIn.Misc;

namespace UStreamAddIn
{
    delegate bool CheckCredentialsDelegate(string username, string password);

    static class Constants
    {
        public const string NULL_PLACEHOLDER = "0";
        public const string VENC_PARAM_NO_BFRAMES = "&ex:b-frames:0";
    }
}
