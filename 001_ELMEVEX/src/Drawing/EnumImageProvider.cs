using System;
using System.Collections.Generic;
using System.Drawing;
using ELMEVEX.UI;
using ELMEVEX.Utils;

namespace ELMEVEX.Drawing
{
	/// <summary>
	/// Provides images from fields/properties of enums with UIImageAttribute.
	/// Images for each value are found only at the first time and then cached.
	/// </summary>
	public class EnumImageProvider : IImageProvider
	{
		private readonly Type m_enumType;
		private Dictionary<int, Image> m_images;

		public EnumImageProvider(Type enumType)
		{
			Guard.ArgumentIsEnumType(enumType, "enumType");
			m_enumType = enumType;
		}

		/// <summary>
		/// Parameter value must be type of enum, enum value is found in enum and converted to image using UIMemberDescriptor.GetImage() method.
		/// Return null if value parameter is not type of m_enumType type, or if image is not associated with the value.
		/// </summary>
		/// <param name="value">Value to convert from.</param>
		/// <returns>Image or null if not value is not type of enum.</returns>
		public Image GetImage(object value)
		{
			// Values of another type are refused before Enum.IsDefined, which would throw for
			// them. It also returns false for combined flag values.
			if (value == null || value.GetType() != m_enumType || !Enum.IsDefined(m_enumType, value))
				return null;

			System.Drawing.Image img = null;
			// The (int) unboxing throws for enums whose underlying type is not int.
			if (m_images != null && m_images.TryGetValue((int)value, out img))
				return img;

			if (m_images == null)
				m_images = new Dictionary<int, Image>();

			// A null result is cached too, so a value with no image is looked up only once.
			m_images[(int)value] = img = UIMemberDescriptor.Create(value).GetImage();
			return img;
		}
	}
}
