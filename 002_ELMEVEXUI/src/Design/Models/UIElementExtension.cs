namespace ELMEVEX.UI.Design.Models
{
	/// <summary>
	/// Wraps an optional view extension attached to an element.
	/// </summary>
	public class UIElementExtension
	{
		public IUIViewExtension Extension { get; set; }
	} //end of class UIElementExtension
}
