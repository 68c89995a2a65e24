using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ELMEVEX.Utils;

namespace ELMEVEX.Drawing
{
	/// <summary>
	/// Helper for color value manipulating and converting.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "System.Drawing.Color is struct.")]
	public static class ColorHelper
	{
		/// <summary>
		/// Converts RGB colour representation into .NET color.
		/// </summary>
		/// <param name="color">Three numbers from range 0-255 and semicolons separeted or integer number or color name.</param>
		/// <returns>Color.</returns>
		public static System.Drawing.Color FromRgbString(string color)
		{
			if (string.IsNullOrWhiteSpace(color))
				return System.Drawing.Color.Empty;

			string[] colours = color.Split(';');

			// A single token is read as a packed 0xRRGGBB integer. For example, 16711680 gives
			// (255, 0, 0). Any alpha bits are ignored.
			if (colours.Length == 1)
			{
				int col;
				if (int.TryParse(colours[0].Trim(), out col))
				{
					return System.Drawing.Color.FromArgb(col >> 16 & 0xff, col >> 8 & 0xff, col & 0xff);
				}

			}
			else
			{
				byte r, g, b;
				// Exactly three parts, each 0–255, are required. For example, "10; 20; 30" gives
				// (10, 20, 30).
				if (colours.Length == 3 && byte.TryParse(colours[0].Trim(), out r) && byte.TryParse(colours[1].Trim(), out g) && byte.TryParse(colours[2].Trim(), out b))
				{
					return System.Drawing.Color.FromArgb(r, g, b);
				}
			}

			//Return as System color.
			return System.Drawing.Color.FromName(color);
		}

		/// <summary>
		/// Použiť len pri Color=(228, 238, 247) - dá sa povedať na modré okraje.
		/// </summary>
		public static System.Drawing.Color Darker(this System.Drawing.Color color)
		{
			return ChangeLightness(color, 0.95f);
		}

		public static System.Drawing.Color Lighter(this System.Drawing.Color color)
		{
			return ChangeLightness(color, 1.05f);
		}

		public static System.Drawing.Color ChangeLightness(this System.Drawing.Color color, float coef)
		{
			// Alpha is forced to 255. Each channel is scaled and clamped to 0–255. For example,
			// 228 × 1.05 = 239.4, which truncates to 239.
			return System.Drawing.Color.FromArgb(255,
				(byte)System.Math.Max(0, System.Math.Min(color.R * coef, 255)),
				(byte)System.Math.Max(0, System.Math.Min(color.G * coef, 255)),
				(byte)System.Math.Max(0, System.Math.Min(color.B * coef, 255)));
		}

		public static System.Drawing.Color Lerp(this System.Drawing.Color color, System.Drawing.Color to, float amount)
		{
			// amount 0 gives color and amount 1 gives to, for example 0.5 between 0 and 200 gives
			// 100. Values outside 0–1 are not clamped, and the byte cast wraps them.
			return System.Drawing.Color.FromArgb(
			  (byte)(color.R + (to.R - color.R) * amount),
			  (byte)(color.G + (to.G - color.G) * amount),
			  (byte)(color.B + (to.B - color.B) * amount));
		}

		/// <summary>
		/// Simple method that changes the brightness of any color.
		/// </summary>
		/// <param name="color">Base color.</param>
		/// <param name="shiftPercent">Percent to shift color, in decimal form (-1 to 1, aka -100%-100%).</param>
		/// <returns>Resulting color.</returns>
		public static System.Drawing.Color ChangeBrightness(System.Drawing.Color color, double shiftPercent)
		{
			double r = color.R;
			double g = color.G;
			double b = color.B;

			// A negative shift scales toward black: −0.25 turns 200 into 150. A positive shift
			// moves toward white: 0.5 turns 100 into 177.5, which truncates to 177.
			if (shiftPercent < 0)
			{
				//Lower brightness. 1.0 becomes 0.0.  0.0 remains 0.0.
				shiftPercent = 1 + shiftPercent; //turn 1.0 to 0.0;
				r *= shiftPercent;
				g *= shiftPercent;
				b *= shiftPercent;
			}
			else
			{
				//Raise brightness.  1.0 remains 1.0. 0.0 becomes max.
				r = (255.0 - r) * shiftPercent + r;
				g = (255.0 - g) * shiftPercent + g;
				b = (255.0 - b) * shiftPercent + b;
			}

			// Alpha is kept unchanged, unlike ChangeLightness. A shift outside −1 to 1 produces
			// values that make FromArgb throw.
			return System.Drawing.Color.FromArgb(color.A, (int)r, (int)g, (int)b);
		}

		/// <summary>
		/// Použiť len pri Color=(228, 238, 247) - dá sa povedať na modré okraje.
		/// </summary>
		public static System.Windows.Media.Color Darker(this System.Windows.Media.Color color)
		{
			return ChangeLightness(color, 0.95f);
		}

		public static System.Windows.Media.Color Lighter(this System.Windows.Media.Color color)
		{
			return ChangeLightness(color, 1.05f);
		}

		public static System.Windows.Media.Color ChangeLightness(this System.Windows.Media.Color color, float coef)
		{
			return System.Windows.Media.Color.FromArgb(255,
				(byte)System.Math.Max(0, System.Math.Min(color.R * coef, 255)),
				(byte)System.Math.Max(0, System.Math.Min(color.G * coef, 255)),
				(byte)System.Math.Max(0, System.Math.Min(color.B * coef, 255)));
		}

		public static System.Windows.Media.Color Lerp(this System.Windows.Media.Color color, System.Windows.Media.Color to, float amount)
		{
			// FromRgb gives an opaque colour, and amounts outside 0–1 wrap in the byte cast.
			return System.Windows.Media.Color.FromRgb(
			  (byte)(color.R + (to.R - color.R) * amount),
			  (byte)(color.G + (to.G - color.G) * amount),
			  (byte)(color.B + (to.B - color.B) * amount));
		}
	}
}
