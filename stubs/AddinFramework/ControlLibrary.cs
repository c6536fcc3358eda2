// Stand-in for the host program's control library: the controls and helpers the add-in's forms
// use. The embedded-browser control shows no page; it only reports the calls made to it.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace XSplit.ControlLibrary
{
    public class BorderlessTextField : TextBox
    {
        public BorderlessTextField()
        {
            BorderStyle = BorderStyle.None;
        }
    }

    public class ListViewEx : ListView
    {
        /// <summary>
        /// Keeps the columns from being resized by the user.
        /// </summary>
        public bool LockHeader { get; set; }

        protected override void OnColumnWidthChanging(ColumnWidthChangingEventArgs e)
        {
            if (LockHeader)
                e.Cancel = true;
            base.OnColumnWidthChanging(e);
        }
    }

    public class Overlay : Control
    {
    }

    /// <summary>
    /// Stands for the host's embedded browser. It renders no page: it draws the values passed to
    /// the page's progress functions and reports each load as finished.
    /// </summary>
    public class CefControl : Overlay
    {
        private string _url;
        private string _status = "";
        private decimal _total;
        private decimal _current;
        private string _uom = "";

        public bool ApplyCefBackColor { get; set; }
        public string ExternalFunctions { get; set; }
        public string ResourceName { get; set; }
        public Action<Overlay, string> LoadEnd { get; set; }

        public string Url
        {
            get { return _url; }
            set
            {
                _url = value;
                if (value != null && LoadEnd != null)
                    LoadEnd(this, value);
            }
        }

        /// <summary>
        /// Extracts the embedded page named fileName from the assembly into a temporary folder and
        /// returns its address.
        /// </summary>
        public string DoResourceFileCheck(Assembly assembly, string folder, string fileName)
        {
            var name = assembly.GetManifestResourceNames().First(n => n.EndsWith(fileName, StringComparison.OrdinalIgnoreCase));
            var dir = Path.Combine(Path.GetTempPath(), folder ?? assembly.GetName().Name);
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, fileName);
            using (var resource = assembly.GetManifestResourceStream(name))
            using (var file = File.Create(path))
                resource.CopyTo(file);
            return new Uri(path).AbsoluteUri;
        }

        public void CallJsFunction(string name, params object[] args)
        {
            var value = args.Length > 0 ? args[0] : null;
            switch (name)
            {
                case "SetTotal":
                    _total = Convert.ToDecimal(value);
                    break;
                case "SetCurrent":
                    _current = Convert.ToDecimal(value);
                    break;
                case "SetUOM":
                    _uom = Convert.ToString(value);
                    break;
                case "SetStatus":
                    _status = Convert.ToString(value);
                    break;
            }
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var bar = new Rectangle(0, 0, Width - 1, Height / 2);
            var done = _total > 0 ? (int)(bar.Width * Math.Min(_current / _total, 1M)) : 0;
            e.Graphics.FillRectangle(Brushes.SteelBlue, 0, 0, done, bar.Height);
            e.Graphics.DrawRectangle(Pens.Gray, bar);
            TextRenderer.DrawText(e.Graphics, String.Format("{0} {1} {2}", _current, _uom, _status), Font, new Point(0, bar.Bottom + 4), ForeColor);
        }
    }

    public static class Utils
    {
        public static float DpiScaleX
        {
            get { return 1f; }
        }

        public static float DpiScaleY
        {
            get { return 1f; }
        }
    }

    public static class Win32
    {
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        public static bool IsWindowTopMost(IntPtr handle)
        {
            var form = Control.FromHandle(handle) as Form;
            return form != null && form.TopMost;
        }

        public static bool GetWindowRect2(IntPtr handle, ref RECT rect)
        {
            var control = Control.FromHandle(handle);
            if (control == null)
                return false;
            var r = control.RectangleToScreen(control.ClientRectangle);
            rect.left = r.Left;
            rect.top = r.Top;
            rect.right = r.Right;
            rect.bottom = r.Bottom;
            return true;
        }
    }

    /// <summary>
    /// Shows the wait cursor until disposed.
    /// </summary>
    public class WaitCursor : IDisposable
    {
        private readonly Cursor _previous = Cursor.Current;

        public WaitCursor()
        {
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = _previous;
        }
    }

    public class LinkColors
    {
        public Color ActiveLinkColor { get; set; }
        public Color LinkColor { get; set; }
        public Color DisabledLinkColor { get; set; }
        public Color VisitedLinkColor { get; set; }
    }
}

namespace SplitMediaLabs.Xsplit.AddinFramework.Properties
{
    /// <summary>
    /// The framework's images, as blank placeholders.
    /// </summary>
    public static class Resources
    {
        public static Bitmap download
        {
            get { return new Bitmap(32, 32); }
        }

        public static Bitmap button_bg
        {
            get { return new Bitmap(91, 20); }
        }
    }
}
