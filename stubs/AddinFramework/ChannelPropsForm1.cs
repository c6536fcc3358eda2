// Stand-in for the host program's add-in framework: the channel properties form a channel add-in
// derives from. Its controls are laid out plainly; the add-in moves the ones it shows.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SplitMediaLabs.StreamingSdk;

namespace SplitMediaLabs.Xsplit.AddinFramework
{
    public class ChannelPropsForm1 : ChannelProps
    {
        protected bool fetchChannels;
        protected bool programmaticChange;
        protected bool isNV;
        protected string _cbrmode;

        protected GroupBox grpChannelCustom;
        protected ComboBox cboFlashUserAgent2;
        protected GroupBox grpChannel;
        protected Label lblChannel;
        protected Label lblLiveUsername;
        protected TextBox txtUsername;
        protected Label lblLivePassword;
        protected TextBox txtPassword;
        protected Label lblStreamChannel;
        protected ComboBox cboStreamChannel;
        protected Label lblIngest;
        protected ComboBox cboIngest;
        protected Panel pnlBwTest;
        protected Button btnTestBw;
        protected GroupBox grpVideoEncoding;
        protected Label lblBitrate;
        protected NumericUpDown numMaxBitrate;
        protected NumericUpDown numMaxBitrate2;
        protected TextBox txtnumBitrate;
        protected ComboBox cboMode;
        protected Panel pnlNConfigure;
        protected Button btnConfigure;
        protected Panel pnlNExtra;
        protected Panel pnlNBuffer;
        protected Label lblNVBuffer;
        protected Panel pnlNResolution;
        protected Panel pnlNPreset;
        protected Panel pnlNMaxKeyint;
        protected Panel pnlNQuality;
        protected Panel pnlStrictCBR;
        protected Panel pnlNFPS;
        protected PictureBox pictureBox2;
        protected GroupBox grpAudioEncoding;
        protected ComboBox cboAudioCodec;
        protected ComboBox cboAudioBitrate;
        protected ComboBox cboAudioFormat;
        protected GroupBox grpNetworkConnection;
        protected ComboBox cboAdapter;
        protected CheckBox chkRecordStream;
        protected Label lblVersion;
        protected FlowLayoutPanel flpMultitrack;
        protected PictureBox pbMultitrack;
        protected FlowLayoutPanel flpStreamDelay;
        protected NumericUpDown numStreamDelay;
        protected LinkLabel lnkSignUpHere;
        protected Button btnDeleteChannel;
        protected Button btnOK;
        protected Button btnCancel;
        protected PictureBox pictureBox1;
        protected Panel pnlMainBorder;

        public ChannelPropsForm1()
        {
            InitializeComponent();
        }

        public bool FetchChannelsOnUsernameInput { get; set; }
        public bool RequiresLogin { get; set; }
        public bool SelectFlashUserAgent { get; set; }
        public string SignUpLinkText { get; set; }
        public string SignUpLinkUrl { get; set; }

        protected virtual bool UseKbitAudioRate
        {
            get { return false; }
        }

        #region Host behaviour
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            SetChannelToUi();
        }

        protected internal virtual void SetChannelToUi()
        {
            programmaticChange = true;
            txtUsername.Text = Channel.Username;
            txtPassword.Text = Channel.Password;
            numMaxBitrate.Value = numMaxBitrate2.Value = Math.Min(numMaxBitrate.Maximum, Kbps(Channel.MaxBitrate));
            lblNVBuffer.Text = Channel.BufferSize;
            _cbrmode = Channel.CBR;
            cboAudioCodec.Text = Channel.ACodec;
            cboAudioBitrate.Text = Channel.ABitRate;
            FetchChannels();
            cboStreamChannel.Text = Channel.StreamChannel;
            programmaticChange = false;
        }

        protected void SetChannelFromUi()
        {
            Channel.Username = txtUsername.Text;
            Channel.Password = txtPassword.Text;
            Channel.StreamChannel = StreamAuth.StreamChannel = cboStreamChannel.Text;
            Channel.PreferredRtmpUrl = cboIngest.SelectedValue as string;
            Channel.MaxBitrate = String.Format("{0}k", numMaxBitrate.Value);
            Channel.BufferSize = lblNVBuffer.Text;
            Channel.CBR = _cbrmode;
            Channel.ACodec = cboAudioCodec.Text;
            Channel.ABitRate = cboAudioBitrate.Text;
        }

        private static decimal Kbps(string rate)
        {
            decimal value;
            decimal.TryParse((rate ?? "").Replace("k", ""), out value);
            return value;
        }

