/*
 * Runs a two-page channel setup wizard for the UStream service. Page 0 links an account through
 * OAuth and picks its stream channel. Page 1 runs a bandwidth test and rates each preset
 * resolution for upload speed and hardware; Finish then writes bitrate, buffer, quality and audio
 * settings into Channel. Navigation rests on _activePage, _previousPage and _lastPage:
 * btnNext_Click validates and advances, then UpdateButtons and ShowPage act on the new indices,
 * and ShowPage calls Finish when Next is pressed on the last page. Tester callbacks are marshalled
 * to the UI thread and drive a CEF-rendered progress bar through JavaScript calls, while the base
 * Mode decides which footer buttons and hints appear.
 */
namespace UStreamAddIn
{
    using SplitMediaLabs.Xsplit.AddinFramework;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using System.Linq;
    using XSplit.ControlLibrary;

    using ApiBase;
    using Utils = SplitMediaLabs.Xsplit.AddinFramework.Utils;

    using BandwidthTestStage = SplitMediaLabs.Xsplit.AddinFramework.BandwidthTester.TestStage;

    public class AutoSetup : AutoSetupChannel
    {
        #region Overrides (if any)

        protected internal override String FlashUserAgent
        {
            // Reads the user agent from the parent properties, which are cast to ChannelProps to
            // reach it.
            get { return ((ChannelProps)this.ParentProps).FlashUserAgent; }
        }

        #endregion

        #region Fields (if any)

        /// <summary>
        /// Used both as Channel.ServiceName and as the prefix of the channel's display name, giving
        /// names such as "UStream - mychannel".
        /// </summary>
        public static readonly String ServiceName = "UStream";

        /// <summary>
        /// Index of the page on screen: 0 is the account page and 1 is the bandwidth page.
        /// </summary>
        private int _activePage;
        /// <summary>
        /// Highest page index; btnNext_Click clamps to it, and pressing Next here makes ShowPage
        /// call Finish.
        /// </summary>
        private int _lastPage;
        /// <summary>
        /// Page shown before the last move; when it equals _activePage, UpdateButtons and ShowPage
        /// treat the move as a no-op or a finish.
        /// </summary>
        private int _previousPage;
        private Point _pageLocation;
        /// <summary>
        /// Upload rate taken from the test: suggested max rate minus MaxrateAllowance, never below
        /// MinimumMaxrate.
        /// </summary>
        private int _dataRate;
        /// <summary>
        /// Resolution that Finish applies; UpdateResolutionList sets it to the recommended row, and
        /// Finish replaces it with the selected row.
        /// </summary>
        private Resolution _newMixerRes;
        private int _newMixerPixels;
        /// <summary>
        /// First and last DefaultResolutions entries, set in OnLoad and used as fallback and in the
        /// tooltip texts.
        /// </summary>
        private Resolution _minRes;
        private Resolution _maxRes;
        /// <summary>
        /// Same object as the base _oAuth, kept with its UStream type; Dispose nulls it, which also
        /// stops a pending auto-advance.
        /// </summary>
        private OAuthUStream oauth;
        private UStreamProps ParentProps;

        private const short TipDuration = 4000;
        /// <summary>
        /// Each of the three list columns gets ceil(width / 3) * 1.01 pixels, so a 440 pixel list
        /// gives ceil(146.67) = 147, times 1.01 = 148.47, truncated to 148.
        /// </summary>
        private const double ColumnWidthFactor = 1.01;

        /// <summary>
        /// One-shot timer from ProceedIfAuthorized; its callback disposes it and clears this field.
        /// </summary>
        private System.Threading.Timer tmr;

        #endregion

        /// <summary>
        /// Parameterless constructor with fresh default properties.
        /// </summary>
        public AutoSetup() : this(new UStreamProps()) { }

        /// <summary>
        /// DPI scale factors used to scale every pixel offset below; field initializers run before
        /// the constructor body, so they are ready there.
        /// </summary>
        float x1f = Utils.DpiScaleX;
        float y1f = Utils.DpiScaleY;

        /// <summary>
        /// Builds the controls, binds the parent properties and OAuth object, then fits the layout
        /// to DPI and the number of preset resolutions.
        /// </summary>
        public AutoSetup(UStreamProps parentProps) : base()
        {
            InitializeComponent();

            // Stops after building the controls when DesignMode is set, so no props or OAuth
            // object are touched.
            if (this.DesignMode) return;

            this.ParentProps = parentProps;
            // Stores one OAuth object twice: in the base _oAuth and, with its UStream type, in
            // oauth.
            _oAuth = oauth = (UStreamAddIn.OAuthUStream)((ChannelProps)this.ParentProps).OAuth;

            // Move footer buttons accordingly
            neverShowAgain.Top = (int)((this.Height - neverShowAgain.Height) - 44f * y1f);
            // Each footer button sits 49 scaled pixels above the bottom edge, so at scale 1.5 a 23
            // pixel button gets Top = Height - 23 - 73.5, truncated.
            btnSkipWizard.Top = (int)((this.Height - btnSkipWizard.Height) - 49f * y1f);
            btnBack.Top = (int)((this.Height - btnBack.Height) - 49f * y1f);
            btnNext.Top = (int)((this.Height - btnNext.Height) - 49f * y1f);
            btnCancel.Top = (int)((this.Height - btnCancel.Height) - 49f * y1f);

            // Resize some controls within the list
            var w = (int)(Math.Ceiling((this.lvwResolutions.Width / 3f)) * ColumnWidthFactor);
            {
                // All three columns share the computed width, so the rows' check images line up
                // across columns.
                colResolution.Width = lvwResolutions.Columns[UploadColIdx].Width = lvwResolutions.Columns[HwColIdx].Width = w;
                // The list is sized to show every preset without scrolling: 25 pixels of header
                // plus 24 per row, so four resolutions give 121 at scale 1 and Math.Round(181.5) =
                // 182 at scale 1.5.
                lvwResolutions.Height = (int)Math.Round((25 + 24 * DefaultResolutions.Count) * y1f);

                // The legend swatch, legend text and logs link share one row 10 scaled pixels
                // under the list.
                picLegendColor.Top = lblLegendText.Top = lnkLogs.Top = lvwResolutions.Bottom + (int)Math.Round(10f * y1f);
                // Redo test sits 4 scaled pixels higher than the legend row, since the button is
                // taller than the labels.
                btnRedoTest.Top = lblLegendText.Top - (int)Math.Round(4f * y1f);
                lnkTip.Top = btnRedoTest.Bottom + (int)Math.Round(6f * y1f);

                // The data-rate panel ends 3 scaled pixels below the tip label, and the form
                // height is built from that panel height.
                pnlDataRate.Height = (int)Math.Round(lnkTip.Bottom + 3 * y1f);
                // Measured before the Size change below, because anchoring can move the
                // bottom-right buttons when the form resizes.
                int cancelOffset = btnCancel.Left - btnNext.Left;
                // The form width follows the data-rate panel's right edge plus a 23 pixel margin;
                // the height covers the panel top, the panel height and 67 pixels for the footer.
                this.Size = new Size(
                    (int)Math.Round(pnlDataRate.Right + 23 * x1f),
                    (int)Math.Round(pnlStart.Top + pnlDataRate.Height + 67 * y1f)
                    );

                // Mono moves an anchored control on a resize only while it is visible: the hidden
                // Skip wizard and Cancel are put where anchoring puts them on .NET.
                btnSkipWizard.Top = btnCancel.Top = btnBack.Top;
                // cancelOffset was taken before the resize, so Cancel keeps its designed distance
                // from Next: 545 - 471 = 74 at design size.
                btnCancel.Left = btnNext.Left + cancelOffset;
            }
        }


        #region Events

        /// <summary>
        /// Adjusts hints and footer buttons for the current Mode, sets up page state, shows page 0,
        /// and in add or edit mode may advance at once.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // In design mode even the base OnLoad is skipped.
            if (this.DesignMode) return;

            base.OnLoad(e);

            // Set our Host straight in AddReferrer mode.
            if (this.Mode == AUTOSETUP_MODE_ADD_REFERRER)
                ((ChannelProps)this.ParentProps).Host = this.Host;

            // In add and edit mode the referral hint is hidden and the content below moves up by
            // the gap it leaves; with design positions 10 and 48 that is 38 pixels, so pnlCreds
            // goes from Top 75 to 37.
            if (Mode == AUTOSETUP_MODE_ADD || Mode == AUTOSETUP_MODE_EDIT)
            {
                // remove the hint about scripted referral
                lblHint0.Hide();
                int removedHeight = lblHint01.Top - lblHint0.Top;
                lblHint01.Top -= removedHeight;
                pnlCreds.Top -= removedHeight;
                neverShowAgain.Hide();
            }

            // Add mode swaps Cancel for Skip wizard on the left.
            if (this.Mode == AUTOSETUP_MODE_ADD)
            {
                btnSkipWizard.Show();

                // use skip wizard button instead.
                btnCancel.Hide();

                // move next/back buttons to the left.
                int buttonShift = btnCancel.Left - btnNext.Left;
                // Both buttons move by the Cancel-to-Next distance, so Next lands where Cancel
                // was: 471 + 74 = 545 at design size, and Back goes to 476.
                btnNext.Left += buttonShift;
                btnBack.Left += buttonShift;
            }

            // Edit and referrer mode keep Cancel and hide Skip wizard.
            if (this.Mode == AUTOSETUP_MODE_EDIT || this.Mode == AUTOSETUP_MODE_ADD_REFERRER)
            {
                btnSkipWizard.Hide();
                btnCancel.Show();
            }

            ApplyTheme();
            Refresh();

            // _previousPage starts at int.MinValue so it never matches page 0, and the first
            // ShowPage draws the page instead of returning early.
            this._lastPage = 1;
            this._activePage = 0;
            this._previousPage = int.MinValue;
            _pageLocation = pnlStart.Location;

            // Relies on DefaultResolutions having at least one entry; the first and last become
            // the minimum and maximum used in tooltips and as fallback.
            this._minRes = DefaultResolutions[0];
            this._maxRes = DefaultResolutions[DefaultResolutions.Count - 1];

            UpdateButtons();
            ShowPage();

            // With a saved authorization, add and edit mode go on to the bandwidth page without a
            // click.
            if (Mode == AUTOSETUP_MODE_ADD || Mode == AUTOSETUP_MODE_EDIT)
                this.ProceedIfAuthorized();

            Refresh();
        }

