using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using ELMEVEX.Collections;
using ELMEVEX.Reflection;
using ELMEVEX.Utils;
using ELMEVEX.UI.Attributes;

namespace ELMEVEX.Drawing
{
	/// <summary>
	/// Helper class for getting icon/buttonimage of different types or kinds of values.
	/// </summary>
	public class ImageProvider
	{
		#region DirectProvider

		private class DirectProvider : IImageProvider
		{
			public static readonly DirectProvider Instance = new DirectProvider();

			[DebuggerStepThrough]
			public Image GetImage(object value)
			{
				// Prefers the small size and falls back to the nearest larger one. An Image or
				// Icon value is returned as is.
				return ImageHelper.GetIconImage(value, IconSize.Small, IconSizeSerachMode.ExactSizeOrLarger);
			}
		}

		#endregion

		/// <summary>
		/// Internal method which tries to find the most suitable provider for given property info.
		/// </summary>
		/// <param name="mi">Member info provide context information (class, property for which we want to get provider).</param>
		/// <returns>Provider or null if not suitable provider can by found.</returns>
		public static IImageProvider CreateImageProvider(PropertyInfo mi)
		{
			return ImageProvider.CreateImageProvider(mi.PropertyType);
		}

		/// <summary>
		/// Internal method which tries to find the most suitable provider for given value type.
		/// </summary>
		/// <param name="propertyType">Type of the value for which we want to get provider.</param>
		/// <returns>Provider or null if not suitable provider can by found.</returns>
		public static IImageProvider CreateImageProvider(Type propertyType)
		{
			if (propertyType.IsEnum)
			{
				//Create enum provider only if some of enum values has UIImage attribute.
				foreach (var value in Enum.GetValues(propertyType))
				{
					string name = Enum.GetName(propertyType, value);
					// GetMember(name)[0] is the enum field for the value, where the UIImage
					// attribute would sit.
					UIImageAttribute iconAttribute = propertyType.GetMember(name)[0].TryGetFirstAttribute<UIImageAttribute>(false);
					if (iconAttribute != null)
						return new EnumImageProvider(propertyType);
				}
			}
			else if (propertyType.IsAssignableFrom(typeof(IconItem))
				|| propertyType.IsAssignableFrom(typeof(IconInstance))
				|| propertyType.IsAssignableFrom(typeof(Image)))
			{
				return DirectProvider.Instance;
			}

			return null;
		}
	}
}
