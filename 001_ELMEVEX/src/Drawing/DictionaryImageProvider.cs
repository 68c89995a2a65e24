using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using ELMEVEX.Utils;

namespace ELMEVEX.Drawing
{
	/// <summary>
	/// Provides images using dictionairy mapping string keys to images.
	/// Only string values are used to look for images.
	/// </summary>
	public class DictionaryImageProvider : IImageProvider
	{
		private readonly Dictionary<string, System.Drawing.Image> m_images = new Dictionary<string, System.Drawing.Image>();

		[DebuggerStepThrough]
		public Image GetImage(object value)
		{
			// Values that are not strings, and empty strings, yield null. Key lookup is
			// case-sensitive.
			string s = value as string;
			if (String.IsNullOrEmpty(s))
				return null;

			Image img;
			if (!m_images.TryGetValue(s, out img))
				return null;

			return img;
		}

		public void Register(string key, Image image)
		{
			Guard.ArgumentIsNotNullOrEmpty(key, "key");
			Guard.ArgumentNotNull(image, "image");

			// Registering the same key again replaces the earlier image.
			m_images[key] = image;
		}
	}
}
