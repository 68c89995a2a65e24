/*
 * Four edge widths as doubles, set one by one or all at once; ToString formats each with the
 * current culture, so decimal separators follow the user's locale.
 */
using System;
using System.Globalization;

namespace ELMEVEX.UI {
	public struct Thickness {
		/// <summary>
		/// Never assigned, so it keeps the default value with all four edges at zero.
		/// </summary>
		public static readonly Thickness Empty;

		public double Left {
			get; set;
		}

		public double Top {
			get; set;
		}

		public double Right {
			get; set;
		}

		public double Bottom {
			get; set;
		}

		public Thickness(double all) {
			Left = Right = Top = Bottom = all;
		}

		public Thickness(double left, double top, double right, double bottom) {
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public override string ToString() {
			return String.Format("{{Left={0},Top={1},Right={2},Bottom={3}}}", Left.ToString(CultureInfo.CurrentCulture), Top.ToString(CultureInfo.CurrentCulture), Right.ToString(CultureInfo.CurrentCulture), Bottom.ToString(CultureInfo.CurrentCulture));
		}
	}
}
