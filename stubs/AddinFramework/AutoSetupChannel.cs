// Stand-in for the host program's add-in framework: the setup-wizard base and the bandwidth test.
// The test measures nothing: its upload rate comes from the host's setting (HOST_UPLOAD_KBPS).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SplitMediaLabs.Addin;
using SplitMediaLabs.Stream;
using XSplit.ControlLibrary;

namespace SplitMediaLabs.Xsplit.AddinFramework
{
    public class TestBandwidthDialogOptions
    {
        public string MaxBitrate { get; set; }
        public bool AutoClose { get; set; }
        public bool AutoCloseWithDetailsOpen { get; set; }
        public bool HideLine1 { get; set; }
        public bool HideLogsLink { get; set; }
        public bool devDebug { get; set; }
        public bool pvDebug { get; set; }
        public string LogFile { get; set; }
    }

    public class TestBandwidthProgressEventArgs : EventArgs
    {
        public BandwidthTester.TestStage Stage { get; set; }
        public string Status { get; set; }
        public long ElapseCount { get; set; }
        public long ElapseMax { get; set; }
        public string BestLocationUrl { get; set; }
        public string BestLocationName { get; set; }
        public int MaxSpeed { get; set; }
        public int Speed { get; set; }
    }

    public class TestBandwidthEventArgs : EventArgs
    {
        public TestBandwidthEventArgs()
        {
            Readings = new List<BandwidthReading>();
        }

        public string BestLocationUrl { get; set; }
        public string BestLocationName { get; set; }
        /// <summary>
        /// The measured upload rate in kbps.
        /// </summary>
        public int SuggestedMaxRate { get; set; }
        public string LogFile { get; set; }
        public bool Canceled { get; set; }
        public List<BandwidthReading> Readings { get; private set; }
    }

    /// <summary>
    /// Tests the upload to the first of the stream authority's targets on a worker thread and
    /// reports each stage from there.
    /// </summary>
    public class BandwidthTester
    {
        public enum TestStage
        {
            StartTestConnection,
            SelfTestStarted,
            SelfTestCompleted,
            UpdateStatus,
            StartDownloadTest,
            DownloadProgress,
            UpdateByteRead,
            StartUploadTest,
            UploadProgress
        }

        private const int Steps = 5;
        private readonly KeyValuePair<string, string> _target;
        private readonly int _maxSpeed;
        private readonly string _logFile;
        private readonly Action<BandwidthTester, TestBandwidthProgressEventArgs> _progress;
        private readonly Action<BandwidthTester, TestBandwidthEventArgs> _success;
        private readonly Action<BandwidthTester, TestBandwidthEventArgs> _failure;
        private volatile bool _stopped;

        internal BandwidthTester(StreamAuth auth, int maxSpeed, string logFile,
            Action<BandwidthTester, TestBandwidthProgressEventArgs> progress,
            Action<BandwidthTester, TestBandwidthEventArgs> success,
            Action<BandwidthTester, TestBandwidthEventArgs> failure)
        {
            _target = auth.GetRtmpTargets().FirstOrDefault(t => !String.IsNullOrEmpty(t.Value));
            _maxSpeed = maxSpeed;
            _logFile = logFile;
            _progress = progress;
            _success = success;
            _failure = failure;
            ThreadPool.QueueUserWorkItem(delegate { Run(); });
        }

        /// <summary>
        /// Cancels the test; nothing more is reported.
        /// </summary>
        public void Stop()
        {
            _stopped = true;
        }

