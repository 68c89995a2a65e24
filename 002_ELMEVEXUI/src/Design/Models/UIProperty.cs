/*
 * Designer element for a single model property. The name, type and read-only state come from its
 * descriptor, while Editable, Description and Control are set separately and Editable is not tied
 * to IsReadOnly. The property reports a control only after Control has been assigned.
 */
using System;
using System.Diagnostics;

using ELMEVEX.ComponentModel;
using ELMEVEX.Globalization;
using ELMEVEX.UI.Attributes;
using ELMEVEX.UI.Design.Models.Controls;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design.Models
{
	[DebuggerDisplay("UIProperty: {Name} {Type}")]
	public class UIProperty : UIElementBase
	{
		public UIModelPropertyDescriptor Descriptor { get; }

		public override string Name { get { return Descriptor.Name; } }
		public Type Type { get { return Descriptor.PropertyType; } }
		
		public bool IsReadOnly { get { return Descriptor.IsReadOnly; } }

		public bool Editable { get; set; }

		public UIElementDescription Description { get; set; }

		public UIControlSettings Control { get; set; }

		public override bool HasControl => Control != null;

		public UIProperty(UIModelPropertyDescriptor descriptor)
		{
			Guard.ArgumentNotNull(descriptor, "descriptor");

			Descriptor = descriptor;
		}
	}
}
