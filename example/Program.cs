/*
 * Builds a host with a visible main form and creates the add-in's properties form with its wizard
 * shown at load. A cancelled wizard ends the run through ChannelPropsCanceledException. If the
 * properties dialog closes with OK, Main prints the channel's settings and hands the form's stream
 * authority to Broadcast. Broadcast runs the authority's calls in a fixed order. Only when the
 * stream starts does Monitor get a stream monitor, which then reads standard input until it ends.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using SplitMediaLabs.Addin;
using SplitMediaLabs.Xsplit.AddinFramework;
using UStreamAddIn;

namespace Example
{
    /// <summary>
    /// Does the host program's part: adds a channel with the add-in's wizard, shows its properties
    /// form, starts a broadcast through its stream authority and feeds its viewer monitor with the
    /// RTMP command messages read from standard input, one per line.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            var host = new AddinHost { MainForm = new Form { Text = "Host" } };
            host.MainForm.Show();

            UStreamProps props;
            try
            {
                // With ShowWizardOnLoad set, the wizard runs inside this constructor, so
                // cancelling it throws here before any form exists to dispose.
                props = new UStreamProps(new ChannelPropsArgs { ShowWizardOnLoad = true, AddinHost = host, Channel = new Channel() });
            }
            catch (ChannelPropsCanceledException)
            {
                Console.WriteLine("Adding the channel was cancelled.");
                return;
            }

            // Disposes the properties form on every way out of this block, including the early
            // return when the dialog is cancelled.
            using (props)
            {
                if (props.ShowDialog(host.MainForm) != DialogResult.OK)
                {
                    Console.WriteLine("The channel properties were cancelled.");
                    return;
                }

                var channel = props.Channel;
                Console.WriteLine("Channel: {0}", channel.Name);
                Console.WriteLine("Account: {0}", channel.Username);
                Console.WriteLine("Stream channel: {0}", channel.StreamChannel);
                Console.WriteLine("Bitrate: {0}, buffer size: {1}, quality: {2}, audio bitrate: {3}", channel.MaxBitrate, channel.BufferSize, channel.Quality, channel.ABitRate);
                Console.WriteLine("Extra parameters: {0}", channel.CodecCommands);
                // An empty or null preferred URL prints as "auto".
                Console.WriteLine("Ingest: {0}", String.IsNullOrEmpty(channel.PreferredRtmpUrl) ? "auto" : channel.PreferredRtmpUrl);
                Console.WriteLine("Mixer: {0}x{1} at {2} fps", host.MixerWidth, host.MixerHeight, host.FrameRate);

                if (Broadcast(props.StreamAuth, channel))
                    Monitor(props.CreateStreamMonitor(channel.StreamChannel));
            }
        }

        /// <summary>
        /// Returns true only when auth.GetRtmp(args) reports a start. Any exception thrown along
        /// the way is stored in args.Exception and printed by the failure branch, not rethrown.
        /// </summary>
        private static bool Broadcast(StreamAuth auth, Channel channel)
        {
            var args = new StartStreamArgs { Channel = channel, RtmpUrl = channel.RtmpUrl, StreamName = channel.StreamName };
            var started = false;
            try
            {
                // Two routes choose the ingest. With auto-select, AutoIngestUrl is set between the
                // before and after calls. Otherwise, if CheckRtmp passes, GetRtmp(out, out)
                // supplies the URL and stream name, and a false result cancels the start.
                if (auth.IsAutoSelectLocation(args))
                {
                    auth.OnBeforeGetBestLocationAsync(args);
                    // FirstOrDefault skips targets with an empty URL and gives null when every
                    // target is empty or there are none.
                    args.AutoIngestUrl = auth.GetRtmpTargets().Values.FirstOrDefault(url => url.Length > 0);
                    // Passed by ref, so the authority can replace args, including its Cancel flag.
                    auth.OnAfterGetBestLocationAsync(ref args);
                }
                else if (auth.CheckRtmp())
                {
                    string url, streamName;
                    args.Cancel = !auth.GetRtmp(out url, out streamName);
                    channel.PreferredRtmpUrl = url;
                    channel.StreamName = streamName;
                }

                // A cancel leaves started false and args.Exception null, so the output reads
                // "Error: none given".
                if (!args.Cancel)
                {
                    // Read again because the manual branch above may have replaced
                    // channel.StreamName.
                    args.StreamName = channel.StreamName;
                    started = auth.GetRtmp(args);
                }
            }
            catch (Exception e)
            {
                args.Exception = e;
            }

            if (!started)
            {
                Console.WriteLine("Error: {0}", args.Exception == null ? "none given" : args.Exception.Message);
                Console.WriteLine("The stream did not start.");
                return false;
            }

            string masked;
            // If the key is missing, masked stays null and the line prints with an empty URL.
            channel.RtmpConfig.TryGetValue("RtmpUrlObf", out masked);
            Console.WriteLine("Streaming to {0}", masked);
            Console.WriteLine("Stream name: {0}", channel.StreamName);
            foreach (var setting in channel.RtmpConfig)
                Console.WriteLine("RTMP config {0} = {1}", setting.Key, setting.Value);
            foreach (var target in auth.GetRtmpTargets())
                Console.WriteLine("Target {0}: {1}", target.Key, target.Value);
            return true;
        }

        /// <summary>
        /// Reads until standard input ends, when ReadLine returns null. A line that makes the
        /// monitor throw is reported and skipped, and the counts are still printed after every
        /// line, ignored or not.
        /// </summary>
        private static void Monitor(SplitMediaLabs.StreamingSdk.IStreamStat monitor)
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    monitor.OnRtmpCmdRecv(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Ignored message: {0}", e.Message);
                }
                Console.WriteLine("Viewers: {0} now, {1} peak, {2} total", monitor.Viewers, monitor.MaxViewers, monitor.TotalViewers);
            }
        }
    }
}