        private void Run()
        {
            var upload = _target.Value == null ? 0 : AddinHost.UploadKbps;
            Report(new TestBandwidthProgressEventArgs { Stage = TestStage.StartTestConnection });
            Report(new TestBandwidthProgressEventArgs { Stage = TestStage.UpdateStatus, BestLocationUrl = _target.Value, BestLocationName = _target.Key });
            Report(new TestBandwidthProgressEventArgs { Stage = TestStage.StartUploadTest, MaxSpeed = _maxSpeed });
            for (var i = 1; i <= Steps; i++)
                Report(new TestBandwidthProgressEventArgs { Stage = TestStage.UploadProgress, MaxSpeed = _maxSpeed, Speed = upload * i / Steps });

            var result = new TestBandwidthEventArgs { BestLocationUrl = _target.Value, BestLocationName = _target.Key, SuggestedMaxRate = upload, LogFile = _logFile };
            if (upload > 0)
                result.Readings.Add(new BandwidthReading { Url = _target.Value, Kbps = upload });
            if (!_stopped)
                (upload > 0 ? _success : _failure)(this, result);
        }

        private void Report(TestBandwidthProgressEventArgs e)
        {
            Thread.Sleep(100);
            if (!_stopped)
                _progress(this, e);
        }
    }

    /// <summary>
    /// Base of a channel add-in's setup wizard.
    /// </summary>
    public class AutoSetupChannel : ChannelProps
    {
        public AutoSetupChannel()
        {
            MaxBitrate = 3000;
            DefaultResolutions = new List<Resolution>
            {
                new Resolution { Desc = "360p", Width = 640, Height = 360, MinDataRate = 400, MaxDataRate = 800, MinQuality = 20, MaxQuality = 24 },
                new Resolution { Desc = "480p", Width = 854, Height = 480, MinDataRate = 800, MaxDataRate = 1200, MinQuality = 18, MaxQuality = 22 },
                new Resolution { Desc = "540p", Width = 960, Height = 540, MinDataRate = 1200, MaxDataRate = 1800, MinQuality = 16, MaxQuality = 20 },
                new Resolution { Desc = "720p", Width = 1280, Height = 720, MinDataRate = 1800, MaxDataRate = 3000, MinQuality = 14, MaxQuality = 18 }
            };
        }

        public byte Mode { get; set; }
        public LinkColors LinkColors { get; set; }

        /// <summary>
        /// From the smallest to the largest.
        /// </summary>
        public IList<Resolution> DefaultResolutions { get; set; }

        /// <summary>
        /// The highest bitrate (kbps) the wizard sets.
        /// </summary>
        public int MaxBitrate { get; set; }

        public BandwidthTester TestBandwidthEx(TestBandwidthDialogOptions options)
        {
            return new BandwidthTester(StreamAuth, int.Parse(options.MaxBitrate), options.LogFile,
                OnTestBandwidthExProgressChanged, OnTestBandwidthExSuccess, OnTestBandwidthExFailure);
        }

        protected virtual void OnTestBandwidthExProgressChanged(BandwidthTester sender, TestBandwidthProgressEventArgs obj)
        {
        }

        protected virtual void OnTestBandwidthExSuccess(BandwidthTester sender, TestBandwidthEventArgs obj)
        {
        }

        protected virtual void OnTestBandwidthExFailure(BandwidthTester sender, TestBandwidthEventArgs obj)
        {
        }

        /// <summary>
        /// The largest frame a data rate (kbps) carries, at a tenth of a bit per pixel and 30 fps.
        /// </summary>
        protected internal virtual long GetMaxPixelsByDataRate(int dataRate)
        {
            return dataRate * 1000L * 10 / 30;
        }

        protected void ApplyTheme()
        {
            if (LinkColors == null)
                return;
            foreach (var link in Descendants(this).OfType<LinkLabel>())
            {
                link.ActiveLinkColor = LinkColors.ActiveLinkColor;
                link.LinkColor = LinkColors.LinkColor;
                link.DisabledLinkColor = LinkColors.DisabledLinkColor;
                link.VisitedLinkColor = LinkColors.VisitedLinkColor;
            }
        }

        private static IEnumerable<Control> Descendants(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        protected void ResetControlSkins(Control control)
        {
            control.Invalidate(true);
        }
    }
}
