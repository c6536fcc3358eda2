using System;
using System.Linq;
using System.Windows.Forms;
using SplitMediaLabs.Addin;
using SplitMediaLabs.StreamingSdk;
using SplitMediaLabs.Xsplit.AddinFramework;
using UStreamAddIn;
using Xunit;

namespace UStreamAddIn.Tests
{
    /// <summary>
    /// One test a job, run as the host runs the add-in.
    /// </summary>
    [Collection("host")]
    public class JobTests
    {
        [Fact]
        public void SetupWizardAddsAChannel()
        {
            var host = new AddinHost();
            var props = Host.AddWithWizard(host, "1000",
                Host.On<AutoSetup>(wizard => Host.Click(Host.Get<Button>(wizard, "btnAuth"))),
                Host.SignIn("alice", "alice-pass"),
                Host.On<AutoSetup>(wizard =>
                {
                    if (!Host.Get<Button>(wizard, "btnRedoTest").Visible)
                        return false;
                    var rows = Host.Get<ListView>(wizard, "lvwResolutions").Items.Cast<ListViewItem>();
                    Assert.Equal(new[] { "/", "/", "X", "X" }, rows.Select(row => row.SubItems[1].Text));
                    Assert.Equal(new[] { "/", "/", "/", "/" }, rows.Select(row => row.SubItems[2].Text));
                    Assert.Equal("480p", rows.Single(row => row.Selected).Text);
                    Assert.Equal(String.Format(Host.Text("fmtAutoBitrateResult"), 900), Host.Get<LinkLabel>(wizard, "lnkAutoBitrateResult").Text);
                    Assert.Equal(String.Format(Host.Text("fmtAutoIngestAfter"), "Default"), Host.Get<LinkLabel>(wizard, "lnkAutoIngestResult").Text);
                    Host.Click(Host.Get<Button>(wizard, "btnNext"));
                    return true;
                }),
                Host.Answer(String.Format(Host.Text("msgConfirmMixerResFpsAdjustment"), "480p"), DialogResult.Yes));

            var channel = props.Channel;
            Assert.Equal("UStream - Alice Main", channel.Name);
            Assert.Equal("alice", channel.Username);
            Assert.Equal("Alice Main", channel.StreamChannel);
            Assert.Equal("1000k", channel.MaxBitrate);
            Assert.Equal("1000k", channel.BufferSize);
            Assert.Equal("15", channel.Quality);
            Assert.Equal("96000", channel.ABitRate);
            Assert.Equal("854,480", host.GetProperty("resolution"));
        }

        [Fact]
        public void PropertiesFormSavesTheSignedInChannel()
        {
            var host = new AddinHost();
            var props = Host.NewProps(host, new Channel());
            Host.Run(() => Assert.Equal(DialogResult.OK, props.ShowDialog()),
                Host.On<UStreamProps>(form => Host.Click(Host.Get<Label>(form, "lblAuthorize"))),
                Host.SignIn("alice", "alice-pass"),
                Host.On<UStreamProps>(form =>
                {
                    var channels = Host.Get<ComboBox>(form, "cboStreamChannel");
                    Assert.Equal(new[] { "Alice Main", "Alice Backup" }, channels.Items.Cast<string>());
                    Assert.Equal("Alice Main", channels.Text);
                    Assert.Equal("alice", Host.Get<TextBox>(form, "txtAccount").Text);
                    Host.Get<NumericUpDown>(form, "numMaxBitrate").Value = 2000;
                    Host.Click(Host.Get<Button>(form, "btnOK"));
                }));
            Assert.Equal("2000k", props.Channel.BufferSize);

            // The token and the active channel were saved: the channel opens signed in.
            var again = Host.NewProps(host, props.Channel);
            Host.Run(() => again.ShowDialog(),
                Host.On<UStreamProps>(form =>
                {
                    Assert.Equal(Host.Text("lblDeauthorize"), Host.Get<Label>(form, "lblAuthorize").Text);
                    Assert.Equal("Alice Main", Host.Get<ComboBox>(form, "cboStreamChannel").Text);
                    form.Close();
                }));
        }

