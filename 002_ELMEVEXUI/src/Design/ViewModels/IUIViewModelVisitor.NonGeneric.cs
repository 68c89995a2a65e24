/*
 * Declares one visit method for each kind of view model: content, carousel and tabbed pages, grid,
 * stack and wrap layouts, content, scroll, frame, group and page views, and labels, buttons,
 * search bars and data controls. Each method gets the active view builder as context and returns
 * an untyped object. An implementation can therefore turn a tree of view models into the controls
 * of any UI toolkit by handling each model kind in its own method.
 */
using ELMEVEX.UI.Design.ViewModels.Layout;
using ELMEVEX.UI.Design.Views;

namespace ELMEVEX.UI.Design.ViewModels
{
    public interface IUIViewModelVisitor
    {
        object VisitContentPageModel(IUIViewBuilder context, UIContentPageModel model);
        object VisitCarouselPageModel(IUIViewBuilder context, UICarouselPageModel model);
        object VisitTabbedPageModel(IUIViewBuilder context, UITabbedPageModel model);
        object VisitGridLayoutModel(IUIViewBuilder context, UIGridLayoutModel model);
        object VisitStackLayoutModel(IUIViewBuilder context, UIStackLayoutModel model);
        object VisitWrapLayoutModel(IUIViewBuilder context, UIWrapLayoutModel model);
        object VisitContentViewModel(IUIViewBuilder context, UIContentViewModel model);
        object VisitScrollViewModel(IUIViewBuilder context, UIScrollViewModel model);
        object VisitFrameViewModel(IUIViewBuilder context, UIFrameViewModel model);
        object VisitGroupViewModel(IUIViewBuilder context, UIGroupViewModel model);
        object VisitPageViewModel(IUIViewBuilder context, UIPageViewModel model);
        object VisitLabelModel(IUIViewBuilder context, UILabelModel model);
        object VisitButtonModel(IUIViewBuilder context, UIButtonModel model);
        object VisitSearchBarModel(IUIViewBuilder context, UISearchBarModel model);
        object VisitDataControlModel(IUIViewBuilder context, UIDataControlModel model);
    }
}
