// Stand-in for the host program's add-in framework: the channel record and the small types the
// add-in passes around. Only the members the add-in calls, plus what the host keeps in them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace SplitMediaLabs.Xsplit.AddinFramework
{
    /// <summary>
    /// One streaming channel as the host stores it.
    /// </summary>
    public class Channel
    {
        public string Name { get; set; }
        public string ServiceName { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string StreamChannel { get; set; }
        public string StreamName { get; set; }
        public string RtmpUrl { get; set; }
        public string PreferredRtmpUrl { get; set; }
        public string MaxBitrate { get; set; }
        public string BufferSize { get; set; }
        public string Quality { get; set; }
        public string CBR { get; set; }
        public string KeyInt { get; set; }
        public string Preset { get; set; }
        public string VideoWidth { get; set; }
        public string VideoHeight { get; set; }
        public bool DontUseDefaultMixerResolution { get; set; }
        /// <summary>
        /// The encoder's extra parameters.
        /// </summary>
        public string CodecCommands { get; set; }
        public string ACodec { get; set; }
        public string ABitRate { get; set; }
        public string BandwidthTestLogfile { get; set; }
        public string[] X264Presets { get; set; }
        public string[] NVENCPresets { get; set; }
        public bool IsPreInstalled { get; set; }

        private Dictionary<string, string> _rtmpConfig = new Dictionary<string, string>();

        /// <summary>
        /// Extra RTMP settings the host hands to its RTMP client when the stream starts.
        /// </summary>
        public IDictionary<string, string> RtmpConfig
        {
            get { return _rtmpConfig; }
        }

        public void SetRtmpConfig(string key, string value)
        {
            _rtmpConfig[key] = value;
        }

        public Channel Clone()
        {
            var copy = (Channel)MemberwiseClone();
            copy._rtmpConfig = new Dictionary<string, string>(_rtmpConfig);
            return copy;
        }

        /// <summary>
        /// Copies every value the other channel holds; null and empty values are skipped, so this
        /// channel keeps its own there.
        /// </summary>
        public void CopyFrom2(Channel other)
        {
            foreach (var p in typeof(Channel).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var value = p.GetValue(other, null);
                if (p.CanWrite && value != null && !"".Equals(value))
                    p.SetValue(this, value, null);
            }
            foreach (var pair in other._rtmpConfig)
                _rtmpConfig[pair.Key] = pair.Value;
        }
    }

    public class ChannelPropsArgs
    {
        public bool ShowWizardOnLoad { get; set; }
        public SplitMediaLabs.Addin.AddinHost AddinHost { get; set; }
        public Channel Channel { get; set; }

        private Dictionary<string, int> _properties = new Dictionary<string, int>();

        /// <summary>
        /// Integer options the host passes to the add-in, such as debug switches.
        /// </summary>
        public IDictionary<string, int> Properties
        {
            get { return _properties; }
        }

        public int GetIntegerProperty(string name)
        {
            int value;
            return _properties.TryGetValue(name, out value) ? value : 0;
        }
    }

    /// <summary>
    /// Thrown by a properties form's constructor to tell the host to drop the form.
    /// </summary>
    public class ChannelPropsCanceledException : Exception
    {
        public ChannelPropsCanceledException(string message) : base(message) { }
    }

    /// <summary>
    /// An error whose message the host shows to the user as it is.
    /// </summary>
    public class ShowMessageException : Exception
    {
        public ShowMessageException(string message) : base(message) { }
    }

    /// <summary>
    /// An error that has already been handled; the host only stops.
    /// </summary>
    public class HandledException : Exception
    {
        public HandledException(string message) : base(message) { }
    }

    /// <summary>
    /// What the host and the stream authority exchange while a stream starts.
    /// </summary>
    public class StartStreamArgs
    {
        public Channel Channel { get; set; }
        public string RtmpUrl { get; set; }
        public string StreamName { get; set; }
        public bool xsplitbwtest { get; set; }
        public int AutoIngestTime { get; set; }
        public string AutoIngestUrl { get; set; }
        public string[][] PingTable { get; set; }
        public DisplayStore PingData { get; set; }
        public bool Cancel { get; set; }
        public Exception Exception { get; set; }
    }

    /// <summary>
    /// Results of the host's ingest ping, one line per row of the ping table.
    /// </summary>
    public class DisplayStore
    {
        private readonly List<string> _results = new List<string>();

        public IList<string> Results
        {
            get { return _results; }
        }

        public string ResultsToLogString(int index)
        {
            return _results[index];
        }
    }

    /// <summary>
    /// A mixer resolution the setup wizard can recommend, with its data-rate (kbps) and quality
    /// ranges.
    /// </summary>
    public class Resolution
    {
        public string Desc { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int MinDataRate { get; set; }
        public int MaxDataRate { get; set; }
        public int MinQuality { get; set; }
        public int MaxQuality { get; set; }
    }

    /// <summary>
    /// Host-wide switches.
    /// </summary>
    public static class StaticClass
    {
        public static bool KeepMainWindowAlwaysOnTop { get; set; }
        public static bool StreamBWAutoAdjust { get; set; }
    }

    /// <summary>
    /// The computer's hardware rating.
    /// </summary>
    public class WinSPR
    {
        private readonly long _maxPixels;

        public WinSPR(long maxPixels)
        {
            _maxPixels = maxPixels;
        }

        public bool IsResCapable(long pixels)
        {
            return pixels <= _maxPixels;
        }
    }

    /// <summary>
    /// One saved profile: named values stored as bytes.
    /// </summary>
    public class ServiceProperties
    {
        private readonly Dictionary<string, byte[]> _data = new Dictionary<string, byte[]>();

        public byte[] GetDataProperty(string name)
        {
            byte[] data;
            return _data.TryGetValue(name, out data) ? data : null;
        }

        public void SetDataProperty(string name, byte[] data)
        {
            if (data == null)
                _data.Remove(name);
            else
                _data[name] = data;
        }
    }

    public class ServicePropertiesList : List<ServiceProperties>
    {
        public string Id { get; set; }
    }

    public static class Utils
    {
        public static float DpiScaleX
        {
            get { return XSplit.ControlLibrary.Utils.DpiScaleX; }
        }

        public static float DpiScaleY
        {
            get { return XSplit.ControlLibrary.Utils.DpiScaleY; }
        }

        public static void WriteToDebugView(string message)
        {
            WriteToDebugView(message, null);
        }

        public static void WriteToDebugView(string message, string category)
        {
            Trace.WriteLine(message, category);
        }

        public static void LogException(Exception e)
        {
            Trace.WriteLine(e.ToString(), "exception");
        }
    }
}

namespace SplitMediaLabs.Stream
{
    /// <summary>
    /// One upload measurement of the bandwidth test.
    /// </summary>
    public class BandwidthReading
    {
        public string Url { get; set; }
        public int Kbps { get; set; }
    }
}
