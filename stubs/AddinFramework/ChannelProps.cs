// Stand-in for the host program's add-in framework: the base of every channel form, holding the
// channel, the stream authority, the host's text lookup and the profile data the host keeps for
// add-ins (in memory, for the life of the host process).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using SplitMediaLabs.Addin;

namespace SplitMediaLabs.Xsplit.AddinFramework
{
    public class ChannelProps : Form
    {
        private static readonly Dictionary<string, ServiceProperties> Profiles = new Dictionary<string, ServiceProperties>();

        private Channel _channel;
        private ResourceManager _texts;
        protected internal StreamAuth _oAuth;
        protected ServicePropertiesList _serviceProfiles;
        protected string _serviceName;
        protected bool isAdding;
        public bool devDebug;
        public bool pvDebug;

        public ChannelProps()
        {
            DefaultCodec = "0";
            ChannelDefaults2 = new Channel
            {
                MaxBitrate = "1500k",
                BufferSize = "1500k",
                Quality = "10",
                CBR = "1",
                KeyInt = "2",
                Preset = "veryfast",
                CodecCommands = "",
                VideoWidth = "0",
                VideoHeight = "0",
                ACodec = "AAC",
                ABitRate = "128000"
            };
        }

        public AddinHost Host { get; set; }
        public string DefaultCodec { get; set; }
        public bool UseDefaultStageResolution { get; set; }

        /// <summary>
        /// Plain x264 defaults for a new channel.
        /// </summary>
        public Channel ChannelDefaults2 { get; private set; }

        /// <summary>
        /// The smallest buffer size is the max bitrate times this.
        /// </summary>
        public int MaxBitrateToBufferSizeMultiplier
        {
            get { return 1; }
        }

        public virtual Guid _serviceId
        {
            get { return Guid.Empty; }
        }

        public Guid ServiceId
        {
            get { return _serviceId; }
        }

        public StreamAuth StreamAuth
        {
            get { return _oAuth; }
            set { _oAuth = value; }
        }

        public StreamAuth OAuth
        {
            get { return _oAuth; }
        }

        public virtual Channel Channel
        {
            get { return _channel; }
            set
            {
                _channel = value;
                if (_oAuth != null)
                    _oAuth.Channel = value;
            }
        }

        protected internal virtual string FlashUserAgent
        {
            get { return null; }
        }

        /// <summary>
        /// Looks the key up in the add-in's text table (its embedded Strings resources), else
        /// gives the key.
        /// </summary>
        public string GetLocalizedText(string key)
        {
            return GetLocalizedText(key, key);
        }

        public string GetLocalizedText(string key, string defaultText)
        {
            if (_texts == null)
            {
                var assembly = GetType().Assembly;
                var table = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(".Strings.resources"));
                if (table != null)
                    _texts = new ResourceManager(table.Substring(0, table.Length - ".resources".Length), assembly);
            }
            var text = _texts == null ? null : _texts.GetString(key);
            return text ?? defaultText;
        }

        public void FixChannelSettings()
        {
            OnBeforeFixChannelSettings(!isAdding);
        }

        protected virtual void OnBeforeFixChannelSettings(bool isEditing)
        {
        }

        /// <summary>
        /// Whether the service's secure port can be reached; the stand-in has no such check.
        /// </summary>
        public bool CheckPort443(bool showError)
        {
            return true;
        }

        public void WriteLogLine(string line)
        {
            Trace.WriteLine(line ?? "");
        }

        #region Profile data
        private static ServiceProperties GetProfile(string profileId)
        {
            ServiceProperties profile;
            if (!Profiles.TryGetValue(profileId, out profile))
                Profiles[profileId] = profile = new ServiceProperties();
            return profile;
        }

        public void SetProfileData(string profileId, string name, object value)
        {
            byte[] data = null;
            if (value != null)
            {
                using (var stream = new MemoryStream())
                {
                    new BinaryFormatter().Serialize(stream, value);
                    data = stream.ToArray();
                }
            }
            GetProfile(profileId).SetDataProperty(name, data);
        }

        public void LoadServiceProfile(string profileId)
        {
            _serviceProfiles = new ServicePropertiesList { Id = profileId };
            _serviceProfiles.Add(GetProfile(profileId));
        }

        public static object BytesToObject(byte[] data)
        {
            using (var stream = new MemoryStream(data))
                return new BinaryFormatter().Deserialize(stream);
        }
        #endregion
    }

    /// <summary>
    /// The host's modal message box.
    /// </summary>
    public class frmMessageBox : Form
    {
        private frmMessageBox(string text, string caption, MessageBoxButtons buttons)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(380, 130);
            Controls.Add(new Label { Name = "lblMessage", Text = text, Location = new Point(12, 12), Size = new Size(356, 76) });
            var results = buttons == MessageBoxButtons.YesNo ? new[] { DialogResult.Yes, DialogResult.No } : new[] { DialogResult.OK };
            for (var i = 0; i < results.Length; i++)
            {
                var button = new Button { Text = results[i].ToString(), DialogResult = results[i], Location = new Point(ClientSize.Width - 87 * (results.Length - i), 96), Size = new Size(75, 23) };
                Controls.Add(button);
                if (i == 0)
                    AcceptButton = button;
            }
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(null, text, caption, buttons, icon);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (var box = new frmMessageBox(text, caption, buttons))
                return box.ShowDialog(owner);
        }
    }
}
