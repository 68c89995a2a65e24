using System;
using System.Windows.Media;
using ELMEVEX.Utils;

namespace ELMEVEX.Drawing
{
	/// <summary>
	/// Represents single icon object.
	/// </summary>
	public class SkinningIcon : IIconInstance, IDisposable
	{
		/// <summary>
		/// Render handling of graphic source.
		/// </summary>
		private System.Drawing.Image m_image;
		
		/// <summary>
		/// Indikácia, či grafické prvky ikony možno meniť skinmi.
		/// </summary>
		public bool SupportSkinning
		{
			get;
		}

		/// <summary>
		/// The width counts as the size because the constructor enforces a square image.
		/// </summary>
		public int Size
		{
			get
			{
				return this.m_image.Width;
			}
		}

		public SkinningIcon(System.Drawing.Image image, bool supportSkinning)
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
		/// <returns>Image</returns>
		public System.Drawing.Image GetImage()
		{
			// Returns the stored image itself, not a copy. Disposing it also breaks this
			// SkinningIcon.
			return this.m_image;
		}

		/// <summary>
		/// This object owns the image passed to the constructor and disposes it here.
		/// </summary>
		public void Dispose()
		{
			if (this.m_image != null)
			{
				this.m_image.Dispose();
				this.m_image = null;
			}
		}
	}
}
