/*
 * Enlarges a size so that its longer side equals max, keeping proportions; 50x25 with max 100
 * gives 100x50, while a side already past max returns the size unchanged.
 */
using System.Drawing;

namespace ELMEVEX
{
	public static class SizeExtentions
	{
		public static Size Scale(this Size size, int max)
		{
			float scale = 0;
			if (size.Width > size.Height)
			{
				scale = (float)max / size.Width;
				if (scale < 1) return size;
				return new Size(max, (int)(size.Height * scale));
			}
			else
			{
				scale = (float)max / size.Height;
				if (scale < 1) return size;
				return new Size((int)(size.Width * scale), max);
			}
		}
	}
}
