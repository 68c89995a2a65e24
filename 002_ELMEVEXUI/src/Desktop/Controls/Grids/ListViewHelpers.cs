using ELMEVEX.UI.ComponentModel;
using ELMEVEX.UI.Design;
using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Design.ViewModels;
using ELMEVEX.UI.Design.Views;

namespace ELMEVEX.UI.Desktop.Controls.Grids
{
    /// <summary>
    /// Defines helper methods that are used to customize control's styles and behaviors.
    /// </summary>
    public static class ListViewHelpers
    {
        /// <summary>
        /// Creates item template based on specified set of model members.
        /// </summary>
        /// <param name="dataSource">Items data source.</param>
        /// <param name="template">List item template.</param>
        /// <returns>Item view.</returns>
        public static UIView CreateItemTemplateFromDataSource(
            object dataSource, UISectionModel template)
        {
            // The descriptor is built from the data source itself, so the item view follows the
            // members of that source's items.
            var model = new UIModelDescriptor(
                UIModelDescriptorProvider.Default.CreateFromDataSource(dataSource), null);
            // List items are read-only partial views without header, footer or labels, so each row
            // shows only values.
            var settings = new UIViewBuilderSettings
            {
                CreateFooter    = false,
                CreateHeader    = false,
                PartialView     = true,
                ReadOnly        = true,
                NoLabels        = true,
                ListItem        = true
            };

            return UIViewGenerator.Default.CreateView(model, settings, template, null);
        }
    }
}
