/*
 * Root of a designed UI: the model's descriptor plus lists of properties and groups, a caption,
 * write access and a layout type. Only the descriptor is required, and both lists start empty.
 */
using System.Collections.Generic;

using ELMEVEX.UI.Attributes;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design.Models
{
	public class UIModel : IUIElementContainer
	{
		public UIModelDescriptor Descriptor { get; }

		public IList<UIProperty> Properties { get; } = new List<UIProperty>();

		public IList<UIGroup> Groups { get; } = new List<UIGroup>();
		
		public UIElementDisplay Caption { get; set; }

		public UIElementWriteAccess WriteAccess { get; set; }

		public UILayoutEngineType LayoutType { get; set; }

		public UIModel(UIModelDescriptor descriptor)
		{
			Guard.ArgumentNotNull(descriptor, nameof(descriptor));

			Descriptor = descriptor;
		}
	}
} //end of namespace ELMEVEX.UI.Design.Models
