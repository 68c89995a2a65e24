/*
 * Row header section. A header is drawn as selected when its data is among the view's selected row
 * elements. Its text comes from the data source's row descriptor, or from the base section when
 * the grid is not a resource view or has no data source.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ELMEVEX.Drawing;
using ELMEVEX.UI.WPF.Controls.GridView;
using ELMEVEX.UI.WPF.Controls.GridView.CommonSections;

namespace ELMEVEX.UI.WPF.Controls.ResourceView.Sections
{
	internal class ResourceViewRowHeaderSection : ResourceViewColumnRowHeaderBaseSection
	{
		protected internal override bool IsSelected(GridViewHeader header)
		{
			return (GridView as ResourceViewControl).SelectedRowElements.Contains(header.Data);
		}

		protected override string GetHeaderText(object component)
		{
			var resourceView = this.GridView as ResourceViewControl;
			if (resourceView == null)
				return base.GetHeaderText(component);

			var dataSource = resourceView.DataSource;
			if (dataSource != null)
				return dataSource.RowDescriptor.TextDelegate(component);

			return base.GetHeaderText(component);
		}
	}
}
