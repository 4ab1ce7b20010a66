using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace dravafen.hand.ui.win.helpers
{
    public static class ImageHelper
    {
        /// <summary>
        /// The path is relative to the application assembly root, e.g.
        /// "images/gripicons/GripIconCustom.png".
        /// </summary>
        public static ImageSource LoadImage(string path)
        {
            return new BitmapImage(new Uri("pack://application:,,,/JalmeVan;component/" + path));
        }
    }
}
