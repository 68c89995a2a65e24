/*
 * Bundles a label's display, link and style, each starting as a new empty instance.
 */
namespace ELMEVEX.UI.Design.Models
{
	public class UIElementLabel
	{
		public UIElementDisplay Display { get; set; } = new UIElementDisplay();
		public UIElementLink    Link    { get; set; } = new UIElementLink();
		public UIElementStyle   Style   { get; set; } = new UIElementStyle();
	}
}
