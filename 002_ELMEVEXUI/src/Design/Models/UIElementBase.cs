/*
 * Common shape of designer elements: subclasses supply the name and control flag, and the access,
 * icon, layout and label settings are optional.
 */
using System;

using ELMEVEX.UI.Attributes;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design.Models
{
	public abstract class UIElementBase
	{
		public abstract String Name { get; }

		/// <summary>
		/// UIGroup's child list sets this when the element is added and clears it when the element
		/// is removed.
		/// </summary>
		public UIGroup ParentGroup { get; internal set; }

		public UIElementAccess ReadAccess { get; set; }

		public UIElementWriteAccess WriteAccess { get; set; }

		public UIElementIcon Icon { get; set; }

		public UIElementLayout Layout { get; set; }

		public UIElementLabel Label { get; set; }

		public abstract Boolean HasControl { get; }
	}
}
