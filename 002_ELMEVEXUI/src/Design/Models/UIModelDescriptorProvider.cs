/*
 * Default descriptor factory. Each call builds a new UIModelDescriptor, either from a model type
 * or from an instance, and nothing is cached.
 */
using System;

using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design.Models
{
	public class UIModelDescriptorProvider : IUIModelDescriptorProvider
	{
		public UIModelDescriptor Create(Type modelType, object controller)
		{
			return new UIModelDescriptor(modelType, controller);
		}

		public UIModelDescriptor Create(Object model, object controller)
		{
			return new UIModelDescriptor(model, controller);
		}
	}
}
