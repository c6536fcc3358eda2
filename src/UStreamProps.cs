/*
 * Channel-properties form for a streaming add-in that signs in through OAuth rather than a typed
 * username and password. The constructor creates an OAuthUStream helper and hands it to the base
 * form; the args constructor may run the AutoSetup wizard first and cancels creation by throwing.
 * Authorization changes go through ToggleAuthorization and RefreshUIAuthorizedState into
 * RefreshChannelList, which fetches channels behind a LoadingPanel overlay. The Channel setter
 * rebuilds incoming channels on top of ChannelDefaults2, and CustomFixChannelSettings raises a
 * too-small buffer size before settings are fixed. Per-profile values are read and erased through
 * a lazily loaded service-profile list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using SplitMediaLabs.StreamingSdk;
using SplitMediaLabs.Xsplit.AddinFramework;
using SplitMediaLabs.Xsplit.AddinFramework.Properties;
using XSplit.ControlLibrary;

namespace UStreamAddIn
{
    public class UStreamProps : ChannelPropsForm1
    {
        /// <summary>
        /// OAuth helper created in the constructor with this form as its owner; outside design mode
        /// it is also assigned to the base StreamAuth, so base and derived code share one
        /// authorization state.
        /// </summary>
        private OAuthUStream OAuth;
        /// <summary>
        /// API object taken from the OAuth helper at construction.
        /// </summary>
        private Api ApiInstance;

        /// <summary>
        /// Mutable static values; the constructor copies ServiceName into the base _serviceName, so
        /// changing it affects only forms created afterwards.
        /// </summary>
        public static string ServiceName = "UStream";
        public static string MenuName = "Ustream";
        public static Bitmap ServiceIcon = Properties.Resources._16x16_Ustream;

        /// <summary>
        /// Gets the service identifier
        /// </summary>
        /// <value>The service identifier.</value>
        public override Guid _serviceId
        {
            // Builds a new Guid on every call, but always from the same literal, so comparisons by
            // value stay stable.
            get { return new Guid("6A5FF16A-3CEF-420e-89A8-6A7743B53D5C"); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is speex supported.
        /// </summary>
        /// <value><c>true</c> if this instance is speex supported; otherwise, <c>false</c>.</value>
        private bool IsSpeexSupported
        {
            get { return true; }
        }

        protected override bool UseKbitAudioRate { get { return true; } }

        protected internal override string FlashUserAgent
        {
            // The Flash user agent always comes from Api.FlashVer; the designer also sets
            // SelectFlashUserAgent to false.
            get { return Api.FlashVer; }
        }
        
        /// <summary>
        /// Overlay that covers its parent form with a centred loading image from construction until
        /// Dispose, meant to be used in a using block around synchronous work.
        /// </summary>
        internal class LoadingPanel : IDisposable
        {
            private Form Parent;
            private PictureBox _loadingIndicator;
            /// <summary>
            /// Created lazily on first access, taking the parent's BackColor at that moment; the
            /// field is never cleared, so after Dispose the same disposed box would be returned.
            /// </summary>
            private PictureBox LoadingIndicator
            {
                get
                {
                    if (_loadingIndicator == null)
                    {
                        _loadingIndicator = new PictureBox()
                        {
                            BackColor = Parent.BackColor,
                            Image = Resources.download,
                            SizeMode = PictureBoxSizeMode.CenterImage,
                            Dock = DockStyle.Fill
                        };
                    }
                    return _loadingIndicator;
                }
            }

            /// <summary>
            /// Adding the indicator between SuspendLayout and ResumeLayout docks it in one layout
            /// pass; the parent must be non-null.
            /// </summary>
            public LoadingPanel(Form parent)
            {
                Parent = parent;
                Parent.SuspendLayout();
                Parent.Controls.Add(LoadingIndicator);
                Parent.ResumeLayout();
                
                ShowLoadingIndicator();
            }

            protected virtual void ShowLoadingIndicator()
            {
                // BringToFront puts the fill-docked box above every other control, hiding the
                // form's content.
                LoadingIndicator.BringToFront();
                LoadingIndicator.Show();
            }
            
            protected virtual void HideLoadingIndicator()
            {
                LoadingIndicator.Hide();
            }

            /// <summary>
            /// Order matters: the image is disposed and detached before the box is removed and
            /// disposed, so the bitmap is released even though the PictureBox does not own it.
            /// </summary>
            public void Dispose()
            {
                HideLoadingIndicator();
                Parent.SuspendLayout();
                LoadingIndicator.Image.Dispose();
                LoadingIndicator.Image = null;
                Parent.Controls.Remove(LoadingIndicator);
                Parent.ResumeLayout();
                LoadingIndicator.Dispose();
            }
        }

        /// <summary>
        /// Gets the name of the service.
        /// </summary>
        /// <value>The name of the service.</value>
        public string mServiceName
        {
            get { return ServiceName; }
        }

        /// <summary>
        /// Gets the service id.
        /// </summary>
        /// <value>The service id.</value>
        public Guid mServiceId
        {
            get { return ServiceId; }
        }

        /// <summary>
        /// Properties form constructor.
        /// </summary>
        public UStreamProps()
        {
            // InitializeComponent must run before InitializeCustomUIElements, because the latter
            // wires handlers onto lblAuthorize, which the designer code creates.
            InitializeComponent();

            InitializeCustomUIElements();

            //overrides ChannelProp1._serviceName
            _serviceName = ServiceName;

            //we want to create an oauth instance
            //to allow us to request for user authentication
            OAuth = new OAuthUStream(this);

            //store our oauth instance object to its base class
            //so that we can access it from our base ChannelProps
            if (!DesignMode)
                StreamAuth = OAuth;

            // ApiInstance is read only after OAuth exists, so it stays tied to this form's OAuth
            // helper.
            ApiInstance = OAuth.ApiInstance;

        }

        /// <summary>
        /// Properties form constructor with supplied arguments
        /// </summary>
        /// <param name="args"></param>
        public UStreamProps(ChannelPropsArgs args)
            : this()
        {
            // Stays false when args is null or the host property is missing or unparsable, since
            // bool.TryParse leaves false on failure.
            var isStreaming = false;
            if (args != null)
            {
                isAdding = args.ShowWizardOnLoad;
                Host = args.AddinHost;

                //should have channel properties inside channelPropsArgs
                //parent form can pass already saved info
                Channel = args.Channel;

                devDebug = args.GetIntegerProperty("devDebug") == 1;
                pvDebug = args.GetIntegerProperty("pvDebug") == 1;

                //fetch current streaming status
                bool.TryParse(Host.GetProperty("isstreaming"), out isStreaming);

                // The wizard is shown only when adding and not streaming; while streaming, or when
                // the wizard returns anything but OK, construction ends with
                // ChannelPropsCanceledException for the caller to catch.
                if (args.ShowWizardOnLoad && (isStreaming || ShowWizardDialog(0) != DialogResult.OK))
                    throw new ChannelPropsCanceledException("wizard cancelled by user.");
            }

            // The wizard rewrites the channel, so it cannot be opened while a stream is live.
            this.btnSetupWizard.Enabled = !isStreaming;
        }

        protected internal override void SetChannelToUi()
        {
            // Cleared before the base call; RefreshChannelList, reached through LoadSettings, sets
            // it back to true just before FetchChannels.
            this.fetchChannels = false;

            base.SetChannelToUi();

            // Username sync runs one way or the other: a saved OAuth login with a name fills an
            // empty channel username; in every other case OAuth takes the channel's username, even
            // when that is empty.
            if (this.OAuth.HasSavedAuthentication && !string.IsNullOrEmpty(OAuth.Username) && string.IsNullOrEmpty(Channel.Username))
            {
                Channel.Username = OAuth.Username;
            }
            else 
            {
                OAuth.Username = Channel.Username;
            }

            LoadSettings();
        }

        public override IStreamStat CreateStreamMonitor(string channelName)
        {
            // channelName is not used; each call returns a new monitor.
            return new UStreamStreamMonitor();
        }
        
        /// <summary>
        /// Loads saved UI Settings
        /// </summary>
        private void LoadSettings()
        {
            RefreshUIAuthorizedState();
        }
        
        private void lblAuthorize_Click(object sender, EventArgs e)
        {
            ToggleAuthorization();
        }

        /// <summary>
        /// Function to set UI components whether OAuth is if authorize or not
        /// </summary>
        private void ToggleAuthorization()
        {
            // Captured before toggling, so the UI is refreshed only when the toggle actually
            // changed the authorized state, for example not when the user cancels the login.
            var hasSavedAuthentication = OAuth.HasSavedAuthentication;

            //toggle button status
            OAuth.ToggleAuthentication(this);

            //if the authentication status is changed then refresh the state
            if (hasSavedAuthentication != OAuth.HasSavedAuthentication)
                RefreshUIAuthorizedState();
        }

        private void RefreshUIAuthorizedState()
        {
            // Both the hidden txtUsername and the read-only txtAccount show the OAuth name; when
            // unauthorized, txtUsername gets the placeholder and txtAccount a prompt text.
            if (OAuth.HasSavedAuthentication)
            {
                txtUsername.Text = OAuth.Username;
                txtAccount.Text = OAuth.Username;
                lblAuthorize.Text = GetLocalizedText(StringKey.lblDeauthorize);
            }
            else
            {
                txtUsername.Text = Constants.NULL_PLACEHOLDER;
                txtAccount.Text = GetLocalizedText(StringKey.lblClickAuthorize);
                lblAuthorize.Text = GetLocalizedText(StringKey.lblAuthorize);
            }
            RefreshChannelList();
        }
        
        private void RefreshChannelList()
        {
            // FetchChannels runs synchronously inside the using block, so the overlay is visible
            // exactly for the fetch and is removed even if it throws.
            using (new LoadingPanel(this))
            {
                this.fetchChannels = true;
                //populate streamchannel/userlist
                FetchChannels();

                //set streamChannel dropdown default selected
                cboStreamChannel.Text = string.IsNullOrEmpty(Channel.StreamChannel) ?
                    OAuth.DefaultChannel :
                    Channel.StreamChannel;
                // Channels can be picked only while authorized.
                cboStreamChannel.Enabled = OAuth.HasSavedAuthentication;
            }
        }

        protected override bool OnBeforeValidate()
        {
            bool result = base.OnBeforeValidate();

            if (result)
            {
                // Runs only after base checks pass; an unauthorized account blocks validation and
                // leaves SetRequiredValidationProps uncalled.
                if (!OAuth.CheckAuthorizationState())
                    return false;

                SetRequiredValidationProps();

            }

            return result;
        }

        protected override bool OnAfterValidate()
        {
            bool result = true;

            //validate username/password fields
            result = base.OnAfterValidate();
            if (!result)
                return false;

            return result;
        }

        protected internal override void Save()
        {
            // Base settings are saved first, then the OAuth user data.
            base.Save();

            //save our oauth inputs
            OAuth.SaveUserData();
        }

        /// <summary>
        /// Set required fields to be passed to base class validation
        /// </summary>
        private void SetRequiredValidationProps()
        {
            // Fills the hidden, disabled password box so base validation, which still expects a
            // password, passes for OAuth logins.
            txtPassword.Text = Constants.NULL_PLACEHOLDER;
        }


        internal string GetLocalizedText(StringKey key)
        {
            return base.GetLocalizedText(key.Value);
        }

        internal void ShowError(StringKey key)
        {
            frmMessageBox.Show(
                GetLocalizedText(key),
                Text,
                MessageBoxButtons.OK,
                MessageBoxIcon.Exclamation);
        }

        internal void ShowError(string message)
        {
            frmMessageBox.Show(
                message,
                Text,
                MessageBoxButtons.OK,
                MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// SetChannelFromUi runs first so the wizard starts from the user's unsaved edits.
        /// </summary>
        private void btnSetupWizard_Click(object sender, EventArgs e)
        {
            //saves settings to channelObj
            SetChannelFromUi();

            var hasSavedAuthentication = OAuth.HasSavedAuthentication;

            if (ShowWizardDialog(AutoSetup.AUTOSETUP_MODE_EDIT) == DialogResult.OK)
            {
                // The flag is true only while the wizard's channel is reloaded into the UI,
                // marking those control changes as programmatic.
                programmaticChange = true;
                //must have been edited by autosetup, reload changes to UI
                SetChannelToUi();

                // After the wizard the ingest box shows the automatic-ingest label.
                cboIngest.Text = GetLocalizedText(StringKey.lblAutoIngestName);

                programmaticChange = false;

            }
            else
            {
                //if changed the authenication, revert it.
                var currentAuthentication = OAuth.HasSavedAuthentication;
                // A cancelled wizard undoes an authorization gained inside it; a deauthorization
                // made in the wizard is not undone.
                if (!hasSavedAuthentication && currentAuthentication)
                    OAuth.ToggleAuthentication(this);
            }
        }

        /// <summary>
        /// Displays the wizard dialog, and fetches the user chosen options off the wizard if successful
        /// </summary>
        private DialogResult ShowWizardDialog(byte mode)
        {
            // The wizard form is disposed when this method returns; mode is 0 when adding from the
            // constructor and AUTOSETUP_MODE_EDIT from the button.
            using (var _ChannelPropsForm = this.CreateAutoSetup(mode))
            {
                Form parent;
                // A hidden form (adding from a prompt) uses its Owner, or else the host's main
                // form, as the dialog parent.
                if (Visible) parent = this; //normal add
                else parent = Owner ?? (Form)Host.CallFunction2("getmainform"); //ads/click prompt

                // Mirrors TopMost so the dialog cannot open behind a topmost parent.
                if (XSplit.ControlLibrary.Win32.IsWindowTopMost(parent.Handle))
                    _ChannelPropsForm.TopMost = true;

                DialogResult result = _ChannelPropsForm.ShowDialog(parent);
                if (result == DialogResult.OK)
                {
                    // Goes through the Channel setter, which rebuilds the channel on
                    // ChannelDefaults2.
                    this.Channel = _ChannelPropsForm.Channel;
                    //Need this for Autosetup to work properly
                    if (cboStreamChannel.Items.Count == 0 || cboIngest.Items.Count == 0)
                    {
                        // Empty channel or ingest lists mean the wizard's values have nothing to
                        // match, so a fetch is requested for the next UI load.
                        this.fetchChannels = true;
                    }
                }

                return result;
            }

        }
        
        private AutoSetup CreateAutoSetup(byte mode)
        {
            // Host, Channel, codec, icon, link colours, stage-resolution setting and debug flags
            // are all copied from this form, so Host must be set before calling.
            var _ChannelPropsForm = new AutoSetup(this)
                            {
                                Mode = mode,
                                Host = this.Host,
                                Channel = this.Channel,
                                DefaultCodec = base.DefaultCodec
                            };

            _ChannelPropsForm.Icon = this.Icon;
            _ChannelPropsForm.LinkColors = new LinkColors
            {
                ActiveLinkColor = Color.SteelBlue,
                LinkColor = Color.SteelBlue,
                DisabledLinkColor = Color.CornflowerBlue,
                VisitedLinkColor = Color.LightSteelBlue
            };

            _ChannelPropsForm.UseDefaultStageResolution = this.UseDefaultStageResolution;

            _ChannelPropsForm.pvDebug = pvDebug;
            _ChannelPropsForm.devDebug = devDebug;

            return _ChannelPropsForm;
        }

        public override Channel Channel
        {
            get { return base.Channel; }
            set
            {
                // Channels with NVENC presets are stored unchanged; others are rebuilt.
                if (value != null && value.NVENCPresets != null && value.NVENCPresets.Length > 0)
                {
                    base.Channel = value;
                    return;
                }

                // A null value stays null; otherwise a clone of ChannelDefaults2 receives the
                // value's settings.
                Channel ch = null;
                if (value != null)
                {
                    ch = this.ChannelDefaults2.Clone();

                    if (value.X264Presets != null && value.X264Presets.Length > 0)
                    {
                        // When the incoming channel has x264 presets, the defaults clone's presets
                        // and command files are combined and split again, and any X264Presets it
                        // still holds are cleared before the copy.
                        this.SplitPresetsAndCommandsFiles(this.CombinePresetsAndCommandsFiles(ch), ch);
                        if (ch.X264Presets != null && ch.X264Presets.Length > 0)
                            ch.X264Presets = null;
                    }

                    ch.CopyFrom2(value);

                    // After CopyFrom2, CodecCommands and Quality are set from the incoming channel
                    // again, so both always end up equal to value's.
                    if (ch.CodecCommands != value.CodecCommands)
                        ch.CodecCommands = value.CodecCommands;

                    if (ch.Quality != value.Quality)
                        ch.Quality = value.Quality;
                }
                base.Channel = ch;
            }
        }

        protected override VideoEncodingConfig GetVideoEncodingConfigDialog()
        {
            // isNV selects the plain NVENC dialog; otherwise the x264 dialog gets defaults built
            // from the current UI.
            if (isNV)
                return new VideoEncodingConfig(); //NVENC
            else
                return new UStreamVideoEncodingConfig(this.GetChannelDefaultsFromUi()); //X264
        }

        /// <summary>
        /// Starts from a ChannelDefaults2 clone and overlays the buffer label, second max-bitrate
        /// box and CBR mode; NVENC also forces Preset "DEFAULT".
        /// </summary>
        private Channel GetChannelDefaultsFromUi()
        {
            var channel = this.ChannelDefaults2.Clone();

            if (isNV)
                channel.Preset = "DEFAULT";

            channel.BufferSize = lblNVBuffer.Text;
            channel.MaxBitrate = numMaxBitrate2.Value.ToString();
            channel.CBR = _cbrmode;

            return channel;
        }

        protected override void OnBeforeFixChannelSettings(bool isEditing)
        {
            base.OnBeforeFixChannelSettings(isEditing);

            CustomFixChannelSettings(Channel);
        }

        internal void CustomFixChannelSettings(Channel channel)
        {
            // A null channel is left alone; a pre-installed one is reset to ChannelDefaults2
            // before the buffer check.
            if (channel == null)
                return;

            if (channel.IsPreInstalled)
                channel.CopyFrom2(this.ChannelDefaults2);

            //avoid buffer size not conforming to 1 to 2x bitrate
            FixBufferSize(channel);

            ForceChannelDefaults(channel);
        } 

        /// <summary>
        /// MaxBitrate and BufferSize must be non-null; a lowercase "k" suffix is stripped and
        /// unparsable text reads as 0, so an unparsable MaxBitrate never changes anything.
        /// </summary>
        private void FixBufferSize(Channel channel)
        {
            decimal maxBitrate, minBufferSize;
            decimal.TryParse(channel.MaxBitrate.Replace("k", ""), out maxBitrate);

            // The minimum buffer is MaxBitrate times MaxBitrateToBufferSizeMultiplier; e.g.
            // "2500k" with a product of 3000 and BufferSize "2000k" gives 2000 < 3000, so
            // BufferSize becomes "3000k".
            minBufferSize = MaxBitrateToBufferSizeMultiplier * maxBitrate;

            decimal bufferSize;
            decimal.TryParse(channel.BufferSize.Replace("k", ""), out bufferSize);

            if (bufferSize < minBufferSize)
                channel.BufferSize = minBufferSize.ToString("0k");
        }
        
       
        private void ForceChannelDefaults(Channel channel)
        {
        }
        /// <summary>
        /// Fills CBR and KeyInt from ChannelDefaults2 only when they are empty, keeping values
        /// already set.
        /// </summary>
        private void ForceVideoDefaults(Channel channel)
        {
            //should be CBR for this addin
            if (String.IsNullOrEmpty(channel.CBR))
                channel.CBR = this.ChannelDefaults2.CBR;

            if (String.IsNullOrEmpty(channel.KeyInt))
                channel.KeyInt = this.ChannelDefaults2.KeyInt;
        }


        #region customActionCode
        #region MemoryStorage (A temporary work-around until we can implement full support)
        internal void EraseProfileData(string profileId, string name)
        {
            // Erasing is writing null under the name.
            SetProfileData(profileId, name, null);
        }

        /// <summary>
        /// Any exception while reading is treated as corrupt data: the entry is erased and
        /// default(T) returned, so the next read starts clean.
        /// </summary>
        internal T GetProfileDataUpdatable<T>(string profileId, string name)
        {
            try
            {
                return GetProfileData<T>(profileId, name);
            }
            catch
            {
                EraseProfileData(profileId, name); //corrupted
            }
            return default(T);
        }
        #endregion

        internal T GetProfileData<T>(string profileId, string name)
        {
            T result;
            result = default(T);
            // The profile is reloaded when nothing is loaded, the list is empty, or a list with a
            // non-empty Id belongs to another profile.
            if (_serviceProfiles == null || _serviceProfiles.Count == 0 || (!String.IsNullOrEmpty(_serviceProfiles.Id) && profileId != _serviceProfiles.Id))
                this.LoadServiceProfile(profileId);

            if (_serviceProfiles == null)
                _serviceProfiles = new ServicePropertiesList() { Id = profileId };

            // An empty list gets one empty entry, so index 0 below always exists.
            if (_serviceProfiles.Count == 0)
                _serviceProfiles.Add(new ServiceProperties());

            // Only the first profile entry is read; a missing name yields default(T).
            var data = _serviceProfiles[0].GetDataProperty(name);
            var value = data == null ? null : ChannelProps.BytesToObject(data);
            if (value != null)
            {
                try
                {
                    // Convert.ChangeType needs IConvertible unless the value already has type T;
                    // e.g. a stored "abc" read as int throws FormatException, which is swallowed
                    // and returns 0.
                    result = (T)Convert.ChangeType(value, typeof(T));
                }
                catch (Exception ex)
                {
                    // Only cast and serialization failures reach the caller, which is what lets
                    // GetProfileDataUpdatable erase the entry.
                    if (ex is InvalidCastException || ex is SerializationException)
                        throw;
                }
            }

            return result;
        }

        /// <summary>
        /// Sets the initial UI controls behavior.
        /// </summary>
        private void InitializeCustomUIElements()
        {
            //Set default button behavior of logoutButton
            SetDefaultButtonBehavior(lblAuthorize);
        }

        /// <summary>
        /// Hover, press, leave and paint handlers give a label button behaviour; Click is always
        /// wired to lblAuthorize_Click, whatever control is passed.
        /// </summary>
        private void SetDefaultButtonBehavior(Control button)
        {
            button.BackgroundImage = Resources.button_bg;
            button.MouseDown += (lbl_MouseDown);
            button.Leave += (lbl_Leave);
            button.MouseHover += (lbl_MouseHover);
            button.MouseLeave += (lbl_MouseLeave);
            button.MouseUp += (lbl_MouseUp);
            button.Paint += (lbl_Paint);
            button.Click += (lblAuthorize_Click);
        }

        protected override void OnTestBwSuccess(TestBandwidthEventArgs obj)
        {
            base.OnTestBwSuccess(obj);

            //strips off StreamKey OAuth parameter
            var baseBestLocationUrl = obj.BestLocationUrl.Split('?')[0];

            cboIngest.SelectedValue = baseBestLocationUrl;
        }


        #endregion

        protected override void Dispose(bool disposing)
        {
            // The designer-assigned image is disposed and detached before base disposal.
            if (pictureBox1.Image != null)
            {
                pictureBox1.Image.Dispose();
                pictureBox1.Image = null;
            }

            this._oAuth = null;

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region AutoGenerated
        private System.ComponentModel.IContainer components;

        protected System.Windows.Forms.Panel pnlAuthorize;
        protected System.Windows.Forms.Label lblAuthorize;
        private System.Windows.Forms.Label lblAccount;
        /// <summary>
        /// Read-only; shows the authorized name or a prompt to authorize.
        /// </summary>
        private BorderlessTextField txtAccount;
        /// <summary>
        /// Opens the wizard in edit mode; disabled while streaming.
        /// </summary>
        private Button btnSetupWizard;

        /// <summary>Required method for Designer support - do not modify
        /// the contents of this method with the code editor.</summary>
        private void InitializeComponent()
        {
            this.pnlAuthorize = new System.Windows.Forms.Panel();
            this.lblAuthorize = new System.Windows.Forms.Label();
            this.lblAccount = new System.Windows.Forms.Label();
            this.txtAccount = new XSplit.ControlLibrary.BorderlessTextField();
            this.btnSetupWizard = new System.Windows.Forms.Button();
            this.grpChannelCustom.SuspendLayout();
            this.grpChannel.SuspendLayout();
            this.grpVideoEncoding.SuspendLayout();
            this.grpAudioEncoding.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pnlBwTest.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxBitrate)).BeginInit();
            this.pnlNConfigure.SuspendLayout();
            this.pnlNExtra.SuspendLayout();
            this.pnlNBuffer.SuspendLayout();
            this.pnlNResolution.SuspendLayout();
            this.pnlNPreset.SuspendLayout();
            this.pnlNMaxKeyint.SuspendLayout();
            this.pnlNQuality.SuspendLayout();
            this.pnlStrictCBR.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxBitrate2)).BeginInit();
            this.flpStreamDelay.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numStreamDelay)).BeginInit();
            this.pnlNFPS.SuspendLayout();
            this.grpNetworkConnection.SuspendLayout();
            this.flpMultitrack.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbMultitrack)).BeginInit();
            this.pnlAuthorize.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpChannelCustom
            // 
            this.grpChannelCustom.Location = new System.Drawing.Point(71, 12);
            this.grpChannelCustom.Margin = new System.Windows.Forms.Padding(4);
            this.grpChannelCustom.Padding = new System.Windows.Forms.Padding(4);
            this.cboFlashUserAgent2.Margin = new System.Windows.Forms.Padding(2);
            this.cboIngest.Margin = new System.Windows.Forms.Padding(4);
            this.cboIngest.Size = new System.Drawing.Size(350, 21);
            // 
            // grpChannel
            // 
            this.grpChannel.Controls.Add(this.pnlAuthorize);
            this.grpChannel.Controls.Add(this.lblAccount);
            this.grpChannel.Controls.Add(this.txtAccount);
            this.grpChannel.Margin = new System.Windows.Forms.Padding(5);
            this.grpChannel.Padding = new System.Windows.Forms.Padding(5);
            this.grpChannel.Size = new System.Drawing.Size(519, 68);
            this.grpChannel.Controls.SetChildIndex(this.lblIngest, 0);
            this.grpChannel.Controls.SetChildIndex(this.cboIngest, 0);
            this.grpChannel.Controls.SetChildIndex(this.txtPassword, 0);
            this.grpChannel.Controls.SetChildIndex(this.txtUsername, 0);
            this.grpChannel.Controls.SetChildIndex(this.lblLiveUsername, 0);
            this.grpChannel.Controls.SetChildIndex(this.lblStreamChannel, 0);
            this.grpChannel.Controls.SetChildIndex(this.lblLivePassword, 0);
            this.grpChannel.Controls.SetChildIndex(this.cboStreamChannel, 0);
            this.grpChannel.Controls.SetChildIndex(this.pnlBwTest, 0);
            this.grpChannel.Controls.SetChildIndex(this.lblChannel, 0);
            this.grpChannel.Controls.SetChildIndex(this.txtAccount, 0);
            this.grpChannel.Controls.SetChildIndex(this.lblAccount, 0);
            this.grpChannel.Controls.SetChildIndex(this.pnlAuthorize, 0);
            // 
            // chkRecordStream
            // 
            this.chkRecordStream.Location = new System.Drawing.Point(71, 271);
            this.chkRecordStream.Margin = new System.Windows.Forms.Padding(5);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(518, 362);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(5);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(437, 362);
            this.btnOK.Margin = new System.Windows.Forms.Padding(5);
            // 
            // lblStreamChannel
            // 
            this.lblStreamChannel.Location = new System.Drawing.Point(5, 42);
            this.lblStreamChannel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            // 
            // txtUsername
            // 
            this.txtUsername.Enabled = false;
            this.txtUsername.Location = new System.Drawing.Point(0, 0);
            this.txtUsername.Margin = new System.Windows.Forms.Padding(5);
            this.txtUsername.Size = new System.Drawing.Size(57, 0);
            this.txtUsername.Visible = false;
            // 
            // lblLiveUsername
            // 
            this.lblLiveUsername.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLiveUsername.Size = new System.Drawing.Size(0, 0);
            // 
            // txtPassword
            // 
            this.txtPassword.Enabled = false;
            this.txtPassword.Location = new System.Drawing.Point(0, 0);
            this.txtPassword.Margin = new System.Windows.Forms.Padding(5);
            this.txtPassword.Size = new System.Drawing.Size(57, 0);
            this.txtPassword.Visible = false;
            // 
            // lblLivePassword
            // 
            this.lblLivePassword.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLivePassword.Size = new System.Drawing.Size(0, 0);
            // 
            // cboStreamChannel
            // 
            this.cboStreamChannel.Location = new System.Drawing.Point(71, 42);
            this.cboStreamChannel.Margin = new System.Windows.Forms.Padding(5);
            this.cboStreamChannel.Size = new System.Drawing.Size(350, 21);
            // 
            // grpVideoEncoding
            // 
            this.grpVideoEncoding.Location = new System.Drawing.Point(71, 86);
            this.grpVideoEncoding.Margin = new System.Windows.Forms.Padding(5);
            this.grpVideoEncoding.Padding = new System.Windows.Forms.Padding(5);
            // 
            // grpAudioEncoding
            // 
            this.grpAudioEncoding.Location = new System.Drawing.Point(71, 167);
            this.grpAudioEncoding.Margin = new System.Windows.Forms.Padding(5);
            this.grpAudioEncoding.Padding = new System.Windows.Forms.Padding(5);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::UStreamAddIn.Properties.Resources.Vert_Ustream;
            this.pictureBox1.Location = new System.Drawing.Point(7, 12);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(4);
            this.pictureBox1.Size = new System.Drawing.Size(60, 234);
            // 
            // lnkSignUpHere
            // 
            this.lnkSignUpHere.LinkArea = new System.Windows.Forms.LinkArea(0, 33);
            this.lnkSignUpHere.Location = new System.Drawing.Point(68, 339);
            this.lnkSignUpHere.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.lnkSignUpHere.Size = new System.Drawing.Size(177, 13);
            this.lnkSignUpHere.Tag = "https://signup.example/join";
            this.lnkSignUpHere.Text = "No Ustream account? Sign up here.";
            // 
            // pnlBwTest
            // 
            this.pnlBwTest.Location = new System.Drawing.Point(424, 42);
            // 
            // txtnumBitrate
            // 
            this.txtnumBitrate.Margin = new System.Windows.Forms.Padding(4);
            // 
            // cboMode
            // 
            this.cboMode.Margin = new System.Windows.Forms.Padding(2);
            // 
            // cboAudioCodec
            // 
            this.cboAudioCodec.Margin = new System.Windows.Forms.Padding(2);
            // 
            // cboAudioBitrate
            // 
            this.cboAudioBitrate.Margin = new System.Windows.Forms.Padding(2);
            // 
            // cboAudioFormat
            // 
            this.cboAudioFormat.Margin = new System.Windows.Forms.Padding(2);
            // 
            // pnlMainBorder
            // 
            this.pnlMainBorder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlMainBorder.Margin = new System.Windows.Forms.Padding(5);
            this.pnlMainBorder.Size = new System.Drawing.Size(525, 257);
            // 
            // numMaxBitrate
            // 
            this.numMaxBitrate.Margin = new System.Windows.Forms.Padding(5);
            // 
            // lblVersion
            // 
            this.lblVersion.Location = new System.Drawing.Point(478, 271);
            this.lblVersion.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            // 
            // numMaxBitrate2
            // 
            this.numMaxBitrate2.Margin = new System.Windows.Forms.Padding(5);
            // 
            // flpStreamDelay
            // 
            this.flpStreamDelay.Location = new System.Drawing.Point(68, 312);
            this.flpStreamDelay.Margin = new System.Windows.Forms.Padding(5);
            // 
            // grpNetworkConnection
            // 
            this.grpNetworkConnection.Location = new System.Drawing.Point(71, 218);
            this.grpNetworkConnection.Margin = new System.Windows.Forms.Padding(5);
            this.grpNetworkConnection.Padding = new System.Windows.Forms.Padding(5);
            // 
            // cboAdapter
            // 
            this.cboAdapter.Margin = new System.Windows.Forms.Padding(2);
            // 
            // btnDeleteChannel
            // 
            this.btnDeleteChannel.Location = new System.Drawing.Point(70, 362);
            this.btnDeleteChannel.Margin = new System.Windows.Forms.Padding(2);
            // 
            // flpMultitrack
            // 
            this.flpMultitrack.Location = new System.Drawing.Point(89, 292);
            // 
            // pnlAuthorize
            // 
            this.pnlAuthorize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlAuthorize.BackColor = System.Drawing.Color.Transparent;
            this.pnlAuthorize.Controls.Add(this.lblAuthorize);
            this.pnlAuthorize.Location = new System.Drawing.Point(424, 19);
            this.pnlAuthorize.Margin = new System.Windows.Forms.Padding(0);
            this.pnlAuthorize.Name = "pnlAuthorize";
            this.pnlAuthorize.Size = new System.Drawing.Size(91, 20);
            this.pnlAuthorize.TabIndex = 59;
            // 
            // lblAuthorize
            // 
            this.lblAuthorize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAuthorize.ForeColor = System.Drawing.Color.White;
            this.lblAuthorize.Location = new System.Drawing.Point(0, 0);
            this.lblAuthorize.Name = "lblAuthorize";
            this.lblAuthorize.Size = new System.Drawing.Size(91, 20);
            this.lblAuthorize.TabIndex = 0;
            this.lblAuthorize.Text = "Authorize";
            this.lblAuthorize.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblAccount
            // 
            this.lblAccount.BackColor = System.Drawing.Color.Black;
            this.lblAccount.ForeColor = System.Drawing.Color.White;
            this.lblAccount.Location = new System.Drawing.Point(5, 19);
            this.lblAccount.Name = "lblAccount";
            this.lblAccount.Size = new System.Drawing.Size(66, 21);
            this.lblAccount.TabIndex = 57;
            this.lblAccount.Text = "Account:";
            this.lblAccount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtAccount
            // 
            this.txtAccount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAccount.BackColor = System.Drawing.SystemColors.Window;
            this.txtAccount.Enabled = false;
            this.txtAccount.Location = new System.Drawing.Point(71, 19);
            this.txtAccount.Margin = new System.Windows.Forms.Padding(4);
            this.txtAccount.Name = "txtAccount";
            this.txtAccount.PasswordChar = '\0';
            this.txtAccount.ReadOnly = true;
            this.txtAccount.Size = new System.Drawing.Size(350, 20);
            this.txtAccount.TabIndex = 58;
            // 
            // btnSetupWizard
            // 
            this.btnSetupWizard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSetupWizard.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.btnSetupWizard.ForeColor = System.Drawing.Color.White;
            this.btnSetupWizard.Location = new System.Drawing.Point(334, 362);
            this.btnSetupWizard.Name = "btnSetupWizard";
            this.btnSetupWizard.Size = new System.Drawing.Size(95, 23);
            this.btnSetupWizard.TabIndex = 32;
            this.btnSetupWizard.Text = "Setup wizard...";
            this.btnSetupWizard.UseVisualStyleBackColor = false;
            this.btnSetupWizard.Click += new System.EventHandler(this.btnSetupWizard_Click);
            // 
            // UStreamProps
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(604, 396);
            this.Controls.Add(this.btnSetupWizard);
            this.FetchChannelsOnUsernameInput = false;
            this.Location = new System.Drawing.Point(0, 0);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "UStreamProps";
            this.RequiresLogin = true;
            this.SelectFlashUserAgent = false;
            this.SignUpLinkText = "No Ustream account? Sign up here.";
            this.SignUpLinkUrl = "https://signup.example/join";
            this.Text = "Ustream Properties";
            this.Controls.SetChildIndex(this.flpMultitrack, 0);
            this.Controls.SetChildIndex(this.btnDeleteChannel, 0);
            this.Controls.SetChildIndex(this.pnlMainBorder, 0);
            this.Controls.SetChildIndex(this.grpNetworkConnection, 0);
            this.Controls.SetChildIndex(this.flpStreamDelay, 0);
            this.Controls.SetChildIndex(this.lnkSignUpHere, 0);
            this.Controls.SetChildIndex(this.lblVersion, 0);
            this.Controls.SetChildIndex(this.pictureBox1, 0);
            this.Controls.SetChildIndex(this.chkRecordStream, 0);
            this.Controls.SetChildIndex(this.grpAudioEncoding, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.btnOK, 0);
            this.Controls.SetChildIndex(this.grpVideoEncoding, 0);
            this.Controls.SetChildIndex(this.grpChannelCustom, 0);
            this.Controls.SetChildIndex(this.grpChannel, 0);
            this.Controls.SetChildIndex(this.btnSetupWizard, 0);
            this.grpChannelCustom.ResumeLayout(false);
            this.grpChannelCustom.PerformLayout();
            this.grpChannel.ResumeLayout(false);
            this.grpChannel.PerformLayout();
            this.grpVideoEncoding.ResumeLayout(false);
            this.grpVideoEncoding.PerformLayout();
            this.grpAudioEncoding.ResumeLayout(false);
            this.grpAudioEncoding.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pnlBwTest.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numMaxBitrate)).EndInit();
            this.pnlNConfigure.ResumeLayout(false);
            this.pnlNExtra.ResumeLayout(false);
            this.pnlNExtra.PerformLayout();
            this.pnlNBuffer.ResumeLayout(false);
            this.pnlNBuffer.PerformLayout();
            this.pnlNResolution.ResumeLayout(false);
            this.pnlNResolution.PerformLayout();
            this.pnlNPreset.ResumeLayout(false);
            this.pnlNPreset.PerformLayout();
            this.pnlNMaxKeyint.ResumeLayout(false);
            this.pnlNMaxKeyint.PerformLayout();
            this.pnlNQuality.ResumeLayout(false);
            this.pnlNQuality.PerformLayout();
            this.pnlStrictCBR.ResumeLayout(false);
            this.pnlStrictCBR.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxBitrate2)).EndInit();
            this.flpStreamDelay.ResumeLayout(false);
            this.flpStreamDelay.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numStreamDelay)).EndInit();
            this.pnlNFPS.ResumeLayout(false);
            this.pnlNFPS.PerformLayout();
            this.grpNetworkConnection.ResumeLayout(false);
            this.grpNetworkConnection.PerformLayout();
            this.flpMultitrack.ResumeLayout(false);
            this.flpMultitrack.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbMultitrack)).EndInit();
            this.pnlAuthorize.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }        

        #endregion
    }
}