        [Fact]
        public void VideoEncodingDialogSwitchesBframes()
        {
            var props = Host.NewProps(new AddinHost(), new Channel());
            Host.Run(() => props.ShowDialog(),
                Host.On<UStreamProps>(form => Host.Click(Host.Get<Button>(form, "btnConfigure"))),
                Host.On<UStreamVideoEncodingConfig>(dialog =>
                {
                    Host.Get<RadioButton>(dialog, "rbBframesNo").Checked = true;
                    Assert.Equal(Constants.VENC_PARAM_NO_BFRAMES, Host.Get<TextBox>(dialog, "txtExtra").Text);
                    Host.Click(Host.Get<Button>(dialog, "btnOK"));
                }),
                Host.On<UStreamProps>(form =>
                {
                    Assert.Equal(Constants.VENC_PARAM_NO_BFRAMES, props.Channel.CodecCommands);
                    Host.Click(Host.Get<Button>(form, "btnConfigure"));
                }),
                Host.On<UStreamVideoEncodingConfig>(dialog =>
                {
                    Assert.True(Host.Get<RadioButton>(dialog, "rbBframesNo").Checked);
                    var extra = Host.Get<TextBox>(dialog, "txtExtra");
                    extra.Text = "&ex:keyint:60";
                    Host.Raise(extra, "OnLeave");
                    Assert.True(Host.Get<RadioButton>(dialog, "rbBframesYes").Checked);
                    Host.Get<RadioButton>(dialog, "rbBframesNo").Checked = true;
                    Assert.Equal("&ex:b-frames:0&ex:keyint:60", extra.Text);
                    Host.Get<RadioButton>(dialog, "rbBframesYes").Checked = true;
                    Assert.Equal("&ex:keyint:60", extra.Text);
                    dialog.Close();
                }),
                Host.On<UStreamProps>(form => form.Close()));
        }

        [Fact]
        public void BroadcastGetsTheStreamingKey()
        {
            var host = new AddinHost();
            var props = Host.AddSignedInChannel(host, "alice", "alice-pass");
            var channel = props.Channel;
            var auth = props.StreamAuth;
            var args = new StartStreamArgs { Channel = channel, StreamName = channel.StreamName };

            Assert.True(auth.IsAutoSelectLocation(args));
            auth.OnBeforeGetBestLocationAsync(args);
            Assert.False(host.MainMenuEnabled);
            args.AutoIngestUrl = auth.GetRtmpTargets()["Backup 1"];
            auth.OnAfterGetBestLocationAsync(ref args);
            Assert.True(host.MainMenuEnabled);
            Assert.False(args.Cancel);
            args.StreamName = channel.StreamName;
            Assert.True(auth.GetRtmp(args));

            Assert.Equal("key-alice-1001", channel.StreamName);
            Assert.Equal("rtmp://127.0.0.1:1936/live/1001?streamingKey=***", channel.RtmpConfig["RtmpUrlObf"]);
            Assert.Equal("broadcaster", channel.RtmpConfig["rtmp_application"]);
            Assert.Matches("^0[0-9][0-9]$", channel.RtmpConfig["rtmp_streamNamePrefix"]);
            Assert.Equal(new[] { "Default", "Backup 1" }, auth.GetRtmpTargets().Keys);
            Assert.Equal("rtmp://127.0.0.1/live/1001?streamingKey=key-alice-1001", auth.GetRtmpTargets()["Default"]);
        }

        [Fact]
        public void MonitorCountsViewers()
        {
            IStreamStat monitor = null;
            Host.Run(() => monitor = Host.NewProps(new AddinHost(), new Channel()).CreateStreamMonitor("Alice Main"));
            foreach (var viewers in new[] { 5, 9, 4, 7 })
                monitor.OnRtmpCmdRecv(String.Format("<rtmp><value name=\"viewers\" value=\"{0}\"/></rtmp>", viewers));

            Assert.Equal(7, monitor.Viewers);
            Assert.Equal(9, monitor.MaxViewers);
            Assert.Equal(12, monitor.TotalViewers);
        }
    }
}
