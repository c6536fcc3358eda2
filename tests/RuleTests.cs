using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SplitMediaLabs.Addin;
using SplitMediaLabs.Xsplit.AddinFramework;
using UStreamAddIn;
using UStreamAddIn.ApiBase;
using UStreamAddIn.Auth;
using UStreamAddIn.Resource;
using Xunit;
using Channel = SplitMediaLabs.Xsplit.AddinFramework.Channel;

namespace UStreamAddIn.Tests
{
    /// <summary>
    /// The rules, branches and error paths the jobs rest on.
    /// </summary>
    [Collection("host")]
    public class RuleTests
    {
        private class ParsingApi : Api
        {
            public T Parse<T>(string s) where T : IResponse
            {
                return TryParseResponse<T>(s);
            }

            public T Get<T>(string request) where T : IResponse
            {
                return SendGetRequest<T>(request);
            }
        }

        private static string Viewers(string value)
        {
            return String.Format("<rtmp><value name=\"viewers\" value=\"{0}\"/></rtmp>", value);
        }

        [Fact]
        public void SignedOutFormRefusesBadCredentialsAndOK()
        {
            Host.Run(() => Host.NewProps(new AddinHost(), new Channel()).ShowDialog(),
                Host.On<UStreamProps>(form => Host.Click(Host.Get<Label>(form, "lblAuthorize"))),
                Host.SignIn("", "alice-pass"),
                Host.Answer(Host.Text("msgUsernameEmpty")),
                Host.SignIn("alice", ""),
                Host.Answer(Host.Text("msgPasswordEmpty")),
                Host.SignIn("alice", "wrong"),
                Host.Answer(Host.Text("msgInvalidCredentials")),
                form => form.GetType().Name == "AuthPopup" && Close(form),
                Host.On<UStreamProps>(form =>
                {
                    Assert.Equal(Host.Text("lblAuthorize"), Host.Get<Label>(form, "lblAuthorize").Text);
                    Host.Click(Host.Get<Button>(form, "btnOK"));
                }),
                Host.Answer(Host.Text("msgAuthorizeRequired")),
                Host.On<UStreamProps>(form => form.Close()));
        }

        private static bool Close(Form form)
        {
            form.Close();
            return true;
        }

        [Fact]
        public void ErrorKeysFollowTheErrorCode()
        {
            Assert.Same(StringKey.msgAPIError, StringKey.GetErrorKey(null));
            Assert.Null(StringKey.GetErrorKey(new Response()));
            Assert.Same(StringKey.msgAPIError, StringKey.GetErrorKey(new Token()));
            Assert.Same(StringKey.msgInvalidCredentials, StringKey.GetErrorKey(new Response { error = "invalid_grant" }));
            Assert.Same(StringKey.msgReauthorizeRequired, StringKey.GetErrorKey(new Response { error = "invalid_token" }));
            Assert.Same(StringKey.msgAPIError, StringKey.GetErrorKey(new Response { error = "server_error" }));
            Assert.Same(StringKey.msgAPIError, StringKey.GetErrorKey(new Response { error = "not_found" }));
        }

        [Fact]
        public void RejectedTokenSignsTheUserOut()
        {
            UStreamProps props = null;
            string profile = null;
            Host.Run(() =>
            {
                props = Host.NewProps(new AddinHost(), new Channel { Username = "mallory" });
                profile = props.mServiceId + "mallory";
                props.SetProfileData(profile, "AccessToken", "rejected-token");
                props.ShowDialog();
            },
                Host.Answer(Host.Text("msgReauthorizeRequired")),
                Host.On<UStreamProps>(form => form.Close()));

            Assert.False(((OAuthUStream)props.StreamAuth).HasSavedAuthentication);
            Assert.Null(props.GetProfileData<string>(profile, "AccessToken"));
        }

