using System;

namespace UStreamAddIn
{
    partial class UStreamVideoEncodingConfig
    {
        private static readonly System.Text.RegularExpressions.Regex regexNoCaseBframesParam = new System.Text.RegularExpressions.Regex(Constants.VENC_PARAM_NO_BFRAMES, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.rbBframesYes = new System.Windows.Forms.RadioButton();
            this.rbBframesNo = new System.Windows.Forms.RadioButton();
            this.lblBframes = new System.Windows.Forms.Label();
            this.pnlBframes = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.numBuffer)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numKeyInt)).BeginInit();
            this.pnlDefault.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbExtra)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBuffer2)).BeginInit();
            this.pnlBframes.SuspendLayout();
            this.SuspendLayout();
            // 
            // cboPreset
            // 
            this.cboPreset.Location = new System.Drawing.Point(150, 137);
            // 
            // numBuffer
            // 
            this.numBuffer.Location = new System.Drawing.Point(150, 164);
            // 
            // cboResolution
            // 
            this.cboResolution.Location = new System.Drawing.Point(4, 257);
            // 
            // panel1
            // 
            this.panel1.Size = new System.Drawing.Size(250, 383);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.pnlBframes);
            this.panel2.Size = new System.Drawing.Size(240, 358);
            this.panel2.Controls.SetChildIndex(this.cbAdaptiveBitrate, 0);
            this.panel2.Controls.SetChildIndex(this.lblAdaptiveBitrate, 0);
            this.panel2.Controls.SetChildIndex(this.lnkAdaptiveBitrateReadMore, 0);
            this.panel2.Controls.SetChildIndex(this.cboFPS, 0);
            this.panel2.Controls.SetChildIndex(this.lblFPS, 0);
            this.panel2.Controls.SetChildIndex(this.pnlBframes, 0);
            this.panel2.Controls.SetChildIndex(this.chkCBR, 0);
            this.panel2.Controls.SetChildIndex(this.lblCBR, 0);
            this.panel2.Controls.SetChildIndex(this.lblQuality, 0);
            this.panel2.Controls.SetChildIndex(this.lblKeyInt, 0);
            this.panel2.Controls.SetChildIndex(this.lblPreset2, 0);
            this.panel2.Controls.SetChildIndex(this.lblBufferSize, 0);
            this.panel2.Controls.SetChildIndex(this.lblExtra, 0);
            this.panel2.Controls.SetChildIndex(this.cboQuality, 0);
            this.panel2.Controls.SetChildIndex(this.cboPreset, 0);
            this.panel2.Controls.SetChildIndex(this.numKeyInt, 0);
            this.panel2.Controls.SetChildIndex(this.numBuffer, 0);
            this.panel2.Controls.SetChildIndex(this.pbExtra, 0);
            this.panel2.Controls.SetChildIndex(this.lblResolution, 0);
            this.panel2.Controls.SetChildIndex(this.cboResolution, 0);
            this.panel2.Controls.SetChildIndex(this.numBuffer2, 0);
            this.panel2.Controls.SetChildIndex(this.txtExtra, 0);
            // 
            // lblQuality
            // 
            this.lblQuality.Location = new System.Drawing.Point(2, 87);
            // 
            // lblKeyInt
            // 
            this.lblKeyInt.Location = new System.Drawing.Point(2, 114);
            // 
            // lblPreset2
            // 
            this.lblPreset2.Location = new System.Drawing.Point(2, 139);
            // 
            // lblBufferSize
            // 
            this.lblBufferSize.Location = new System.Drawing.Point(2, 168);
            // 
            // lblExtra
            // 
            this.lblExtra.Location = new System.Drawing.Point(2, 290);
            // 
            // txtExtra
            // 
            this.txtExtra.Location = new System.Drawing.Point(4, 306);
            this.txtExtra.Leave += new System.EventHandler(this.txtExtra_Leave);
            // 
            // cboQuality
            // 
            this.cboQuality.Location = new System.Drawing.Point(150, 84);
            // 
            // numKeyInt
            // 
            this.numKeyInt.Location = new System.Drawing.Point(150, 111);
            // 
            // pbExtra
            // 
            this.pbExtra.Location = new System.Drawing.Point(137, 289);
            // 
            // lblResolution
            // 
            this.lblResolution.Location = new System.Drawing.Point(2, 240);
            // 
            // numBuffer2
            // 
            this.numBuffer2.Location = new System.Drawing.Point(150, 164);
            // 
            // cboFPS
            // 
            this.cboFPS.Location = new System.Drawing.Point(4, 209);
            // 
            // lblFPS
            // 
            this.lblFPS.Location = new System.Drawing.Point(2, 193);
            // 
            // rbBframesYes
            // 
            this.rbBframesYes.AutoSize = true;
            this.rbBframesYes.Location = new System.Drawing.Point(146, 4);
            this.rbBframesYes.Name = "rbBframesYes";
            this.rbBframesYes.Size = new System.Drawing.Size(43, 17);
            this.rbBframesYes.TabIndex = 52;
            this.rbBframesYes.TabStop = true;
            this.rbBframesYes.Text = "Yes";
            this.rbBframesYes.UseVisualStyleBackColor = true;
            this.rbBframesYes.CheckedChanged += new System.EventHandler(this.rbBframes_CheckedChanged);
            // 
            // rbBframesNo
            // 
            this.rbBframesNo.AutoSize = true;
            this.rbBframesNo.Location = new System.Drawing.Point(191, 4);
            this.rbBframesNo.Name = "rbBframesNo";
            this.rbBframesNo.Size = new System.Drawing.Size(39, 17);
            this.rbBframesNo.TabIndex = 53;
            this.rbBframesNo.TabStop = true;
            this.rbBframesNo.Text = "No";
            this.rbBframesNo.UseVisualStyleBackColor = true;
            this.rbBframesNo.CheckedChanged += new System.EventHandler(this.rbBframes_CheckedChanged);
            // 
            // lblBframes
            // 
            this.lblBframes.AutoSize = true;
            this.lblBframes.ForeColor = System.Drawing.Color.White;
            this.lblBframes.Location = new System.Drawing.Point(0, 6);
            this.lblBframes.Name = "lblBframes";
            this.lblBframes.Size = new System.Drawing.Size(86, 13);
            this.lblBframes.TabIndex = 54;
            this.lblBframes.Text = "Include B-frames";
            // 
            // pnlBframes
            // 
            this.pnlBframes.Controls.Add(this.rbBframesYes);
            this.pnlBframes.Controls.Add(this.rbBframesNo);
            this.pnlBframes.Controls.Add(this.lblBframes);
            this.pnlBframes.Location = new System.Drawing.Point(2, 56);
            this.pnlBframes.Name = "pnlBframes";
            this.pnlBframes.Size = new System.Drawing.Size(233, 24);
            this.pnlBframes.TabIndex = 56;
            // 
            // UStreamVideoEncodingConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(256, 389);
            this.Name = "UStreamVideoEncodingConfig";
            ((System.ComponentModel.ISupportInitialize)(this.numBuffer)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numKeyInt)).EndInit();
            this.pnlDefault.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbExtra)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBuffer2)).EndInit();
            this.pnlBframes.ResumeLayout(false);
            this.pnlBframes.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        public System.Windows.Forms.Label lblBframes;
        private System.Windows.Forms.Panel pnlBframes;
        private System.Windows.Forms.RadioButton rbBframesNo;
        private System.Windows.Forms.RadioButton rbBframesYes;
        private string ActiveExtraParamsSource
        {
            get
            {
                if (this.Visible)
                    return this.txtExtra.Text;

                return this.param;
            }
            set
            {
                if (this.Visible)
                    this.txtExtra.Text = value;
                else
                    this.param = value;
            }
        }
        public bool ExcludeBFrames
        {
            get
            {
                return hasExcludeBframesParam();
            }
            set
            {
                var insert = value;
                var remove = hasExcludeBframesParam();
                if (insert && !remove)
                {
                    this.ActiveExtraParamsSource = this.ActiveExtraParamsSource.Insert(0, Constants.VENC_PARAM_NO_BFRAMES);

                }
                else if (!insert && remove)
                {
                    this.ActiveExtraParamsSource = regexNoCaseBframesParam.Replace(this.ActiveExtraParamsSource, @"");
                }
            }
        }
        private bool hasExcludeBframesParam()
        {
            return regexNoCaseBframesParam.IsMatch(this.ActiveExtraParamsSource);
        }
        private void rbBframes_CheckedChanged(object sender, EventArgs e)
        {
            var sel = (sender as System.Windows.Forms.RadioButton);
            if (sel == null || !sel.Checked) return;

            if (sel == this.rbBframesNo)
                this.ExcludeBFrames = true;
            else if (sel == this.rbBframesYes)
                this.ExcludeBFrames = false;
        }
        private void txtExtra_Leave(object sender, EventArgs e)
        {
            this.RefreshRbBframesCheckedState();
        }
        private void RefreshRbBframesCheckedState()
        {
            this.rbBframesNo.Checked = this.ExcludeBFrames;
            this.rbBframesYes.Checked = !this.ExcludeBFrames;
        }
    }
}
