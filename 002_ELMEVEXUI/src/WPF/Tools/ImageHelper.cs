/*
 * Converts a GDI+ bitmap into a frozen WPF bitmap by round-tripping it through an in-memory PNG,
 * and computes an aspect-preserving size that fits an image within a bounding box.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using ELMEVEX.Utils;
using System.Drawing.Imaging;

namespace ELMEVEX.UI.WPF.Tools;

/// <summary>
/// Helper clas for image manipulation.
/// </summary>
public static class ImageHelper
{
    /// <summary>
    /// Converts <see cref="System.Drawing.Bitmap"/> to <see cref="BitmapSource"/>
    /// </summary>
    public static BitmapSource CreateBitmapSourceFromBitmap(System.Drawing.Bitmap bitmap)
    {
        Guard.ArgumentNotNull(bitmap, nameof(bitmap));

        using var stream = new MemoryStream();

        try
        {
            bitmap.Save(stream, ImageFormat.Png);
            // Rewind so the decoder reads the PNG from its first byte.
            stream.Seek(0, SeekOrigin.Begin);

            // OnLoad makes the decoder read all pixels now, before the stream is disposed on
            // return.
            var image = new WriteableBitmap(BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad).Frames.Single());
            image.Freeze();
            return image;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Scales image width and height to fit within given dimensions.
    /// </summary>
    public static System.Drawing.SizeF ImageScale(double imageWidth, double imageHeight, double maxWidth, double maxHeight)
    {
        Guard.ArgumentPositive(imageWidth, nameof(imageWidth));
        Guard.ArgumentPositive(imageHeight, nameof(imageHeight));
        Guard.ArgumentPositive(maxWidth, nameof(maxWidth));
        Guard.ArgumentPositive(maxHeight, nameof(maxHeight));

        double widthFit = maxWidth / imageWidth;
        double heightFit = maxHeight / imageHeight;
        // Taking the smaller ratio keeps both sides within bounds: 400x200 into 100x100 gives 0.25
        // and 0.5, so scale 0.25 yields 100x50.
        double scale = Math.Min(widthFit, heightFit);
        return new System.Drawing.SizeF((float) (imageWidth * scale), (float) (imageHeight * scale));
    }
}
