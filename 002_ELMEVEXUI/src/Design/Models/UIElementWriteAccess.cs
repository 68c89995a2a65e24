/*
 * Write-access rule. Denay is true only for instances built with the parameterless constructor,
 * because the other constructors pass the name through the base guard.
 */
namespace ELMEVEX.UI.Design.Models
{
	public class UIElementWriteAccess : UIElementAccess
	{
		public bool Denay => PropertyName == null;

		public UIElementWriteAccess() : base()
		{ }

		public UIElementWriteAccess(string propertyName) : base(propertyName)
		{ }

		public UIElementWriteAccess(string propertyName, object value) : base(propertyName, value)
		{ }
	} //end of class UIElementWriteAccess
}
