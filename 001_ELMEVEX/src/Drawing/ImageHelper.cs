using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using ELMEVEX.Text;
using ELMEVEX.UI;
using ELMEVEX.Utils;
using Image = System.Drawing.Image;

namespace ELMEVEX.Drawing
{
	/// <summary>
	/// Helper for iamge manipulating and converting.
	/// </summary>
	public static class ImageHelper
	{
		/// <summary>
		/// Destroys an icon handle and frees any memory the icon occupied.
		/// </summary>
		/// <param name="hIcon">HANDLE to an icon.</param>
		/// <returns>True if the handle was destroyed.</returns>
		[SuppressMessage("Microsoft.Usage", "CA2101:SpecifyMarshalingForPInvokeStringArguments", MessageId = "0", Justification = "String parameter is not used in this pinvoke call.")]
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern bool DestroyIcon(IntPtr hIcon);

		/// <summary>
		/// Create System.Drawing.Icon object from image bitmap if it is possible.
		/// </summary>
		/// <param name="image">Image.</param>
		/// <returns>Icon.</returns>
		public static System.Drawing.Icon CreateIcon(System.Drawing.Image image)
		{
			Guard.ArgumentNotNull(image, "image");
			var bitmap = image as System.Drawing.Bitmap;
			if (bitmap != null)
			{
				try
				{
					// GetHicon creates a native handle that Icon.FromHandle does not own. Cloning
					// first makes the returned Icon independent, so the handle can be destroyed.
					IntPtr hIcon = bitmap.GetHicon();
					System.Drawing.Icon retval = (System.Drawing.Icon)System.Drawing.Icon.FromHandle(hIcon).Clone();
					DestroyIcon(hIcon);

					return retval;
				}
				catch
				{
				}
			}

			return null;
		}

		/// <summary>
		/// Create System.Drawing.Icon object from value if it is possible.
		/// Supported types: Icon, Image, IconInstance, IconItem.
		/// </summary>
		/// <param name="value">Value object</param>
		/// <returns>Icon</returns>
		public static System.Drawing.Icon CreateIcon(object value)
		{
			if (value != null)
			{
				if (value is System.Drawing.Icon)
					return (System.Drawing.Icon)value;
				else if (value is System.Drawing.Image)
					return ImageHelper.CreateIcon((System.Drawing.Image)value);
				else if (value is IconInstance)
					return ((IconInstance)value).GetIcon();
				else if (value is IconItem)
					return ((IconItem)value).GetIcon(IconSize.Large, IconSizeSerachMode.ExactSizeOrClosest);
			}

			return null;
		}

		/// <summary>
		/// Create Image object from object value if it is possible in by size parameter.
		/// Supported types: Image, IconInstance, IconItem, Icon.
		/// </summary>
		/// <param name="iconObject">Value object</param>
		/// <param name="size">Icon size</param>
		/// <param name="searchMode">Searching mode</param>
		/// <returns>Image</returns>
		public static System.Drawing.Image GetIconImage(object iconObject, IconSize size, IconSizeSerachMode searchMode)
		{
			bool support;
			return GetIconImage(iconObject, size, searchMode, out support);
		}

