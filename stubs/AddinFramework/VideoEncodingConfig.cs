// Stand-in for the host program's add-in framework: the video encoding dialog. The host hands it
// a copy of the channel and keeps that copy when the dialog closes with OK.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SplitMediaLabs.Xsplit.AddinFramework
{
    public class VideoEncodingConfig : Form
    {
        public Channel Channel { get; set; }
    }
}

namespace SplitMediaLabs.Xsplit.AddinFramework.Classes
{
    public delegate void InitFieldsDelegate(ref bool reset);

    /// <summary>
    /// The x264 dialog whose defaults a channel add-in supplies. It lays out its rows and fills
    /// its fields from the channel when it loads, calling the add-in's hooks around both.
    /// </summary>
    public class VecOverridableDefaults : VideoEncodingConfig
    {
        private readonly Channel _defaults;
        protected string mode;
        protected string codec;
        protected string param;

        protected Panel panel1;
        protected Panel panel2;
        protected Panel pnlDefault;
        protected CheckBox cbAdaptiveBitrate;
        protected Label lblAdaptiveBitrate;
        protected LinkLabel lnkAdaptiveBitrateReadMore;
        protected CheckBox chkCBR;
        protected Label lblCBR;
        protected Label lblQuality;
        protected ComboBox cboQuality;
        protected Label lblKeyInt;
        protected NumericUpDown numKeyInt;
        protected Label lblPreset2;
        protected ComboBox cboPreset;
        protected Label lblBufferSize;
        protected NumericUpDown numBuffer;
        protected NumericUpDown numBuffer2;
        protected Label lblFPS;
        protected ComboBox cboFPS;
        protected Label lblResolution;
        protected ComboBox cboResolution;
        protected Label lblExtra;
        protected PictureBox pbExtra;
        protected TextBox txtExtra;
        protected Button btnOK;
        protected Button btnCancel;

        public VecOverridableDefaults(Channel defaultChannel)
        {
            _defaults = defaultChannel;
            codec = "0";
            InitializeComponent();
        }

        public Action BeforePositionElements { get; set; }
        public Action AfterPositionElements { get; set; }
        public InitFieldsDelegate BeforeInitFields { get; set; }
        public Action<bool> AfterInitFields { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (BeforePositionElements != null)
                BeforePositionElements();
            if (AfterPositionElements != null)
                AfterPositionElements();

            var reset = Channel == null;
            if (BeforeInitFields != null)
                BeforeInitFields(ref reset);
            var source = reset ? _defaults : Channel;
            mode = source.CBR == "1" ? "cbr" : "vbr";
            chkCBR.Checked = mode == "cbr";
            param = txtExtra.Text = source.CodecCommands ?? "";
            if (AfterInitFields != null)
                AfterInitFields(reset);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (Channel == null)
                Channel = _defaults.Clone();
            Channel.CodecCommands = txtExtra.Text;
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.pnlDefault = new Panel();
            this.cbAdaptiveBitrate = new CheckBox();
            this.lblAdaptiveBitrate = new Label();
            this.lnkAdaptiveBitrateReadMore = new LinkLabel();
            this.chkCBR = new CheckBox();
            this.lblCBR = new Label();
            this.lblQuality = new Label();
            this.cboQuality = new ComboBox();
            this.lblKeyInt = new Label();
            this.numKeyInt = new NumericUpDown();
            this.lblPreset2 = new Label();
            this.cboPreset = new ComboBox();
            this.lblBufferSize = new Label();
            this.numBuffer = new NumericUpDown();
            this.numBuffer2 = new NumericUpDown();
            this.lblFPS = new Label();
            this.cboFPS = new ComboBox();
            this.lblResolution = new Label();
            this.cboResolution = new ComboBox();
            this.lblExtra = new Label();
            this.pbExtra = new PictureBox();
            this.txtExtra = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            // 
            // panel2: the rows, placed by the add-in
            // 
            this.panel2.Controls.AddRange(new Control[] {
                this.cbAdaptiveBitrate, this.lblAdaptiveBitrate, this.lnkAdaptiveBitrateReadMore, this.chkCBR, this.lblCBR,
                this.lblQuality, this.cboQuality, this.lblKeyInt, this.numKeyInt, this.lblPreset2, this.cboPreset,
                this.lblBufferSize, this.numBuffer, this.numBuffer2, this.lblFPS, this.cboFPS, this.lblResolution,
                this.cboResolution, this.lblExtra, this.pbExtra, this.txtExtra });
            this.panel2.Location = new Point(3, 3);
            this.cbAdaptiveBitrate.Visible = this.lblAdaptiveBitrate.Visible = this.lnkAdaptiveBitrateReadMore.Visible = false;
            this.numBuffer2.Visible = this.pbExtra.Visible = this.lblCBR.Visible = false;
            this.chkCBR.Text = "Constant bitrate";
            this.chkCBR.Location = new Point(2, 30);
            this.chkCBR.Enabled = false;
            this.lblQuality.Text = "Quality";
            this.lblKeyInt.Text = "Keyframe interval";
            this.lblPreset2.Text = "Preset";
            this.lblBufferSize.Text = "Buffer size";
            this.lblFPS.Text = "Frame rate";
            this.lblResolution.Text = "Resolution";
            this.lblExtra.Text = "Extra parameters";
            this.txtExtra.Size = new Size(230, 20);
            // 
            // pnlDefault
            // 
            this.pnlDefault.Controls.Add(this.btnOK);
            this.pnlDefault.Controls.Add(this.btnCancel);
            this.pnlDefault.Dock = DockStyle.Bottom;
            this.pnlDefault.Size = new Size(250, 29);
            this.btnOK.Text = "OK";
            this.btnOK.Location = new Point(88, 3);
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Location = new Point(170, 3);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.pnlDefault);
            this.panel1.Dock = DockStyle.Fill;
            this.Controls.Add(this.panel1);
            this.BackColor = Color.FromArgb(33, 33, 33);
            this.ForeColor = Color.WhiteSmoke;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Video encoding";
        }
    }
}
