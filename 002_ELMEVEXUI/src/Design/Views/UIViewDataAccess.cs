/*
 * Pairs a member that selects a variant with the controls it affects; the list starts empty.
 */
using System.Collections.Generic;

using ELMEVEX.ComponentModel;

namespace ELMEVEX.UI.Design.Views
{
	public class UIViewDataAccess
	{
		public IList<UIViewDataAccessItem> AffectedControls { get; internal set; } = new List<UIViewDataAccessItem>();

		public DataBindingMember VariantMember { get; private set; }

		public UIViewDataAccess(DataBindingMember variantMember)
		{
			VariantMember = variantMember;
		}
	}
}
