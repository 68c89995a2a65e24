/*
 * Holds a model and its controller, and gains a descriptor once Initialize is called. State is
 * created in the constructor, while Descriptor stays null until Initialize runs.
 */
using ELMEVEX.Reflection;
using ELMEVEX.UI.Design.Models;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design.Views
{
	public class UIViewDataContext
	{
		public object Model { get; }

		/// <summary>
		/// Optional
		/// </summary>
		public object Controller { get; internal set; }

		public UIModelDescriptor Descriptor { get; private set; }

		public UIViewDataContextState State { get; }

		public UIViewDataContext(object model) : this(model, null)
		{ }

		public UIViewDataContext(object model, object controller)
		{
			Guard.ArgumentNotNull(model, nameof(model));

			Model           = model;
			// Without an explicit controller, the model's UIControllerAttribute decides which
			// controller is used, and the result may still be null.
			Controller      = controller ?? UIModelDescriptor.GetDefaultController(model);
			State           = new UIViewDataContextState(this);
		}

		public void Initialize(IUIModelDescriptorProvider descriptorProvider)
		{
			Initialize(descriptorProvider.Create(Model, Controller));
		}

		private void Initialize(UIModelDescriptor descriptor)
		{
			Descriptor      = descriptor;

			// Refresh runs after the new descriptor is stored, and runs again on every later
			// Initialize call.
			State.Refresh();
		}
	} //end of class UIViewDataContext
}
