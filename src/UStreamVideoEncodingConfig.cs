/*
 * Sets up the video encoding form with a B-frames panel and hooks four callbacks into the base
 * class, except in design mode. Before base positioning, the panel takes chkCBR's slot and is
 * shifted further for non-"vbr" modes, depending on StreamBWAutoAdjust and codec. After
 * positioning, the panel is rearranged again and hidden for codec "1". At DPI scales above 1, the
 * form is shrunk to fit txtExtra. Once fields are initialized, the radio buttons are synced to the
 * extra parameters.
 */
using System;
using System.Windows.Forms;
using SplitMediaLabs.Xsplit.AddinFramework;
using SplitMediaLabs.Xsplit.AddinFramework.Classes;
using XSplit.ControlLibrary;

namespace UStreamAddIn
{
    public partial class UStreamVideoEncodingConfig : VecOverridableDefaults
    {
        public UStreamVideoEncodingConfig(Channel defaultChannel)
            : base(defaultChannel)
        {
            this.InitializeComponent();
            if (this.DesignMode) return;

            this.BeforePositionElements = BeforePositionElementsAction;
            this.AfterPositionElements = AfterPositionElementsAction;
            this.BeforeInitFields = BeforeInitFieldsAction;
            this.AfterInitFields = AfterInitFieldsAction;
        }

        private void BeforePositionElementsAction()
        {
            // Keeps the panel's designer position so that, for codec "2", cboQuality can take that
            // spot after the panel moves to chkCBR's place.
            int oldTop = this.pnlBframes.Top;
            this.pnlBframes.Top = this.chkCBR.Top;

            if (this.mode != null && !this.mode.Equals("vbr", StringComparison.InvariantCultureIgnoreCase))
            {
                if (StaticClass.StreamBWAutoAdjust)
                {
                    if (this.codec == "2")
                    {
                        // The label's offset from the combo is read before cboQuality moves, so
                        // their spacing is preserved.
                        this.lblQuality.Top = oldTop + (lblQuality.Top - cboQuality.Top);
                        this.cboQuality.Top = oldTop;
                    }
                    else
                    {
                        pnlBframes.Top = lnkAdaptiveBitrateReadMore.Top;
                        this.lnkAdaptiveBitrateReadMore.Top = pnlBframes.Bottom;
                    }
                }
                else
                {
                    this.chkCBR.Top = this.pnlBframes.Bottom;
                }
            }
        }
        private void AfterPositionElementsAction()
        {
            int oldTop = this.cboQuality.Top;

            if (this.chkCBR.Visible)
            {
                if (StaticClass.StreamBWAutoAdjust)
                {
                    if (this.codec == "2")
                    {
                        this.cboQuality.Top = oldTop;
                        this.lblQuality.Top = oldTop + (lblQuality.Top - cboQuality.Top);
                    }
                    else
                    {
                        this.lnkAdaptiveBitrateReadMore.Top = pnlBframes.Top;
                        this.pnlBframes.Top = lnkAdaptiveBitrateReadMore.Bottom;
                    }
                }
                else
                {
                    this.chkCBR.Top = pnlBframes.Top;
                    this.pnlBframes.Top = chkCBR.Bottom;
                }
            }
            if (this.codec == "1")
            {
                this.pnlBframes.Visible = false;
            }

            float divFactorX = 1 * XSplit.ControlLibrary.Utils.DpiScaleX;
            var extraLocation = new XSplit.ControlLibrary.Win32.RECT();
            var panelLocation = new XSplit.ControlLibrary.Win32.RECT();
            if (divFactorX > 1)
            {
                Win32.GetWindowRect2(this.panel2.Handle, ref panelLocation);
                Win32.GetWindowRect2(this.txtExtra.Handle, ref extraLocation);
                // Gap between the right edges of panel2 and txtExtra, minus a 3-unit margin scaled
                // by DPI. At scale 1.5 with a 20-pixel gap, dX is 20 - 4.5 = 15.5, and a width of
                // 300 becomes (int)284.5 = 284.
                var dX = (panelLocation.right - extraLocation.right) - (divFactorX * 3);
                var dY = (panelLocation.bottom - extraLocation.bottom) - (divFactorX * 3);
                this.Width = (int)(this.Width - dX);
                this.Height = (int)(this.Height - dY);
            }
        }
        private void BeforeInitFieldsAction(ref bool reset)
        {

        }
        private void AfterInitFieldsAction(bool reset)
        {
            // Runs after the fields are loaded, so the radio buttons match the loaded
            // extra-parameter text.
            this.RefreshRbBframesCheckedState();
        }
    }
}