		/// <summary>
		/// Create Image object from object value if it is possible in by size parameter.
		/// Supported types: Image, IIconInstance, IconItem, Icon.
		/// </summary>
		/// <param name="iconObject">Value object</param>
		/// <param name="size">Icon size</param>
		/// <param name="searchMode">Searching mode</param>
		/// <param name="supportSkinning">If image supports skinning</param>
		/// <returns>Image</returns>
		public static System.Drawing.Image GetIconImage(object iconObject, IconSize size, IconSizeSerachMode searchMode, out bool supportSkinning)
		{
			supportSkinning = false;

			var img = iconObject as Image;
			if (img != null)
			{
				// Only the width is compared with the requested size. A mismatching image is
				// returned only when the mode allows it, and it is never resized.
				if (img.Width != (int)size)
				{
					switch (searchMode)
					{
					case IconSizeSerachMode.ExactSize:
						return null;

					case IconSizeSerachMode.ExactSizeOrSmaller:
						if (img.Width > (int)size)
							return null;
						break;

					case IconSizeSerachMode.ExactSizeOrLarger:
						if (img.Width < (int)size)
							return null;
						break;

					case IconSizeSerachMode.ExactSizeOrClosest:
						//Always use this one, it is best we have.
						break;

					default:
						throw new ArgumentOutOfRangeException("searchMode", searchMode, null);
					}
				}

				// Returns the caller's own image, not a clone, unlike the IconItem path.
				return img;
			}

			var ii = iconObject as IIconInstance;
			if (ii != null)
			{
				if (ii.Size != (int)size)
				{
					switch (searchMode)
					{
					case IconSizeSerachMode.ExactSize:
						return null;

					case IconSizeSerachMode.ExactSizeOrSmaller:
						if (ii.Size > (int)size)
							return null;
						break;

					case IconSizeSerachMode.ExactSizeOrLarger:
						if (ii.Size < (int)size)
							return null;
						break;

					case IconSizeSerachMode.ExactSizeOrClosest:
						//Always use this one, it is best we have.
						break;

					default:
						throw new ArgumentOutOfRangeException("searchMode", searchMode, null);
					}
				}

				supportSkinning = ii.SupportSkinning;
				// For IconInstance this is a clone. For SkinningIcon it is the stored image
				// itself.
				return ii.GetImage();
			}

			var item = iconObject as IconItem;
			if (item != null)
			{
				var inst = item.Instances.Find(size, searchMode);
				if (inst == null)
					return null;

				supportSkinning = inst.SupportSkinning;
				return inst.GetImage();
			}

			var icon = iconObject as System.Drawing.Icon;
			if (icon != null)
				return icon.ToBitmap();

			return null;
		}

		private static byte[] ImageToByteArray(Image image)
		{
			using (var ms = new MemoryStream())
			{
				// Saved as PNG so the result round-trips through ImageFromByteArray.
				image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
				return ms.ToArray();
			}
		}

		private static Image ImageFromByteArray(byte[] byteArrayIn)
		{
			using (var ms = new MemoryStream(byteArrayIn))
			using (var streamImage = System.Drawing.Image.FromStream(ms))
			{
				// Image.FromStream needs the stream open for the life of the image. This stream is
				// closed when the method returns, so an independent copy is returned.
				return new System.Drawing.Bitmap(streamImage);
			}
		}

		/// <summary>
		/// Returns a Base64 encoded string that represents the image.
		/// </summary>
		///<param name="image">Image.</param>
		///<returns>Base64 encoded PNG data.</returns>
		public static string ImageToBase64(Image image)
		{
			var bytes = ImageToByteArray(image);
			return Base64Encoder.Encode(bytes, Base64CharacterSet.Default);
		}

		/// <summary>
		/// Takes a Base64 encoded string and turns it into an image.
		/// </summary>
		/// <param name="base64">Base64 encoded image data.</param>
		/// <returns>Image.</returns>
		public static Image ImageFromBase64(string base64)
		{
			byte[] bytes = Base64Encoder.Decode(base64, Base64CharacterSet.Default);
			return ImageFromByteArray(bytes);
		}

		/// <summary>
		/// Prepares the string for html image source attribute.
		/// </summary>
		/// <param name="image">Image.</param>
		/// <returns>Data URI of the image.</returns>
		public static string CreateHtmlImageSourceString(Image image)
		{
			System.Text.StringBuilder str = new System.Text.StringBuilder();
			// PNG is used to match the MIME type declared in this prefix.
			str.Append("data:image/png;base64,");

			using (MemoryStream ms = new MemoryStream())
			{
				image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
				str.Append(Convert.ToBase64String(ms.ToArray()));
			}

			return str.ToString();
		}

