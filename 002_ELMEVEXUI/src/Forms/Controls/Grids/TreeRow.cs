/*
 * Defines a grid row that records its place in a tree: depth, number of children, parent row and
 * collapsed state. All four are plain stored values; nothing here links them or hides children
 * when Collapsed changes, and Visible only passes through to the base row.
 */
using System.Windows.Forms;

namespace ELMEVEX.UI.Forms.Controls.Grids
{
    public class TreeRow : DataGridViewRow
    {
        public TreeRow()
            : base()
        {

        }

        /// <summary>
        /// Level, ChildCount and Parent start as 0, 0 and null, so a new row reads as a childless
        /// root until they are set.
        /// </summary>
        public int Level
        {
            get;
            set;
        }

        public int ChildCount
        {
            get;
            set;
        }

        public TreeRow Parent
        {
            get;
            set;
        }

        private bool _collapsed;
        public bool Collapsed
        {
            get
            {
                return _collapsed;
            }
            set
            {
                _collapsed = value;
            }
        }

        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }
    }
}
