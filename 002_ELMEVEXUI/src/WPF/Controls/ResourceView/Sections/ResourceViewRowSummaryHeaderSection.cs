/*
 * Row summary header: its text comes from the data source's row summary descriptor, or from the
 * base section when the grid is not a resource view or has no data source.
 */
using ELMEVEX.UI.WPF.Controls.GridView;
using ELMEVEX.UI.WPF.Controls.GridView.CommonSections;

namespace ELMEVEX.UI.WPF.Controls.ResourceView.Sections
{
	internal class ResourceViewRowSummaryHeaderSection : GridViewClassicHeaderSection
	{
		protected override string GetHeaderText(object component)
		{
			var resourceView = this.GridView as ResourceViewControl;
			if (resourceView == null)
				return base.GetHeaderText(component);

			var dataSource = resourceView.DataSource;
			if (dataSource != null)
				return dataSource.RowSummaryDescriptor.TextDelegate(component);

			return base.GetHeaderText(component);
		}
	}
}
