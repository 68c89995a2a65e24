/*
 * Pairs a control instance with the model property bound to it; both are stored as given, with no
 * checks.
 */
using ELMEVEX.ComponentModel;

namespace ELMEVEX.UI.Design.Views
{
    public class UIViewControlInstanceBinding
    {
        public object ControlInstance { get; }
        public DataBindingMember ModelProperty { get; }

        public UIViewControlInstanceBinding(object controlInstance, DataBindingMember modelProperty)
        {
            ControlInstance = controlInstance;
            ModelProperty = modelProperty;
        }
    }
}