		/// <summary>
		/// Prepares the string for html image source attribute.
		/// </summary>
		/// <param name="imageData">Byte array prepared for image source.</param>
		/// <returns>Data URI of the image.</returns>
		public static string CreateHtmlImageSourceString(byte[] imageData)
		{
			var str = new System.Text.StringBuilder();
			// The mime type is always png, whatever the actual format of imageData.
			str.Append("data:image/png;base64,");
			str.Append(Convert.ToBase64String(imageData));
			return str.ToString();
		}

		/// <summary>
		/// Rectangle which holds scaled image in bounds parameter rectangle.
		/// </summary>
		public static System.Drawing.Rectangle GetImageRectangle(System.Drawing.Rectangle clientRectangle, System.Drawing.Size imageSize, ImageSizeMode sizeMode)
		{
			System.Drawing.Rectangle ret = clientRectangle;
			switch (sizeMode)
			{
			case ImageSizeMode.Normal:
				// Keeps the top-left corner and uses the image's natural size, with no scaling.
				ret.Width = imageSize.Width;
				ret.Height = imageSize.Height;
				break;

			case ImageSizeMode.CenterImage:
				// Integer division rounds toward zero. An image larger than the area gives a
				// negative offset.
				ret.X += (clientRectangle.Width - imageSize.Width) / 2;
				ret.Y += (clientRectangle.Height - imageSize.Height) / 2;
				ret.Size = imageSize;
				break;

			case ImageSizeMode.Zoom:
				// Zoom fits the whole image inside: a 200×100 image in 100×100 becomes 100×50 at
				// Y+25.
				float ratio1 = Math.Min((float)clientRectangle.Width / imageSize.Width, (float)clientRectangle.Height / imageSize.Height);
				ret.Width = (int)(imageSize.Width * ratio1);
				ret.Height = (int)(imageSize.Height * ratio1);
				ret.X = clientRectangle.X + (clientRectangle.Width - ret.Width) / 2;
				ret.Y = clientRectangle.Y + (clientRectangle.Height - ret.Height) / 2;
				break;

			case ImageSizeMode.Fill:
				// Fill covers the area: a 200×100 image in 100×100 becomes 200×100 at X−50, so it
				// overflows the sides.
				float ratio2 = Math.Max((float)clientRectangle.Width / imageSize.Width, (float)clientRectangle.Height / imageSize.Height);
				ret.Width = (int)(imageSize.Width * ratio2);
				ret.Height = (int)(imageSize.Height * ratio2);
				ret.X = clientRectangle.X + (clientRectangle.Width - ret.Width) / 2;
				ret.Y = clientRectangle.Y + (clientRectangle.Height - ret.Height) / 2;
				break;
			}

			// An unlisted mode returns clientRectangle unchanged.
			return ret;
		}

		/// <summary>
		/// Zmenší obrázok konštantným pomerom strán tak, aby sa doň veľkosťou vošla obdĺžniková plocha.
		/// </summary>
		/// <param name="imageWidth">Šírka pôvodného obrázka.</param>
		/// <param name="imageHeight">Výška pôvodného obrázka.</param>
		/// <param name="maxWidth">Šírka obdĺžnika.</param>
		/// <param name="maxHeight">Výška obdĺžnika.</param>
		/// <returns>Nový rozmer v pomere rozmeru vstupného obdĺžnika.</returns>
		public static System.Drawing.SizeF ImageScale(float imageWidth, float imageHeight, float maxWidth, float maxHeight)
		{
			Guard.ArgumentPositive(imageWidth, "imageWidth");
			Guard.ArgumentPositive(imageHeight, "imageHeight");
			Guard.ArgumentPositive(maxWidth, "maxWidth");
			Guard.ArgumentPositive(maxHeight, "maxHeight");

			double rx = maxWidth / imageWidth;
			double ry = maxHeight / imageHeight;
			// The smaller ratio keeps the aspect. For example, 400×200 inside 100×100 gives
			// 100×50. Small images are scaled up too.
			double ratio = Math.Min(rx, ry);

			return new System.Drawing.SizeF((float)(imageWidth * ratio), (float)(imageHeight * ratio));
		}
	}
}
