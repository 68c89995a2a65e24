/*
 * Provides a panel that stacks its visible children from top to bottom, each stretched to the
 * panel's inner width. The nested StackLayoutEngine places them and stores the total stacked
 * height in m_itemsHeight. GetPreferredSize reports that height, or estimates it when no layout
 * has run yet. Children are also exposed as an object list and added or removed through
 * ControlManager.Default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace ELMEVEX.UI.Forms.Controls.Layouts
{
	public class StackLayoutControl : Panel, Desktop.Controls.Layouts.IStackLayoutControl
	{
		public class StackLayoutEngine : LayoutEngine
		{
			public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
			{
				var layout = (StackLayoutControl)container;
				var controls = layout.Controls;
				var padding = layout.Padding;
				var parentWidth = layout.Width;
				var top = padding.Top;

				for (var i = 0; i < controls.Count; i++)
				{
					var control = controls[i];
					if (ControlManager.Default.GetIsVisible(control))
					{
						// Example: with padding 5 on top and bottom and one child of height 20
						// with margins 3 and 3, the child lands at top 8 and the total becomes 8 +
						// 20 + 3 + 5 = 36.
						top += control.Margin.Top;

						var width = Math.Max(0, parentWidth - control.Margin.Horizontal - padding.Horizontal);

						int height;
						// A child docked Fill, or anchored both top and bottom, takes all the
						// height left below its top; children after it get no space of their own.
						if (control.Dock == DockStyle.Fill ||
							(control.Anchor.HasFlag(AnchorStyles.Top) && control.Anchor.HasFlag(AnchorStyles.Bottom)))
						{
							height = (layout.Height - top - padding.Bottom - control.Margin.Bottom);
						}
						else if (control.AutoSize)
						{
							// The very large height bound leaves the child's preferred height
							// limited only by the width.
							height = control.GetPreferredSize(new System.Drawing.Size(width, 100_000)).Height;
						}
						else
						{
							height = control.Height;
						}

						control.SetBounds(control.Margin.Left + padding.Left, top, width, Math.Max(0, height));

						top += control.Height + control.Margin.Bottom;
					}
				}
				top += padding.Bottom;

				// Returns true when the stacked height differs from the panel's height, which asks
				// the parent to lay out again.
				var layoutSuspended = layout.Height != top;
				layout.m_itemsHeight = top;

				return layoutSuspended;
			}
		}

		public override LayoutEngine LayoutEngine
		{
			get { return _layoutEngine; }
		}
		private readonly StackLayoutEngine _layoutEngine = new StackLayoutEngine();

		Desktop.Controls.IControlLayout Desktop.Controls.IControl.Layout => _layout ?? (_layout = new Helpers.ControlLayout(this));
		Desktop.Controls.IControlLayout _layout;

		int m_itemsHeight;

		public StackLayoutControl()
		{
			Children = new ELMEVEX.Collections.ObjectModel.CastProxyList<Control, object>(Controls);
			DoubleBuffered = true;
		}

		public IList<object> Children { get; }

		public object GetChildLayoutInfo(object child)
		{
			return ControlManager.Default.GetChildLayoutInfoDefault(this, child);
		}

		public void InsertChild(object child, object childLayoutInfo)
		{
			ControlManager.Default.InsertChildDefault(this, child, childLayoutInfo);
		}

		public void RemoveChild(object child)
		{
			Controls.Remove((Control)child);
		}

		public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
		{
			var width = proposedSize.Width;
			// The returned height is always m_itemsHeight. With AutoSize on and no layout stored
			// yet (value 0), it is first estimated from the visible children using the same three
			// sizing rules as the engine.
			var height = AutoSize ? m_itemsHeight : Height;
			if (height == 0 && AutoSize && Controls.Count > 0)
			{
				height = Padding.Vertical;

				for (var i = 0; i < Controls.Count; i++)
				{
					var control = Controls[i];
					if (ControlManager.Default.GetIsVisible(control))
					{
						int h;
						if (control.Dock == DockStyle.Fill ||
							(control.Anchor.HasFlag(AnchorStyles.Top) && control.Anchor.HasFlag(AnchorStyles.Bottom)))
						{
							// Here the Fill or top-and-bottom-anchored child gets the panel height
							// minus the total so far and its own margins.
							h = (Height - height - control.Margin.Vertical);
						}
						else if (control.AutoSize)
						{
							h = control.GetPreferredSize(new System.Drawing.Size(width, 100_000)).Height;
						}
						else
						{
							h = control.Height;
						}

						height += h + control.Margin.Vertical;
					}
				}

				m_itemsHeight = height;
			}

			return new System.Drawing.Size(width, m_itemsHeight);
		}

		object Desktop.Controls.IControl.Tag
		{
			get => Tag;
			set => Tag = value;
		}
	}
}
