/*
 * Draws a WinForms panel with a header tab above a bordered body and implements the group-panel,
 * control and model-state presenter contracts. Each paint setting is stored in a field, and
 * setting it to a different value invalidates the control. OnPaint measures the caption to size
 * and place the tab, fills the tab with a vertical gradient, adds a model-state stripe and an
 * outline, writes the caption, and then paints the body. DisplayRectangle and GetPreferredSize
 * reserve HeadHeight plus the border pixels, so docked or laid-out children sit below the header.
 * Content goes through helper methods on the Controls collection, and the IControl layout object
 * is created lazily on first access.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ELMEVEX.ComponentModel;
using ELMEVEX.Data;
using ELMEVEX.UI;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Panels;
using ELMEVEX.UI.Forms.Helpers;
using Font = System.Drawing.Font;
using Point = System.Drawing.Point;
using Timer = System.Threading.Timer;

namespace ELMEVEX.Controls {

  /// <summary>
  /// Represents a BoxPanel control.
  ///</summary>
  [DefaultProperty("Text")]
  [DefaultEvent("Enter")]
  [Designer("System.Windows.Forms.Design.GroupBoxDesigner, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
  public class BoxPanel: Panel, IGroupPanelControl, IControl, IModelStatePresenter {

    #region Variables

    /// <summary>
    /// An empty _headFontColor means the header text follows ForeColor; see HeadFontColor.
    /// </summary>
    Color _backgroundColor, _borderColor, _headFontColor, _headColorTop, _headColorBottom;

    int _headHeight;
    bool _roundEdge, _showBorder, _fullHeaderWidth;
    /// <summary>
    /// cachedFont and fontHeight form the cache read by GetStandardFontHeight.
    /// </summary>
    Font _headFont, cachedFont;
    Padding _padding;
    /// <summary>
    /// A value of -1 means the font height has not been measured yet.
    /// </summary>
    int fontHeight;
    /// <summary>
    /// This field is kept non-null because the constructor sets it to Empty and the interface
    /// setter turns null into Empty. OnPaint reads it to choose the stripe color.
    /// </summary>
    ModelState _modelState;
    System.Drawing.StringAlignment _headStringAlignment;
    /// <summary>
    /// This field is created on first access through IControl.Layout.
    /// </summary>
    IControlLayout _layout;
    /// <summary>
    /// Disposed in Dispose when it is not null.
    /// </summary>
    IContainer components;

    #endregion

    #region Contructors & destructors

    /// <summary>
    /// Sets the defaults: a transparent body, a light grey border, a 20 px header, a WhiteSmoke
    /// header fill, and a visible border.
    /// </summary>
    public BoxPanel() {
      _backgroundColor = Color.Transparent;
      _borderColor = Color.FromArgb(210, 210, 210);
      _padding = new Padding(1);

      _headHeight = 20;
      // Empty makes HeadFontColor fall back to ForeColor until a color is set.
      _headFontColor = Color.Empty;
      _headFont = new Font("Verdana", 8.25F, FontStyle.Regular);
      _headColorTop = Color.WhiteSmoke;
      _headColorBottom = Color.WhiteSmoke;
      _showBorder = true;

      fontHeight = -1;
      // Starting from Empty rather than null lets OnPaint pass the state on without a null check.
      _modelState = ModelState.Empty;

      // UserPaint hands all drawing to OnPaint, and ResizeRedraw repaints on every resize so a
      // centred or right-aligned tab is placed again. SupportsTransparentBackColor allows a
      // transparent BackColor on this control.
      SetStyle(
        ControlStyles.UserPaint |
        ControlStyles.ResizeRedraw |
        ControlStyles.SupportsTransparentBackColor |
        ControlStyles.AllPaintingInWmPaint |
        ControlStyles.DoubleBuffer |
        ControlStyles.OptimizedDoubleBuffer, true);
      DoubleBuffered = true;

      // The panel itself is not a tab stop, though child controls can still receive focus.
      TabStop = false;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Returns Font.Height and measures it again only on the first call or when the Font reference
    /// has changed since the last measurement.
    /// </summary>
    private int GetStandardFontHeight() {
      if (fontHeight == -1) {
        fontHeight = Font.Height;
        cachedFont = Font;
      } else if (cachedFont != Font) {
        fontHeight = Font.Height;
        cachedFont = Font;
      }
      return fontHeight;
    }

    /// <summary>
    /// Gets the virtual display rectangle.
    /// </summary>
    ///<returns>
    /// A Rectangle that represents the virtual display area of the <see cref="BoxPanel"/>.
    ///</returns>
    public override Rectangle DisplayRectangle {
      get {
        // Places children inside the padding, below the header, and inside a 1 px border. For
        // example, with ClientSize 268x168, Padding 1, HeadHeight 20 and the border shown, the
        // result is X 2, Y 22, width 264 and height 144. Math.Max clamps sizes that would go
        // negative to 0.
        Size s = this.ClientSize;
        Padding p = this.Padding;
        return new Rectangle(p.Left + (this.ShowBorder ? 1 : 0),
                             this.HeadHeight + p.Top + (this.ShowBorder ? 1 : 0),
                             Math.Max(s.Width - p.Horizontal - (this.ShowBorder ? 2 : 0), 0),
                             Math.Max(s.Height - this.HeadHeight - p.Vertical - (this.ShowBorder ? 2 : 0), 0));
      }
    }

    /// <summary>
    /// Ges the preferred size.
    /// </summary>
    public override Size GetPreferredSize(Size proposedSize) {
      // Adds the header height and 2 border pixels to the base size, so a base height of 100
      // becomes 122 when the border is shown.
      Size size = base.GetPreferredSize(proposedSize);
      size.Height += this.HeadHeight + (ShowBorder ? 2 : 0);
      return size;
    }

    /// <summary>
    /// The border color of the <see cref="BoxPanel"/>.
    /// </summary>
    /// <value>The color of the border.</value>
    public System.Drawing.Color BorderColor {
      get { return _borderColor; }
      set {
        // Invalidates only when the value actually changes, which avoids needless repaints; the
        // other paint properties below follow the same pattern.
        if (_borderColor != value) {
          _borderColor = value;
          Invalidate();
        }
      }
    }

    public System.Drawing.Color BackgroundColor {
      get { return _backgroundColor; }
      set {
        if (_backgroundColor != value) {
          _backgroundColor = value;
          Invalidate();
        }
      }
    }

    [DefaultValue(20)]
    public int HeadHeight {
      get { return _headHeight; }
      set {
        if (_headHeight != value) {
          _headHeight = value;
          Invalidate();
        }
      }
    }

    public Font HeadFont {
      get { return _headFont; }
      set {
        if (_headFont != value) {
          _headFont = value;
          Invalidate();
        }
      }
    }

    public System.Drawing.Color HeadFontColor {
      get {
        // Setting Color.Empty goes back to following ForeColor.
        if (_headFontColor.IsEmpty) {
          return this.ForeColor;
        }
        return _headFontColor;
      }
      set {
        if (_headFontColor != value) {
          _headFontColor = value;
          Invalidate();
        }
      }
    }

    public System.Drawing.Color HeadFillColorTop {
      get { return _headColorTop; }
      set {
        if (_headColorTop != value) {
          _headColorTop = value;
          Invalidate();
        }
      }
    }

    public System.Drawing.Color HeadFillColorBottom {
      get { return _headColorBottom; }
      set {
        if (_headColorBottom != value) {
          _headColorBottom = value;
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Because the field is not initialised, this starts as Near. When the header is not full
    /// width, it chooses where the tab sits rather than where the text sits.
    /// </summary>
    public System.Drawing.StringAlignment HeadStringAlignment {
      get { return _headStringAlignment; }
      set {
        if (_headStringAlignment != value) {
          _headStringAlignment = value;
          Invalidate();
        }
      }
    }

    /// <summary>
    /// When true, OnPaint cuts 3 px off both top corners of the header tab.
    /// </summary>
    [DefaultValue(false)]
    public bool RoundEdge {
      get { return _roundEdge; }
      set {
        if (_roundEdge != value) {
          _roundEdge = value;
          Invalidate();
        }
      }
    }

    [DefaultValue(true)]
    public bool ShowBorder {
      get { return _showBorder; }
      set {
        if (_showBorder != value) {
          _showBorder = value;
          Invalidate();
        }
      }
    }

    /// <summary>
    /// When true, the header tab spans the whole control width instead of fitting the caption.
    /// </summary>
    [DefaultValue(false)]
    public bool FullHeaderWidth {
      get { return _fullHeaderWidth; }
      set {
        if (_fullHeaderWidth != value) {
          _fullHeaderWidth = value;
          Invalidate();
        }
      }
    }


    /// <summary>
    /// Determines whether the <see cref="BoxPanel"/> automatically resizes.
    /// </summary>
    /// <value><c>true</c> if auto-sized; otherwise, <c>false</c>.</value>
    [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public override bool AutoSize {
      // The override only changes the designer and browsing attributes; the behaviour stays that
      // of the base class.
      get { return base.AutoSize; }
      set { base.AutoSize = value; }
    }

    #endregion

    #region Methods

    #region Overrides

    /// <summary>
    /// Raises the <see cref="E:PaintBackground"/> event.
    /// </summary>
    /// <param name="e">An <see cref="PaintEventArgs"/> that contains the event data.</param>
    protected override void OnPaintBackground(PaintEventArgs e) {
      base.OnPaintBackground(e);
    }

    /// <summary>
    /// Raises the <see cref="E:Paint"/> event.
    /// </summary>
    /// <param name="e">An <see cref="PaintEventArgs"/> that contains the event data.</param>
    protected override void OnPaint(PaintEventArgs e) {
      // The caption is centred vertically and trimmed with an ellipsis when it is too wide.
      StringFormat textFormat = new StringFormat();
      textFormat.Alignment = HeadStringAlignment;
      textFormat.LineAlignment = System.Drawing.StringAlignment.Center;
      textFormat.Trimming = StringTrimming.EllipsisCharacter;

      // The tab width is the caption width measured against the control width, plus 15 px of
      // slack, so a caption 80 px wide gives a 95 px tab.
      int pr_width = (int)e.Graphics.MeasureString(Text, HeadFont, this.Width, textFormat).Width + 15;
      // The tab never grows past the control width, and it takes the full width when
      // FullHeaderWidth is set.
      if (pr_width > this.Width || FullHeaderWidth)
        pr_width = this.Width;

      Rectangle pr_rect = new System.Drawing.Rectangle(0, 0, pr_width, HeadHeight);
      // A tab narrower than the control is moved to match the alignment. With width 268 and a 95
      // px tab, Center offsets it by 86 px and Far by 172 px, which keeps the last pixel column
      // free. The text is then centred inside the tab.
      if (!FullHeaderWidth && pr_width < this.Width) {
        if (HeadStringAlignment == System.Drawing.StringAlignment.Center)
          pr_rect.Offset((this.Width - pr_width) / 2, 0);
        else if (HeadStringAlignment == System.Drawing.StringAlignment.Far)
          pr_rect.Offset(this.Width - pr_width - 1, 0);
        textFormat.Alignment = System.Drawing.StringAlignment.Center;
      }

      // Without a border the caption is left-aligned, whatever the alignment setting.
      if (!ShowBorder)
        textFormat.Alignment = System.Drawing.StringAlignment.Near;

      // Skips all header drawing when the tab has no area, for example when HeadHeight or Width is
      // 0.
      if (pr_rect.Width > 0 && pr_rect.Height > 0) {
        if (ShowBorder) {
          // Repaints the whole header band in the parent's back color so the space beside the tab
          // matches the parent. When there is no parent, this step is skipped.
          if (this.Parent != null) {
            using (var pr_brush = new SolidBrush(this.Parent.BackColor))
              e.Graphics.FillRectangle(pr_brush, new Rectangle(0, 0, this.Width, HeadHeight));
          }

          using (GraphicsPath pr_outlinePath = new GraphicsPath(FillMode.Alternate)) {

            // Builds a polygon with 3 px cut corners, kept one pixel inside the right edge so the
            // outline stays within the tab.
            if (RoundEdge) {
              pr_outlinePath.AddPolygon(new Point[] { 
              new Point(pr_rect.Left, pr_rect.Bottom), 
              new Point(pr_rect.Left, pr_rect.Top + 3), 
              new Point(pr_rect.Left + 3, pr_rect.Top), 
              new Point(pr_rect.Right - 4, pr_rect.Top), 
              new Point(pr_rect.Right - 1, pr_rect.Top + 3),
              new Point(pr_rect.Right - 1, pr_rect.Bottom),
            });
            } else {
              // The outline is 1 px narrower than the tab so its right edge is drawn inside it.
              pr_outlinePath.AddRectangle(new System.Drawing.Rectangle(pr_rect.X, pr_rect.Y, pr_rect.Width - 1, pr_rect.Height));
            }

            e.Graphics.FillPath(new LinearGradientBrush(pr_rect, HeadFillColorTop, HeadFillColorBottom, LinearGradientMode.Vertical), pr_outlinePath);

            // Transparent means the model state has no color, so no stripe is drawn.
            var pr_modelStateColor = ELMEVEX.UI.ModelStateStyles.GetModeStateBorderColor(_modelState, true);
            if (pr_modelStateColor != Color.Transparent) {
              // A 2 px stripe fits inside the 1 px side borders only when the tab is at least 3 px
              // wide and high.
              if (pr_rect.Width >= 3 && pr_rect.Height >= 3) {
                using (var pr_pen = new SolidBrush(pr_modelStateColor))
                  e.Graphics.FillRectangle(pr_pen, new Rectangle(pr_rect.Left + 1, pr_rect.Bottom - 2, pr_rect.Width - 2, 2));
              }
            }

            // The outline is drawn after the fills so it stays visible on top of them.
            e.Graphics.DrawPath(new Pen(BorderColor), pr_outlinePath);
          }
        }

        // The caption is inset 5 px with a border and 1 px without, and the inset is taken off
        // both sides of the text width.
        int left = ShowBorder ? 5 : 1;
        // Without a border the caption uses the control Font in bold instead of HeadFont.
        Font font = ShowBorder ? new Font(HeadFont, HeadFont.Style) : new Font(Font, FontStyle.Bold);
        using (font) e.Graphics.DrawString(Text, font, new SolidBrush(HeadFontColor), new System.Drawing.Rectangle(pr_rect.X + left, pr_rect.Y, pr_rect.Width - 2 * left, pr_rect.Height), textFormat);
      }

      // The body starts at HeadHeight, so its top edge overlaps the bottom of the tab outline. The
      // size is reduced by 1 so the right and bottom border lines fall inside the client area.
      if (ShowBorder) {
        e.Graphics.FillRectangle(new SolidBrush(BackgroundColor), 0, HeadHeight, this.Width - 1, this.Height - HeadHeight - 1);
        e.Graphics.DrawRectangle(new Pen(BorderColor), 0, HeadHeight, this.Width - 1, this.Height - HeadHeight - 1);
      }

    }

    #endregion
    #endregion

    #region IModelStatePresenter

    ModelState IModelStatePresenter.ModelState {
      get { return _modelState; }
      set {
        // A null value is stored as ModelState.Empty, so OnPaint never receives null.
        value = value ?? ModelState.Empty;
        if (_modelState != value) {
          _modelState = value;
          Invalidate();
        }
      }
    }

    #endregion

    #region IControl

    /// <summary>
    /// One ControlLayout is created for this control on first access and reused on later accesses.
    /// </summary>
    IControlLayout IControl.Layout {
      get {
        if (_layout == null) {
          _layout = new ControlLayout(this);
        }
        return _layout;
      }
    }

    #endregion IControl

    #region IGroupPanelControl
    /// <summary>
    /// Caption maps onto Text, so changing it repaints the header through the Text setter.
    /// </summary>
    public string Caption { get { return Text; } set { Text = value; } }

    /// <summary>
    /// Content is read and written through helper methods on the Controls collection rather than
    /// through a field.
    /// </summary>
    public Object Content {
      get { return this.Controls.GetContentFormControlCollection(); }
      set { this.Controls.SetContentFormControlCollection(value); }
    }
    #endregion

    #region IControl -> IGroupPanelControl

    /// <summary>
    /// Forwards to Control.Tag, so both routes share one value.
    /// </summary>
    Object IControl.Tag {
      get { return this.Tag; }
      set { this.Tag = value; }
    }

    #endregion

    #region ManagedComponents
    /// <summary>
    /// Replaces the default <see cref="Control.Text"/> property with a browsable equivalent.
    /// </summary>
    [Browsable(true)]
    public override string Text {
      // The override makes Text browsable and repaints the header only when the value changes.
      get {
        return base.Text;
      }
      set {
        if (Text != value) {
          base.Text = value;
          Invalidate();
        }
      }
    }
    #endregion
    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer to initialize the control - do not
    /// modify this method.
    /// </summary>
    private void InitializeComponent() {
      SuspendLayout();
      // 
      // BoxPanel
      // 
      this.BackColor = Color.Transparent;
      this.Size = new System.Drawing.Size(268, 168);
      ResumeLayout(false);
    }
    #endregion
    #region Component Designer generated code
    /// <summary> Clean up any resources being used.</summary>
    protected override void Dispose(bool disposing) {
      // Disposes components only when called from Dispose, never from a finalizer, and then always
      // lets the base class clean up.
      if (disposing && components != null)
        components.Dispose();

      base.Dispose(disposing);
    }
    #endregion
  }
}
