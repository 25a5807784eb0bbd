using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace VALLATIA.Windows.View.Controls.CefSharp.Utils
{
    public static class Resources
    {
        /// <summary>
        /// The image at the (pack) address, scaled to the width in pixels, as base64 PNG.
        /// </summary>
        public static string ImageToBase64(Uri uri, double width)
        {
            var image = new BitmapImage();
            image.BeginInit();
            image.UriSource = uri;
            image.DecodePixelWidth = (int)width;
            image.EndInit();
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                return Convert.ToBase64String(stream.ToArray());
            }
        }
    }
}
