/*
 * A visitor over the view-model tree: each model type has its own Visit method, which receives the
 * view builder as context and returns the control created for that model. TControl must be a
 * reference type, so a visit can return null. IUIVisualModelTree lets a node list its children for
 * walking the tree.
 */
using System.Collections.Generic;
using ELMEVEX.UI.Design.ViewModels.Layout;
using ELMEVEX.UI.Design.Views;

namespace ELMEVEX.UI.Design.ViewModels {
    /// <summary>
    /// One method per model type, covering buttons, data controls and labels, pages, layouts and
    /// views, each returning TControl.
    /// </summary>
    public interface IUIViewModelVisitor<TControl> where TControl : class {

        TControl VisitButtonModel(IUIViewBuilder context, UIButtonModel model);

        TControl VisitDataControlModel(IUIViewBuilder context, UIDataControlModel model);

        TControl VisitLabelModel(IUIViewBuilder context, UILabelModel model);

        TControl VisitContentPageModel(IUIViewBuilder context, UIContentPageModel model);

        TControl VisitCarouselPageModel(IUIViewBuilder context, UICarouselPageModel model);

        TControl VisitTabbedPageModel(IUIViewBuilder context, UITabbedPageModel model);

        TControl VisitGridLayoutModel(IUIViewBuilder context, UIGridLayoutModel model);

        TControl VisitStackLayoutModel(IUIViewBuilder context, UIStackLayoutModel model);

        TControl VisitWrapLayoutModel(IUIViewBuilder context, UIWrapLayoutModel model);

        TControl VisitContentViewModel(IUIViewBuilder context, UIContentViewModel model);

        TControl VisitScrollViewModel(IUIViewBuilder context, UIScrollViewModel model);

        TControl VisitFrameViewModel(IUIViewBuilder context, UIFrameViewModel model);

        TControl VisitGroupViewModel(IUIViewBuilder context, UIGroupViewModel model);

        TControl VisitPageViewModel(IUIViewBuilder context, UIPageViewModel model);
    }
    /// <summary>
    /// GetChildren returns an IEnumerable, so children may be produced lazily by the
    /// implementation.
    /// </summary>
    public interface IUIVisualModelTree {

        IEnumerable<UIVisualModel> GetChildren();
    }
}
