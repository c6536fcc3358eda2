/*
 * Connects the host streaming plugin to the service's API. Credentials typed into AuthPopup go
 * through CheckedAuthenticate and TryAuthenticate to ApiInstance.GetToken. The token then lives in
 * ApiInstance.BearerToken and is saved per user in profile data. GetChannels fills ChannelList by
 * title, and RefreshSelectedChannel builds ActiveChannel from the entry named by StreamChannel.
 * GetRtmp(out, out) uses ActiveChannel to fetch a streaming key and build the authorized RTMP URL;
 * OnAfterGetBestLocationAsync calls it after the ingest test. Per-user data is keyed by service id
 * plus username, and service-wide data by service id alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Web;
using System.Text.RegularExpressions;

using UStreamAddIn.Auth;
using UStreamAddIn.Resource;

using SplitMediaLabs.Xsplit.AddinFramework;
using SplitMediaLabs.Xsplit.AddinFramework.Classes;
using UStreamAddIn.ApiBase;
using XSplit.ControlLibrary;
using SplitMediaLabs.StreamingSdk;
using Utils = SplitMediaLabs.Xsplit.AddinFramework.Utils;

namespace UStreamAddIn
{
    /// <summary>
    /// Uses the UStream API.
    /// </summary>
    public class OAuthUStream : StreamAuth
    {
        /// <summary>
        /// Host object used for profile storage, error dialogs, log lines and localized text.
        /// </summary>
        private UStreamProps ParentProps;
        /// <summary>
        /// Static, so every instance in the process shares the pin once it has been loaded or
        /// generated.
        /// </summary>
        private static string _RPin;

        public override string ApiDomain
        { get { return "api.ustream.tv"; } }

        private string ProfileId
        {
            get
            {
                // Service id followed by the username, so each user's token and channel are stored
                // apart. It is null when there is no parent.
                return ParentProps == null ? null : ParentProps.mServiceId + Username;
            }
        }

        private string RPin
        {
            get
            {
                if (_RPin == null)
                {
                    // A newly generated pin is saved, so later starts reuse it.
                    _RPin = GetGlobalData<string>(ProfileKey.RPin);
                    if (_RPin == null)
                        RPin = GenerateRPin();
                }
                return _RPin;
            }
            // Updates the cache and saves under the service-wide key, not per user, so all users
            // share one pin.
            set { SetGlobalData(ProfileKey.RPin, _RPin = value); }
        }

        private static string GenerateRPin()
        {
            // Produces text such as "0.4172…" in the current culture's number format.
            return RGen.NextDouble().ToString();
        }

        /// <summary>
        /// Channels keyed by title, filled by GetChannels. It is null when unauthenticated or when
        /// the channel request failed.
        /// </summary>
        private IDictionary<string, Resource.Channel> ChannelList;

        internal Api ApiInstance
        { get; private set; }

        internal string DefaultChannel
        {
            get
            {
                string _default = null;
                if (ChannelList != null)
                {
                    try
                    {
                        // Single throws unless exactly one channel is flagged default, and that
                        // case is caught below.
                        _default = ChannelList.Values.Single(c => c.isDefaultChannel).title;
                    }
                    catch { /* Fails in the rare case that 0 or 2+ channels are default. Just return null. */ }
                }
                return _default;
            }
        }

        /// <summary>
        /// Backing store for ActiveChannel. When it is null, the getter reloads it from the saved
        /// JSON.
        /// </summary>
        UStreamChannel _ActiveChannel;

        /// <summary>
        /// The handlers are attached to static OAuthBase events, so those events hold a reference
        /// to this instance.
        /// </summary>
        public OAuthUStream(UStreamProps parent)
        {
            ParentProps = parent;
            ApiInstance = new Api();
            OAuthBase.VerifyCertErrorHandler2 += VerifyCertError;
            OAuthBase.ShowCertErrorHandler2 += ShowCertError;
        }

        private void ShowCertError(string message, string title, string icon)
        {
        }

        private bool VerifyCertError(string url, HttpWebRequest request, out bool usesFailoverAuth)
        {
            // Marks failover authentication only when the URL exactly equals the fixed token
            // endpoint. The method itself always returns false.
            var isTokenUrl = url.Equals("https://video.ibm.com/oauth2/token");
            usesFailoverAuth = isTokenUrl;
            return false;
        }

        internal bool CheckAuthorizationState()
        {
            if (HasSavedAuthentication == false)
            {
                ParentProps.ShowError(StringKey.msgAuthorizeRequired);
                return false;
            }

            return true;
        }

        // Static random generator to decrease the likelihood of duplicate value
        private static Random _RGen;
        private static Random RGen
        {
            get { return _RGen ?? (_RGen = new Random()); }
        }

        internal bool HasSavedAuthentication
        {
            // Reading AccessToken may load the saved token from the user profile as a side effect.
            get { return !String.IsNullOrEmpty(AccessToken); }
        }
        internal void ToggleAuthentication(IWin32Window caller)
        {
            if (HasSavedAuthentication)
                Deauthenticate();
            else
                RefreshAuthentication(caller);
        }

        internal void SaveUserData()
        {
            // User data keys include Username through ProfileId, so nothing is saved without a
            // username.
            if (!String.IsNullOrEmpty(Username))
            {
                var current = GetUserData<string>(ProfileKey.AccessToken);
                // The in-memory token, read without the profile fallback, so the profile is
                // written only when the two differ.
                var stored = _AccessToken;

                if (current != stored)
                    SetUserData(ProfileKey.AccessToken, _AccessToken);

                bool signed_out = AccessToken == null;
                if (signed_out)
                    _ActiveChannel = null;
                else
                    RefreshSelectedChannel();
                var active_channel_json = _ActiveChannel.SerializeToJsonDataContract();
                // _ActiveChannel might be null
                SetUserData(ProfileKey.ActiveChannel, active_channel_json);

                // The username is cleared only after the writes above, because ProfileId depends
                // on it. Clearing it earlier would store the values under the wrong key.
                if (signed_out)
                    Username = null;
            }
        }

        private UStreamChannel ActiveChannel
        {
            get
            {
                if (_ActiveChannel == null)
                {
                    var active_channel_json = GetUserData<string>(ProfileKey.ActiveChannel);
                    // Deserializing the saved JSON can still leave this null, and callers check
                    // for that.
                    _ActiveChannel = Utility.DeserializeJsonDataContract<UStreamChannel>(active_channel_json);
                }
                return _ActiveChannel;
            }
            set { _ActiveChannel = value; }
        }

        /// <summary>
        /// Serialized to JSON to remember the chosen channel between sessions. The constructor
        /// requires a non-empty id and name and at least one broadcast URL, so
        /// RefreshSelectedChannel rejects incomplete channels by catching its exception.
        /// </summary>
        [System.Runtime.Serialization.DataContract]
        private class UStreamChannel
        {
            [System.Runtime.Serialization.DataMember]
            public string ChannelId { get; private set; }
            [System.Runtime.Serialization.DataMember]
            public IList<string> BroadcastUrls { get; private set; }
            [System.Runtime.Serialization.DataMember]
            public string Name { get; private set; }

            public UStreamChannel(string channelId, IList<string> broadcastUrls, string name)
            {
                if (String.IsNullOrEmpty(channelId))
                    throw new ArgumentNullException("channelId");
                if (broadcastUrls == null)
                    throw new ArgumentNullException("broadcastUrls");
                if (broadcastUrls.Count == 0)
                    throw new ArgumentException("broadcastUrls is empty");
                if (String.IsNullOrEmpty(name))
                    throw new ArgumentNullException("name");

                ChannelId = channelId;
                BroadcastUrls = broadcastUrls;
                Name = name;
            }

            private UStreamChannel() { }

        }

        private bool RefreshSelectedChannel()
        {
            try
            {
                // Throws when ChannelList is null, when the title is missing, or when the channel
                // fails the UStreamChannel checks. Every case is logged, clears ActiveChannel and
                // returns false.
                var channel = ChannelList[StreamChannel];
                // The name stored is the selected title, which GetRtmp later compares with
                // StreamChannel to detect a changed selection.
                ActiveChannel = new UStreamChannel(channel.id, channel.broadcast_url, StreamChannel);
                return true;
            }
            catch (Exception e)
            {
                Utils.LogException(e);
                ActiveChannel = null;
                return false;
            }
        }


        private string _AccessToken
        {
            // Kept in the API instance so every request it sends carries the bearer token.
            get { return ApiInstance.BearerToken; }
            set { ApiInstance.BearerToken = value; }
        }

        private string AccessToken
        {
            // When nothing is in memory, this falls back to the saved profile value and caches it
            // in ApiInstance.
            get { return _AccessToken ?? (_AccessToken = GetUserData<string>(ProfileKey.AccessToken)); }
            set { _AccessToken = value; }
        }

        private void RefreshAuthentication(IWin32Window caller)
        {
            string token = null, username = null;

            // The popup calls this lambda with the typed credentials. Its return value tells the
            // popup whether sign-in succeeded.
            using (var popup = new AuthPopup(ParentProps, (u, p) =>
            {
                if (ParentProps.CheckPort443(false))
                {
                    username = u;
                    // The username is captured only once the port check passes. The token is
                    // filled by the out argument.
                    return CheckedAuthenticate(u, p, out token);
                }
                ParentProps.ShowError(String.Format("XSplit Broadcaster has detected that port TCP/443 is blocked. Authenticating to {0} requires unblocking of port TCP/443. Please click [here](https://support.example/how-to-unblock-port-443) to learn more." + Environment.NewLine + Environment.NewLine + "If you are unable to open port TCP/443 you may still be able to stream using 'CustomRTMP' and stream key.", UStreamProps.ServiceName));
                return false;
            }))
            {
                if (Win32.IsWindowTopMost(ParentProps.Handle) || StaticClass.KeepMainWindowAlwaysOnTop)	// Propagate main window "Keep window always on top" property to popups
                    popup.TopMost = true;

                // Only a dialog closed with OK stores the new credentials. Any other result clears
                // the saved sign-in.
                if (popup.ShowDialog(caller) == DialogResult.OK)
                {
                    Username = username;
                    AccessToken = token;
                }
                else
                    Deauthenticate();
            }
        }

        /// <summary>
        /// Try authenticating. If a web exception occurs while connecting, don't rethrow it but return false
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        private bool CheckedAuthenticate(string username, string password, out string token)
        {
            token = null;
            try
            {
                return TryAuthenticate(username, password, out token);
            }
            catch (WebException)
            {
                // With a null response, GetErrorKey yields msgAPIError, so a connection failure
                // shows the general API error.
                ShowError(null);
                return false;
            }
        }

        private void Deauthenticate()
        {
            // Clearing the token before SaveUserData makes it save the signed-out state. That
            // state has no channel, and the username is then cleared.
            AccessToken = null;
            Password = null;
            SaveUserData();
        }

        private void DeauthenticateIfInvalidToken(Response response)
        {
            // Only an invalid-token error signs the user out. Other errors leave the saved token
            // in place.
            if (response != null && response.ErrorValue == Error.InvalidToken)
                Deauthenticate();
        }

        private bool TryAuthenticate(string username, string password, out string token)
        {
            token = null;

            // Empty fields fail without sending a request or showing a message.
            if (String.IsNullOrEmpty(username) || String.IsNullOrEmpty(password))
                return false;

            var tokenResponse = ApiInstance.GetToken(username, password);
            if (tokenResponse.IsNullOrUnsuccessful())
            {
                ShowError(tokenResponse);
                return false;
            }
            else
            {
                token = tokenResponse.access_token;
                return true;
            }
        }

        private string GetPublishingName(string streamNamePrefix)
        {
            // A prefix of "042" gives "broadcaster/live042".
            return "broadcaster/live" + streamNamePrefix;
        }

        private string GenerateStreamPrefix()
        {
            // The upper bound of Next is exclusive, so this gives 0 to 99 padded to three digits.
            // For example, 7 becomes "007".
            return RGen.Next(0, 100).ToString("000");
        }

        // add UStream's broadcaster-specific RTMP config
        private void AddRequiredRtmpArgs(SplitMediaLabs.Xsplit.AddinFramework.Channel activeChannel)
        {
            activeChannel.SetRtmpConfig("rtmp_application", "broadcaster");
            // Reading RPin may generate and save a pin the first time it is used.
            activeChannel.SetRtmpConfig("rtmp_rpin", RPin);
            activeChannel.SetRtmpConfig("rtmp_deviceType", "camcorder");
            var streamNamePrefix = GenerateStreamPrefix();
            activeChannel.SetRtmpConfig("rtmp_streamNamePrefix", streamNamePrefix);
        }

        public override bool GetRtmp(StartStreamArgs streamArgs)
        {
            var success = true;
            var get_username = false;
            // Both checks run even if the base call fails, so a missing token still replaces the
            // error message.
            if (!base.GetRtmp(streamArgs))
            {
                success = false;
            }
            if (HasSavedAuthentication == false)
            {
                streamArgs.Exception = new ShowMessageException(ParentProps.GetLocalizedText(StringKey.msgReauthorizeRequired));
                success = false;
                get_username = true;
            }

            if (success)
            {
                var activeChannel = streamArgs.Channel;
                AddRequiredRtmpArgs(activeChannel);
                // Bandwidth tests keep the preferred URL unchanged. Normal starts add the stream
                // name to it through GetAuthorizedRtmpUrl.
                if (streamArgs.xsplitbwtest == false && !String.IsNullOrEmpty(activeChannel.PreferredRtmpUrl))
                {
                    activeChannel.PreferredRtmpUrl = Api.GetAuthorizedRtmpUrl(activeChannel.PreferredRtmpUrl, streamArgs.StreamName);
                }
                // Saves a copy of the URL with the key masked. For example,
                // "...?streamingKey=abc&x=1" is stored as "...?streamingKey=***&x=1", using
                // RtmpUrl when there is no preferred URL.
                activeChannel.SetRtmpConfig("RtmpUrlObf", Regex.Replace(String.IsNullOrEmpty(activeChannel.PreferredRtmpUrl) ? activeChannel.RtmpUrl : activeChannel.PreferredRtmpUrl, "streamingKey=[^&]*", "streamingKey=***"));
                Channel.StreamName = activeChannel.StreamName = streamArgs.StreamName;
            }
            else
            {
                if (get_username)
                    streamArgs.Channel.Password = null;
                if (streamArgs.Exception == null)
                    streamArgs.Exception = new HandledException("");
            }

            return success;
        }

        public override Dictionary<string, string> GetRtmpTargets()
        {
            // "Default" is always present. It stays empty when there is no sign-in or no active
            // channel.
            var streamTargets = new Dictionary<string, string>{ { "Default", "" } };

            if (HasSavedAuthentication && ActiveChannel != null)
            {
                var streams = new List<string>(ActiveChannel.BroadcastUrls);
                var activeChannel = Channel.StreamName;
                if (!String.IsNullOrEmpty(activeChannel))
                {
                    // When a stream name is known, each URL is rewritten through
                    // GetAuthorizedRtmpUrl to carry it.
                    for (int i = 0; i < streams.Count; i++)
                        streams[i] = Api.GetAuthorizedRtmpUrl(streams[i], activeChannel);
                }

                var streamQueue = new Queue<string>(streams);
                var stream = streamQueue.Dequeue();
                streamTargets["Default"] = stream;

                // The first URL becomes "Default" and the rest are numbered. For example, three
                // URLs give Default, Backup 1 and Backup 2.
                int count = 1;
                while (streamQueue.Count > 0)
                    streamTargets.Add("Backup " + count++, streamQueue.Dequeue());
            }
            return streamTargets;
        }

        /// <summary>
        ///  Update the rtmp url in selected channel
        /// </summary>
        /// <param name="rtmpUrl">Out parameter for the updated RTMP URL.</param>
        /// <param name="streamName"></param>
        public override bool GetRtmp(out string rtmpUrl, out string streamName)
        {
            var success = false;
            // Starts from the base values, which are returned unchanged when there is no sign-in
            // or no selected channel.
            base.GetRtmp(out rtmpUrl, out streamName);
            if (HasSavedAuthentication && !String.IsNullOrEmpty(StreamChannel))
            {
                // The channel list is fetched again only when no channel is cached or the
                // selection has changed. If fetching or selecting fails, the method returns false
                // without throwing.
                if (ActiveChannel == null || ActiveChannel.Name != StreamChannel)
                {
                    GetChannels();
                    if (ChannelList == null || ChannelList.Count == 0)
                    {
                        return success;
                    }
                    else if (!RefreshSelectedChannel())
                        return success;
                }

                var streamResponse = ApiInstance.GetStreamKey(ActiveChannel.ChannelId);
                success = !streamResponse.IsNullOrUnsuccessful();

                if (success)
                {
                    streamName = streamResponse.streaming_key;
                    var broadcastUrl = Channel.PreferredRtmpUrl;
                    // The user's preferred URL is used only if it belongs to this channel.
                    // Otherwise the channel's first broadcast URL is used.
                    var uri = !String.IsNullOrEmpty(broadcastUrl) && ActiveChannel.BroadcastUrls.Contains(broadcastUrl)
                        ? broadcastUrl
                        : ActiveChannel.BroadcastUrls.First();

                    rtmpUrl = Api.GetAuthorizedRtmpUrl(uri, streamName);
                }
                else
                {
                    DeauthenticateIfInvalidToken(streamResponse);
                    // Unlike the channel-list failures above, a failed key request throws a
                    // localized message, signing out first when the token was invalid.
                    throw new ShowMessageException(ParentProps.GetLocalizedText(StringKey.GetErrorKey(streamResponse)));
                }
            }
            return success;
        }

        /// <summary>
        ///  Update the username list combo
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, string> GetChannels()
        {
            var retValue = base.GetChannels();
            if (HasSavedAuthentication)
            {
                try
                {
                    var response = ApiInstance.GetChannels();
                    if (response.IsNullOrUnsuccessful())
                    {
                        ChannelList = null;
                        DeauthenticateIfInvalidToken(response);
                        // The error is shown only when the port check passes.
                        if (ParentProps.CheckPort443(true))
                            ShowError(response);
                    }
                    else
                    {
                        var channelList = response.Channels;

                        // ToDictionary throws on duplicate titles. The catch below then logs the
                        // error and leaves the previous ChannelList unchanged.
                        ChannelList = channelList.ToDictionary(c => c.title);
                        retValue = channelList.ToDictionary(c => c.title, c => c.url);
                    }
                }
                catch (Exception e)
                {
                    e.WriteException();
                }
            }
            else
                ChannelList = null;

            // Callers get null instead of an empty map when there are no channels.
            return retValue.Count > 0 ? retValue : null;
        }

        /// <summary>
        ///  Returns if the server handles getting the RTMP info
        /// </summary>
        public override bool CheckRtmp()
        {
            return true;
        }

        /// <summary>
        ///  Called just before requesting for bandwidth test recommendations
        /// </summary>
        /// <param name="streamArgs"> Stream options such as rtmp url, stream name</param>
        public override void OnBeforeGetBestLocationAsync(StartStreamArgs streamArgs)
        {
            if (ParentProps != null)
            {
                ParentProps.WriteLogLine(null);
                ParentProps.WriteLogLine(String.Format("Ingest Test - {0}", UStreamProps.ServiceName));
                ParentProps.WriteLogLine(ParentProps.GetLocalizedText("BwTester_Autosel"));
            }

            if (streamArgs.xsplitbwtest == false)
            {
                // The main menu stays disabled until OnAfterGetBestLocationAsync re-enables it in
                // its finally block.
                if (ParentProps != null)
                    ParentProps.Host.CallFunction2("disable-mainmenu", new object[0]);

                streamArgs.AutoIngestTime = 3000;
            }
        }

        /// <summary>
        ///  Called just after the bandwidth recommendation, before actually creating stream
        /// </summary>
        /// <param name="streamArgs">Stream options such as rtmp url, stream name</param>
        public override void OnAfterGetBestLocationAsync(ref StartStreamArgs streamArgs)
        {
            try
            {
                // Uses the ingest test's pick, or the configured RTMP URL when the test chose
                // none.
                Channel.PreferredRtmpUrl = String.IsNullOrEmpty(streamArgs.AutoIngestUrl) ? streamArgs.RtmpUrl : streamArgs.AutoIngestUrl;

                // Update the stream url RTMP and Name per server requirements,
                try
                {
                    string skipPingRtmpUrl;
                    string externalStreamName;
                    // Resolves the streaming key and authorized URL for that server. Failing or
                    // throwing cancels the start.
                    if (GetRtmp(out skipPingRtmpUrl, out externalStreamName))
                    {
                        streamArgs.Channel.PreferredRtmpUrl = streamArgs.AutoIngestUrl = skipPingRtmpUrl;
                        streamArgs.Channel.StreamName = externalStreamName;
                    }
                    else
                    {
                        streamArgs.Cancel = true;
                        return;
                    }
                }
                catch (Exception e)
                {
                    streamArgs.Exception = e;
                    streamArgs.Cancel = true;
                    return;
                }

                if (streamArgs.xsplitbwtest == false)
                    LogAutoIngestResult(streamArgs.PingTable, streamArgs.PingData);

            }
            finally
            {
                // Runs even after the early returns above, so the menu disabled in
                // OnBeforeGetBestLocationAsync is always re-enabled outside bandwidth tests.
                if (streamArgs.xsplitbwtest == false && ParentProps != null)
                    ParentProps.Host.CallFunction2("enable-mainmenu", new object[0]);
            }
        }

        private void LogAutoIngestResult(string[][] pingTable, DisplayStore pingData)
        {
            if (ParentProps == null || pingTable == null || pingTable.Length == 0 || pingData == null)
                return;

            for (int i = 0; i < pingTable.Length; i++)
              ParentProps.WriteLogLine(String.Format("{0}\t{1}", pingTable[i][0], pingData.ResultsToLogString(i)));
        }

        /// <summary>
        ///  Ensure that the preferred rtmp url is from the same server list as our server
        /// </summary>
        /// <param name="streamArgs"></param>
        /// <returns></returns>
        public override bool IsAutoSelectLocation(StartStreamArgs streamArgs)
        {
            if (streamArgs.xsplitbwtest)
                return true; // Always run an independent bw test on xsplit bw test

            var preferred = streamArgs.Channel.PreferredRtmpUrl;
            // && binds tighter than ||. Auto-selection runs when no URL is preferred, or when the
            // preferred URL contains none of the active channel's URLs. With a preferred URL and
            // no active channel, the result is false.
            return String.IsNullOrEmpty(preferred) || ActiveChannel != null && !ActiveChannel.BroadcastUrls.Any(s => !String.IsNullOrEmpty(s) && preferred.Contains(s));
        }

        #region ProfileData
        private void SetGlobalData(ProfileKey key, object value)
        {
            // Keyed by service id alone, so the value is shared by every user of the service.
            SetProfileData(ParentProps.mServiceId.ToString(), key, value);
        }

        private T GetGlobalData<T>(ProfileKey key)
        {
            return GetProfileData<T>(ParentProps.mServiceId.ToString(), key);
        }

        private void SetUserData(ProfileKey key, object value)
        {
            // Keyed by ProfileId, so these calls depend on the current Username.
            SetProfileData(ProfileId, key, value);
        }

        private T GetUserData<T>(ProfileKey key)
        {
            return GetProfileData<T>(ProfileId, key);
        }

        private T GetProfileData<T>(string profileId, ProfileKey key)
        {
            return ParentProps.GetProfileDataUpdatable<T>(profileId, key.Value);
        }

        private void SetProfileData(string profileId, ProfileKey key, object value)
        {
            ParentProps.SetProfileData(profileId, key.Value, value);
        }
        #endregion

        private void ShowError(Response response)
        {
            // A successful response yields a null key, so nothing is shown.
            var key = StringKey.GetErrorKey(response);
            if (key != null)
                ParentProps.ShowError(key);
        }
    }

    internal class StringKey : TypeSafeStringEnum
    {
        public static readonly StringKey btnFinish = new StringKey("btnFinish");
        public static readonly StringKey lblAuthorize = new StringKey("lblAuthorize");
        public static readonly StringKey lblClickAuthorize = new StringKey("lblClickAuthorize");
        public static readonly StringKey lblDeauthorize = new StringKey("lblDeauthorize");
        public static readonly StringKey msgAPIError = new StringKey("msgAPIError");
        public static readonly StringKey msgAuthorizeRequired = new StringKey("msgAuthorizeRequired");
        public static readonly StringKey msgChannelDescriptionEmpty = new StringKey("msgChannelDescriptionEmpty");
        public static readonly StringKey msgGameNameEmpty = new StringKey("msgGameNameEmpty");
        public static readonly StringKey msgInvalidCredentials = new StringKey("msgInvalidCredentials");
        public static readonly StringKey msgPasswordEmpty = new StringKey("msgPasswordEmpty");
        public static readonly StringKey msgReauthorizeRequired = new StringKey("msgReauthorizeRequired");
        public static readonly StringKey msgStreamApiError = new StringKey("msgStreamApiError");
        public static readonly StringKey msgUnregisteredError = new StringKey("msgUnregisteredError");
        public static readonly StringKey msgUsernameEmpty = new StringKey("msgUsernameEmpty");
        public static readonly StringKey msgVerificationCancelled = new StringKey("msgVerificationCancelled");
        public static readonly StringKey msgVerificationCodeError = new StringKey("msgVerificationCodeError");
        public static readonly StringKey titleAuthPopup = new StringKey("titleAuthPopup");
        public static readonly StringKey fmtAutoBitrateResult = new StringKey("fmtAutoBitrateResult");
        public static readonly StringKey fmtAutoIngestAfter = new StringKey("fmtAutoIngestAfter");
        public static readonly StringKey lblAutoIngestBefore = new StringKey("lblAutoIngestBefore");
        public static readonly StringKey lblAutoIngestName = new StringKey("lblAutoIngestName");
        public static readonly StringKey lblBwTestFailed = new StringKey("lblBwTestFailed");
        public static readonly StringKey lblTip = new StringKey("lblTip");
        public static readonly StringKey lblTipRequiredHw = new StringKey("lblTipRequiredHw");
        public static readonly StringKey lblTipRequiredUpload = new StringKey("lblTipRequiredUpload");
        public static readonly StringKey lblTipRequiredUploadAndHw = new StringKey("lblTipRequiredUploadAndHw");

        private StringKey(String key) : base(key) { }

        /// <summary>
        /// Returns null for a successful response and the mapped key for a known error. Anything
        /// else gives msgAPIError, including a null response or error; for example, InvalidToken
        /// gives msgReauthorizeRequired.
        /// </summary>
        public static StringKey GetErrorKey(Response response)
        {
            StringKey key = null;
            if (response.IsNullOrUnsuccessful())
            {
                if (response == null || response.ErrorValue == null || !ErrorKeys.TryGetValue(response.ErrorValue, out key))
                    key = msgAPIError;
            }
            return key;
        }

        /// <summary>
        /// This must stay below the fields it uses. Static initializers run in textual order, so
        /// moving it above them would store null keys.
        /// </summary>
        private static IDictionary<Error, StringKey> ErrorKeys = new Dictionary<Error, StringKey>
        {
            {Error.InvalidCredentials, msgInvalidCredentials},
            {Error.ServerError, msgAPIError},
            {Error.InvalidToken, msgReauthorizeRequired},
        };
    }

    /// <summary>
    /// Profile storage names. AccessToken and ActiveChannel are saved per user, while RPin is saved
    /// service-wide.
    /// </summary>
    internal class ProfileKey : TypeSafeStringEnum
    {
        public static readonly ProfileKey AccessToken = new ProfileKey("AccessToken");
        // A JSON-string, read only when _ActiveChannel is null and only set if we have authentication
        public static readonly ProfileKey ActiveChannel = new ProfileKey("ActiveChannel");
        public static readonly ProfileKey RPin = new ProfileKey("RPin");

        private ProfileKey(String key) : base(key) { }
    }
}