        /// <summary>
        /// Updates the account controls and, if an authorization is saved, presses Next once after
        /// 250 ms through a one-shot timer.
        /// </summary>
        private void ProceedIfAuthorized()
        {
            RefreshUIAuthorizedState();
            // Timeout.Infinite as the period makes the timer fire once.
            if (oauth.HasSavedAuthentication)
            {
                // The callback runs on a thread-pool thread; btnNext_Click sees InvokeRequired and
                // reposts itself to the UI thread.
                tmr = new System.Threading.Timer(new TimerCallback(delegate(object state)
                {
                    // The timer disposes of itself; the null assignment sits outside the if and so
                    // always runs.
                    if (tmr != null) tmr.Dispose(); tmr = null;
                    // A null oauth means Dispose has run, so the queued Next press is dropped.
                    if (oauth != null) btnNext_Click(null, null);
                }), null, 250, Timeout.Infinite); 
            }
        }

        // Validate and handle the account and channel at once
        private Boolean ValidateAccount()
        {
            // Returns false when the OAuth state check fails or no channels come back; otherwise
            // it fills Channel from the account, saves the user data and returns true.
            var ret = true;
            // Returns before touching Channel, so a failed check leaves the earlier channel data
            // in place.
            if (!oauth.CheckAuthorizationState())
            {
                return false;
            }

            // if switching from old channel. this prevents old channel data overwriting.
            Channel.Username = OAuth.Username;
            // Only the placeholder is stored as password, since the account is linked through
            // OAuth.
            Channel.Password = Constants.NULL_PLACEHOLDER;

            // use our own response
            System.Collections.Generic.IDictionary<string, string> resp;
            // GetChannels blocks, so the wait cursor shows while it runs and is restored when the
            // using block ends.
            using (new WaitCursor())
            {
                resp = OAuth.GetChannels();
            }
            // did you get any response?
            if (resp == null || resp.Count == 0)
            {
                // wipe off the username ...
                Channel.Username = Channel.Password = "";
                // A null or empty channel list counts as an API failure: the credentials are wiped
                // and the user stays on page 0.
                ParentProps.ShowError(StringKey.msgAPIError);
                return false;
            }

            // Try to set to someone logged in/any channel.
            Channel.StreamChannel = OAuth.StreamChannel = GetLastStreamChannelOrDefault();
            // On a first setup the parent adopts this channel object.
            if (ParentProps.Channel == null) ParentProps.Channel = Channel;

            // override name
            Channel.Name = ServiceName + " - " + (String.IsNullOrEmpty(Channel.StreamChannel) ? txtUsername.Text : Channel.StreamChannel);

            if (ret)
            {
                // The OAuth user data is stored only after the channel was filled.
                oauth.SaveUserData();
            }

            // nothing wrong so far ...
            return ret;
        }

        /// <summary>
        ///  Get the last edited stream channel or the currently logged in channel.
        /// </summary>
        /// <returns></returns>
        private String GetLastStreamChannelOrDefault()
        {
            // When editing, a channel that already has a stream channel keeps it; otherwise the
            // account's default channel is used.
            if (Mode == AUTOSETUP_MODE_EDIT && !String.IsNullOrEmpty(this.ParentProps.Channel.StreamChannel))
                return this.ParentProps.Channel.StreamChannel;
            else
                return oauth.DefaultChannel;
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
        }

