// Stand-in for the host program itself as the add-in sees it: its properties, its named
// functions, the mixer's resolution and frame rate, and the hardware rating. Measurements come
// from settings (environment variables) with plain defaults.
using System;
using System.Globalization;
using System.Windows.Forms;
using SplitMediaLabs.Xsplit.AddinFramework;

namespace SplitMediaLabs.Addin
{
    public class AddinHost
    {
        /// <summary>
        /// HOST_HW_PIXELS: the largest frame (in pixels) the computer can encode; 1280x720 unless set.
        /// </summary>
        public static long HardwarePixels
        {
            get { return Setting("HOST_HW_PIXELS", 1280 * 720); }
        }

        /// <summary>
        /// HOST_UPLOAD_KBPS: the upload rate the bandwidth test measures; 3000 kbps unless set.
        /// </summary>
        public static int UploadKbps
        {
            get { return (int)Setting("HOST_UPLOAD_KBPS", 3000); }
        }

        private static long Setting(string name, long defaultValue)
        {
            long value;
            return long.TryParse(Environment.GetEnvironmentVariable(name), out value) ? value : defaultValue;
        }

        public AddinHost()
        {
            MixerWidth = 1280;
            MixerHeight = 720;
            FrameRate = 30;
            MainMenuEnabled = true;
        }

        public Form MainForm { get; set; }
        public bool IsStreaming { get; set; }
        public int MixerWidth { get; private set; }
        public int MixerHeight { get; private set; }
        public decimal FrameRate { get; private set; }
        public bool MainMenuEnabled { get; private set; }

        public string GetProperty(string name)
        {
            switch (name)
            {
                case "isstreaming":
                    return IsStreaming.ToString();
                case "resolution":
                    return String.Format(CultureInfo.InvariantCulture, "{0},{1}", MixerWidth, MixerHeight);
            }
            return null;
        }

        public object CallFunction2(string name, params object[] args)
        {
            switch (name)
            {
                case "getmainform":
                    return MainForm;
                case "getframerate":
                    return FrameRate.ToString(CultureInfo.InvariantCulture);
                case "setframerate":
                    FrameRate = Convert.ToDecimal(args[0], CultureInfo.InvariantCulture);
                    break;
                case "setresolution":
                    var size = Convert.ToString(args[0], CultureInfo.InvariantCulture).Split(',');
                    MixerWidth = int.Parse(size[0], CultureInfo.InvariantCulture);
                    MixerHeight = int.Parse(size[1], CultureInfo.InvariantCulture);
                    break;
                case "disable-mainmenu":
                    MainMenuEnabled = false;
                    break;
                case "enable-mainmenu":
                    MainMenuEnabled = true;
                    break;
            }
            return null;
        }

        public WinSPR GetWeiScore()
        {
            return new WinSPR(HardwarePixels);
        }
    }
}
