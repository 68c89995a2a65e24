/*
 * Defines a text-box grid column whose cells must be GridUniversalColumnCell instances: the
 * constructor installs one as the template, and the CellTemplate setter rejects any other type
 * through Guard. The column also carries an IImageProvider and an ImageOnly flag, which nothing in
 * this class reads.
 */
using System.Windows.Forms;
using ELMEVEX.Drawing;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Forms.Controls.Grids
{
    public sealed class GridUniversalColumn : DataGridViewTextBoxColumn
    {
        public GridUniversalColumn()
            : base()
        {
            this.CellTemplate = new GridUniversalColumnCell();
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // The constructor also assigns through this setter, so even the default template
                // passes this type check.
                Guard.ArgumentIsType<GridUniversalColumnCell>(value, "value");

                base.CellTemplate = value;
            }
        }

        public IImageProvider ImageProvider
        {
            get;
            set;
        }

        public bool ImageOnly
        {
            get;
            set;
        }
    }
}
