/*
 * Hosts a WPF Control inside a grid section. The control joins the grid's child controls when the
 * section is attached to a grid and leaves them when it is detached. Arrange places the control at
 * the section's Bounds.
 */
namespace ELMEVEX.UI.WPF.Controls.GridView.CommonSections
{
    public class GridViewControlSection
    : GridViewSection
    {
        private readonly System.Windows.Controls.Control _control;

        public System.Windows.Controls.Control Control { get { return _control; } }

        public GridViewControlSection(System.Windows.Controls.Control control)
        {
            ELMEVEX.Utils.Guard.ArgumentNotNull(control, "control");

            _control = control;
        }

        protected internal override void Arrange()
        {
            Control.Arrange(Bounds);
        }

        protected override void OnGridViewChangded(GridViewControl oldControl, GridViewControl newControl)
        {
            // A null new grid means the section is being detached, so the control is removed from
            // the grid it was in.
            if (newControl == null)
            {
                oldControl.RemoveChildControl(Control);
            }
            else
            {
                newControl.AddChildControl(Control);
            }
        }
    }
}
