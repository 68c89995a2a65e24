/*
 * Abstract factory for the desktop UI. Each method creates one kind of control, window, manager or
 * screen and returns it only through its interface. Generation code can therefore build ribbons,
 * navigation, grids, panels, layouts, editors, views and progress screens without depending on a
 * concrete toolkit. Most methods take no arguments. The exceptions take a container to work in, a
 * data type that selects an editor, or a data source with a property name.
 */
using ELMEVEX.UI.Desktop;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Charts;
using ELMEVEX.UI.Desktop.Controls.Common;
using ELMEVEX.UI.Desktop.Controls.Editors;
using ELMEVEX.UI.Desktop.Controls.Features;
using ELMEVEX.UI.Desktop.Controls.Grids;
using ELMEVEX.UI.Desktop.Controls.Layouts;
using ELMEVEX.UI.Desktop.Controls.Navigation;
using ELMEVEX.UI.Desktop.Controls.Panels;
using ELMEVEX.UI.Desktop.Controls.Ribbon;
using ELMEVEX.UI.Desktop.Controls.Views;
using ELMEVEX.UI.Desktop.Controls.Widgets;
using ELMEVEX.UI.Desktop.Screens;

namespace ELMEVEX.UI.Forms.Design
{
    public interface IControlFactory
    {
        /// <summary>
        /// Needs the container the manager will work in; the two methods below return a dynamic
        /// window and a bare dynamic view container.
        /// </summary>
        IDynamicViewManager CreateDynamicViewManager(object container);
        IDynamicWindow CreateDynamicWindow();
        IDynamicViewContainer CreateDynamicWindowCore();

        IRibbonControl CreateRibbonControl();
        IBackstageViewControl CreateBackstageViewControl();
        IRecentViewControl CreateRecentViewControl();

        INavBarControl CreateNavBarControl();
        ITabbedControl CreateNavTabbedControl();
        IGridControl CreateGridControl();
        ITreeListControl CreateTreeListControl();
        IPivotControl CreatePivotControl();

        /// <summary>
        /// Like the dynamic view manager, the dock document manager is created for a given
        /// container control.
        /// </summary>
        IDockDocumentManager CreateDockDocumentManager(object containerControl);
        ISplitContainerControl CreateSplitContainerControl();
        ITabbedControl CreateTabbedControl();
        IGroupPanelControl CreateGroupPanelControl();
        /// <summary>
        /// Has the same return type as CreateGroupPanelControl, for a group panel without a border.
        /// </summary>
        IGroupPanelControl CreateGroupPanelControlWithoutBorder();
        IFrameControl CreateFrameControl();

        IGridLayoutControl CreateGridLayoutControl();
        IStackLayoutControl CreateStackLayoutControl();
        IWrapLayoutControl CreateWrapLayoutControl();
        IAbsoluteLayoutControl CreateAbsoluteLayoutControl();

        IProgressBarControl CreateProgressBarControl();
        IMarqueeProgressBarControl CreateMarqueeProgressBarControl();
        IChartControl CreateChartControl();
        IWaitScreen CreateWaitScreen();
        IExecutionPlanProgressScreen CreateExecutionPlanProgressScreen();
        ITrackBarControl CreateTrackBarControl();

        IPlaceholderControl CreatePlaceholderControl();

        ILabelControl CreateLabelControl();
        IStaticControl CreateStaticControl();
        IButtonControl CreateButtonControl();
        ISearchBarControl CreateSearchBarControl();


        ITextEditControl CreateTextEditControl();
        ITextAreaEditControl CreateTextAreaEditControl();
        ICodeAreaEditControl CreateCodeAreaEditControl();

        ISwitchEditControl CreateSwitchEditControl();
        ICheckEditControl CreateCheckEditControl();

        IDateTimeRangeEditControl CreateDateTimeRangeEditControl();
        IDateTimeEditControl CreateDateTimeEditControl();
        IDateEditControl CreateDateEditControl();
        ITimeSpanEditControl CreateTimeSpanEditControl();
        INumericEditControl CreateNumericControl();

        IImageEditControl CreateImageEditControl();


        IComboBoxEditControl CreateComboBoxEditControl();
        ITreeComboBoxEditControl CreateTreeComboBoxEditControl();
        ILookupEditControl CreateLookupEditControl();
        ITokenEditControl CreateTokenEditControl();

        /// <summary>
        /// Returns the general IEditControl, picked from the given data type instead of a fixed
        /// editor kind.
        /// </summary>
        IEditControl CreateEditorControl(System.Type dataType);

        IDynamicViewControl CreateDynamicViewControl();
        IObjectBrowserControl CreateObjectBrowserControl();
        IScrollViewControl CreateScrollViewControl();
        IWebViewControl CreateWebView();
        IMapViewControl CreateMapView();

        IToolTipManager CreateToolTipManager();


        /// <summary>
        /// Returns an untyped control for a named property of the data source; the second overload
        /// also receives the property type explicitly.
        /// </summary>
        object CreateControl(object dataSource, string propertyName);
        object CreateControl(System.Type propertyType, object dataSource, string propertyName);
    }
}
