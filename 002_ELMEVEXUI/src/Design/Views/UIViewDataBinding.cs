/*
 * Data binding that also records its root control, its bound control and a related property name.
 * The source and target members go to the DataBinding base. Every value except PushWhenNotVisible
 * is fixed at construction.
 */
using ELMEVEX.ComponentModel;

namespace ELMEVEX.UI.Design.Views
{
	public class UIViewDataBinding : DataBinding
	{
		public object RootControl { get; }

		public object Control { get; }

		public string RelatedProperty { get; }

		public bool HasAffectOnControl { get; }

		public bool OneWayBinding { get; }

		public bool PushWhenNotVisible { get; set; }

		public UIViewDataBinding(object rootControl, object control, DataBindingMember sourceMember, DataBindingMember targetMember, string relatedProperty, bool hasAffectOnControl, bool oneWayBinding) : base(sourceMember, targetMember)
		{
			RootControl      = rootControl;
			Control          = control;
			RelatedProperty  = relatedProperty;
			HasAffectOnControl = hasAffectOnControl;
			OneWayBinding    = oneWayBinding;
		}
	}
}
