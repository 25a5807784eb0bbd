using System.Windows.Data;
using System.Windows.Media.Imaging;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;
using System.IO;

namespace VALLATIA.Windows.View.Controls.Wrappers {

    /// <summary>
    /// Exposes an Image as a byte blob; writing decodes the bytes into the image source.
    /// </summary>
    public sealed class ImageWrapper : FrameworkElementWrapper<System.Windows.Controls.Image>, IImage {

        public IObservableProperty<byte[]> Blob { get; }

        public ImageWrapper(System.Windows.Controls.Image control) : base(control) {
            // The getter always returns an empty array; the displayed image is not turned back
            // into bytes.
            this.Blob = ObservableProperty.Create<byte[], DataTransferEventArgs>(
                () => new byte[0],
                blob => this.Control.Source = GetImageFromBlob(blob),
                h => this.Control.SourceUpdated += h,
                h => this.Control.SourceUpdated -= h);
        }

        private static BitmapImage GetImageFromBlob(byte[] imageBlob) {
            // Null or empty input clears the image rather than decoding.
            if (imageBlob == null || imageBlob.Length == 0) return null;

            var image = new BitmapImage();
            // The stream is kept as the image's source and is not disposed here.
            var stream = new MemoryStream(imageBlob);
            image.BeginInit();
            image.StreamSource = stream;
            image.EndInit();
            return image;
        }
    }
}
