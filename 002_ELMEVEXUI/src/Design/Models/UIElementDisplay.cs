using ELMEVEX.Globalization;
using ELMEVEX.UI;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design.Models
{
	/// <summary>
	/// Text given directly, through a model property name, or through a provider.
	/// </summary>
	public class UIElementDisplay
	{
		public LocalizedString Text { get; set; }

		public virtual string TextPropertyName { get; set; }

		/// <summary>
		/// To use IDisplayProvider.
		/// This provider does not be initialized by default.
		/// </summary>
		public virtual IDisplayProvider TextProvider { get; set; }

		/// <summary>
		/// Empty only when none of the three sources is set.
		/// </summary>
		public bool IsEmpty => Text.IsEmpty && string.IsNullOrEmpty(TextPropertyName) && TextProvider == null;

		/// <summary>
		/// Priority is text, then property name, then provider. With TextPropertyName "Title" the
		/// result is "[Title]".
		/// </summary>
		public override string ToString()
		{
			if (!Text.IsEmpty) return Text.ToString();
			if (!string.IsNullOrEmpty(TextPropertyName)) return "[" + TextPropertyName + "]";
			if (TextProvider != null) return string.Format("[{0}]", TextProvider);

			return "null";
		}
	} //end of class UIElementDisplay
}
