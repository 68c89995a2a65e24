/*
 * Named container that builds a tree of designer elements. Its Children list sets each added
 * element's ParentGroup to the group and clears it on removal. The list refuses an element that
 * already has a parent, and a group that would create a cycle, so an element sits in at most one
 * group. FullName walks up this tree and HasControl walks down it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using ELMEVEX.Collections.ObjectModel;
using ELMEVEX.UI.Attributes;
using ELMEVEX.UI.Design.Models.Controls;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design.Models
{
	[DebuggerDisplay("UIGroup: {FullName}")]
	public class UIGroup : UIElementBase, IUIElementContainer
	{
		public override string Name { get; }
		public UIModelPropertyDescriptor Descriptor { get; }

		public string FullName
		{
			get
			{
				// Collects names along the ParentGroup chain, reversed so that the outermost group
				// comes first, and joins them with '/'.
				return string.Join("/", this.GetRecursive(x => x.ParentGroup, x => x.Name).Reverse());
			}
		}

		public UILayoutEngineType LayoutType { get; set; }

		public IList<UIElementBase> Children { get; }

		public IEnumerable<UIElementBase> ChildrenWithControls => Children.Where(x => x.HasControl);

		private class ChildCollection : ListCollection<UIElementBase>
		{
			public UIGroup Owner { get; }

			public ChildCollection(UIGroup owner)
			{
				Owner = owner;
			}

			protected override void OnValidate(UIElementBase value)
			{
				if (value.ParentGroup != null)
				{
					throw new InvalidOperationException("Invalid group structure. Element '" + value.Name + "' already has a parent group ('" + Owner.Name + "').");
				}

				// A group cannot become a child of itself or of one of its descendants, so it is
				// refused when it is Owner or appears among Owner's ancestors.
				if (value is UIGroup && (value == Owner || Owner.ParentGroup.GetRecursive(x => x.ParentGroup).Contains((UIGroup)value)))
				{
					throw new InvalidOperationException("Recursive group structure. Group '" + value.Name + "' is parent for group '" + Owner.Name + "'.");
				}
			}

			protected override void OnInsertComplete(Int32 index, UIElementBase value)
			{
				// ParentGroup is assigned only after the insert completes, so an element that
				// fails validation is left without a parent.
				value.ParentGroup = Owner;
			}

			protected override void OnRemove(Int32 index, UIElementBase value)
			{
				value.ParentGroup = null;
			}

			protected override void OnClear()
			{
				// Every element is detached before the list empties, so the cleared elements can
				// then be added to another group.
				foreach (var element in this)
				{
					element.ParentGroup = null;
				}
			}
		} //end of class ChildCollection

		public UIGroup(string name)
		{
			Guard.ArgumentIsNotNullOrWhiteSpace(name, nameof(name));

			Name     = name;
			Children = new ChildCollection(this);
		}	

		public UIGroup(UIModelPropertyDescriptor descriptor)
		{
			Guard.ArgumentNotNull(descriptor, nameof(descriptor));

			Name       = descriptor.Name;
			Descriptor = descriptor;
			Children   = new ChildCollection(this);
		}

		/// <summary>
		/// Nested groups answer through their own HasControl, so a subgroup with no controls
		/// anywhere below it does not count.
		/// </summary>
		public override bool HasControl => Children.Count > 0 && Children.Any(x => x.HasControl);
	} //end of class UIGroup
}
