/*
 * Shows an ObjectNode tree one level at a time. The grid lists the children of SelectedItem, and
 * the crumb bar shows the path from DataSource down to it. Double-clicking a row with children
 * opens that level, and clicking a crumb jumps back to that ancestor. Both actions only change
 * SelectedItem, whose setter rebuilds the grid and the crumbs once a window handle exists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.Reflection;
using ELMEVEX.UI.Forms.Controls.Navigation;

namespace ELMEVEX.UI.Forms.Controls
{
    public partial class BrowserControl : UserControl
    {
        private ObjectNode _dataSource;
        public ObjectNode DataSource
        {
            get { return _dataSource; }
            set
            {
                if (_dataSource != value)
                {
                    _dataSource = value;
                    // Setting the field rather than the property skips the rebuild, so the new
                    // tree appears on load or at the next navigation.
                    _selectedItem = value;
                }
            }
        }



        private ObjectNode _selectedItem;
        public ObjectNode SelectedItem
        {
            get { return _selectedItem; }
            private set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    if (IsHandleCreated)
                        RecreateGridView();
                }
            }
        }

        public BrowserControl()
        {
            InitializeComponent();
            G_Grid.DGV.CellDoubleClick += DGV_CellDoubleClick;
            CB_Navigator.Navigate += CB_Navigator_Navigate;
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            // RecreateGridView reads SelectedItem.Children, so DataSource is expected to be set by
            // the time the control loads.
            RecreateGridView();
        }

        private void RecreateGridView()
        {
            G_Grid.DataSource = SelectedItem.Children;
            CB_Navigator.Items.Reset(GetNavigatorItems().Reverse());
        }


        private IEnumerable<CrumbBarItem> GetNavigatorItems()
        {
            // Follows Parent links from the selection up to DataSource and yields the selection
            // first. The caller reverses the sequence so the root crumb comes first, e.g. Root > A
            // > B.
            var item = SelectedItem;
            while (true)
            {
                yield return new CrumbBarItem(item.ToString()) { Tag = item };
                if (item == DataSource)
                    break;
                item = item.Parent;
            }
        }

        private void DGV_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            var item = G_Grid.MainView.FocusedRow as ObjectNode;
            // Rows without children do not open a new level.
            if (item != null && item.Children.Count > 0)
                SelectedItem = item;
        }


        private void CB_Navigator_Navigate(object sender, ELMEVEX.EventArgs<CrumbBarItem> e)
        {
            // Tag holds the node given to each crumb. Choosing crumb A in Root > A > B makes A the
            // selection, and the rebuilt crumbs read Root > A.
            var item = e.Value.Tag as ObjectNode;
            if (item != null)
                SelectedItem = item;
        }
    }
}
