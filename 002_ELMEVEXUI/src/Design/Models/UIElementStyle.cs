using System.Drawing;

namespace ELMEVEX.UI.Design.Models
{
	/// <summary>
	/// Color can be given directly or read through the named property.
	/// </summary>
	public class UIElementStyle
	{
		public object Color { get; set; }
		public string ColorPropertyName { get; set; }
	} //end of class UIElementStyle
}
