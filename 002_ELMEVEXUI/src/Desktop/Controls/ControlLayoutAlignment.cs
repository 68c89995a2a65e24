/*
 * Describes how a control is placed in its container along each axis: an alignment per axis plus a
 * flag for whether the control expands along it. Every preset builds a new value on each call. The
 * dock presets stretch and expand along one axis and pin to the near or far edge on the other.
 * Fill stretches and expands both axes, and None is the all-default value.
 */
namespace ELMEVEX.UI.Desktop.Controls
{
	using ELMEVEX.Drawing;

	/// <exclude/>
	public struct ControlLayoutAlignment
	{
		/// <exclude/>
		public LayoutAlignment HorizontalAlignment { get; set; }

		/// <exclude/>
		public bool HorizontalExpands { get; set; }

		/// <exclude/>
		public LayoutAlignment VerticalAlignment { get; set; }

		/// <exclude/>
		public bool VerticalExpands { get; set; }

		/// <exclude/>
		public ControlLayoutAlignment(LayoutAlignment horizontalAlignment, LayoutAlignment verticalAlignment)
		{
			// A struct constructor must assign every auto-property before returning, so all four
			// are set here.
			HorizontalAlignment = horizontalAlignment;
			// The expand flags start off; presets turn them on through object initializers
			// instead.
			HorizontalExpands = false;
			VerticalAlignment = verticalAlignment;
			VerticalExpands = false;
		}

		/// <exclude/>
		public static ControlLayoutAlignment None { get { return new ControlLayoutAlignment(); } }

		/// <exclude/>
		public static ControlLayoutAlignment DockTop { get { return new ControlLayoutAlignment { HorizontalAlignment = LayoutAlignment.Stretch, HorizontalExpands = true, VerticalAlignment = LayoutAlignment.Near }; } }

		/// <exclude/>
		public static ControlLayoutAlignment DockLeft { get { return new ControlLayoutAlignment { HorizontalAlignment = LayoutAlignment.Near, VerticalAlignment = LayoutAlignment.Stretch, VerticalExpands = true }; } }

		/// <exclude/>
		public static ControlLayoutAlignment DockRight { get { return new ControlLayoutAlignment { HorizontalAlignment = LayoutAlignment.Far, VerticalAlignment = LayoutAlignment.Stretch, VerticalExpands = true }; } }

		/// <exclude/>
		public static ControlLayoutAlignment DockBottom { get { return new ControlLayoutAlignment { HorizontalAlignment = LayoutAlignment.Stretch, HorizontalExpands = true, VerticalAlignment = LayoutAlignment.Far }; } }

		/// <exclude/>
		public static ControlLayoutAlignment Fill { get { return new ControlLayoutAlignment { HorizontalAlignment = LayoutAlignment.Stretch, HorizontalExpands = true, VerticalAlignment = LayoutAlignment.Stretch, VerticalExpands = true }; } }
	}

}