        /// <summary>
        /// Fills the channel list and the ingest list (the targets' addresses without their query)
        /// from the stream authority while fetchChannels is set.
        /// </summary>
        protected void FetchChannels()
        {
            if (!fetchChannels)
                return;

            cboStreamChannel.Items.Clear();
            var channels = StreamAuth.GetChannels();
            if (channels != null)
                cboStreamChannel.Items.AddRange(channels.Keys.ToArray<object>());

            var ingests = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(GetLocalizedText("lblAutoIngestName", "Auto"), "") };
            ingests.AddRange(StreamAuth.GetRtmpTargets().Where(t => t.Value.Length > 0).Select(t => new KeyValuePair<string, string>(t.Key, t.Value.Split('?')[0])));
            cboIngest.DataSource = ingests;
            cboIngest.SelectedValue = Channel.PreferredRtmpUrl ?? "";
        }

        protected virtual bool OnBeforeValidate()
        {
            return true;
        }

        /// <summary>
        /// A service that requires a login needs both the username and the password fields.
        /// </summary>
        protected virtual bool OnAfterValidate()
        {
            if (RequiresLogin && (txtUsername.Text.Length == 0 || txtPassword.Text.Length == 0))
            {
                frmMessageBox.Show(this, GetLocalizedText("msgLoginRequired", "Enter the username and the password."), Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        protected internal virtual void Save()
        {
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!OnBeforeValidate() || !OnAfterValidate())
                return;

            SetChannelFromUi();
            FixChannelSettings();
            Save();
            DialogResult = DialogResult.OK;
        }

        public virtual IStreamStat CreateStreamMonitor(string channelName)
        {
            return new StreamMonitor();
        }

        protected virtual VideoEncodingConfig GetVideoEncodingConfigDialog()
        {
            return new VideoEncodingConfig();
        }

        private void btnConfigure_Click(object sender, EventArgs e)
        {
            using (var dialog = GetVideoEncodingConfigDialog())
            {
                dialog.Channel = Channel.Clone();
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    Channel = dialog.Channel;
            }
        }

        protected virtual void OnTestBwSuccess(TestBandwidthEventArgs obj)
        {
        }

        private void btnTestBw_Click(object sender, EventArgs e)
        {
            btnTestBw.Enabled = false;
            new BandwidthTester(StreamAuth, (int)numMaxBitrate.Maximum, null, delegate { },
                (tester, result) => BeginInvoke(new Action(delegate { btnTestBw.Enabled = true; OnTestBwSuccess(result); })),
                (tester, result) => BeginInvoke(new Action(delegate { btnTestBw.Enabled = true; })));
        }

        protected string CombinePresetsAndCommandsFiles(Channel channel)
        {
            return String.Join("\n", (channel.X264Presets ?? new string[0]).Concat(new[] { channel.CodecCommands ?? "" }));
        }

        protected void SplitPresetsAndCommandsFiles(string combined, Channel channel)
        {
            var lines = combined.Split('\n');
            channel.X264Presets = lines.Take(lines.Length - 1).ToArray();
            channel.CodecCommands = lines.Last();
        }
        #endregion

        #region Button-like labels
        protected void lbl_MouseDown(object sender, MouseEventArgs e)
        {
            ((Control)sender).BackColor = Color.Black;
        }

        protected void lbl_MouseUp(object sender, MouseEventArgs e)
        {
            ((Control)sender).BackColor = Color.DimGray;
        }

        protected void lbl_MouseHover(object sender, EventArgs e)
        {
            ((Control)sender).BackColor = Color.Gray;
        }

        protected void lbl_MouseLeave(object sender, EventArgs e)
        {
            ((Control)sender).BackColor = Color.DimGray;
        }

        protected void lbl_Leave(object sender, EventArgs e)
        {
            ((Control)sender).BackColor = Color.DimGray;
        }

        protected void lbl_Paint(object sender, PaintEventArgs e)
        {
            var control = (Control)sender;
            e.Graphics.DrawRectangle(Pens.Gray, 0, 0, control.Width - 1, control.Height - 1);
        }
        #endregion

        private void InitializeComponent()
        {
            this.grpChannelCustom = new GroupBox();
            this.cboFlashUserAgent2 = new ComboBox();
            this.grpChannel = new GroupBox();
            this.lblChannel = new Label();
            this.lblLiveUsername = new Label();
            this.txtUsername = new TextBox();
            this.lblLivePassword = new Label();
            this.txtPassword = new TextBox();
            this.lblStreamChannel = new Label();
            this.cboStreamChannel = new ComboBox();
            this.lblIngest = new Label();
            this.cboIngest = new ComboBox();
            this.pnlBwTest = new Panel();
            this.btnTestBw = new Button();
            this.grpVideoEncoding = new GroupBox();
            this.lblBitrate = new Label();
            this.numMaxBitrate = new NumericUpDown();
            this.numMaxBitrate2 = new NumericUpDown();
            this.txtnumBitrate = new TextBox();
            this.cboMode = new ComboBox();
            this.pnlNConfigure = new Panel();
            this.btnConfigure = new Button();
            this.pnlNExtra = new Panel();
            this.pnlNBuffer = new Panel();
            this.lblNVBuffer = new Label();
            this.pnlNResolution = new Panel();
            this.pnlNPreset = new Panel();
            this.pnlNMaxKeyint = new Panel();
            this.pnlNQuality = new Panel();
            this.pnlStrictCBR = new Panel();
            this.pnlNFPS = new Panel();
            this.pictureBox2 = new PictureBox();
            this.grpAudioEncoding = new GroupBox();
            this.cboAudioCodec = new ComboBox();
            this.cboAudioBitrate = new ComboBox();
            this.cboAudioFormat = new ComboBox();
            this.grpNetworkConnection = new GroupBox();
            this.cboAdapter = new ComboBox();
            this.chkRecordStream = new CheckBox();
            this.lblVersion = new Label();
            this.flpMultitrack = new FlowLayoutPanel();
            this.pbMultitrack = new PictureBox();
            this.flpStreamDelay = new FlowLayoutPanel();
            this.numStreamDelay = new NumericUpDown();
            this.lnkSignUpHere = new LinkLabel();
            this.btnDeleteChannel = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.pictureBox1 = new PictureBox();
            this.pnlMainBorder = new Panel();
            // 
            // grpChannelCustom: the custom-server fields, not used by a service add-in
            // 
            this.grpChannelCustom.Controls.Add(this.cboFlashUserAgent2);
            this.grpChannelCustom.Size = new Size(519, 68);
            this.grpChannelCustom.Visible = false;
            // 
            // grpChannel
            // 
            this.grpChannel.Controls.Add(this.lblChannel);
            this.grpChannel.Controls.Add(this.lblLiveUsername);
            this.grpChannel.Controls.Add(this.txtUsername);
            this.grpChannel.Controls.Add(this.lblLivePassword);
            this.grpChannel.Controls.Add(this.txtPassword);
            this.grpChannel.Controls.Add(this.lblStreamChannel);
            this.grpChannel.Controls.Add(this.cboStreamChannel);
            this.grpChannel.Controls.Add(this.lblIngest);
            this.grpChannel.Controls.Add(this.cboIngest);
            this.grpChannel.Controls.Add(this.pnlBwTest);
            this.grpChannel.Location = new Point(71, 12);
            this.grpChannel.Size = new Size(519, 94);
            this.grpChannel.Text = "Channel";
            this.lblChannel.Visible = false;
            this.txtPassword.PasswordChar = '*';
            this.lblStreamChannel.Text = "Channel:";
            this.lblStreamChannel.Size = new Size(66, 21);
            this.cboStreamChannel.DropDownStyle = ComboBoxStyle.DropDownList;
            this.lblIngest.Text = "Ingest:";
            this.lblIngest.Location = new Point(5, 65);
            this.lblIngest.Size = new Size(66, 21);
            this.cboIngest.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboIngest.DisplayMember = "Key";
            this.cboIngest.ValueMember = "Value";
            this.cboIngest.Location = new Point(71, 65);
            this.pnlBwTest.Controls.Add(this.btnTestBw);
            this.pnlBwTest.Size = new Size(91, 23);
            this.btnTestBw.Dock = DockStyle.Fill;
            this.btnTestBw.Text = "Test";
            this.btnTestBw.Click += new EventHandler(this.btnTestBw_Click);
            // 
            // grpVideoEncoding
            // 
            this.grpVideoEncoding.Controls.Add(this.lblBitrate);
            this.grpVideoEncoding.Controls.Add(this.numMaxBitrate);
            this.grpVideoEncoding.Controls.Add(this.pnlNConfigure);
            this.grpVideoEncoding.Controls.Add(this.numMaxBitrate2);
            this.grpVideoEncoding.Controls.Add(this.txtnumBitrate);
            this.grpVideoEncoding.Controls.Add(this.cboMode);
            this.grpVideoEncoding.Controls.Add(this.pnlNExtra);
            this.grpVideoEncoding.Controls.Add(this.pnlNBuffer);
            this.grpVideoEncoding.Controls.Add(this.pnlNResolution);
            this.grpVideoEncoding.Controls.Add(this.pnlNPreset);
            this.grpVideoEncoding.Controls.Add(this.pnlNMaxKeyint);
            this.grpVideoEncoding.Controls.Add(this.pnlNQuality);
            this.grpVideoEncoding.Controls.Add(this.pnlStrictCBR);
            this.grpVideoEncoding.Controls.Add(this.pnlNFPS);
            this.grpVideoEncoding.Controls.Add(this.pictureBox2);
            this.grpVideoEncoding.Size = new Size(519, 76);
            this.grpVideoEncoding.Text = "Video encoding";
            this.lblBitrate.Text = "Bitrate (kbps):";
            this.lblBitrate.Location = new Point(6, 22);
            this.lblBitrate.Size = new Size(90, 21);
            this.numMaxBitrate.Maximum = 100000;
            this.numMaxBitrate.Location = new Point(100, 20);
            this.numMaxBitrate.Size = new Size(80, 20);
            this.numMaxBitrate2.Maximum = 100000;
            this.numMaxBitrate2.Visible = false;
            this.txtnumBitrate.Visible = false;
            this.cboMode.Visible = false;
            this.pnlNConfigure.Controls.Add(this.btnConfigure);
            this.pnlNConfigure.Location = new Point(200, 18);
            this.pnlNConfigure.Size = new Size(91, 23);
            this.btnConfigure.Dock = DockStyle.Fill;
            this.btnConfigure.Text = "Configure...";
            this.btnConfigure.Click += new EventHandler(this.btnConfigure_Click);
            this.pnlNBuffer.Controls.Add(this.lblNVBuffer);
            this.pnlNExtra.Visible = this.pnlNBuffer.Visible = this.pnlNResolution.Visible = this.pnlNPreset.Visible = false;
            this.pnlNMaxKeyint.Visible = this.pnlNQuality.Visible = this.pnlStrictCBR.Visible = this.pnlNFPS.Visible = this.pictureBox2.Visible = false;
            // 
            // grpAudioEncoding
            // 
            this.grpAudioEncoding.Controls.Add(this.cboAudioCodec);
            this.grpAudioEncoding.Controls.Add(this.cboAudioBitrate);
            this.grpAudioEncoding.Controls.Add(this.cboAudioFormat);
            this.grpAudioEncoding.Size = new Size(519, 46);
            this.grpAudioEncoding.Text = "Audio encoding";
            this.cboAudioCodec.Items.AddRange(new object[] { "AAC", "MP3" });
            this.cboAudioCodec.Location = new Point(6, 18);
            this.cboAudioBitrate.Items.AddRange(new object[] { "96000", "128000", "160000" });
            this.cboAudioBitrate.Location = new Point(140, 18);
            this.cboAudioFormat.Visible = false;
            // 
            // grpNetworkConnection
            // 
            this.grpNetworkConnection.Controls.Add(this.cboAdapter);
            this.grpNetworkConnection.Size = new Size(519, 46);
            this.grpNetworkConnection.Text = "Network connection";
            this.cboAdapter.Items.Add("Default");
            this.cboAdapter.SelectedIndex = 0;
            this.cboAdapter.Location = new Point(6, 18);
            // 
            // the rest of the form
            // 
            this.chkRecordStream.Text = "Record stream";
            this.lblVersion.Text = "1.0";
            this.flpMultitrack.Controls.Add(this.pbMultitrack);
            this.flpMultitrack.Visible = false;
            this.flpStreamDelay.Controls.Add(new Label { Text = "Stream delay (s):", AutoSize = true });
            this.flpStreamDelay.Controls.Add(this.numStreamDelay);
            this.flpStreamDelay.Size = new Size(300, 26);
            this.btnDeleteChannel.Text = "Delete";
            this.btnDeleteChannel.Visible = false;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.pnlMainBorder.Location = new Point(65, 6);
            this.Controls.Add(this.grpChannelCustom);
            this.Controls.Add(this.grpChannel);
            this.Controls.Add(this.grpVideoEncoding);
            this.Controls.Add(this.grpAudioEncoding);
            this.Controls.Add(this.grpNetworkConnection);
            this.Controls.Add(this.chkRecordStream);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.flpMultitrack);
            this.Controls.Add(this.flpStreamDelay);
            this.Controls.Add(this.lnkSignUpHere);
            this.Controls.Add(this.btnDeleteChannel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.pnlMainBorder);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
