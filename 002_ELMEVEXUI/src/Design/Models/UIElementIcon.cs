/*
 * Holds an icon given as an object or by name.
 */
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design.Models
{
	public class UIElementIcon
	{
		public object Icon { get; set; }

		public string IconName { get; set; }

		public override string ToString()
		{
			// IconName wins over Icon when both are set.
			if (!string.IsNullOrEmpty(IconName)) return "[" + IconName + "]";
			if (Icon != null) return string.Format("[{0}]", Icon);
			return "null";
		}
	}
}
