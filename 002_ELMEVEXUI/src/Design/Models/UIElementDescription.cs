/*
 * Display text settings plus a flag marking the text as HTML.
 */
using ELMEVEX.UI;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design.Models
{
	public class UIElementDescription : UIElementDisplay
	{
		public bool UseHtml { get; set; }
	}
}
