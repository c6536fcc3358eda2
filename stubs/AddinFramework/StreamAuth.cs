// Stand-in for the host program's add-in framework: the stream authority base that a channel
// add-in derives from, and the viewer-statistics monitor the host feeds with RTMP messages.
using System.Collections.Generic;
using System.Net;

namespace SplitMediaLabs.Xsplit.AddinFramework
{
    public delegate bool VerifyCertErrorDelegate(string url, HttpWebRequest request, out bool usesFailoverAuth);
    public delegate void ShowCertErrorDelegate(string message, string title, string icon);

    public class OAuthBase
    {
        /// <summary>
        /// Asked when a secure request meets a certificate error.
        /// </summary>
        public static VerifyCertErrorDelegate VerifyCertErrorHandler2;
        /// <summary>
        /// Shows a certificate error to the user.
        /// </summary>
        public static ShowCertErrorDelegate ShowCertErrorHandler2;
    }

    /// <summary>
    /// What the host asks a channel add-in when it lists channels and starts a stream. The host
    /// keeps Channel, Username and StreamChannel in step with the properties form.
    /// </summary>
    public class StreamAuth : OAuthBase
    {
        public virtual string ApiDomain
        {
            get { return null; }
        }

        public string Username { get; set; }
        public string Password { get; set; }
        public string StreamChannel { get; set; }
        public Channel Channel { get; set; }

        public virtual bool CheckRtmp()
        {
            return false;
        }

        public virtual Dictionary<string, string> GetChannels()
        {
            return new Dictionary<string, string>();
        }

        public virtual Dictionary<string, string> GetRtmpTargets()
        {
            return new Dictionary<string, string>();
        }

        public virtual bool GetRtmp(out string rtmpUrl, out string streamName)
        {
            rtmpUrl = Channel == null ? null : Channel.RtmpUrl;
            streamName = Channel == null ? null : Channel.StreamName;
            return true;
        }

        public virtual bool GetRtmp(StartStreamArgs streamArgs)
        {
            return streamArgs.Channel != null;
        }

        public virtual bool IsAutoSelectLocation(StartStreamArgs streamArgs)
        {
            return false;
        }

        public virtual void OnBeforeGetBestLocationAsync(StartStreamArgs streamArgs)
        {
        }

        public virtual void OnAfterGetBestLocationAsync(ref StartStreamArgs streamArgs)
        {
        }
    }
}

namespace SplitMediaLabs.StreamingSdk
{
    public delegate void RtmpCmdRecvDelegate(string cmd);

    /// <summary>
    /// Viewer statistics of a running stream.
    /// </summary>
    public interface IStreamStat
    {
        int Viewers { get; }
        int MaxViewers { get; }
        int TotalViewers { get; }

        /// <summary>
        /// The host hands each RTMP command message the server pushes to the monitor here.
        /// </summary>
        void OnRtmpCmdRecv(string cmd);
    }

    public class StreamMonitor : IStreamStat
    {
        protected int _viewers;
        protected int _maxViewers;
        protected int _totalViewers;
        private RtmpCmdRecvDelegate _rtmpCmdRecvHandler;

        public bool HideViewerCount { get; set; }

        public int Viewers
        {
            get { return _viewers; }
        }

        public int MaxViewers
        {
            get { return _maxViewers; }
        }

        public int TotalViewers
        {
            get { return _totalViewers; }
        }

        protected void SetRtmpCmdRecvHandler(RtmpCmdRecvDelegate handler)
        {
            _rtmpCmdRecvHandler = handler;
        }

        public void OnRtmpCmdRecv(string cmd)
        {
            if (_rtmpCmdRecvHandler != null)
                _rtmpCmdRecvHandler(cmd);
        }
    }
}