        /// <summary>
        /// Back steps one page down.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            GoToPreviousPage();
        }

        /// <summary>
        /// Steps one page down and redraws; on page 1 this gives _previousPage 1 and _activePage 0.
        /// </summary>
        private void GoToPreviousPage()
        {
            // The post-decrement records the old page before lowering it.
            this._previousPage = this._activePage--;

            // Back on page 0 clamps to 0, so _activePage equals _previousPage and ShowPage then
            // does nothing.
            if (this._activePage < 0)
                this._activePage = 0;

            UpdateButtons();
            ShowPage();
        }

        /// <summary>
        /// Shows the panel for _activePage; when the page did not change it finishes on the last
        /// page and does nothing otherwise.
        /// </summary>
        private void ShowPage()
        {
            // Next on page 1 clamps the index back to 1, so both indices are 1 and this branch
            // leads to Finish.
            if (_activePage == _previousPage)
            {
                if (_activePage == _lastPage) Finish();
                return;
            }

            switch (_activePage)
            {
                //
                // The first page is the login form, it contains the 
                // authorize button.
                // 
                case 0:

                    // Both panels are placed at the same saved location, so only one page occupies
                    // the content area at a time.
                    pnlStart.Location = _pageLocation;
                    pnlStart.Show();
                    BringToFront(pnlStart);
                    txtUsername.Focus();
                    // The opt-out checkbox shows only in referrer mode and Skip wizard only in add
                    // mode.
                    neverShowAgain.Visible = Mode == AUTOSETUP_MODE_ADD_REFERRER;
                    btnSkipWizard.Visible = Mode == AUTOSETUP_MODE_ADD;

                    // Focus goes to the first empty field: username, then password.
                    if (txtUsername.Text.Trim().Length == 0)
                        txtUsername.Focus();
                    else
                        if (txtPassword.Text.Trim().Length == 0)
                            txtPassword.Focus();

                    pnlDataRate.Hide();

                    break;

                //
                // Automatic bitrate adjustment page
                // 
                case 1:

                    // The bandwidth page hides the account panel and the opt-out checkbox.
                    pnlStart.Hide();
                    neverShowAgain.Hide();

                    pnlDataRate.Location = _pageLocation;
                    pnlDataRate.Show();
                    BringToFront(pnlDataRate);

                    // Every arrival on this page starts a new bandwidth test.
                    TestBw();

                    // Next is relabelled with the localized Finish text from the parent
                    // properties.
                    this.btnNext.Text = ParentProps.GetLocalizedText(StringKey.btnFinish);

                    break;
            }
        }

        /// <summary>
        /// Raises the page panel and then every footer control, so the footer stays on top of the
        /// panel.
        /// </summary>
        private void BringToFront(Control control)
        {
            control.BringToFront();

            neverShowAgain.BringToFront();
            btnSkipWizard.BringToFront();

            this.btnBack.BringToFront();
            this.btnNext.BringToFront();
            this.btnCancel.BringToFront();
        }

        /// <summary>
        /// Set when the speed-bar page has loaded; TestBw then resets the bar directly instead of
        /// loading the page again.
        /// </summary>
        bool _cefDocLoaded;

        // pretty progress bar STUFF -------------------------------------------

        private void TestBw()
        {
            // On a repeat test, such as Redo test, the loaded page is only reset.
            if (_cefDocLoaded)
            {
                OnCefLoadEnd(null, null);
            }
            else
            {
                // The progress bar is styled once CEF has rendered.
                speedBar.ApplyCefBackColor = true;
                // OnCefLoadEnd resets the bar once the page has loaded.
                speedBar.LoadEnd = OnCefLoadEnd;

                // We will apply some sizing adjustments to our liking ...
                speedBar.ClientSize = new Size((int)(400 * x1f), (int)(70 * y1f));
                // Centers the bar in the panel: (461 - 400) / 2 = 30 pixels at scale 1.
                speedBar.Left = (pnlDataRate.Width - speedBar.Width) / 2;
                // Load the progress bar page from the add-in resources.
                speedBar.Url = speedBar.DoResourceFileCheck(base.GetType().Assembly, null, "speed-bar.html");
            }

            // Clears the server of any earlier test; OnTestBandwidthSuccess sets the new one.
            this.Channel.PreferredRtmpUrl = "";
            // Puts the page back to its before-test state: the result texts are reset and the
            // list, legend, logs link and Redo test button are hidden.
            lnkAutoIngestResult.Text = ParentProps.GetLocalizedText(StringKey.lblAutoIngestBefore);
            lnkAutoIngestResult.Links.Clear();
            lnkAutoIngestResult.Show();
            lnkAutoBitrateResult.Text = "";
            lblAutoBitrateResult.Hide();
            lvwResolutions.Hide();
            picLegendColor.Hide();
            lblLegendText.Hide();
            lnkLogs.Hide();
            btnRedoTest.Hide();

            lnkTip.Hide();
            pnlDataRate.Refresh();
            ResetControlSkins(pnlDataRate);
            // Back and Next stay disabled until OnTestBandwidthDone or a failure handler acts.
            btnBack.Enabled = btnNext.Enabled = false;

            // The tester runs headless with this form showing progress, capped at the channel's
            // MaxBitrate and writing to the channel's log file.
            var parms = new TestBandwidthDialogOptions()
            {
                MaxBitrate = this.MaxBitrate.ToString(),
                AutoClose = true,
                AutoCloseWithDetailsOpen = true,
                HideLine1 = true,
                HideLogsLink = true,
                devDebug = devDebug,
                pvDebug = pvDebug,
                LogFile = Channel.BandwidthTestLogfile
            };

            speedBar.Show();
            speedBar.Refresh();
            // Kept so a cancel or a close can stop the running test.
            _bwTester = this.TestBandwidthEx(parms);
        }

        /// <summary>
        /// Marks the speed-bar page as loaded and clears it: total and current to 0, no unit and no
        /// status.
        /// </summary>
        void OnCefLoadEnd(XSplit.ControlLibrary.Overlay overlay, String url)
        {
            //
            // Hook up some functions ...
            //

            _cefDocLoaded = true;

            speedBar.CallJsFunction("SetTotal", 0);
            speedBar.CallJsFunction("SetCurrent", 0);
            speedBar.CallJsFunction("SetUOM", "");
            speedBar.CallJsFunction("SetStatus", "");
        }

        /// <summary>
        /// Running bandwidth test; OnClosing and a canceled failure stop it.
        /// </summary>
        SplitMediaLabs.Xsplit.AddinFramework.BandwidthTester _bwTester;

        /// <summary>
        /// Applies the chosen resolution: it may change the mixer's frame rate and resolution after
        /// asking, then writes bitrate, buffer, quality and defaults into Channel, saves and
        /// closes.
        /// </summary>
        private void Finish() {

            // Set before closing so OnClosing keeps OK instead of turning it into Cancel.
            DialogResult = DialogResult.OK;
            if (Mode == AUTOSETUP_MODE_ADD_REFERRER)
                 DefaultResolutions = DefaultResolutions;
            // List rows are added in DefaultResolutions order, so a selected row index maps
            // straight to its preset; with no selection the smallest preset is used.
            _newMixerRes = (lvwResolutions.SelectedIndices == null || lvwResolutions.SelectedIndices.Count == 0) ? _minRes : DefaultResolutions[lvwResolutions.SelectedIndices[0]];

            // Show this only if the optimal frame rate doesn't match mixer output.
            bool fpsMismatched = false;
            string optimalFps = null;
            // The host frame rate is read as text and parsed with invariant culture; any value
            // other than 30, such as 29.97, counts as a mismatch and proposes "30 fps".
            if (Convert.ToDecimal(Convert.ToString(base.Host.CallFunction2("getframerate")), System.Globalization.NumberFormatInfo.InvariantInfo) != 30)
            {
                fpsMismatched = true;
                optimalFps = String.Format("{0} fps", 30);
            }

            // Show this only if the resolution doesn't match the selection.
            bool resMismatched = false;
            string optimalRes = null;
            // The host returns the resolution as "width,height"; a part that fails to parse
            // becomes 0, and the string must contain a comma for index 1 to exist.
            string[] mixerRes = base.Host.GetProperty("resolution").Split(new[] { ',' });
            int arrWidth;
            int.TryParse(mixerRes[0], System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out arrWidth);
            int arrHeight;
            int.TryParse(mixerRes[1], System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out arrHeight);
            // Only pixel counts are compared: with the mixer at 1920,1080 and 1280x720 chosen,
            // 2073600 differs from 921600, so "720p" is proposed.
            if ((arrWidth * arrHeight) != (_newMixerRes.Width * _newMixerRes.Height))
            {
                resMismatched = true;
                optimalRes = String.Format("{0}p", _newMixerRes.Height);
            }

            // The prompt names what differs: "720p @ 30 fps" when both do, otherwise only the
            // resolution or only the frame rate.
            if (resMismatched || fpsMismatched)
                if (frmMessageBox.Show(this, String.Format(GetLocalizedText("msgConfirmMixerResFpsAdjustment"), (resMismatched && fpsMismatched) ? String.Format("{0} @ {1}", optimalRes, optimalFps) : (resMismatched) ? optimalRes : optimalFps), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // The mixer is changed only when the user answers Yes.
                    base.Host.CallFunction2("setframerate", 30);
                    base.Host.CallFunction2("setresolution", String.Format("{0},{1}", _newMixerRes.Width, _newMixerRes.Height));
                }

            // RtmpUrl is cleared, while PreferredRtmpUrl from the test stays set.
            this.Channel.RtmpUrl = "";

            // The bitrate is the integer midpoint of the preset's data-rate range: 1500 and 2500
            // give "2000k", and the buffer is that value times MaxBitrateToBufferSizeMultiplier.
            int effectiveBitrate = ((_newMixerRes.MinDataRate + _newMixerRes.MaxDataRate) / 2);
            this.Channel.MaxBitrate = String.Format("{0}k", effectiveBitrate);
            this.Channel.BufferSize = String.Format("{0}k", effectiveBitrate * MaxBitrateToBufferSizeMultiplier);
            // Quality is 35 minus the midpoint of the preset's quality range, so 10 and 20 give
            // "20".
            this.Channel.Quality = String.Format("{0}", (35 - ((_newMixerRes.MinQuality + _newMixerRes.MaxQuality) / 2)));
            
            // load the channel defaults
            this.Channel.CBR = this.ChannelDefaults2.CBR;
            // CBR, mixer-resolution use, video size and codec commands are reset to the channel
            // defaults.
            this.Channel.DontUseDefaultMixerResolution = this.ChannelDefaults2.DontUseDefaultMixerResolution;
            this.Channel.VideoWidth = this.ChannelDefaults2.VideoWidth;
            this.Channel.VideoHeight = this.ChannelDefaults2.VideoHeight;
            this.Channel.CodecCommands = this.ChannelDefaults2.CodecCommands;

            // The base fix-up runs before the OAuth data is saved and the form closes.
            FixChannelSettings();

            oauth.SaveUserData();

            this.Close();
        }

        /// <summary>
        /// Adds two adjustments after the base step: audio bitrate from the chosen resolution, then
        /// the parent properties' own channel fix.
        /// </summary>
        protected override void OnBeforeFixChannelSettings(bool isEditing)
        {
            base.OnBeforeFixChannelSettings(isEditing);

            CustomFixChannelSettings(this.Channel);
            ParentProps.CustomFixChannelSettings(this.Channel);
        }

        private void CustomFixChannelSettings(Channel channel)
        {
            // A null channel is ignored.
            if (channel == null) return;

            MatchAudioToVideoSettings(channel);
        }

        // Set the audio bitrate from the chosen mixer resolution.
        private void MatchAudioToVideoSettings(Channel channel)
        {
            // Frames smaller than 960x540 get a lower AAC bitrate.
            if (ChannelUsesAac(channel))
            {
                // The threshold is 960x540 = 518400 pixels.
                const int MinWidth = 960;
                const int MinHeight = 540;
                const int MinPixels = MinWidth * MinHeight;
                // Reads _newMixerRes, so a resolution must already be chosen.
                var currPixels = _newMixerRes.Width * _newMixerRes.Height;
                // 640x360 = 230400 is below the threshold and gets 96000; 960x540 itself is not
                // below it and gets 128000.
                channel.ABitRate = currPixels < MinPixels ? "96000" : "128000";
            }
        }

        private static bool ChannelUsesAac(Channel channel)
        {
            // A case-insensitive match anywhere in the codec name, so "aac" matches too; a null
            // ACodec makes Regex.IsMatch throw.
            return System.Text.RegularExpressions.Regex.IsMatch(channel.ACodec, "AAC", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Each tester callback runs the base handler, then the form's own handler on the UI thread
        /// so the controls are updated on the thread that owns them.
        /// </summary>
        protected override void OnTestBandwidthExProgressChanged(BandwidthTester sender, TestBandwidthProgressEventArgs obj)
        {
            base.OnTestBandwidthExProgressChanged(sender, obj);

            Utility.InvokeIfRequired(this, delegate
            {
                OnTestBandwidthProgressChanged(obj);
            });
        }

        protected override void OnTestBandwidthExSuccess(BandwidthTester sender, TestBandwidthEventArgs obj)
        {
            base.OnTestBandwidthExSuccess(sender, obj);

            Utility.InvokeIfRequired(this, delegate
            {
                OnTestBandwidthSuccess(obj);
            });
        }

        protected override void OnTestBandwidthExFailure(BandwidthTester sender, TestBandwidthEventArgs obj)
        {
            base.OnTestBandwidthExFailure(sender, obj);

            Utility.InvokeIfRequired(this, delegate
            {
                OnTestBandwidthFailure(obj);
            });
        }

        /// <summary>
        /// Names given to LinkLabel links; lnk_LinkClicked switches on them and looks up tooltip
        /// text under "linktip_" plus the name.
        /// </summary>
        const String IngestLinkName = "ingest";
        const String DataRateLinkName = "datarate";
        const String UploadLinkName = "upload";
        const String HwLinkName = "hardware";

        /// <summary>
        /// Turns each test stage into progress-bar calls and a status line; every stage ends by
        /// sending e.Status to the bar.
        /// </summary>
        void OnTestBandwidthProgressChanged(TestBandwidthProgressEventArgs e)
        {
            if (e == null) return;

            switch (e.Stage)
            {
                case BandwidthTestStage.StartTestConnection:
                    // Connection stage: the bar is emptied and shows no unit.
                    speedBar.CallJsFunction("SetTotal", 0);
                    speedBar.CallJsFunction("SetCurrent", 0);
                    speedBar.CallJsFunction("SetUOM", "");
                    e.Status = "";
                    break;
                case BandwidthTestStage.StartDownloadTest:
                    speedBar.CallJsFunction("SetTotal", 100);
                    speedBar.CallJsFunction("SetCurrent", 0);
                    speedBar.CallJsFunction("SetUOM", "%");
                    e.Status = "";
                    break;
                case BandwidthTestStage.DownloadProgress:
                    // Percent as decimal, capped at 100 and truncated: 37 of 120 gives 30.83,
                    // shown as 30 and "30%"; ElapseMax must not be zero.
                    int v = (int)Math.Min(e.ElapseCount * 1M / e.ElapseMax * 100M, 100M);
                    speedBar.CallJsFunction("SetCurrent", v);
                    e.Status = String.Format("{0}%", v);
                    break;
                case BandwidthTestStage.UpdateStatus:
                    // With no server URL the generic ingest name stands in for a server name.
                    bool emptyIngestUrl = string.IsNullOrEmpty(e.BestLocationUrl);

                    lnkAutoIngestResult.Text = String.Format(ParentProps.GetLocalizedText(StringKey.fmtAutoIngestAfter),
                        emptyIngestUrl ? ParentProps.GetLocalizedText(StringKey.lblAutoIngestName) : e.BestLocationName);

                    lnkAutoIngestResult.Links.Clear();
                    // The link covers three characters from the last '(' in the formatted text,
                    // the "(?)" marker.
                    lnkAutoIngestResult.Links.Add(lnkAutoIngestResult.Text.LastIndexOf('('), 3).Name = IngestLinkName;

                    lnkAutoBitrateResult.Text = String.Empty;
                    lnkAutoBitrateResult.Links.Clear();
                    lnkAutoBitrateResult.Show();
                    pnlDataRate.Invalidate();
                    break;
                // When the self test ends, the ingest result is shown and the bar is reset to 0 of
                // 100 percent for the next phase.
                case BandwidthTestStage.SelfTestCompleted:
                    bool emptyIngestUrl1 = string.IsNullOrEmpty(e.BestLocationUrl);

                    lnkAutoIngestResult.Text = String.Format(ParentProps.GetLocalizedText(StringKey.fmtAutoIngestAfter),
                        emptyIngestUrl1 ? ParentProps.GetLocalizedText(StringKey.lblAutoIngestName) : e.BestLocationName);

                    lnkAutoIngestResult.Links.Clear();
                    lnkAutoIngestResult.Links.Add(lnkAutoIngestResult.Text.LastIndexOf('('), 3).Name = IngestLinkName;

                    speedBar.CallJsFunction("SetTotal", 100);
                    speedBar.CallJsFunction("SetCurrent", 0);
                    speedBar.CallJsFunction("SetUOM", "%");
                    e.Status = "";
                    break;
                case BandwidthTestStage.UpdateByteRead:
                    // Same percentage as download progress but sent without truncation.
                    speedBar.CallJsFunction("SetCurrent", Math.Min(e.ElapseCount * 1M / e.ElapseMax * 100M, 100M));
                    break;
                case BandwidthTestStage.StartUploadTest:
                    // For the upload test the bar's range is the maximum speed in kbps.
                    speedBar.CallJsFunction("SetTotal", e.MaxSpeed);
                    speedBar.CallJsFunction("SetCurrent", e.Speed);
                    speedBar.CallJsFunction("SetUOM", "kbps");
                    e.Status = "";
                    break;
                case BandwidthTestStage.UploadProgress:
                    speedBar.CallJsFunction("SetCurrent", e.Speed);
                    break;
                case BandwidthTestStage.SelfTestStarted:
                    break;
            }

            // Stages that set no status pass on whatever status the tester supplied.
            speedBar.CallJsFunction("SetStatus", e.Status);
        }

        /// <summary>
        /// Lowest data rate the wizard will suggest, in the same units as SuggestedMaxRate.
        /// </summary>
        const int MinimumMaxrate = 200;

        /// <summary>
        /// Shows the found server and data rate, fills the resolution list, offers the log file and
        /// finishes the test.
        /// </summary>
        void OnTestBandwidthSuccess(TestBandwidthEventArgs e)
        {
            if (e == null) return;

            bool emptyIngestUrl = String.IsNullOrEmpty(e.BestLocationUrl);
            // The server URL is stored even when empty, which leaves no preferred server.
            Channel.PreferredRtmpUrl = e.BestLocationUrl;
            lnkAutoIngestResult.Text = String.Format(ParentProps.GetLocalizedText(StringKey.fmtAutoIngestAfter),
                emptyIngestUrl ? ParentProps.GetLocalizedText(StringKey.lblAutoIngestName) : e.BestLocationName);

            lnkAutoIngestResult.Links.Clear();
            lnkAutoIngestResult.Links.Add(lnkAutoIngestResult.Text.LastIndexOf('('), 3).Name = IngestLinkName;

            lnkAutoIngestResult.Show();

            // A suggested 3000 gives 3000 - 100 = 2900; a suggested 250 gives 150, raised to 200.
            _dataRate = Math.Max(e.SuggestedMaxRate - MaxrateAllowance, MinimumMaxrate);
            lnkAutoBitrateResult.Text = String.Format(ParentProps.GetLocalizedText(StringKey.fmtAutoBitrateResult), _dataRate);

            // As with the ingest line, the "(?)" after the rate becomes the data-rate tooltip
            // link.
            lnkAutoBitrateResult.Links.Clear();
            lnkAutoBitrateResult.Links.Add(lnkAutoBitrateResult.Text.LastIndexOf('('), 3).Name = DataRateLinkName;
            lnkAutoBitrateResult.Show();
            lblAutoBitrateResult.Show();
            picLegendColor.Show();
            lblLegendText.Show();
            lnkTip.Text = ""; lnkTip.Show();
            // Rates each preset against the new _dataRate and selects the recommendation.
            UpdateResolutionList(false);

            // The log written by this test is offered first.
            if (!String.IsNullOrEmpty(e.LogFile) && File.Exists(e.LogFile))
            {
                lnkLogs.Tag = e.LogFile;
                lnkLogs.Show();
            }

            // Otherwise the channel's own log path is tried; any error from it is ignored and only
            // leaves the link hidden.
            if (!lnkLogs.Visible)
            {
                try
                {
                    System.IO.DirectoryInfo UPA = new DirectoryInfo(Assembly.GetExecutingAssembly().Location);
                    var propLog = new FileInfo(Channel.BandwidthTestLogfile);
                    if (propLog.Exists)
                    {
                        lnkLogs.Tag = propLog.FullName;
                        lnkLogs.Show();
                    }
                }
                catch { }
            }

            OnTestBandwidthDone(e);
        }

        /// <summary>
        /// Closes on cancel, returns to page 0 when nothing was measured, and otherwise ends the
        /// test without updating results.
        /// </summary>
        void OnTestBandwidthFailure(TestBandwidthEventArgs e)
        {
            if (e == null) return;

            // A user cancel stops the tester and closes; OnClosing turns the result into Cancel.
            if (e.Canceled)
            {
                if (_bwTester != null) _bwTester.Stop();

                this.Close();
            }
            else if (e.Readings == null || e.Readings.Count == 0)
            {
                // With no readings the error is shown and the wizard goes back to the account
                // page.
                ParentProps.ShowError(StringKey.lblBwTestFailed);
                GoToPreviousPage();
            }
            else
            {
                // With partial readings the page only leaves test mode; the resolution list stays
                // hidden and _dataRate keeps its value.
                OnTestBandwidthDone(e);
            }
        }

        /// <summary>
        /// Leaves test mode: hides the bar and enables Next, Back and Redo test.
        /// </summary>
        private void OnTestBandwidthDone(TestBandwidthEventArgs e)
        {
            if (e == null) return;

            speedBar.Hide();
            pnlDataRate.Refresh();
            btnRedoTest.Show();
            btnNext.Enabled = btnRedoTest.Enabled = btnBack.Enabled = true;

            _bwTestDone = true;

            Refresh();
        }

        /// <summary>
        /// Returns the pixel count of the last DefaultResolutions entry whose MinDataRate fits
        /// dataRate, or the base value when none fits.
        /// </summary>
        protected internal override long GetMaxPixelsByDataRate(int dataRate)
        {
            long ret = base.GetMaxPixelsByDataRate(dataRate);

            // Scanning from the end finds the highest-index fit: with MinDataRate 500, 1000, 1500,
            // 2500 and a rate of 1200, the second entry wins.
            for (var i = DefaultResolutions.Count - 1; i >= 0; i--)
            {
                var r = DefaultResolutions[i];
                if (dataRate >= r.MinDataRate)
                {
                    ret = r.Width * r.Height;
                    break;
                }
            }

            return ret;
        }

        bool _bwTestDone;

        /// <summary>
        /// Row under the mouse, painted with the hover color; -1 after the mouse leaves the list.
        /// </summary>
        int _hovIndex;
        /// <summary>
        /// Recommended row, drawn with the icon; -1 when no preset passes both checks.
        /// </summary>
        int _maxResIndex;

        /// <summary>
        /// Fill colors for the selected row and the hovered row, and the header border color.
        /// </summary>
        readonly Color
            _selColor = Color.FromArgb(49, 49, 49),
            _hovColor = Color.FromArgb(32, 32, 32),
            _lvBorderColor = Color.FromArgb(100, 100, 100);

        /// <summary>
        /// Rebuilds one row per preset with an upload mark and a hardware mark, recommends the last
        /// row passing both and selects it.
        /// </summary>
        void UpdateResolutionList(bool init)
        {
            var resList = DefaultResolutions;

            if (resList == null || resList.Count == 0) return;

            lvwResolutions.Show();

            // With init, maxPixels 0 and pixels -1 make every upload mark "/", and every hardware
            // mark is "X" without asking the host.
            long maxPixels = init ? 0 : GetMaxPixelsByDataRate(_dataRate);
            WinSPR spr = init ? null : Host.GetWeiScore();

            lvwResolutions.BeginUpdate();
            // Items.Clear drops the designer's placeholder rows, so row i is
            // DefaultResolutions[i].
            lvwResolutions.Items.Clear();

            _maxResIndex = -1;

            for (var i = 0; i < resList.Count; i++)
            {
                var r = resList[i];
                var li = lvwResolutions.Items.Add(r.Desc);
                li.UseItemStyleForSubItems = false;

                var pixels = init ? -1 : r.Width * r.Height;
                // Upload passes when the preset's pixels do not exceed what the data rate allows;
                // hardware passes when the host's score says it can handle them.
                bool maxPixelsOk = (maxPixels >= pixels), hwPixelsOk = init ? false : spr.IsResCapable(pixels);

                // The sub-item text drives drawing and the tip, while its name records the same
                // state as a key.
                li.SubItems.Add(maxPixelsOk ? "/" : "X").Name = maxPixelsOk ? UploadChkKey : UploadUnchkKey;
                li.SubItems.Add(hwPixelsOk ? "/" : "X").Name = hwPixelsOk ? HwChkKey : HwUnchkKey;

                // Later passing rows overwrite earlier ones, so the highest passing index becomes
                // the recommendation and _newMixerRes.
                if (!init && maxPixelsOk && hwPixelsOk)
                {
                    _newMixerRes = resList[i];
                    _newMixerPixels = r.Width * r.Height;
                    _maxResIndex = i;
                }
            }

            lvwResolutions.EndUpdate();

            if (!init)
            {
                // Selecting a row raises SelectedIndexChanged, which sets the tip text; with no
                // recommendation the first row is selected.
                if (_maxResIndex >= 0)
                    lvwResolutions.Items[_maxResIndex].Selected = true;
                else
                    lvwResolutions.Items[0].Selected = true;
            }
        }

        #region Utility Methods

        /// <summary>
        /// Enables Back beyond page 0 and labels Next as Next or Finish.
        /// </summary>
        private void UpdateButtons()
        {
            // Returns when the page did not change, so a Next press on the last page keeps the
            // buttons as they are while Finish runs.
            if (this._activePage == this._previousPage) return;

            this.btnBack.Enabled = this._activePage > 0;
            this.btnNext.Enabled = true;

            // Set up our Next/Back buttons
            if (this._activePage < this._lastPage)
                this.btnNext.Text = base.GetLocalizedText("btnNext", "Next");
            else
                this.btnNext.Text = base.GetLocalizedText("btnFinish", "Finish");
        }

        #endregion

        #region Validation Section 

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Stops any running test and detaches the bar's load callback so nothing reaches a closing
        /// form.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (_bwTester != null) _bwTester.Stop();
            if (speedBar != null) speedBar.LoadEnd = null;
            
            // Any result other than OK, including none, becomes Cancel.
            if (this.DialogResult != DialogResult.OK) 
                this.DialogResult = DialogResult.Cancel;

            base.OnClosing(e);

            // The opt-out is sent on every close while the box is checked.
            if (this.neverShowAgain.Checked)
                SendOptOutChoice(1, 1u);
        }

        /// <summary>
        /// Reports the opt-out to the host; any failure is written to the debug view and the dialog
        /// closes anyway.
        /// </summary>
        private void SendOptOutChoice(sbyte choice, uint reason)
        {
            // Notify the host about the wizard opt-out choice.
            try
            {
                // Late-bound call to the host's public CallFunction, matched without case, passing
                // the request name, choice and reason.
                this.Host.GetType().InvokeMember("CallFunction",
            BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
            null, this.Host, new object[] { "SendChannelWizardOptOutRequest", choice, reason });
            }
            catch (Exception ex) { Utils.WriteToDebugView(ex.ToString()); }
        }

        /// <summary>
        /// Validates the current page, advances one page, writes the account into Channel and
        /// redraws; on the last page this leads to Finish.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            // The auto-advance timer calls this off the UI thread, so the call is reposted.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => btnNext_Click(null, null)));
                return;
            }

            if (ValidatePage())
            {
                // The post-increment records the old page; on page 1 the index becomes 2 and is
                // clamped back to 1, matching _previousPage.
                this._previousPage = this._activePage++;

                if (this._activePage > this._lastPage)
                    this._activePage = this._lastPage;

                // Channel is written before ShowPage, so the bandwidth page and Finish see the
                // current account.
                UpdateChannel();

                UpdateButtons();
                ShowPage();
            }
        }

        /// <summary>
        /// Only the account page can block Next, through ValidateAccount; the bandwidth page always
        /// passes.
        /// </summary>
        private bool ValidatePage()
        {
            var ret = true;

            switch (_activePage)
            {
                case 0:
                    ret = ValidateAccount();
                    break;
                case 1:
                    break;
            }

            return ret;
        }

        #endregion

        /// <summary>
        /// Sets service name, trimmed username and the placeholder password on the channel.
        /// </summary>
        private void UpdateChannel()
        {
            if (_activePage >= 0)
            {
                Channel.ServiceName = ServiceName;
                Channel.Username = txtUsername.Text.Trim();
                Channel.Password = Constants.NULL_PLACEHOLDER;
            }
        }

        /// <summary>
        /// Column positions in the order the columns are added to lvwResolutions: resolution,
        /// required upload, hardware.
        /// </summary>
        const short ResColIdx = 0;
        const short UploadColIdx = 1;
        const short HwColIdx = 2;

        /// <summary>
        /// Subtracted from the suggested rate before it is shown and used.
        /// </summary>
        private const short MaxrateAllowance = 100;

        #region Event Handling Section

        /// <summary>
        /// Checking the opt-out disables Back and Next so only closing remains; unchecking redraws
        /// the page and its buttons.
        /// </summary>
        private void neverShowAgain_CheckedChanged(object sender, EventArgs e)
        {
            if (this.neverShowAgain.Checked)
            {
                btnNext.Enabled = btnBack.Enabled = false;
            }
            else
            {
                UpdateButtons();
                ShowPage();
            }
        }

        /// <summary>
        /// Writes the account into Channel and ends the dialog with OK, without running the test.
        /// </summary>
        private void btnSkipWizard_Click(object sender, EventArgs e)
        {
            UpdateChannel();

            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Names stored on the mark sub-items; drawing and the tip read the "/" and "X" texts
        /// instead.
        /// </summary>
        private const String UploadChkKey = "up_chk";
        private const String UploadUnchkKey = "up_unchk";
        private const String HwChkKey = "hw_hk";
        private const String HwUnchkKey = "hw_unchk";

        /// <summary>
        /// Owner-draws a cell: background by selection or hover, the icon on the recommended row,
        /// centered text and a mark image in the two check columns.
        /// </summary>
        private void lvwResolutions_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            // Selection wins over hover, hover over the plain list color.
            SolidBrush brush = new SolidBrush(e.Item.Selected ? _selColor : (_hovIndex == e.ItemIndex) ? _hovColor : lvwResolutions.BackColor);

            e.Graphics.FillRectangle(brush, e.Bounds);

            brush.Dispose();

            // draw icon if needed ...
            if (e.ColumnIndex == ResColIdx && _maxResIndex == e.ItemIndex)
            {
                Image icon = UStreamAddIn.Properties.Resources.img_icon;
                var r = e.Bounds;

                var sizeX = icon.Width;
                var sizeY = icon.Height;
                // The icon is placed two icon widths from the cell's left edge and centered
                // vertically.
                var locX = r.X + (sizeX * 2);
                var locY = r.Y + ((r.Height - sizeY) / 2);

                e.Graphics.DrawImage(icon, locX, locY, sizeX, sizeY);
            }

            // draw text
            e.DrawText(TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);

            // draw checkmarks if needed ...
            if (e.ColumnIndex == UploadColIdx || e.ColumnIndex == HwColIdx)
            {
                Image img;
                // Any text other than "/" draws the X image.
                switch (e.SubItem.Text)
                {
                    default:
                    case "X":
                        img = UStreamAddIn.Properties.Resources.img_x;
                        break;
                    case "/":
                        img = UStreamAddIn.Properties.Resources.img_check;
                        break;
                }

                var r = e.Bounds;

                var sizeX = img.Width;
                var sizeY = img.Height;
                // Centers the image: with a 148 pixel column and a 16 pixel image, (148 - 16) / 2
                // = 66 pixels in.
                var locX = r.X + ((r.Width - sizeX) / 2);
                var locY = r.Y + ((r.Height - sizeY) / 2);

                e.Graphics.DrawImage(img, locX, locY, sizeX, sizeY);
            }
        }

        /// <summary>
        /// Owner-draws a header: an inset fill, a border along the bottom and right edges, and the
        /// caption in bold, centered.
        /// </summary>
        private void lvwResolutions_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            Rectangle r = e.Bounds;

            SolidBrush brush = new SolidBrush(lvwResolutions.BackColor);
            var r2 = r;

            // Offset by one scaled pixel and shrunk by two on every side, so the border edges stay
            // visible around the fill.
            r2.Offset((int)x1f, (int)y1f);
            r2.Inflate((int)(-2 * x1f), (int)(-2 * y1f));
            e.Graphics.FillRectangle(brush, r2);
            brush.Dispose();

            Pen pen = new Pen(_lvBorderColor);
            e.Graphics.DrawLines(pen, new Point[] { 
                new Point(r.Left, (int)(r.Bottom - 1 * y1f)),
                new Point(r.Right, (int)(r.Bottom - 1 * y1f)),
                new Point(r.Right, r.Top)
            });
            pen.Dispose();

            if (!String.IsNullOrEmpty(e.Header.Text))
            {
                var f = new Font(e.Font, FontStyle.Bold);
                SolidBrush sb = new SolidBrush(ForeColor);

                SizeF fsize = e.Graphics.MeasureString(e.Header.Text, f);

                // Centers the caption vertically from its measured height: a 25 pixel header and
                // 15 pixel text start 5 pixels down.
                var y = r.Top + ((r.Height - (int)fsize.Height) / 2);

                Rectangle drawRect = new Rectangle(new Point(r.X, y), r.Size);
                StringFormat fmt = new StringFormat() { Alignment = StringAlignment.Center };
                e.Graphics.DrawString(e.Header.Text, f, sb, drawRect, fmt);
                fmt.Dispose();

                f.Dispose();
                sb.Dispose();
            }
        }

        /// <summary>
        /// Repaints only when the row under the mouse changes, not on every move.
        /// </summary>
        private void lvwResolutions_MouseMove(object sender, MouseEventArgs e)
        {
            var item = lvwResolutions.GetItemAt(e.X, e.Y);

            if (item != null && item.Index != _hovIndex)
            {
                _hovIndex = item.Index;

                lvwResolutions.Refresh();
            }
        }

        /// <summary>
        /// Clears the hover row so no row keeps the hover color.
        /// </summary>
        private void lvwResolutions_MouseLeave(object sender, EventArgs e)
        {
            _hovIndex = -1;

            lvwResolutions.Refresh();
        }

        /// <summary>
        /// Sets the tip under the list from which checks the selected row fails and turns each
        /// "(?)" in it into a link.
        /// </summary>
        private void lvwResolutions_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lvwResolutions.SelectedItems.Count == 0) return;

            var li = lvwResolutions.SelectedItems[0];

            bool uploadX = (li.SubItems[UploadColIdx].Text == "X");
            bool hwX = (li.SubItems[HwColIdx].Text == "X");

            if (uploadX || hwX)
            {
                // Three texts cover upload only, hardware only or both, each inside the shared tip
                // format.
                if (uploadX && hwX)
                    lnkTip.Text = String.Format(ParentProps.GetLocalizedText(StringKey.lblTip), ParentProps.GetLocalizedText(StringKey.lblTipRequiredUploadAndHw));
                else if (uploadX)
                    lnkTip.Text = String.Format(ParentProps.GetLocalizedText(StringKey.lblTip), ParentProps.GetLocalizedText(StringKey.lblTipRequiredUpload));
                else
                    lnkTip.Text = String.Format(ParentProps.GetLocalizedText(StringKey.lblTip), ParentProps.GetLocalizedText(StringKey.lblTipRequiredHw));

                lnkTip.Links.Clear();
                
                // The upload link takes the first "(?)" and the hardware link the last; with both,
                // each gets its own marker, and with one marker both searches find it.
                if (uploadX)
                    lnkTip.Links.Add(lnkTip.Text.IndexOf("(?)"), 3).Name = UploadLinkName;
                if (hwX)
                    lnkTip.Links.Add(lnkTip.Text.LastIndexOf("(?)"), 3).Name = HwLinkName;
            }
            else
            {
                lnkTip.Text = "";
            }
        }

        private void btnRedoTest_Click(object sender, EventArgs e)
        {
            TestBw();
        }

        /// <summary>
        /// Shows the tooltip for a link at the cursor, built from localized text, unless the same
        /// link was just shown at the same point.
        /// </summary>
        private void lnk_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var c = (Control)sender;
            var pt = c.PointToClient(Cursor.Position);
            // The tip appears 10 pixels right and 18 pixels below the cursor.
            pt.Offset(10, 18);

            // Tag holds the last point and link name, so repeated mouse moves on one spot do not
            // show the tip again.
            if (toolTip1.Tag != null && toolTip1.Tag is object[])
            {
                var o = (object[])toolTip1.Tag;
                if (o.Length == 2)
                {
                    if (Object.Equals(o[1], e.Link.Name) && pt.Equals(o[0]))
                        return;
                }
            }

            var key = String.Format("linktip_{0}", e.Link.Name);
            var str = new StringBuilder(GetLocalizedText(key));

            // A link with no localized text shows no tip.
            if (str.Length == 0) return;

            switch (e.Link.Name)
            {
                case DataRateLinkName:
                    // For the data-rate link, a rate above the channel's MaxBitrate uses the
                    // "_over" text with the largest preset, a lower rate uses "_under" with the
                    // chosen preset or "_under1" with the smallest, and an equal rate keeps the
                    // base text.
                    if (_dataRate > this.MaxBitrate)
                    {
                        str.Length = 0;
                        str.AppendFormat(GetLocalizedText(String.Format("{0}_over", key)), _dataRate, _maxRes.Desc);
                    }
                    else if (_dataRate < this.MaxBitrate)
                    {
                        str.Length = 0;

                        if (_newMixerRes == null)
                        {
                            str.AppendFormat(GetLocalizedText(String.Format("{0}_under1", key)), _dataRate, _minRes.Desc);
                        }
                        else
                        {
                            str.AppendFormat(GetLocalizedText(String.Format("{0}_under", key)), _dataRate, _newMixerRes.Desc);
                        }
                    }
                    break;
                case UploadLinkName:
                    // The upload tip names the smallest and largest presets in its two
                    // placeholders.
                    str = str.Replace("{0}", _minRes.Desc);
                    str = str.Replace("{1}", _maxRes.Desc);
                    break;
            }

            // Stays up three times the auto-pop delay: 3 x 5000 = 15000 ms with the designer
            // setting.
            toolTip1.Show(str.ToString(), c, pt, toolTip1.AutoPopDelay * 3);
            toolTip1.Tag = new object[] { pt, e.Link.Name };
        }

        /// <summary>
        /// Shows the tip of the link under the mouse as if it were clicked, or hides the tip when
        /// the mouse is over plain text.
        /// </summary>
        private void lnk_MouseMove(object sender, MouseEventArgs e)
        {
            var lnk = sender as LinkLabel;
            if (lnk == null) return;

            var t = typeof(LinkLabel.Link);

            LinkLabel.Link l = null;
            foreach (LinkLabel.Link o in lnk.Links)
            {
                // The hovered link is found by reading LinkLabel.Link's non-public State property
                // through reflection, or Mono's non-public Hovered where there is no State.
                var stateProperty = t.GetProperty("State", BindingFlags.Instance | BindingFlags.NonPublic);
                LinkState state = stateProperty != null ? (LinkState)stateProperty.GetValue(o, null)
                    : (bool)t.GetProperty("Hovered", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o, null) ? LinkState.Hover : LinkState.Normal;
                if (state == LinkState.Hover) { l = o; break; }
            }

            if (l != null)
            {
                lnk_LinkClicked(sender, new LinkLabelLinkClickedEventArgs(l, MouseButtons.Left));
            }
            else { lnk_MouseLeave(sender, e); }
        }

        /// <summary>
        /// Treats entering the label like a move so a link under the cursor shows its tip at once.
        /// </summary>
        private void lnk_MouseEnter(object sender, EventArgs e)
        {
            lnk_MouseMove(sender, null);
        }

        private void lnk_MouseLeave(object sender, EventArgs e)
        {
            // Mono's RemoveAll leaves a tip that Show put up on screen; Hide takes it down.
            toolTip1.RemoveAll();
            toolTip1.Hide((Control)sender);
        }

        /// <summary>
        /// Opens the log file in its associated program through the shell; a missing file does
        /// nothing, and errors are ignored.
        /// </summary>
        private void lnkLogs_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                var p = new FileInfo(Convert.ToString(lnkLogs.Tag));
                if (p.Exists)
                {
                    var psi = new System.Diagnostics.ProcessStartInfo()
                    {
                        FileName = p.FullName,
                        UseShellExecute = true
                    };

                    var process = new System.Diagnostics.Process();
                    try
                    {
                        process.StartInfo = psi;
                        process.Start();
                    }
                    catch { }
                    finally { process.Close(); process.Dispose(); }
                }
            }
            catch { }
        }

        /// <summary>
        /// The account name is kept trimmed and lowercased.
        /// </summary>
        private void txtUsername_Validating(object sender, CancelEventArgs e)
        {
            txtUsername.Text = txtUsername.Text.Trim().ToLower();
        }

        #endregion

        /// <summary>
        /// Links or unlinks the account through OAuth, then redraws the account controls.
        /// </summary>
        private void ToggleAuthorization()
        {
            oauth.ToggleAuthentication(this);
            RefreshUIAuthorizedState();
        }
        /// <summary>
        /// With a saved authorization, shows the account name and offers Deauthorize; otherwise it
        /// clears the name, offers Authorize, wipes the channel's account data and shows the hint.
        /// </summary>
        private void RefreshUIAuthorizedState() {
            if (oauth.HasSavedAuthentication)
            {
                txtUsername.Text = oauth.Username;
                btnAuth.Text = ParentProps.GetLocalizedText(StringKey.lblDeauthorize);
            }
            else
            {
                txtUsername.Text = "";
                btnAuth.Text = ParentProps.GetLocalizedText(StringKey.lblAuthorize);
                ClearChannelData();
            }
            lblUsernameHint.Visible = !oauth.HasSavedAuthentication;
        }

        /// <summary>
        /// Empties account, password, both server URLs, stream name and stream channel, so nothing
        /// from an unlinked account stays in the channel.
        /// </summary>
        private void ClearChannelData()
        {
            Channel.Username = "";
            Channel.Password = "";
            Channel.PreferredRtmpUrl = "";
            Channel.RtmpUrl = "";
            Channel.StreamName = "";
            Channel.StreamChannel = "";
        }
            /// <summary>
            /// After authorizing, ProceedIfAuthorized moves on to the bandwidth page; after
            /// deauthorizing nothing is saved, so the wizard stays.
            /// </summary>
            private void btnAuth_Click(object sender, EventArgs e)
        {
            ToggleAuthorization();
            ProceedIfAuthorized();
        }

        #endregion Events

        /// <summary>
        /// Values compared with the base Mode to choose buttons, hints and behavior.
        /// </summary>
        internal static readonly Byte AUTOSETUP_MODE_ADD = 0;
        internal static readonly Byte AUTOSETUP_MODE_ADD_REFERRER = 1;
        internal static readonly Byte AUTOSETUP_MODE_EDIT = 2;

        /// <summary>
        /// Detaches every handler wired in the designer, frees both images and the CEF bar, and
        /// nulls the OAuth fields so a pending timer callback skips its Next press.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            btnCancel.Click -= btnCancel_Click;
            btnBack.Click -= btnBack_Click;
            btnNext.Click -= btnNext_Click;
            this.btnRedoTest.Click -= btnRedoTest_Click;
            neverShowAgain.CheckedChanged -= neverShowAgain_CheckedChanged;
            this.btnSkipWizard.Click -= btnSkipWizard_Click;
            lvwResolutions.DrawColumnHeader -= lvwResolutions_DrawColumnHeader;
            lvwResolutions.DrawSubItem -= lvwResolutions_DrawSubItem;
            lvwResolutions.MouseLeave -= lvwResolutions_MouseLeave;
            lvwResolutions.MouseMove -= lvwResolutions_MouseMove;
            lvwResolutions.SelectedIndexChanged -= lvwResolutions_SelectedIndexChanged;
            lnkAutoBitrateResult.MouseLeave -= lnk_MouseLeave;
            lnkAutoBitrateResult.LinkClicked -= lnk_LinkClicked;
            lnkAutoBitrateResult.MouseMove -= lnk_MouseMove;
            lnkAutoBitrateResult.MouseEnter -= lnk_MouseEnter;
            lnkAutoIngestResult.MouseLeave -= lnk_MouseLeave;
            lnkAutoIngestResult.LinkClicked -= lnk_LinkClicked;
            lnkAutoIngestResult.MouseMove -= lnk_MouseMove;
            lnkAutoIngestResult.MouseEnter -= lnk_MouseEnter;
            lnkLogs.LinkClicked -= lnkLogs_LinkClicked;
            lnkTip.MouseLeave -= lnk_MouseLeave;
            lnkTip.LinkClicked -= lnk_LinkClicked;
            lnkTip.MouseMove -= lnk_MouseMove;
            lnkTip.MouseEnter -= lnk_MouseEnter;
            txtUsername.Validating -= txtUsername_Validating;

            this.pictureBox1.Image.Dispose(); this.pictureBox1.Image = null;
            this.picLegendColor.Image.Dispose(); this.picLegendColor.Image = null;
            this._oAuth = oauth = null;
            if (this.speedBar != null)
            {
                this.speedBar.Dispose();
                this.speedBar = null;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel pnlDataRate;
        private System.Windows.Forms.Panel pnlStart;
        private System.Windows.Forms.Label lblHint0;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblHint1;
        private System.Windows.Forms.Label lblUsername;
        private XSplit.ControlLibrary.BorderlessTextField txtUsername;
        private System.Windows.Forms.Label lblPassword;
        private XSplit.ControlLibrary.BorderlessTextField txtPassword;
        private System.Windows.Forms.CheckBox neverShowAgain;
        private System.Windows.Forms.Button btnSkipWizard;
        private System.Windows.Forms.Label lblAutoBitrateResult;
        private XSplit.ControlLibrary.ListViewEx lvwResolutions;
        private System.Windows.Forms.ColumnHeader colResolution;
        private System.Windows.Forms.ColumnHeader colReqUpload;
        private System.Windows.Forms.ColumnHeader colComputerHw;
        private System.Windows.Forms.Button btnRedoTest;
        private System.Windows.Forms.Label lblLegendText;
        private System.Windows.Forms.Panel pnlCreds;
        private System.Windows.Forms.Label lblHint01;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.LinkLabel lnkAutoBitrateResult;
        private System.Windows.Forms.LinkLabel lnkAutoIngestResult;
        private System.Windows.Forms.LinkLabel lnkTip;
        private System.Windows.Forms.LinkLabel lnkLogs;
        private System.Windows.Forms.PictureBox picLegendColor;
        /// <summary>
        /// Embedded CEF view that renders the speed-bar page and receives the SetTotal, SetCurrent,
        /// SetUOM and SetStatus calls.
        /// </summary>
        private XSplit.ControlLibrary.CefControl speedBar;
        private System.Windows.Forms.Button btnAuth;
        private System.Windows.Forms.Label lblUsername2;
        private System.Windows.Forms.Label lblUsernameHint;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoSetup));
            System.Windows.Forms.ListViewItem listViewItem5 = new System.Windows.Forms.ListViewItem(new string[] {
            "360p",
            "X",
            "X"}, -1);
            System.Windows.Forms.ListViewItem listViewItem6 = new System.Windows.Forms.ListViewItem(new string[] {
            "480p",
            "X",
            "X"}, -1);
            System.Windows.Forms.ListViewItem listViewItem7 = new System.Windows.Forms.ListViewItem(new string[] {
            "540p",
            "X",
            "X"}, -1);
            System.Windows.Forms.ListViewItem listViewItem8 = new System.Windows.Forms.ListViewItem(new string[] {
            "720p",
            "X",
            "X"}, -1);
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlDataRate = new System.Windows.Forms.Panel();
            this.speedBar = new XSplit.ControlLibrary.CefControl();
            this.picLegendColor = new System.Windows.Forms.PictureBox();
            this.lnkLogs = new System.Windows.Forms.LinkLabel();
            this.lnkTip = new System.Windows.Forms.LinkLabel();
            this.lnkAutoBitrateResult = new System.Windows.Forms.LinkLabel();
            this.lnkAutoIngestResult = new System.Windows.Forms.LinkLabel();
            this.lblLegendText = new System.Windows.Forms.Label();
            this.btnRedoTest = new System.Windows.Forms.Button();
            this.lblAutoBitrateResult = new System.Windows.Forms.Label();
            this.lvwResolutions = new XSplit.ControlLibrary.ListViewEx();
            this.colResolution = new System.Windows.Forms.ColumnHeader();
            this.colReqUpload = new System.Windows.Forms.ColumnHeader();
            this.colComputerHw = new System.Windows.Forms.ColumnHeader();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.pnlStart = new System.Windows.Forms.Panel();
            this.lblHint01 = new System.Windows.Forms.Label();
            this.lblHint0 = new System.Windows.Forms.Label();
            this.pnlCreds = new System.Windows.Forms.Panel();
            this.lblUsernameHint = new System.Windows.Forms.Label();
            this.lblUsername2 = new System.Windows.Forms.Label();
            this.btnAuth = new System.Windows.Forms.Button();
            this.lblHint1 = new System.Windows.Forms.Label();
            this.lblUsername = new System.Windows.Forms.Label();
            this.txtPassword = new XSplit.ControlLibrary.BorderlessTextField();
            this.txtUsername = new XSplit.ControlLibrary.BorderlessTextField();
            this.lblPassword = new System.Windows.Forms.Label();
            this.neverShowAgain = new System.Windows.Forms.CheckBox();
            this.btnSkipWizard = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pnlDataRate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLegendColor)).BeginInit();
            this.pnlStart.SuspendLayout();
            this.pnlCreds.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBack.BackColor = System.Drawing.Color.DimGray;
            this.btnBack.Location = new System.Drawing.Point(402, 644);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(63, 23);
            this.btnBack.TabIndex = 4;
            this.btnBack.Text = "Back";
            this.btnBack.UseVisualStyleBackColor = false;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.BackColor = System.Drawing.Color.DimGray;
            this.btnNext.Location = new System.Drawing.Point(471, 644);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(63, 23);
            this.btnNext.TabIndex = 5;
            this.btnNext.Text = "Next";
            this.btnNext.UseVisualStyleBackColor = false;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BackColor = System.Drawing.Color.DimGray;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(545, 644);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(63, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Visible = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // pnlDataRate
            // 
            this.pnlDataRate.Controls.Add(this.speedBar);
            this.pnlDataRate.Controls.Add(this.picLegendColor);
            this.pnlDataRate.Controls.Add(this.lnkLogs);
            this.pnlDataRate.Controls.Add(this.lnkTip);
            this.pnlDataRate.Controls.Add(this.lnkAutoBitrateResult);
            this.pnlDataRate.Controls.Add(this.lnkAutoIngestResult);
            this.pnlDataRate.Controls.Add(this.lblLegendText);
            this.pnlDataRate.Controls.Add(this.btnRedoTest);
            this.pnlDataRate.Controls.Add(this.lblAutoBitrateResult);
            this.pnlDataRate.Controls.Add(this.lvwResolutions);
            this.pnlDataRate.Location = new System.Drawing.Point(98, 327);
            this.pnlDataRate.Name = "pnlDataRate";
            this.pnlDataRate.Size = new System.Drawing.Size(461, 308);
            this.pnlDataRate.TabIndex = 1;
            this.pnlDataRate.Visible = false;
            // 
            // speedBar
            // 
            this.speedBar.ExternalFunctions = "js_to_c";
            this.speedBar.Location = new System.Drawing.Point(13, 53);
            this.speedBar.Name = "cefControl";
            this.speedBar.ResourceName = null;
            this.speedBar.Size = new System.Drawing.Size(400, 70);
            this.speedBar.TabIndex = 3;
            this.speedBar.Url = null;
            // 
            // picLegendColor
            // 
            this.picLegendColor.Image = ((System.Drawing.Image)(resources.GetObject("picLegendColor.Image")));
            this.picLegendColor.Location = new System.Drawing.Point(13, 229);
            this.picLegendColor.Name = "picLegendColor";
            this.picLegendColor.Size = new System.Drawing.Size(12, 12);
            this.picLegendColor.TabIndex = 56;
            this.picLegendColor.TabStop = false;
            // 
            // lnkLogs
            // 
            this.lnkLogs.ActiveLinkColor = System.Drawing.Color.CornflowerBlue;
            this.lnkLogs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkLogs.LinkColor = System.Drawing.Color.SteelBlue;
            this.lnkLogs.Location = new System.Drawing.Point(273, 229);
            this.lnkLogs.Name = "lnkLogs";
            this.lnkLogs.Size = new System.Drawing.Size(111, 13);
            this.lnkLogs.TabIndex = 55;
            this.lnkLogs.TabStop = true;
            this.lnkLogs.Text = "Show logs";
            this.lnkLogs.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lnkLogs.VisitedLinkColor = System.Drawing.Color.LightSteelBlue;
            this.lnkLogs.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLogs_LinkClicked);
            // 
            // lnkTip
            // 
            this.lnkTip.ActiveLinkColor = System.Drawing.Color.SteelBlue;
            this.lnkTip.DisabledLinkColor = System.Drawing.Color.CornflowerBlue;
            this.lnkTip.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.lnkTip.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkTip.LinkColor = System.Drawing.Color.SteelBlue;
            this.lnkTip.Location = new System.Drawing.Point(10, 258);
            this.lnkTip.Name = "lnkTip";
            this.lnkTip.Size = new System.Drawing.Size(440, 41);
            this.lnkTip.TabIndex = 10;
            this.lnkTip.Text = "The required bandwidth (?) and recommended hardware (?) is possibly not sufficient" +
    " for the chosen resolution.";
            this.lnkTip.VisitedLinkColor = System.Drawing.Color.LightSteelBlue;
            this.lnkTip.MouseLeave += new System.EventHandler(this.lnk_MouseLeave);
            this.lnkTip.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnk_LinkClicked);
            this.lnkTip.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lnk_MouseMove);
            this.lnkTip.MouseEnter += new System.EventHandler(this.lnk_MouseEnter);
            // 
            // lnkAutoBitrateResult
            // 
            this.lnkAutoBitrateResult.ActiveLinkColor = System.Drawing.Color.SteelBlue;
            this.lnkAutoBitrateResult.DisabledLinkColor = System.Drawing.Color.CornflowerBlue;
            this.lnkAutoBitrateResult.LinkArea = new System.Windows.Forms.LinkArea(44, 47);
            this.lnkAutoBitrateResult.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkAutoBitrateResult.LinkColor = System.Drawing.Color.SteelBlue;
            this.lnkAutoBitrateResult.Location = new System.Drawing.Point(10, 29);
            this.lnkAutoBitrateResult.Name = "lnkAutoBitrateResult";
            this.lnkAutoBitrateResult.Size = new System.Drawing.Size(440, 14);
            this.lnkAutoBitrateResult.TabIndex = 9;
            this.lnkAutoBitrateResult.TabStop = true;
            this.lnkAutoBitrateResult.Text = "Capable throughput to target server was {0} (?)";
            this.lnkAutoBitrateResult.UseCompatibleTextRendering = true;
            this.lnkAutoBitrateResult.VisitedLinkColor = System.Drawing.Color.LightSteelBlue;
            this.lnkAutoBitrateResult.MouseLeave += new System.EventHandler(this.lnk_MouseLeave);
            this.lnkAutoBitrateResult.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnk_LinkClicked);
            this.lnkAutoBitrateResult.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lnk_MouseMove);
            this.lnkAutoBitrateResult.MouseEnter += new System.EventHandler(this.lnk_MouseEnter);
            // 
            // lnkAutoIngestResult
            // 
            this.lnkAutoIngestResult.ActiveLinkColor = System.Drawing.Color.SteelBlue;
            this.lnkAutoIngestResult.DisabledLinkColor = System.Drawing.Color.CornflowerBlue;
            this.lnkAutoIngestResult.LinkArea = new System.Windows.Forms.LinkArea(30, 33);
            this.lnkAutoIngestResult.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkAutoIngestResult.LinkColor = System.Drawing.Color.SteelBlue;
            this.lnkAutoIngestResult.Location = new System.Drawing.Point(10, 10);
            this.lnkAutoIngestResult.Name = "lnkAutoIngestResult";
            this.lnkAutoIngestResult.Size = new System.Drawing.Size(440, 14);
            this.lnkAutoIngestResult.TabIndex = 8;
            this.lnkAutoIngestResult.TabStop = true;
            this.lnkAutoIngestResult.Text = "Best target server found: {0} (?)";
            this.lnkAutoIngestResult.UseCompatibleTextRendering = true;
            this.lnkAutoIngestResult.VisitedLinkColor = System.Drawing.Color.LightSteelBlue;
            this.lnkAutoIngestResult.MouseLeave += new System.EventHandler(this.lnk_MouseLeave);
            this.lnkAutoIngestResult.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnk_LinkClicked);
            this.lnkAutoIngestResult.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lnk_MouseMove);
            this.lnkAutoIngestResult.MouseEnter += new System.EventHandler(this.lnk_MouseEnter);
            // 
            // lblLegendText
            // 
            this.lblLegendText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLegendText.Location = new System.Drawing.Point(28, 229);
            this.lblLegendText.Name = "lblLegendText";
            this.lblLegendText.Size = new System.Drawing.Size(212, 13);
            this.lblLegendText.TabIndex = 5;
            this.lblLegendText.Text = "Recommended setting";
            // 
            // btnRedoTest
            // 
            this.btnRedoTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRedoTest.BackColor = System.Drawing.Color.DimGray;
            this.btnRedoTest.Location = new System.Drawing.Point(390, 224);
            this.btnRedoTest.Name = "btnRedoTest";
            this.btnRedoTest.Size = new System.Drawing.Size(63, 23);
            this.btnRedoTest.TabIndex = 6;
            this.btnRedoTest.Text = "Redo test";
            this.btnRedoTest.UseVisualStyleBackColor = false;
            this.btnRedoTest.Click += new System.EventHandler(this.btnRedoTest_Click);
            // 
            // lblAutoBitrateResult
            // 
            this.lblAutoBitrateResult.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAutoBitrateResult.Location = new System.Drawing.Point(10, 53);
            this.lblAutoBitrateResult.Name = "lblAutoBitrateResult";
            this.lblAutoBitrateResult.Size = new System.Drawing.Size(440, 39);
            this.lblAutoBitrateResult.TabIndex = 2;
            this.lblAutoBitrateResult.Text = "Based on the choice below, the wizard will pre-configure your channel settings to" +
    " match the desired resolution. Your recommended resolution is:";
            // 
            // lvwResolutions
            // 
            this.lvwResolutions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lvwResolutions.AutoArrange = false;
            this.lvwResolutions.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(33)))), ((int)(((byte)(33)))));
            this.lvwResolutions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvwResolutions.CausesValidation = false;
            this.lvwResolutions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colResolution,
            this.colReqUpload,
            this.colComputerHw});
            this.lvwResolutions.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.lvwResolutions.FullRowSelect = true;
            this.lvwResolutions.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvwResolutions.HideSelection = false;
            listViewItem6.Tag = "";
            this.lvwResolutions.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem5,
            listViewItem6,
            listViewItem7,
            listViewItem8});
            this.lvwResolutions.LabelWrap = false;
            this.lvwResolutions.Location = new System.Drawing.Point(13, 95);
            this.lvwResolutions.LockHeader = true;
            this.lvwResolutions.MultiSelect = false;
            this.lvwResolutions.Name = "lvwResolutions";
            this.lvwResolutions.OwnerDraw = true;
            this.lvwResolutions.Scrollable = false;
            this.lvwResolutions.ShowGroups = false;
            this.lvwResolutions.ShowItemToolTips = true;
            this.lvwResolutions.Size = new System.Drawing.Size(440, 125);
            this.lvwResolutions.SmallImageList = this.imageList1;
            this.lvwResolutions.TabIndex = 3;
            this.lvwResolutions.UseCompatibleStateImageBehavior = false;
            this.lvwResolutions.View = System.Windows.Forms.View.Details;
            this.lvwResolutions.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.lvwResolutions_DrawColumnHeader);
            this.lvwResolutions.SelectedIndexChanged += new System.EventHandler(this.lvwResolutions_SelectedIndexChanged);
            this.lvwResolutions.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lvwResolutions_MouseMove);
            this.lvwResolutions.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.lvwResolutions_DrawSubItem);
            this.lvwResolutions.MouseLeave += new System.EventHandler(this.lvwResolutions_MouseLeave);
            // 
            // colResolution
            // 
            this.colResolution.Name = "colResolution";
            this.colResolution.Text = "Resolution";
            this.colResolution.Width = 118;
            // 
            // colReqUpload
            // 
            this.colReqUpload.Name = "colReqUpload";
            this.colReqUpload.Text = "Required Upload";
            this.colReqUpload.Width = 118;
            // 
            // colComputerHw
            // 
            this.colComputerHw.Name = "colComputerHw";
            this.colComputerHw.Text = "Computer Hardware";
            this.colComputerHw.Width = 117;
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth4Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(1, 23);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // pnlStart
            // 
            this.pnlStart.Controls.Add(this.lblHint01);
            this.pnlStart.Controls.Add(this.lblHint0);
            this.pnlStart.Controls.Add(this.pnlCreds);
            this.pnlStart.Location = new System.Drawing.Point(98, 15);
            this.pnlStart.Name = "pnlStart";
            this.pnlStart.Size = new System.Drawing.Size(461, 308);
            this.pnlStart.TabIndex = 0;
            // 
            // lblHint01
            // 
            this.lblHint01.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHint01.Location = new System.Drawing.Point(7, 48);
            this.lblHint01.Name = "lblHint01";
            this.lblHint01.Size = new System.Drawing.Size(295, 13);
            this.lblHint01.TabIndex = 1;
            this.lblHint01.Text = "This wizard will help you setup your Ustream channel.";
            // 
            // lblHint0
            // 
            this.lblHint0.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHint0.Location = new System.Drawing.Point(8, 10);
            this.lblHint0.Name = "lblHint0";
            this.lblHint0.Size = new System.Drawing.Size(440, 28);
            this.lblHint0.TabIndex = 0;
            this.lblHint0.Text = "XSplit has detected that no streaming channels are currently setup on your account" +
    ". When you signed up for XSplit, your account was associated with Ustream.";
            // 
            // pnlCreds
            // 
            this.pnlCreds.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlCreds.Controls.Add(this.lblUsernameHint);
            this.pnlCreds.Controls.Add(this.lblUsername2);
            this.pnlCreds.Controls.Add(this.btnAuth);
            this.pnlCreds.Controls.Add(this.lblHint1);
            this.pnlCreds.Controls.Add(this.lblUsername);
            this.pnlCreds.Controls.Add(this.txtPassword);
            this.pnlCreds.Controls.Add(this.txtUsername);
            this.pnlCreds.Controls.Add(this.lblPassword);
            this.pnlCreds.Location = new System.Drawing.Point(11, 75);
            this.pnlCreds.Name = "pnlCreds";
            this.pnlCreds.Size = new System.Drawing.Size(440, 136);
            this.pnlCreds.TabIndex = 2;
            // 
            // lblUsernameHint
            // 
            this.lblUsernameHint.BackColor = System.Drawing.Color.White;
            this.lblUsernameHint.ForeColor = System.Drawing.Color.DarkGray;
            this.lblUsernameHint.Location = new System.Drawing.Point(88, 53);
            this.lblUsernameHint.Name = "lblUsernameHint";
            this.lblUsernameHint.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.lblUsernameHint.Size = new System.Drawing.Size(223, 21);
            this.lblUsernameHint.TabIndex = 55;
            this.lblUsernameHint.Text = "Click Authorize to link your Ustream account";
            this.lblUsernameHint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblUsernameHint.Visible = false;
            // 
            // lblUsername2
            // 
            this.lblUsername2.BackColor = System.Drawing.Color.Black;
            this.lblUsername2.ForeColor = System.Drawing.Color.White;
            this.lblUsername2.Location = new System.Drawing.Point(21, 53);
            this.lblUsername2.Name = "lblUsername2";
            this.lblUsername2.Size = new System.Drawing.Size(66, 21);
            this.lblUsername2.TabIndex = 54;
            this.lblUsername2.Text = "Account:";
            this.lblUsername2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnAuth
            // 
            this.btnAuth.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAuth.BackColor = System.Drawing.Color.DimGray;
            this.btnAuth.Location = new System.Drawing.Point(312, 53);
            this.btnAuth.Name = "btnAuth";
            this.btnAuth.Size = new System.Drawing.Size(104, 21);
            this.btnAuth.TabIndex = 7;
            this.btnAuth.Text = "Authorize";
            this.btnAuth.UseVisualStyleBackColor = false;
            this.btnAuth.Click += new System.EventHandler(this.btnAuth_Click);
            // 
            // lblHint1
            // 
            this.lblHint1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHint1.Location = new System.Drawing.Point(21, 20);
            this.lblHint1.Name = "lblHint1";
            this.lblHint1.Size = new System.Drawing.Size(396, 26);
            this.lblHint1.TabIndex = 0;
            this.lblHint1.Text = "Please enter your Ustream credentials.";
            // 
            // lblUsername
            // 
            this.lblUsername.BackColor = System.Drawing.Color.Black;
            this.lblUsername.Location = new System.Drawing.Point(21, 53);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblUsername.Size = new System.Drawing.Size(66, 21);
            this.lblUsername.TabIndex = 1;
            this.lblUsername.Text = "Username:";
            this.lblUsername.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtPassword
            // 
            this.txtPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPassword.BackColor = System.Drawing.SystemColors.Window;
            this.txtPassword.Location = new System.Drawing.Point(88, 81);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.ReadOnly = false;
            this.txtPassword.Size = new System.Drawing.Size(328, 21);
            this.txtPassword.TabIndex = 4;
            this.txtPassword.Visible = false;
            // 
            // txtUsername
            // 
            this.txtUsername.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtUsername.BackColor = System.Drawing.SystemColors.Window;
            this.txtUsername.Enabled = false;
            this.txtUsername.Location = new System.Drawing.Point(88, 53);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.PasswordChar = '\0';
            this.txtUsername.ReadOnly = true;
            this.txtUsername.Size = new System.Drawing.Size(223, 21);
            this.txtUsername.TabIndex = 2;
            this.txtUsername.Validating += new System.ComponentModel.CancelEventHandler(this.txtUsername_Validating);
            // 
            // lblPassword
            // 
            this.lblPassword.BackColor = System.Drawing.Color.Black;
            this.lblPassword.Location = new System.Drawing.Point(21, 81);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblPassword.Size = new System.Drawing.Size(66, 21);
            this.lblPassword.TabIndex = 3;
            this.lblPassword.Text = "Password:";
            this.lblPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblPassword.Visible = false;
            // 
            // neverShowAgain
            // 
            this.neverShowAgain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.neverShowAgain.Location = new System.Drawing.Point(16, 641);
            this.neverShowAgain.Name = "neverShowAgain";
            this.neverShowAgain.Size = new System.Drawing.Size(347, 31);
            this.neverShowAgain.TabIndex = 2;
            this.neverShowAgain.Text = "I no longer want to be linked to Ustream.";
            this.neverShowAgain.UseVisualStyleBackColor = true;
            this.neverShowAgain.Visible = false;
            this.neverShowAgain.CheckedChanged += new System.EventHandler(this.neverShowAgain_CheckedChanged);
            // 
            // btnSkipWizard
            // 
            this.btnSkipWizard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSkipWizard.BackColor = System.Drawing.Color.DimGray;
            this.btnSkipWizard.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnSkipWizard.Location = new System.Drawing.Point(94, 644);
            this.btnSkipWizard.Name = "btnSkipWizard";
            this.btnSkipWizard.Size = new System.Drawing.Size(81, 23);
            this.btnSkipWizard.TabIndex = 3;
            this.btnSkipWizard.Text = "Skip wizard";
            this.btnSkipWizard.UseVisualStyleBackColor = false;
            this.btnSkipWizard.Visible = false;
            this.btnSkipWizard.Click += new System.EventHandler(this.btnSkipWizard_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::UStreamAddIn.Properties.Resources.Vert_Ustream;
            this.pictureBox1.Location = new System.Drawing.Point(12, 15);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(60, 275);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 11;
            this.pictureBox1.TabStop = false;
            // 
            // AutoSetup
            // 
            this.AcceptButton = this.btnNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(33)))), ((int)(((byte)(33)))));
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(634, 680);
            this.Controls.Add(this.btnSkipWizard);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.neverShowAgain);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.pnlDataRate);
            this.Controls.Add(this.pnlStart);
            this.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "AutoSetup";
            this.Text = "Channel Setup Wizard";
            this.pnlDataRate.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picLegendColor)).EndInit();
            this.pnlStart.ResumeLayout(false);
            this.pnlCreds.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
