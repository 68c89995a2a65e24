using System;
using System.ComponentModel;
using System.Windows.Interop;
using System.Windows.Media;

namespace ELMEVEX.Drawing
{
	using ELMEVEX.Utils;
	using Size = System.Drawing.Size;

	/// <summary>
	/// Ikona v rôznej veľkosti.
	/// </summary>
	public sealed class IconInstance : IIconInstance
	{
		/// <summary>
		/// Render handling of graphic source.
		/// </summary>
		private System.Drawing.Bitmap m_image;

		/// <summary>
		/// Indikácia, či grafické prvky ikony možno meniť skinmi.
		/// </summary>
		public bool SupportSkinning
		{
			get;
		}

		/// <summary>
		/// The width is used as the size because the constructor rejects non-square images.
		/// </summary>
		public int Size
		{
			get
			{
				// Throws NullReferenceException after InternalDispose.
				return this.m_image.Width;
			}
		}

		internal IconInstance(System.Drawing.Bitmap image, bool supportSkinning)
		{
			Guard.ArgumentNotNull(image, "image");
			if(image.Width != image.Height)
				throw new ArgumentException("Image width != height.", "image");
			this.m_image = image;
			this.SupportSkinning = supportSkinning;
		}


		/// <summary>
		/// Get image in requested size.
		/// </summary>
		/// <returns>Icon</returns>
		public System.Drawing.Icon GetIcon()
		{
			return ImageHelper.CreateIcon(this.m_image);
		}

		/// <summary>
		/// Get image in requested size.
		/// </summary>
		/// <returns>Image</returns>
		public System.Drawing.Image GetImage()
		{
			// Returns a clone, so callers can dispose it without affecting the stored bitmap.
			return (System.Drawing.Bitmap)this.m_image.Clone();
		}

		/// <summary>
		/// Hicon pre rýchle vykreslenie.
		/// </summary>
		/// <returns>Hicon</returns>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public IntPtr GetHicon()
		{
			// Each call creates a new native handle, and the caller must destroy it.
			return this.m_image.GetHicon();
		}

		/// <summary>
		/// Hbitmap pre rýchle vykreslenie.
		/// </summary>
		/// <returns>Hbitmap</returns>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public IntPtr GetHbitmap()
		{
			// Each call creates a new native bitmap handle, and the caller must free it.
			return this.m_image.GetHbitmap();
		}

		internal void InternalDispose()
		{
			if (this.m_image != null)
			{
				this.m_image.Dispose();
				this.m_image = null;
			}
		}
	}
}