        [Fact]
        public void BroadcastRules()
        {
            Assert.Equal("rtmp://h/live?streamingKey=new", Api.GetAuthorizedRtmpUrl("rtmp://h/live?streamingKey=old", "new"));

            var props = Host.AddSignedInChannel(new AddinHost(), "alice", "alice-pass");
            var auth = props.StreamAuth;
            var channel = props.Channel;
            string url, key;

            // A preferred URL is kept only when it is one of the channel's.
            channel.PreferredRtmpUrl = "rtmp://127.0.0.1:1936/live/1001";
            Assert.True(auth.GetRtmp(out url, out key));
            Assert.Equal("key-alice-1001", key);
            Assert.Equal("rtmp://127.0.0.1:1936/live/1001?streamingKey=key-alice-1001", url);
            channel.PreferredRtmpUrl = "rtmp://127.0.0.1/other";
            auth.GetRtmp(out url, out key);
            Assert.Equal("rtmp://127.0.0.1/live/1001?streamingKey=key-alice-1001", url);

            Assert.Equal(new[] { "rtmp://127.0.0.1/live/1001", "rtmp://127.0.0.1:1936/live/1001" }, auth.GetRtmpTargets().Values);
            channel.StreamName = key;
            Assert.Equal(new Dictionary<string, string>
            {
                { "Default", "rtmp://127.0.0.1/live/1001?streamingKey=key-alice-1001" },
                { "Backup 1", "rtmp://127.0.0.1:1936/live/1001?streamingKey=key-alice-1001" }
            }, auth.GetRtmpTargets());

            Assert.True(auth.IsAutoSelectLocation(new StartStreamArgs { Channel = new Channel { PreferredRtmpUrl = "rtmp://127.0.0.1/other" }, xsplitbwtest = true }));
            Assert.True(auth.IsAutoSelectLocation(new StartStreamArgs { Channel = new Channel() }));
            Assert.True(auth.IsAutoSelectLocation(new StartStreamArgs { Channel = new Channel { PreferredRtmpUrl = "rtmp://127.0.0.1/other" } }));
            Assert.False(auth.IsAutoSelectLocation(new StartStreamArgs { Channel = new Channel { PreferredRtmpUrl = url } }));

            // A channel title the account no longer has fails instead of using the stored channel.
            var title = auth.StreamChannel;
            auth.StreamChannel = "Gone";
            Assert.False(auth.GetRtmp(out url, out key));
            auth.StreamChannel = title;

            // A token the service rejects signs the user out and stops the stream.
            ((OAuthUStream)auth).ApiInstance.BearerToken = "rejected-token";
            var args = new StartStreamArgs { Channel = channel };
            auth.OnAfterGetBestLocationAsync(ref args);
            Assert.True(args.Cancel);
            Assert.Equal(Host.Text("msgReauthorizeRequired"), args.Exception.Message);
            Assert.False(((OAuthUStream)auth).HasSavedAuthentication);
        }

        [Fact]
        public void SignedOutBroadcastAsksToReauthorize()
        {
            StreamAuth auth = null;
            Host.Run(() => auth = Host.NewProps(new AddinHost(), new Channel()).StreamAuth);
            var args = new StartStreamArgs { Channel = new Channel { Password = "secret", PreferredRtmpUrl = "rtmp://127.0.0.1/live/1001" } };

            Assert.False(auth.IsAutoSelectLocation(args));
            Assert.False(auth.GetRtmp(args));
            Assert.IsType<ShowMessageException>(args.Exception);
            Assert.Equal(Host.Text("msgReauthorizeRequired"), args.Exception.Message);
            Assert.Null(args.Channel.Password);
            Assert.Equal(new Dictionary<string, string> { { "Default", "" } }, auth.GetRtmpTargets());
        }

        [Fact]
        public void BufferSizeIsOnlyRaised()
        {
            Host.Run(() =>
            {
                var props = Host.NewProps(new AddinHost(), new Channel());
                var low = new Channel { MaxBitrate = "2500k", BufferSize = "2000k" };
                var high = new Channel { MaxBitrate = "2500k", BufferSize = "3000k" };
                var unreadable = new Channel { MaxBitrate = "fast", BufferSize = "100k" };
                foreach (var channel in new[] { low, high, unreadable })
                    props.CustomFixChannelSettings(channel);

                Assert.Equal("2500k", low.BufferSize);
                Assert.Equal("3000k", high.BufferSize);
                Assert.Equal("100k", unreadable.BufferSize);
            });
        }

        [Fact]
        public void MaxPixelsFollowTheMeasuredRate()
        {
            Host.Run(() =>
            {
                var wizard = new AutoSetup(Host.NewProps(new AddinHost(), new Channel()));
                Assert.Equal(1280 * 720, wizard.GetMaxPixelsByDataRate(2900));
                Assert.Equal(960 * 540, wizard.GetMaxPixelsByDataRate(1200));
                // Below every resolution the framework's own estimate stays.
                Assert.Equal(100 * 1000L * 10 / 30, wizard.GetMaxPixelsByDataRate(100));
            });
        }

        [Fact]
        public void MonitorSkipsHiddenAndUnreadableCounts()
        {
            UStreamStreamMonitor monitor = null;
            Host.Run(() => monitor = (UStreamStreamMonitor)Host.NewProps(new AddinHost(), new Channel()).CreateStreamMonitor(""));
            monitor.OnRtmpCmdRecv(Viewers("3"));
            monitor.OnRtmpCmdRecv("<rtmp><value name=\"viewers\" value=\"8\"/><value name=\"viewers\" value=\"9\"/></rtmp>");
            monitor.OnRtmpCmdRecv("<rtmp><value value=\"8\"/></rtmp>");
            monitor.HideViewerCount = true;
            monitor.OnRtmpCmdRecv(Viewers("6"));

            Assert.Equal(3, monitor.Viewers);
            Assert.Equal(3, monitor.MaxViewers);
            Assert.Equal(3, monitor.TotalViewers);
        }

