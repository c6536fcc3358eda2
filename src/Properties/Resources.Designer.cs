namespace UStreamAddIn.Properties
{
    /// <summary>
    /// The add-in's images, read from Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager("UStreamAddIn.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap _16x16_Ustream
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("16x16_Ustream"); }
        }

        internal static System.Drawing.Bitmap Vert_Ustream
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Vert_Ustream"); }
        }

        internal static System.Drawing.Bitmap img_icon
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("img_icon"); }
        }

        internal static System.Drawing.Bitmap img_x
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("img_x"); }
        }

        internal static System.Drawing.Bitmap img_check
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("img_check"); }
        }
    }
}
