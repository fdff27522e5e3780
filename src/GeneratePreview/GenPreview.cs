/*
 * Renders a web page off-screen into a thumbnail for WPF. The caller passes a url and an id to
 * ObtainPreview, and the hidden browser navigates to the url. When the page's document is complete,
 * the handler draws the 1000x1000 control into a bitmap and converts it to a WPF Image. It then raises
 * OnImageComplete with the stored id. Only one id is held, so a second request made before the
 * first completes overwrites it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Image = System.Windows.Controls.Image;

namespace GeneratePreview
{
    public partial class GenPreview : UserControl
    {
        private Rectangle rectanglePreview;
        private Bitmap screen;
        /// <summary>
        /// Id from the latest ObtainPreview call, returned in OnImageComplete so callers can match
        /// images to requests.
        /// </summary>
        private int id;

        private int wPreview = 1000, hPreview = 1000;
        public GenPreview()
        {            
            InitializeComponent();
            this.Visible = false;
            _gecko.Silent = true;
            // The rectangle is the same size as the bitmap, so DrawToBitmap fills the whole
            // bitmap.
            rectanglePreview = new Rectangle(0, 0, wPreview, hPreview);
            // The browser is docked to fill this control, so it has the same 1000x1000 size as the
            // captured area.
            Width = wPreview;
            Height = hPreview;
        }

        public delegate void ImageGeneratedEventHandler(GenPreview gen, Image img, int id);

        public event ImageGeneratedEventHandler OnImageComplete;

        public void ObtainPreview(string url, int id)
        {
            this.id = id;
            _gecko.Navigate(url);
            _gecko.IsAccessible = false;
        }

        public void DisposeGecko()
        {
            _gecko.Dispose();
        }

        void _gecko_DocumentComplete(object sender, AxMOZILLACONTROLLib.DWebBrowserEvents2_DocumentCompleteEvent e)
        {
            // A page with frames completes once per frame, the page itself last.
            if (e.pDisp != _gecko.Application)
                return;
            screen = new Bitmap(wPreview, hPreview);
            // This changes only the stored DPI. The bitmap stays 1000x1000 pixels.
            screen.SetResolution(20, 20);
            _gecko.DrawToBitmap(screen, rectanglePreview);
            Image img = new Image();
            img.Source = loadBitmap(screen);
            if (OnImageComplete != null)
                OnImageComplete(this, img, id);
            // The Image that was handed out does not use screen, because loadBitmap built it from
            // a separate GDI bitmap.
            screen.Dispose();            
        }

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Creates an HBITMAP from the bitmap and builds a BitmapSource from it. The HBITMAP is
        /// deleted in finally, so the GDI handle is freed even if the conversion throws.
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapSource loadBitmap(System.Drawing.Bitmap source)
        {
            IntPtr hBitmap = source.GetHbitmap();
            try
            {
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                    hBitmap, IntPtr.Zero,
                    System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

    }
}
