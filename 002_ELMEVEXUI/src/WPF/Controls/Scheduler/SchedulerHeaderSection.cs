/*
 * Header text for scheduler elements comes from the data source's element descriptor text
 * delegate; without a scheduler or data source, the base section's text is used.
 */
using ELMEVEX.UI.WPF.Controls.GridView.CommonSections;

namespace ELMEVEX.UI.WPF.Controls.Scheduler;

internal class SchedulerHeaderSection : GridViewClassicHeaderSection
{
    protected override string GetHeaderText(object component)
    {
        var scheduler = GridView as SchedulerControl;
        if (scheduler is null)
            return base.GetHeaderText(component);

        var dataSource = scheduler.DataSource;
        if (dataSource is null)
            return base.GetHeaderText(component);

        return dataSource.ElementDescriptor.TextDelegate(component);
    }
}
