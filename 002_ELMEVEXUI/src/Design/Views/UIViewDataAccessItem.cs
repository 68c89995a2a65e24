/*
 * One affected control, with its effect type and variant value; only Control is settable later.
 */
namespace ELMEVEX.UI.Design.Views
{
	public class UIViewDataAccessItem
	{
		public UIViewDataAccessItemType Type { get; }

		public object Control { get; internal set; }

		public object VariantValue { get; }

		public UIViewDataAccessItem(object control, UIViewDataAccessItemType type, object variantValue)
		{
			Type         = type;
			Control      = control;
			VariantValue = variantValue;
		}
	}
}