        [Fact]
        public void ProfileDataReadsBackAndCorruptValuesAreErased()
        {
            Host.Run(() =>
            {
                var props = Host.NewProps(new AddinHost(), new Channel());
                props.SetProfileData("profile-test", "name", "value");
                Assert.Equal("value", props.GetProfileDataUpdatable<string>("profile-test", "name"));

                props.SetProfileData("profile-test", "name", new[] { 1 });
                Assert.Null(props.GetProfileDataUpdatable<string>("profile-test", "name"));
                Assert.Null(props.GetProfileData<string>("profile-test", "name"));
            });
        }

        [Fact]
        public void RepliesThatDoNotParseAreRejected()
        {
            var api = new ParsingApi();
            Assert.Equal("TryParseResponse: Invalid response string", Assert.Throws<ArgumentException>(() => api.Parse<Token>("{")).Message);
            Assert.Equal("TryParseResponse: Response string does not match type argument", Assert.Throws<ArgumentException>(() => api.Parse<Token>("null")).Message);
            Assert.Same(Error.InvalidToken, api.Parse<RChannel>("{\"error\":\"invalid_token\"}").ErrorValue);

            // With no relative request the base address itself is asked, its query kept.
            var baseUrl = Environment.GetEnvironmentVariable("USTREAM_API_URL");
            Environment.SetEnvironmentVariable("USTREAM_API_URL", baseUrl + "?page=2");
            var rootApi = new ParsingApi();
            Environment.SetEnvironmentVariable("USTREAM_API_URL", baseUrl);
            Assert.Equal("not_found", rootApi.Get<RChannel>(null).error);
        }

        [Fact]
        public void WizardTestWithoutReadingsGoesBackToSignIn()
        {
            var props = Host.AddWithWizard(new AddinHost(), "0",
                Host.On<AutoSetup>(wizard => Host.Click(Host.Get<Button>(wizard, "btnAuth"))),
                Host.SignIn("alice", "alice-pass"),
                Host.Answer(Host.Text("lblBwTestFailed")),
                Host.On<AutoSetup>(wizard =>
                {
                    Assert.True(Host.Get<Panel>(wizard, "pnlStart").Visible);
                    Assert.False(Host.Get<Panel>(wizard, "pnlDataRate").Visible);
                    Assert.True(wizard.ClientRectangle.Contains(Host.Get<Button>(wizard, "btnNext").Bounds));
                    Assert.True(wizard.ClientRectangle.Contains(Host.Get<Button>(wizard, "btnSkipWizard").Bounds));
                    Host.Click(Host.Get<Button>(wizard, "btnSkipWizard"));
                }));
            Assert.Equal("alice", props.Channel.Username);
        }

        [Fact]
        public void CancelledWizardUndoesItsSignIn()
        {
            var props = Host.NewProps(new AddinHost(), new Channel());
            Host.Run(() => props.ShowDialog(),
                Host.On<UStreamProps>(form => Host.Click(Host.Get<Button>(form, "btnSetupWizard"))),
                Host.On<AutoSetup>(wizard => Host.Click(Host.Get<Button>(wizard, "btnAuth"))),
                Host.SignIn("bob", "bob-pass"),
                Host.On<AutoSetup>(wizard =>
                {
                    if (!Host.Get<Button>(wizard, "btnRedoTest").Visible)
                        return false;
                    Host.Raise(Host.Get<LinkLabel>(wizard, "lnkAutoBitrateResult"), "OnMouseEnter");
                    Assert.True(wizard.ClientRectangle.Contains(Host.Get<Button>(wizard, "btnCancel").Bounds));
                    Host.Click(Host.Get<Button>(wizard, "btnCancel"));
                    return true;
                }),
                Host.On<UStreamProps>(form => form.Close()));

            Assert.False(((OAuthUStream)props.StreamAuth).HasSavedAuthentication);
        }

        [Fact]
        public void AddingWhileStreamingIsCancelled()
        {
            Host.Run(() => Assert.Throws<ChannelPropsCanceledException>(() =>
                new UStreamProps(new ChannelPropsArgs { ShowWizardOnLoad = true, AddinHost = new AddinHost { IsStreaming = true }, Channel = new Channel() })));
        }

        [Fact]
        public void FormBandwidthTestSelectsTheIngestWithoutItsKey()
        {
            Host.Run(() => Host.NewProps(new AddinHost(), new Channel { StreamName = "old-key" }).ShowDialog(),
                Host.On<UStreamProps>(form => Host.Click(Host.Get<Label>(form, "lblAuthorize"))),
                Host.SignIn("alice", "alice-pass"),
                Host.On<UStreamProps>(form => Host.Click(Host.Get<Button>(form, "btnTestBw"))),
                Host.On<UStreamProps>(form =>
                {
                    if (!"rtmp://127.0.0.1/live/1001".Equals(Host.Get<ComboBox>(form, "cboIngest").SelectedValue))
                        return false;
                    form.Close();
                    return true;
                }));
        }
    }
}
