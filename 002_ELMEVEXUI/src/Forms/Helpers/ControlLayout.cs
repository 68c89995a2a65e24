/*
 * Adapts a WinForms Control to IControlLayout. It converts Padding to Thickness, maps Dock and
 * Anchor to layout alignments in both directions, and reports auto-sized dimensions as NaN.
 * Enabled and visible state is read in two ways: from the control's own state flags, and from its
 * Enabled and Visible properties.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ELMEVEX;
using ELMEVEX.Forms;
using ELMEVEX.Reflection;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Forms.Helpers {
  public class ControlLayout: IControlLayout {
    protected readonly Control Control;
    public ControlLayout(Control control) {
      Guard.ArgumentNotNull(control, nameof(control));
      this.Control = control;
    }

    /// <summary>
    /// Both margin and padding go through the Padding and Thickness conversion extensions on every
    /// get and set. Nothing is cached.
    /// </summary>
    public Thickness Margin { get => this.Control.Margin.ConvertPaddingToThickness(); set => this.Control.Margin = value.ConvertThicknessToPadding(); }
    public Thickness Padding { get => this.Control.Padding.ConvertPaddingToThickness(); set => this.Control.Padding = value.ConvertThicknessToPadding(); }

    /// <summary>
    /// Any Dock other than None maps to a fixed alignment. Only an undocked control reports its
    /// Anchor as separate horizontal and vertical alignments.
    /// </summary>
    public ControlLayoutAlignment Alignment {
      get {
        var dock = this.Control.Dock;
        switch (dock) {
          case DockStyle.Top:
            return ControlLayoutAlignment.DockTop;
          case DockStyle.Bottom:
            return ControlLayoutAlignment.DockBottom;
          case DockStyle.Left:
            return ControlLayoutAlignment.DockLeft;
          case DockStyle.Right:
            return ControlLayoutAlignment.DockRight;
          case DockStyle.Fill:
            return ControlLayoutAlignment.Fill;
        }
        return new ControlLayoutAlignment {
          HorizontalAlignment = this.Control.Anchor.ToHorizontaLayoutAlignment(),
          VerticalAlignment = this.Control.Anchor.ToVerticalLayoutAlignment()
        };
      }
      // Examples: HorizontalExpands with VerticalAlignment Far gives Dock Bottom. VerticalExpands
      // with HorizontalAlignment Near gives Dock Left.
      set {
        // Expanding on one axis docks to the edge named by the other axis' alignment: Near gives
        // Top or Left, Far gives Bottom or Right. Any other alignment falls back to Fill.
        if (value.HorizontalExpands && value.VerticalExpands) {
          this.Control.Dock = DockStyle.Fill;
          return;
        }
        if (value.HorizontalExpands) {
          if (value.VerticalAlignment == LayoutAlignment.Near) {
            this.Control.Dock = DockStyle.Top;
            return;
          } else if (value.VerticalAlignment == LayoutAlignment.Far) {
            this.Control.Dock = DockStyle.Bottom;
            return;
          }
          this.Control.Dock = DockStyle.Fill;
          return;
        }
        if (value.VerticalExpands) {
          if (value.HorizontalAlignment == LayoutAlignment.Near) {
            this.Control.Dock = DockStyle.Left;
            return;
          } else if (value.HorizontalAlignment == LayoutAlignment.Far) {
            this.Control.Dock = DockStyle.Right;
            return;
          }
          this.Control.Dock = DockStyle.Fill;
          return;
        }
        // Dock must be None here, or the anchor set next would not take effect.
        this.Control.Dock = DockStyle.None;
        this.Control.Anchor = value.HorizontalAlignment.ToAnchorStyles(value.VerticalAlignment);
      }
    }

    /// <summary>
    /// NaN means auto-size in both directions. Setting NaN turns AutoSize on, and any number turns
    /// it off. Because the flag is shared, an auto-sized control reports NaN for both Width and
    /// Height.
    /// </summary>
    public double Width {
      get {
        if (this.Control.AutoSize) {
          return double.NaN;
        }
        return this.Control.Width;
      }
      set {
        if (double.IsNaN(value)) {
          this.Control.AutoSize = true;
          return;
        }
        this.Control.AutoSize = false;
        // The fraction is truncated: 10.7 becomes 10 pixels.
        this.Control.Width = (int)value;
      }
    }
    public double Height {
      get {
        if (this.Control.AutoSize) {
          return double.NaN;
        }
        return this.Control.Height;
      }
      set {
        if (double.IsNaN(value)) {
          this.Control.AutoSize = true;
          return;
        }
        this.Control.AutoSize = false;
        this.Control.Height = (int)value;
      }
    }
    /// <summary>
    /// Each setter rebuilds the Size and keeps the other dimension, because Size is a value type.
    /// Reads come back as whole numbers.
    /// </summary>
    public double MinWidth { get => this.Control.MinimumSize.Width; set => this.Control.MinimumSize = new Size((int)value, this.Control.MinimumSize.Height); }
    public double MinHeight { get => this.Control.MinimumSize.Height; set => this.Control.MinimumSize = new Size(this.Control.MinimumSize.Width, (int)value); }
    public double MaxWidth { get => this.Control.MaximumSize.Width; set => this.Control.MaximumSize = new Size((int)value, this.Control.MaximumSize.Height); }
    public double MaxHeight { get => this.Control.MaximumSize.Height; set => this.Control.MaximumSize = new Size(this.Control.MaximumSize.Width, (int)value); }

    /// <summary>
    /// Reads the control's own flag through StateGetter, which can differ from Enabled and Visible.
    /// Those two properties, used by the ForUser members below, also reflect the parent chain in
    /// WinForms. The setters write the ordinary properties.
    /// </summary>
    public virtual bool IsEnabled { get => StateGetter(this.Control, 0x00000004); set => this.Control.Enabled = value; }
    public virtual bool IsVisible { get => StateGetter(this.Control, 0x00000002); set => this.Control.Visible = value; }

    /// <summary>
    /// Invoke and BeginInvoke on a WinForms control need a window handle.
    /// </summary>
    public bool CanInvoke => this.Control.IsHandleCreated;

    public bool IsEnabledForUser => this.Control.Enabled;
    public bool IsVisibleForUser => this.Control.Visible;

    /// <summary>
    /// Resolved once by reflection. The delegate takes the control and the state flag. Mono's
    /// Control has no GetState and keeps the same own flags in is_visible and is_enabled.
    /// </summary>
    internal static readonly Func<object, object, bool> StateGetter = typeof(Control).GetMethod("GetState", BindingFlags.Instance | BindingFlags.NonPublic) is MethodInfo getState
      ? (Func<object, object, bool>)getState.BuildDelegate()
      : (control, flag) => (bool)typeof(Control).GetField((int)flag == 0x00000002 ? "is_visible" : "is_enabled", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control);
  }
}
