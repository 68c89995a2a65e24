using ELMEVEX.Controls;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Panels;

namespace ELMEVEX.UI.Forms.Controls.Panels
{
    /// <summary>
    /// Represents a frame: a panel that draws a one-pixel border on the edges chosen in
    /// BorderEdgeStyle and keeps docked children inside it. ShowBorder and BorderEdgeStyle come
    /// from <see cref="ColorPanel"/>.
    /// </summary>
    public class FrameControl : ColorPanel, IFrameControl
    {
        #region Fields

        /// <summary>
        /// Built on first access through IControl.Layout and reused afterwards.
        /// </summary>
        private IControlLayout _layout;

        #endregion

        #region Implementation of IControl

        IControlLayout IControl.Layout
        {
            get { return _layout ?? (_layout = new Helpers.ControlLayout(this)); }
        }

        object IControl.Tag
        {
            get { return this.Tag; }
            set { this.Tag = value; }
        }

        #endregion
    }
}
