/*
 * Turns a tree of UI view models into a tree of WinForms controls. Each model node is visited and
 * returns the control built for it. Every control created is registered with the builder context,
 * and data, action, variant and tooltip bindings are added through that context rather than wired
 * directly. CreateView is the entry point: it may wrap a content page in a scroll model, visits
 * the page, sets the root alignment, and for full or nested views places the result in an absolute
 * layout with a status control, header and footer. Layout visits recurse into their children
 * through Accept and then adjust each child's alignment, margin and padding with SetChildLayout or
 * SetPageChildLayout. Data controls are sent by control kind to the Create* factories and then
 * customized in VisitDataControlModel; the only state shared between visits is the context,
 * including a group colour counter kept in its cache.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ELMEVEX.Controls;
using ELMEVEX.UI.Attributes;
using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Design.Models.Controls;
using ELMEVEX.UI.Design.ViewModels;
using ELMEVEX.UI.Design.ViewModels.Layout;
using ELMEVEX.UI.Design.Views;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Common;
using ELMEVEX.UI.Desktop.Controls.Editors;
using ELMEVEX.UI.Desktop.Controls.Grids;
using ELMEVEX.UI.Desktop.Controls.Grids.Commands;
using ELMEVEX.UI.Desktop.Controls.Layouts;
using ELMEVEX.UI.Desktop.Controls.Panels;
using ELMEVEX.UI.Desktop.Controls.Views;
using ELMEVEX.UI.Forms;
using ELMEVEX.UI.Forms.Controls.Information;
using ELMEVEX.UI.Forms.Design;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design
{
    /// <summary>
    /// Acts as the visitor for UI view models, returning object so each visit can yield any kind of
    /// control; callers cast to Control or to a control interface when they need one. Every visit
    /// and factory method is virtual or protected virtual, so a subclass can replace any single one
    /// of them.
    /// </summary>
    public class UIViewResolver : UI.Design.ViewModels.IUIViewModelVisitor<object>
    {
        /// <summary>
        /// Builds the complete control for a page. The model is changed in place: a content page in
        /// a full view gets its Content replaced by a scroll model, so calling this twice on the
        /// same model adds a second wrapper around the first.
        /// </summary>
        public virtual object CreateView(IUIViewBuilder context, UI.Design.ViewModels.UIPageModel model)
        {
            bool partialView = context.Settings.PartialView;
            UIViewBuilderSettings settings = context.Settings;

            // Only full views get the scroll wrapper. VisitScrollViewModel returns the content's
            // own control when the content is not AutoSize and the wrapper has no minimum size, so
            // in that case the wrapper adds no extra control.
            if (model is UIContentPageModel && !partialView)
            {
                ((UIContentPageModel)model).Content = new UIScrollViewModel
                {
                    Content = ((UIContentPageModel)model).Content
                };
            }

            // Read after the wrapping above, so for a full view the content is a UIScrollViewModel
            // and this is false; it can only be true in a partial view whose whole content is a
            // data control of kind View.
            bool hasNestedView = (((model as UIContentPageModel)?.Content as UIDataControlModel)?.ControlSettings.Kind ==
                         UIControlKind.View);
            bool autoSize = model.AutoSize;

            IAbsoluteLayoutControl absoluteLayout = null;

            // The outer container exists only for full views or for partial views holding a nested
            // view section; in every other case the visited control is returned as it is, with no
            // header, footer or status.
            if (!partialView || hasNestedView)
            {
                absoluteLayout = ControlDataTemplate.CreateAbsoluteLayoutControl();
                context.RegisterControl(absoluteLayout);
            }

            // Accept dispatches back to the matching Visit method of this resolver, for example
            // VisitContentPageModel for a content page.
            object control = model.Accept(context, this);

            //Control layouts
            IControlLayout controlLayout = GetControlLayout(control);
            // GetControlLayout returns null for objects that are not controls or layouts, in which
            // case no alignment is applied to the root.
            if (controlLayout != null)
            {
                // AutoSize content is docked to the top with a NaN height, the pairing this file
                // uses wherever content should take its own height; otherwise the content fills
                // the available space.
                if (autoSize)
                {
                    controlLayout.Alignment = ControlLayoutAlignment.DockTop;
                    controlLayout.Height = double.NaN;
                }
                else
                {
                    controlLayout.Alignment = ControlLayoutAlignment.Fill;
                }

                // A partial view sits inside a host layout, so it gets no padding or margin of its
                // own. A full view whose root is a layout container gets DefaultContainerPadding
                // instead, and any other full view keeps its padding.
                if (partialView)
                {
                    controlLayout.Padding = Thickness.Empty;
                    controlLayout.Margin = Thickness.Empty;
                }
                else if (control is ILayoutControl)
                {
                    controlLayout.Padding = DefaultContainerPadding;
                }
            }

            // No absolute layout means a partial view without a nested section; the styled control
            // is the result.
            if (absoluteLayout == null)
            {
                return control;
            }

            // CreateHeader is compared with true, so a missing value means no header, the opposite
            // of how a missing CreateFooter is treated below.
            bool createHeader = settings.CreateHeader == true;
            // createFooter and createFunctionButton are always equal: only the top level view
            // (level 0) gets a footer and a status bar, and a missing CreateFooter setting counts
            // as yes.
            bool createFooter = (settings.ViewLevel == 0 && settings.CreateFooter != false);
            bool createFunctionButton = (settings.ViewLevel == 0 && settings.CreateFooter != false);

            // The container's own layout gets the same AutoSize rule as the content, so an
            // AutoSize page shrinks to its content height at both levels.
            IControlLayout containerLayout = absoluteLayout.Layout;

            // The status control is created only for the top level view and is the first child
            // added, before the content, header and footer.
            if (createFunctionButton)
            {
                // The status bar starts hidden, is docked to the bottom with a top border edge,
                // and sizes itself to its content.
                StatusControl statusControl = new StatusControl();
                context.RegisterControl(statusControl);

                statusControl.Name = "Status";
                statusControl.Dock = DockStyle.Bottom;
                statusControl.BorderEdgeStyle = BorderEdgeStyle.Top;
                statusControl.AutoSize = true;
                statusControl.Padding = new Padding(10, 4, 9, 4);
                statusControl.Visible = false;
                absoluteLayout.Children.Add(statusControl);
            }

            if (autoSize)
            {
                containerLayout.Alignment = ControlLayoutAlignment.DockTop;
                containerLayout.Height = double.NaN;
            }
            else
            {
                containerLayout.Alignment = ControlLayoutAlignment.Fill;
            }

            // Children are added in a fixed order: status, content, header, footer.
            absoluteLayout.Children.Add(control);


            if (createHeader)
            {
                // The header gets its own "@Functions" button only when there is no footer,
                // because CreateViewFooter adds one. For example, at view level 0 with
                // CreateFooter unset the footer exists and the header has no button; at level 1
                // with CreateHeader true there is no footer, so the header carries the button.
                object headerControl = CreateViewHeader(context, !createFooter);
                absoluteLayout.Children.Add(headerControl);
            }

            if (createFooter)
            {
                object footerControl = CreateViewFooter(context);
                absoluteLayout.Children.Add(footerControl);
            }

            return absoluteLayout;
        }

        protected virtual object CreateViewHeader(IUIViewBuilder context, bool createFunctionButton)
        {
            ColorPanel headerControl = new ColorPanel();
            context.RegisterControl(headerControl);

            headerControl.Dock = DockStyle.Top;
            headerControl.BorderEdgeStyle = BorderEdgeStyle.Bottom;
            // Nested views get a 24 pixel header and the top level view gets 35.
            headerControl.Height = (context.Settings.ViewLevel == 0) ? 35 : 24;
            headerControl.Padding = new Padding(9, 3, 3, 3);
            headerControl.BackColor = Color.WhiteSmoke;
            headerControl.Name = "Header";

            Label labelControl = new Label();
            context.RegisterControl(labelControl);

            labelControl.Dock = DockStyle.Fill;
            labelControl.TextAlign = ContentAlignment.MiddleLeft;
            context.AddDataBinding(labelControl, "Text", "", "", false, true);
            headerControl.Controls.Add(labelControl);

            // The top level header is also coloured light blue and uses a larger 10 point Verdana
            // font for the label.
            if (context.Settings.ViewLevel == 0)
            {
                headerControl.Height = 35;
                headerControl.BackColor = Color.FromArgb(208, 229, 255);

                labelControl.Font = new Font("Verdana", 10, FontStyle.Regular);
            }

            if (createFunctionButton)
            {
                // Built through VisitButtonModel so the button gets the standard handling: the
                // tools icon because the command is "@Functions", no text because ImageOnly is
                // true, no tab stop, and a Click binding to that command.
                Control menuButtonControl = (Control)VisitButtonModel(context, new UIButtonModel()
                {
                    Command = new UIElementCommand
                    {
                        CommandName = "@Functions"
                    },
                    ImageOnly = true
                });

                menuButtonControl.Dock = DockStyle.Right;
                headerControl.Controls.Add(menuButtonControl);
            }

            // Clicking the header background raises the "@ContextMenu" action; footers, titled
            // groups and labels get the same binding.
            context.AddActionBinding(headerControl, "MouseClick", "@ContextMenu", false);

            return headerControl;
        }

        protected virtual object CreateViewFooter(IUIViewBuilder context)
        {
            ColorPanel footerControl = new ColorPanel();
            context.RegisterControl(footerControl);

            footerControl.Font = new Font("Verdana", 8.25f);
            footerControl.Dock = DockStyle.Bottom;
            footerControl.BorderEdgeStyle = BorderEdgeStyle.Top;
            footerControl.Height = 32;
            footerControl.Padding = new Padding(9, 0, 6, 0);
            footerControl.BackColor = Color.WhiteSmoke;
            footerControl.Name = "Footer";

            FlowLayoutPanel bottomMenuPanel = new FlowLayoutPanel();
            context.RegisterControl(bottomMenuPanel);
            bottomMenuPanel.Dock = DockStyle.Fill;
            bottomMenuPanel.FlowDirection = FlowDirection.RightToLeft;
            bottomMenuPanel.Name = "BottomMenuPanel";

            List<string> actions = new List<string>();

            // The controller's UINavigationMenuAttribute supplies the button list; without it the
            // footer shows Ok, Cancel and Apply.
            var navigationMenuAttribute = context.ModelDescriptor.GetControllerAttribute<UINavigationMenuAttribute>();

            if (navigationMenuAttribute != null)
            {
                actions.AddRange(navigationMenuAttribute.Actions);
            }
            else
            {
                actions.Add("@Ok");
                actions.Add("@Cancel");
                actions.Add("@Apply");
            }

            // The flow panel runs right to left, so the first control added sits at the right
            // edge. Reversing the list keeps its reading order: Ok, Cancel, Apply are added as
            // Apply, Cancel, Ok, which puts Apply rightmost and shows Ok, Cancel, Apply from left
            // to right.
            foreach (string action in actions.AsEnumerable().Reverse())
            {
                // ImageOnly is false, so VisitButtonModel captions the four reserved names from
                // resources; other action names get no caption from VisitButtonModel.
                Control bottomMenuButtonControl = (Control)VisitButtonModel(context, new UIButtonModel()
                {
                    Command = new UIElementCommand
                    {
                        CommandName = action
                    },
                    ImageOnly = false
                });

                // A top margin of 4 centres these buttons vertically in the 32 pixel bar.
                bottomMenuButtonControl.Margin = new Padding(3, 4, 3, 0);

                bottomMenuPanel.Controls.Add(bottomMenuButtonControl);
            }

            footerControl.Controls.Add(bottomMenuPanel);

            Panel footerPanelControl = new Panel();
            context.RegisterControl(footerPanelControl);

            footerPanelControl.Padding = new Padding(0, 4, 4, 4);
            footerPanelControl.AutoSize = true;
            footerPanelControl.Dock = DockStyle.Left;

            // Unlike the header button, this "@Functions" button shows its resource caption as
            // well as the tools icon.
            Control menuButtonControl = (Control)VisitButtonModel(context, new UIButtonModel()
            {
                Command = new UIElementCommand
                {
                    CommandName = "@Functions"
                },
                ImageOnly = false
            });

            menuButtonControl.Dock = DockStyle.Left;
            footerPanelControl.Controls.Add(menuButtonControl);

            footerControl.Controls.Add(footerPanelControl);
            // The footer background raises "@ContextMenu" on click, like the header.
            context.AddActionBinding(footerControl, "MouseClick", "@ContextMenu", false);

            return footerControl;
        }

        #region IUIViewVisitor


        #region Pages

        
        /// <summary>
        /// For a full view the content here is the scroll model added by CreateView, so the visit
        /// goes through VisitScrollViewModel first.
        /// </summary>
        public virtual object VisitContentPageModel(IUIViewBuilder context, UIContentPageModel model)
        {
            return model.Content.Accept<object>(context, this);
        }

        public virtual object VisitCarouselPageModel(IUIViewBuilder context, UICarouselPageModel model)
        {
            // A carousel is shown as tabs; its pages go through the same code as a tabbed page.
            return VisitTabbedPageModel(context, model.ConvertToTabbedPageModel());
        }

        public virtual object VisitTabbedPageModel(IUIViewBuilder context, UITabbedPageModel model)

        {
            // A full tabbed page uses the navigation style tab control and a partial one uses the
            // plain tab control.
            ITabbedControl result = !model.IsPartial
                ? ControlDataTemplate.CreateNavTabbedControl()
                : ControlDataTemplate.CreateTabbedControl();
            context.RegisterControl(result);

            // Each page becomes one tab: its caption is set, its content is visited and laid out,
            // access bindings are added, and only then is the tab added to the control.
            foreach (var page in model.Pages)
            {
                var tabbedPage = result.CreatePage();
                context.RegisterControl(tabbedPage);

                ((ScrollableControl)tabbedPage).AutoScroll = true;

                // A bound title wins over fixed text; a page without a title, or with neither
                // value, gets no caption.
                if (!string.IsNullOrEmpty(page.Title?.TextPropertyName))
                {
                    context.AddDataBinding(tabbedPage, "Caption", page.Title.TextPropertyName, page.Title.TextPropertyName, false, true);
                }
                else if (page.Title?.Text != null)
                {
                    tabbedPage.Caption = page.Title.Text.ToString();
                }

                // Content is built and laid out through SetPageChildLayout before it is assigned
                // to the tab, so the tab's padding and the content's border are settled when the
                // content is added.
                object pageContent = page.Accept(context, this);
                SetPageChildLayout(tabbedPage, page, pageContent);
                tabbedPage.Content = pageContent;

                // A missing access Value defaults to true here, while ApplyVisualSettings passes a
                // missing value on as null.
                if (!string.IsNullOrEmpty(page.ReadAccess?.PropertyName) ||
                    !string.IsNullOrEmpty(page.WriteAccess?.PropertyName))
                {
                    context.AddVariantBinding(tabbedPage, page.ReadAccess?.PropertyName, page.ReadAccess?.Value ?? true,
                        page.WriteAccess?.PropertyName, page.WriteAccess?.Value ?? true);
                }

                result.Pages.Add(tabbedPage);
            }

            // On a partial tabbed control only the read access is bound on the whole control;
            // write access is passed as null with true.
            if (model.IsPartial)
            {
                if (!string.IsNullOrEmpty(model.ReadAccess?.PropertyName))
                {
                    context.AddVariantBinding(result,
                        model.ReadAccess?.PropertyName, model.ReadAccess?.Value ?? true, null, true);
                }
            }

            return result;
        }


        #endregion

        #region Layouts

        public virtual object VisitGridLayoutModel(IUIViewBuilder context, UIGridLayoutModel model)
        {
            // A single row with a Fill first column followed only by Auto columns (an editor with
            // its command buttons) becomes a panel: the first child fills, and the rest are placed
            // right-to-left at the right edge. This assumes Children[0] is the first column's
            // child and that there is at least one child.
            if (model.RowDefinitions.Count == 1 && model.ColumnDefinitions.Count >= 2)
            {
                var firstColumnDefinition = model.ColumnDefinitions[0];

                if (firstColumnDefinition.Width.UnitType == GridUnitType.Fill &&
                    model.ColumnDefinitions.Skip(1).All(x => x.Width.UnitType == GridUnitType.Auto))
                {
                    // The first child takes the panel's main area: docked to the top and
                    // auto-sized when the grid is AutoSize, otherwise filling.
                    Panel panel = new Panel();
                    context.RegisterControl(panel);

                    object firstControl = model.Children[0].Content.Accept(context, this);

                    if (model.AutoSize)
                    {
                        ((Control)firstControl).Dock = DockStyle.Top;
                        ((Control)firstControl).AutoSize = true;
                    }
                    else
                    {
                        ((Control)firstControl).Dock = DockStyle.Fill;
                    }

                    // The remaining children are rebuilt as a right-to-left, auto-sized wrap model
                    // and visited through VisitWrapLayoutModel, which turns wrapping off so the
                    // buttons stay on one row.
                    UIWrapLayoutModel wrapModel = new UIWrapLayoutModel()
                    {
                        Direction = WrapDirection.RightToLeft,
                        AutoSize = true
                    };

                    // Only each child's Content is passed on; the Row, Column and span values of
                    // these children are not used on this path.
                    wrapModel.Children.AddRange(model.Children.Skip(1).Select(x => x.Content));

                    object secondControl = wrapModel.Accept(context, this);
                    ((Control)secondControl).Padding = Padding.Empty;
                    ((Control)secondControl).Dock = DockStyle.Right;
                    ((Control)secondControl).AutoSize = true;

                    // WinForms lays out docked controls starting from the end of the Controls
                    // collection, so the right docked wrap panel, added last, claims its width
                    // first and the first control takes the remaining space.
                    panel.Controls.Add((Control)firstControl);
                    panel.Controls.Add((Control)secondControl);

                    return panel;
                }
            }

            // General case: copy every row and column definition into the grid control, then
            // build, lay out and insert each child in its cell with its spans.
            var gridControl = ControlDataTemplate.CreateGridLayoutControl();
            context.RegisterControl(gridControl);

            foreach (var rowDefinition in model.RowDefinitions)
            {
                gridControl.RowDefinitions.Add(gridControl.CreateRowDefinition(rowDefinition.Height));
            }

            foreach (var columnDefinition in model.ColumnDefinitions)
            {
                gridControl.ColumnDefinitions.Add(gridControl.CreateColumnDefinition(columnDefinition.Width));
            }

            foreach (var child in model.Children)
            {
                object control = child.Content.Accept(context, this);
                // The child's alignment and margins are set before it is inserted into the grid.
                SetChildLayout(gridControl, control, child.Content);

                gridControl.InsertChild(control, child.Column, child.Row, child.ColumnSpan, child.RowSpan);
            }

            return gridControl;
        }

        public virtual object VisitStackLayoutModel(IUIViewBuilder context, UIStackLayoutModel model)
        {
            // A stack can hold at most one child that fills. Children with AutoSize true, false,
            // false count 2 and are handed to the grid path through ConvertToGridLayoutModel;
            // children with AutoSize true, false count 1 and stay a stack.
            if (model.Children.Count(x => x.AutoSize == false) > 1)
            {
                return model.ConvertToGridLayoutModel().Accept(context, this);
            }

            var stackControl = ControlDataTemplate.CreateStackLayoutControl();
            context.RegisterControl(stackControl);

            foreach (var child in model.Children)
            {
                // Stack children are view models themselves, unlike grid children, whose model is
                // in Content.
                object control = child.Accept(context, this);
                SetChildLayout(stackControl, control, child);

                stackControl.Children.Add(control);
            }

            return stackControl;
        }

        /// <summary>
        /// Builds a single-row flow of controls. The cast to FlowLayoutPanel requires the wrap
        /// control from the template to be a FlowLayoutPanel, otherwise it throws
        /// InvalidCastException.
        /// </summary>
        public virtual object VisitWrapLayoutModel(IUIViewBuilder context, UIWrapLayoutModel model)
        {
            var wrapControl = ControlDataTemplate.CreateWrapLayoutControl();
            context.RegisterControl(wrapControl);
            wrapControl.Direction = model.Direction;
            ((FlowLayoutPanel)wrapControl).WrapContents = false;

            foreach (var child in model.Children)
            {
                // Every child gets a 3 pixel left margin and has its MaximumSize cleared, so a
                // child can grow to its full preferred size in the row.
                Control control = (Control)child.Accept(context, this);
                control.Margin = new Padding(3, 0, 0, 0);
                control.MaximumSize = Size.Empty;
                wrapControl.Children.Add(control);
            }

            return wrapControl;
        }

        #endregion

        #region Views

        public virtual object VisitContentViewModel(IUIViewBuilder context, UIContentViewModel model)
        {
            // A content view adds no control of its own; the result is whatever its content
            // builds.
            return model.Content.Accept<object>(context, this);
        }

        public virtual object VisitScrollViewModel(IUIViewBuilder context, UIScrollViewModel model)
        {
            var content = model.Content;

            // Content that should fill (not AutoSize) and a scroll model without a minimum size
            // get no scroll control, so the content's own control is returned. A null content
            // still produces an empty scroll control.
            if (content != null && content.AutoSize == false && model.HasMinSize == false)
            {
                return content.Accept<object>(context, this);
            }

            var result = ControlDataTemplate.CreateScrollViewControl();
            context.RegisterControl(result);

            // The minimum sizes are the scroll thresholds: below them the scroll control shows
            // scroll bars instead of shrinking its content further.
            result.AutoScrollMinWidth = model.MinWidth;
            result.AutoScrollMinHeight = model.MinHeight;

            if (content != null)
            {
                object childControl = content.Accept<object>(context, this);

                // The child is aligned with the same AutoSize rule as in CreateView, and a layout
                // container inside it gets DefaultContainerPadding.
                IControlLayout layout = GetControlLayout(childControl);
                if (layout != null)
                {
                    if (content.AutoSize)
                    {
                        layout.Alignment = ControlLayoutAlignment.DockTop;
                        layout.Height = double.NaN;
                    }
                    else
                    {
                        layout.Alignment = ControlLayoutAlignment.Fill;
                    }

                    if (childControl is ILayoutControl)
                    {
                        layout.Padding = DefaultContainerPadding;
                    }
                }

                result.Content = childControl;
            }

            return result;
        }

        public virtual object VisitFrameViewModel(IUIViewBuilder context, UIFrameViewModel model)
        {
            // Frame views have no control mapping, so building any page that contains one throws
            // NotSupportedException.
            throw new NotSupportedException();
        }

        #endregion

        #region Groups

        /// <summary>
        /// A group without a title produces no panel: its content's control is returned with the
        /// group's access bindings attached. A group with neither title nor content throws.
        /// </summary>
        public virtual object VisitGroupViewModel(IUIViewBuilder context, UIGroupViewModel model)
        {
            if (model.Title == null)
            {
                if (model.Content == null)
                {
                    throw new Exception("Empty group.");
                }

                object control = model.Content.Accept(context, this);

                if (!string.IsNullOrEmpty(model.ReadAccess?.PropertyName) ||
                    !string.IsNullOrEmpty(model.WriteAccess?.PropertyName))
                {

                    context.AddVariantBinding(control, model.ReadAccess?.PropertyName, model.ReadAccess?.Value ?? true,
                        model.WriteAccess?.PropertyName, model.WriteAccess?.Value ?? true);
                }

                return control;
            }

            // HideGroupBorder comes from the descriptor's UIViewAttribute; a missing attribute
            // means the border is shown.
            bool hideBorder = context.ModelDescriptor.GetAttribute<UIViewAttribute>()?.HideGroupBorder == true;
            var groupPanel = hideBorder
                ? ControlDataTemplate.CreateGroupPanelControlWithoutBorder()
                : ControlDataTemplate.CreateGroupPanelControl();

            context.RegisterControl(groupPanel);

            var groupLayout = groupPanel.Layout;

            // A bound caption wins over fixed text; an empty title leaves the caption unset.
            if (!string.IsNullOrEmpty(model.Title.TextPropertyName))
            {
                context.AddDataBinding(groupPanel, "Caption", null, model.Title.TextPropertyName, false, true);
            }
            else if (model.Title.IsEmpty == false)
            {
                groupPanel.Caption = model.Title.Text.ToString();
            }

            // Bordered box panels alternate background by nesting depth: white at even view levels
            // and a light grey (250, 250, 250) at odd ones.
            if (!hideBorder && groupPanel is BoxPanel boxPanel)
            {
                boxPanel.BackColor = (context.Settings.ViewLevel % 2 == 0) ? Color.White : Color.FromArgb(250, 250, 250);

                // The counter lives in the context cache, so every group built with this context
                // gets the next palette colour: the first gets GetNext(0), the second GetNext(1),
                // and so on; 0 is the fallback passed to TryGetValueDefault.
                int groupColor = (int)context.Cache.TryGetValueDefault("GroupColor", 0);
                context.Cache["GroupColor"] = groupColor + 1;

                var color = ELMEVEX.UI.Forms.Helpers.ColorPalette.GetNext(groupColor);

                boxPanel.HeadFillColorTop = color;
                boxPanel.HeadFillColorBottom = color;
            }

            // Borderless groups add no inner padding; bordered ones get 5, 5, 5, 7.
            groupLayout.Padding = hideBorder ? Thickness.Empty : new Thickness(5, 5, 5, 7);

            // Group content is aligned with the AutoSize rule only; unlike CreateView and
            // VisitScrollViewModel, no container padding is added to it.
            if (model.Content != null)
            {
                object control = model.Content.Accept(context, this);

                IControlLayout layout = GetControlLayout(control);
                if (layout != null)
                {
                    if (model.Content.AutoSize)
                    {
                        layout.Height = double.NaN;
                        layout.Alignment = ControlLayoutAlignment.DockTop;
                    }
                    else
                    {
                        layout.Alignment = ControlLayoutAlignment.Fill;
                    }
                }

                groupPanel.Content = control;
            }

            // Access defaults to true here, as on tabbed pages.
            if (!string.IsNullOrEmpty(model.ReadAccess?.PropertyName) ||
                !string.IsNullOrEmpty(model.WriteAccess?.PropertyName))
            {
                context.AddVariantBinding(groupPanel, model.ReadAccess?.PropertyName, model.ReadAccess?.Value ?? true,
                    model.WriteAccess?.PropertyName, model.WriteAccess?.Value ?? true);
            }

            // Titled groups raise "@ContextMenu" when clicked.
            context.AddActionBinding(groupPanel, "MouseClick", "@ContextMenu", false);

            return groupPanel;
        }

        #endregion

        #region Controls

        public virtual object VisitPageViewModel(IUIViewBuilder context, UIPageViewModel model)
        {
            // The wrapped page keeps its own access settings and only takes those of this model
            // where it has none; the page model is changed in place.
            model.Page.ReadAccess = model.Page.ReadAccess ?? model.ReadAccess;
            model.Page.WriteAccess = model.Page.WriteAccess ?? model.WriteAccess;

            return model.Page.Accept(context, this);
        }

        public virtual object VisitButtonModel(IUIViewBuilder context, UIButtonModel model)
        {
            // An explicit ImageOnly wins; otherwise the button is image-only when its text is
            // missing or empty. Text null gives null != false, which is true; IsEmpty true gives
            // true; only non-empty text gives false.
            bool imageOnly = model.ImageOnly ?? (model.Text?.IsEmpty != false);
            string commandName = model.Command?.CommandName;

            var buttonControl = ControlDataTemplate.CreateButtonControl();
            context.RegisterControl(buttonControl);

            // The command object and its parameter are set directly, separately from the name
            // based Click binding below, so a button built from a command object and no name still
            // gets its command.
            buttonControl.Command = model.Command?.Command;
            buttonControl.CommandParameter = model.Command?.CustomParameter;
            buttonControl.ImageOnly = imageOnly;
            
            // The model's icon wins; without one, "@Functions" gets the tools icon and every other
            // command gets no image.
            buttonControl.Image = model.Image?.Icon ?? ((commandName == "@Functions") ? ELMEVEX.UI.Resources.Icons.tools_16x16 : null);

            if (buttonControl is Control control)
            {
                // Buttons built here are left out of tab navigation.
                control.TabStop = false;
            }

            // Only these four reserved command names get a caption here, taken from the shared
            // resource names.
            if (!imageOnly)
            {
                if (commandName == "@Functions")
                {
                    buttonControl.Text = ELMEVEX.Core.Resources.Names.Functions;
                }
                else if (commandName == "@Ok")
                {
                    buttonControl.Text = ELMEVEX.Core.Resources.Names.Ok;
                }
                else if (commandName == "@Cancel")
                {
                    buttonControl.Text = ELMEVEX.Core.Resources.Names.Cancel;
                }
                else if (commandName == "@Apply")
                {
                    buttonControl.Text = ELMEVEX.Core.Resources.Names.Apply;
                }
            }

            // Only a named command is bound to Click through the context; the list menu buttons in
            // CreateListControl set only a command object and skip this step.
            if (!string.IsNullOrEmpty(commandName))
            {
                context.AddActionBinding(buttonControl, "Click", commandName, true);
            }

            return buttonControl;
        }

        /// <summary>
        /// Builds a label whose layout is held between 45 and 250 pixels wide and at most 100 high,
        /// and whose text is shown with a ":" suffix.
        /// </summary>
        public virtual object VisitLabelModel(IUIViewBuilder context, UILabelModel model)
        {
            var labelControl = ControlDataTemplate.CreateLabelControl();
            context.RegisterControl(labelControl);

            labelControl.Layout.MinWidth = 45;
            labelControl.Layout.MaxHeight = 100;
            labelControl.Layout.MaxWidth = 250;
            labelControl.Suffix = ":";

            // With text present, the display provider is always set; a bound text property wins
            // over fixed text.
            if (model.Text != null && model.Text.IsEmpty == false)
            {
                labelControl.DisplayProvider = model.Text.TextProvider;

                if (!string.IsNullOrEmpty(model.Text.TextPropertyName))
                {
                    context.AddDataBinding(labelControl, "PlainText", model.Text.TextPropertyName,
                        model.Text.TextPropertyName, false, true);
                }
                else
                {
                    labelControl.PlainText = model.Text.Text.ToString();
                }
            }

            // Link sources are tried in order. A bound property binds LinkValue and raises "@Link"
            // on click; a command name becomes the link value and runs that command; a fixed link
            // is set as the value and also raises "@Link". A link with none of these gets no
            // action.
            if (model.Link != null && model.Link.IsEmpty == false)
            {
                if (!string.IsNullOrEmpty(model.Link.LinkPropertyName))
                {
                    labelControl.LinkProvider = model.Link.LinkProvider;
                    context.AddDataBinding(labelControl, "LinkValue", model.Link.LinkPropertyName,
                        model.Link.LinkPropertyName, false, true);
                    context.AddActionBinding(labelControl, "LinkClicked", "@Link", false);
                }
                else if (model.Link.LinkCommandName != null)
                {
                    labelControl.LinkValue = model.Link.LinkCommandName;
                    context.AddActionBinding(labelControl, "LinkClicked", model.Link.LinkCommandName, false);
                }
                else if (model.Link.Link != null)
                {
                    labelControl.LinkValue = model.Link.Link;
                    context.AddActionBinding(labelControl, "LinkClicked", "@Link", false);
                }
            }

            // A bound colour wins over a fixed colour; a style with neither leaves the default
            // colour.
            if (model.Style != null)
            {
                if (!string.IsNullOrEmpty(model.Style.ColorPropertyName))
                {
                    context.AddDataBinding(labelControl, "Color", model.Style.ColorPropertyName,
                        model.Style.ColorPropertyName, false, true);
                }
                else if (model.Style.Color != null)
                {
                    labelControl.Color = model.Style.Color;
                }
            }

            ApplyVisualSettings(context, model, labelControl);

            context.AddActionBinding(labelControl, "MouseClick", "@ContextMenu", false);

            return labelControl;
        }

        /// <summary>
        /// Creates the control for one data member by kind, then customizes it. The list factory
        /// can return a wrapper panel or frame and reports the inner grid or tree through
        /// realControl; customization, tooltips, bindings and the name go to that inner control,
        /// while access bindings go to the returned outer control.
        /// </summary>
        public virtual object VisitDataControlModel(IUIViewBuilder context, UIDataControlModel model)
        {
            object control;
            object realControl = null;

            switch (model.ControlSettings.Kind)
            {
                case UIControlKind.Boolean:
                    control = CreateBooleanControl(context, model, (UIBooleanControlSettings)model.ControlSettings);
                    break;
                case UIControlKind.Numeric:
                    control = CreateNumericControl(context, model, (UINumericControlSettings)model.ControlSettings);
                    break;
                case UIControlKind.String:
                    control = CreateStringControl(context, model, (UIStringControlSettings)model.ControlSettings);
                    break;
                case UIControlKind.DateTime:
                    control = CreateDateTimeControl(context, model, (UIDateTimeControlSettings)model.ControlSettings);
                    break;
                case UIControlKind.TimeSpan:
                    control = CreateTimeSpanControl(context, model, (UITimeSpanControlSettings)model.ControlSettings);
                    break;
                case UIControlKind.Image:
                    control = CreateImageControl(context, model, (UIImageControlSettings)model.ControlSettings);
                    break;
                case UIControlKind.Dictionary:
                    control = CreateDictionaryControl(context, model, (UIDictionaryControlSettings)model.ControlSettings);
                    break;
                case UIControlKind.Static:
                    control = CreateStaticControl(context, model, (UIStaticControlSettings)model.ControlSettings);
                    break;
                case UIControlKind.List:
                    control = CreateListControl(context, model, (UIListControlSettings)model.ControlSettings, out realControl);
                    break;
                case UIControlKind.View:
                    control = CreateViewControl(context, model, (UIViewControlSettings)model.ControlSettings);
                    break;
                case UIControlKind.Custom:
                    control = CreateCustomControl(context, model, (UICustomControlSettings)model.ControlSettings);
                    break;
                case UIControlKind.Button:
                    control = CreateButtonControl(context, model, (UIButtonControlSettings)model.ControlSettings);
                    break;
                default:
                    // A kind outside the listed values throws ArgumentOutOfRangeException; a
                    // settings object of the wrong class for its kind throws InvalidCastException
                    // in the casts above.
                    throw new ArgumentOutOfRangeException();
            }

            // Every factory except the list factory leaves realControl null, so for them the inner
            // and outer control are the same.
            if (realControl == null)
            {
                realControl = control;
            }

            // Placeholders for nested view sections skip all customization; they still receive
            // access bindings and a name below.
            if (!(control is IPlaceholderControl))
            {
                foreach (var item in model.ControlSettings.CustomSettings)
                {
                    // Custom settings are matched by exact public property name; a name with no
                    // matching property is ignored, and a value whose type does not fit makes
                    // SetValue throw.
                    PropertyInfo pi = realControl.GetType().GetProperties().FirstOrDefault(x => x.Name == item.ControlMember);

                    if (pi != null)
                    {
                        pi.SetValue(realControl, item.Value, null);
                    }
                }

                // A bound description wins over fixed text; both paths pass the description's text
                // provider to the tooltip.
                if (model.Description != null)
                {
                    if (!string.IsNullOrEmpty(model.Description.TextPropertyName))
                    {
                        context.AddToolTip(realControl, model.DataMember, null, model.Description.TextPropertyName,
                            model.Description.TextProvider);
                    }
                    else if (!model.Description.Text.IsEmpty)
                    {
                        context.AddToolTip(realControl, model.DataMember, model.Description.Text.ToString(), null,
                            model.Description.TextProvider);
                    }
                }

                // Each custom binding links a control member to a model member under this data
                // member, two-way unless the item marks it one-way.
                foreach (var item in model.ControlSettings.CustomBindings)
                {
                    context.AddDataBinding(realControl, item.ControlMember, model.DataMember, item.ModelMember,
                        false, item.OneWayBinding);
                }

                // Command bindings without an event name are skipped.
                foreach (var item in model.ControlSettings.CustomCommandsBindings)
                {
                    if (!string.IsNullOrEmpty(item.ControlEventName))
                        context.AddActionBinding(realControl, item.ControlEventName, item.Command.CommandName,
                            false);
                }

                // Extensions with no Extension instance are skipped.
                foreach (UIElementExtension item in model.ControlSettings.Extensions)
                {
                    item.Extension?.ApplyExtension(realControl);
                }

                // Style colours apply only to edit controls; a bound colour wins over a fixed one.
                if (model.ControlSettings.Style != null)
                {
                    if (realControl is IEditControl editControl)
                    {
                        if (!string.IsNullOrEmpty(model.ControlSettings.Style.ColorPropertyName))
                        {
                            context.AddDataBinding(editControl, "Color", model.DataMember,
                                model.ControlSettings.Style.ColorPropertyName, false, true);
                        }
                        else if (model.ControlSettings.Style.Color != null)
                        {
                            editControl.Color = model.ControlSettings.Style.Color;
                        }
                    }
                }
            }

            // Access bindings go to the outer control. The inner control is then named by joining
            // the section path, the model type name and the data member with underscores; with an
            // empty section path, a model type Order and a member Customer, this gives
            // "Order_Customer".
            ApplyVisualSettings(context, model, control);

            ((Control)realControl).Name = DataHelper.JoinWithoutNullOrEmpty("_", new[]
            {
                context.View.SectionPath,
                context.ModelDescriptor.ModelType.Name,
                model.DataMember
            });

            return control;
        }

        /// <summary>
        /// Binds read and write access only when at least one property name is set. A missing Value
        /// is passed on as null, unlike the tabbed page and group code, which substitute true.
        /// </summary>
        protected virtual void ApplyVisualSettings(IUIViewBuilder context, UIVisualModel model, object control)
        {
            if (!string.IsNullOrEmpty(model.ReadAccess?.PropertyName) ||
                !string.IsNullOrEmpty(model.WriteAccess?.PropertyName))
            {
                context.AddVariantBinding(control, model.ReadAccess?.PropertyName, model.ReadAccess?.Value,
                    model.WriteAccess?.PropertyName, model.WriteAccess?.Value);
            }
        }

        #endregion
      #endregion

        #region Data Controls


        #region Controls

        /// <summary>
        /// Builds a check box. Its caption comes from the "Label" metadata, either the Display of a
        /// UIElementLabel or a UIElementDisplay stored directly; if neither is present the caption
        /// is left unset.
        /// </summary>
        protected virtual object CreateBooleanControl(IUIViewBuilder context, UIDataControlModel model,
            UIBooleanControlSettings settings)
        {
            var control = ControlDataTemplate.CreateCheckEditControl();
            context.RegisterControl(control);

            var labelElement = (model.GetMetadata("Label") as UIElementLabel)?.Display ??
                               model.GetMetadata("Label") as UIElementDisplay;

            if (labelElement != null)
            {
                if (!string.IsNullOrEmpty(labelElement.TextPropertyName))
                {
                    context.AddDataBinding(control, "Text", model.DataMember, labelElement.TextPropertyName, false,
                        true);
                }
                else
                {
                    control.Text = labelElement.Text.ToString();
                }
            }

            // A three-state box binds the nullable Value, a two-state box binds Checked; both are
            // two-way bindings to the data member.
            if (settings.ThreeState)
            {
                control.ThreeState = true;

                context.AddDataBinding(control, "Value", model.DataMember, model.DataMember, true, false);
            }
            else
            {
                control.ThreeState = false;

                context.AddDataBinding(control, "Checked", model.DataMember, model.DataMember, true, false);
            }

            return control;
        }

        /// <summary>
        /// Builds a numeric editor or a track bar. For each limit a bound property wins over a
        /// fixed setting, and without either the range is 0 to 100.
        /// </summary>
        protected virtual object CreateNumericControl(IUIViewBuilder context, UIDataControlModel model,
            UINumericControlSettings settings)
        {
            var control = (settings.ViewType == UINumericViewType.TrackBar)
                ? ControlDataTemplate.CreateTrackBarControl()
                : ControlDataTemplate.CreateNumericControl();

            context.RegisterControl(control);
            control.AllowNull = settings.AllowNull;

            if (!string.IsNullOrEmpty(settings.MinimumPropertyName))
            {
                context.AddDataBinding(control, "Minimum", model.DataMember, settings.MinimumPropertyName, false,
                    true);
            }
            else if (settings.Minimum != null)
            {
                // The setting is converted to decimal, so an integer setting of 5 becomes 5m.
                control.Minimum = DataHelper.TryChangeTypeDefault<decimal>(settings.Minimum);
            }
            else
            {
                control.Minimum = decimal.Zero;
            }

            if (!string.IsNullOrEmpty(settings.MaximumPropertyName))
            {
                context.AddDataBinding(control, "Maximum", model.DataMember, settings.MaximumPropertyName, false,
                    true);
            }
            else if (settings.Maximum != null)
            {
                control.Maximum = DataHelper.TryChangeTypeDefault<decimal>(settings.Maximum);
            }
            else
            {
                control.Maximum = 100;
            }

            if (!string.IsNullOrEmpty(settings.DecimalPlacesPropertyName))
            {
                context.AddDataBinding(control, "DecimalPlaces", model.DataMember, settings.DecimalPlacesPropertyName,
                    false, true);
            }
            else
            {
                control.DecimalPlaces = settings.DecimalPlaces;
            }

            // Unit settings apply only when HasUnit is set; the unit display provider is assigned
            // even when no unit value is given.
            if (settings.HasUnit)
            {
                if (!string.IsNullOrEmpty(settings.UnitPropertyName))
                {
                    context.AddDataBinding(control, "Unit", model.DataMember, settings.UnitPropertyName, false, true);
                }
                else if (settings.Unit != null)
                {
                    control.Unit = settings.Unit;
                }

                control.UnitDisplayProvider = settings.UnitDisplayProvider;
            }

            context.AddDataBinding(control, "Value", model.DataMember, model.DataMember, true, false);

            return control;
        }

        /// <summary>
        /// Builds a time span editor. The range depends on TimeSpanType; any other type keeps the
        /// control's own limits.
        /// </summary>
        protected virtual object CreateTimeSpanControl(IUIViewBuilder context, UIDataControlModel model,
            UITimeSpanControlSettings settings)
        {
            var control = ControlDataTemplate.CreateTimeSpanEditControl();
            context.RegisterControl(control);

            control.Precision = settings.Precision;
            control.AllowNull = settings.AllowNull;

            if (settings.TimeSpanType == UITimeSpanType.TimeOfDay)
            {
                control.Minimum = TimeSpan.Zero;
                // One tick less than a day, so the largest allowed value is 23:59:59.9999999 and a
                // whole day is excluded.
                control.Maximum = TimeSpan.FromDays(1) - TimeSpan.FromTicks(1);
            }
            else if (settings.TimeSpanType == UITimeSpanType.Positive)
            {
                control.Minimum = TimeSpan.Zero;
                // 50 * 365 = 18250 days, the limit used for both positive ranges.
                control.Maximum = TimeSpan.FromDays(50 * 365);
            }
            else if (settings.TimeSpanType == UITimeSpanType.PositiveOrNegative)
            {
                control.Minimum = TimeSpan.FromDays(-50 * 365);
                control.Maximum = TimeSpan.FromDays(50 * 365);
            }

            context.AddDataBinding(control, "Value", model.DataMember, model.DataMember, true, false);

            return control;
        }

        /// <summary>
        /// Builds a date and time editor; DateTimeType sets its precision.
        /// </summary>
        protected virtual object CreateDateTimeControl(IUIViewBuilder context, UIDataControlModel model,
            UIDateTimeControlSettings settings)
        {
            var control = ControlDataTemplate.CreateDateTimeEditControl();
            context.RegisterControl(control);

            control.Precision = settings.DateTimeType;
            control.AllowNull = settings.AllowNull;

            context.AddDataBinding(control, "Value", model.DataMember, model.DataMember, true, false);

            return control;
        }

        /// <summary>
        /// Builds an image editor bound two-way to the data member.
        /// </summary>
        protected virtual object CreateImageControl(IUIViewBuilder context, UIDataControlModel model,
            UIImageControlSettings settings)
        {
            var control = ControlDataTemplate.CreateImageEditControl();
            context.RegisterControl(control);

            context.AddDataBinding(control, "Value", model.DataMember, model.DataMember, true, false);

            return control;
        }

        /// <summary>
        /// Builds a combo box, or a token editor when Tokens is set. If the template returns no
        /// token editor, a combo box is used instead.
        /// </summary>
        protected virtual object CreateDictionaryControl(IUIViewBuilder context, UIDataControlModel model,
            UIDictionaryControlSettings settings)
        {
            IComboBoxEditControl control = settings.Tokens
                ? ControlDataTemplate.CreateTokenEditControl() ?? ControlDataTemplate.CreateComboBoxEditControl()
                : ControlDataTemplate.CreateComboBoxEditControl();

            context.RegisterControl(control);

            control.AllowNull = settings.AllowNull;
            control.DisplayMember = settings.DisplayMember;
            control.ValueMember = settings.ValueMember;
            control.DisplayProvider = settings.DisplayProvider;

            // A fixed data source wins over a bound one; with neither, the list has no source
            // until something assigns one.
            if (settings.DataSource != null)
            {
                control.DataSource = settings.DataSource;
            }
            else if (!string.IsNullOrEmpty(settings.DataSourcePropertyName))
            {
                context.AddDataBinding(control, "DataSource", model.DataMember, settings.DataSourcePropertyName, false,
                    true);
            }

            context.AddDataBinding(control, "Value", model.DataMember, model.DataMember, true, false);

            return control;
        }


        /// <summary>
        /// Builds a text editor by StringType. None and Password share the single-line editor,
        /// Multiline and Code share the area editor, and any other type throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected virtual object CreateStringControl(IUIViewBuilder context, UIDataControlModel model,
            UIStringControlSettings settings)
        {
            ITextEditControl control;

            switch (settings.StringType)
            {
                case UIStringType.None:
                case UIStringType.Password:
                {
                    control = ControlDataTemplate.CreateTextEditControl();
                    context.RegisterControl(control);

                    if (settings.StringType == UIStringType.Password)
                    {
                        // Password input is masked with a bullet character.
                        control.PasswordChar = '●';
                    }

                    break;
                }
                case UIStringType.Multiline:
                case UIStringType.Code:
                {
                    ITextAreaEditControl textAreaEditControl = settings.StringType == UIStringType.Multiline
                        ? ControlDataTemplate.CreateTextAreaEditControl()
                        : ControlDataTemplate.CreateCodeAreaEditControl();
                    context.RegisterControl(textAreaEditControl);

                    control = textAreaEditControl;

                    // The code editor returned by the template must implement ICodeAreaEditControl
                    // for this cast to succeed.
                    if (settings.StringType == UIStringType.Code)
                    {
                        ((ICodeAreaEditControl)textAreaEditControl).CodeSyntax = settings.CodeSyntax;
                    }

                    textAreaEditControl.MinimumHeightLines = settings.MinimumLineCount;
                    textAreaEditControl.MaximumHeightLines = settings.MaximumLineCount;

                    break;
                }
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // MaximumLength is applied to every string kind.
            control.MaximumLength = settings.MaximumLength;

            context.AddDataBinding(control, "Value", model.DataMember, model.DataMember, true, false);

            return control;
        }


        /// <summary>
        /// Builds a read-only display control. Value and Description are fixed-size bordered boxes,
        /// Description also centred vertically and left aligned; Title is borderless, auto-sized
        /// and centred vertically.
        /// </summary>
        protected virtual object CreateStaticControl(IUIViewBuilder context, UIDataControlModel model,
            UIStaticControlSettings settings)
        {
            var control = ControlDataTemplate.CreateStaticControl();
            context.RegisterControl(control);

            if (settings.StaticType == UIStaticType.Value)
            {
                control.AutoSize = false;
                control.ShowBorder = true;
            }
            else if (settings.StaticType == UIStaticType.Description)
            {
                control.AutoSize = false;
                control.ShowBorder = true;
                control.VerticalAlignment = VerticalAlignment.Middle;
                control.HorizontalAlignment = HorizontalAlignment.Near;
            }
            else if (settings.StaticType == UIStaticType.Title)
            {
                control.ShowBorder = false;
                control.AutoSize = true;
                control.VerticalAlignment = VerticalAlignment.Middle;
            }

            // An explicit horizontal alignment overrides the type's default, including the Near
            // alignment of Description.
            if (settings.HorizontalAlignment != HorizontalAlignment.Default)
            {
                control.HorizontalAlignment = settings.HorizontalAlignment;
            }

            // The value is bound one-way, as befits a display control.
            context.AddDataBinding(control, "Value", model.DataMember, model.DataMember, true, true);

            // The custom display is chosen in order: a text provider, then a bound text property,
            // then fixed text.
            if (settings.CustomDisplay?.TextProvider != null)
            {
                control.DisplayProvider = settings.CustomDisplay.TextProvider;
            }
            else if (!string.IsNullOrEmpty(settings.CustomDisplay?.TextPropertyName))
            {
                context.AddDataBinding(control, "CustomDisplayText", model.DataMember, settings.CustomDisplay.TextPropertyName,
                    false, true);
            }
            else if (settings.CustomDisplay?.Text.IsEmpty == false)
            {
                control.CustomDisplayText = settings.CustomDisplay.Text.ToString();
            }

            // A command name wins: it becomes the link value and runs that command on click.
            // Otherwise the link provider is always set, and "@Link" is raised for a bound link, a
            // fixed link, or a provider alone.
            if (settings.Link != null)
            {
                if (settings.Link.LinkCommandName != null)
                {
                    control.LinkValue = settings.Link.LinkCommandName;
                    context.AddActionBinding(control, "LinkClicked", settings.Link.LinkCommandName, false);
                }
                else
                {
                    control.LinkProvider = settings.Link.LinkProvider;

                    if (!string.IsNullOrEmpty(settings.Link.LinkPropertyName))
                    {
                        context.AddDataBinding(control, "LinkValue", model.DataMember, settings.Link.LinkPropertyName,
                            false, true);
                        context.AddActionBinding(control, "LinkClicked", "@Link", false);
                    }
                    else if (settings.Link.Link != null)
                    {
                        control.LinkValue = settings.Link.Link;
                        context.AddActionBinding(control, "LinkClicked", "@Link", false);
                    }
                    else if (settings.Link.LinkProvider != null)
                    {
                        context.AddActionBinding(control, "LinkClicked", "@Link", false);
                    }
                }
            }

            return control;
        }

        /// <summary>
        /// Builds a grid, or a tree in tree mode, with its bindings and commands, plus an optional
        /// menu bar, find box and details view. realControl is always the grid or tree, while the
        /// returned object may be that list, a container panel around it, or a frame holding the
        /// panel and the details view.
        /// </summary>
        protected virtual object CreateListControl(IUIViewBuilder context, UIDataControlModel model, UIListControlSettings settings, out object realControl)
        {
            // A multicast delegate that collects refresh work from the menu buttons and the
            // details view; it is hooked to focus and data source changes only when something was
            // added to it.
            Action onRefresh = null;

            bool isTreeMode = settings.IsTreeMode;

            IGridControl gridControl = !isTreeMode
                ? ControlDataTemplate.CreateGridControl()
                : null;

            ITreeListControl treeControl = isTreeMode
                ? ControlDataTemplate.CreateTreeListControl()
                : null;

            // Exactly one of the two is non-null, so list is the grid or the tree according to the
            // mode.
            IListBaseControl list = (IListBaseControl)gridControl ?? treeControl;

            realControl = list;

            object result = list;

            context.RegisterControl(list);

            // The layout state key joins the section path and data member with a dot; with an
            // empty section path and a member Orders the key is "Orders".
            if (list is IControlWithLayoutState stateControl)
            {
                context.RegisterControlWithLayoutState(stateControl, DataHelper.JoinWithoutNullOrEmpty(".", new[]
                {
                        context.View.SectionPath,
                        model.DataMember
                }));
            }

            if (gridControl != null)
            {
                // Master view mode follows ShowDetails here, but the ListWithDetails view type
                // turns it off again further down.
                gridControl.MainView.EnableMasterViewMode = settings.ShowDetails;
                gridControl.MainView.ReadOnly = settings.ReadOnly;
                gridControl.MainView.Editable = settings.Editable;
            }

            if (treeControl != null)
            {
                treeControl.ReadOnly = settings.ReadOnly;
                treeControl.Editable = settings.Editable;
            }

            // The data source is bound one-way from the data member.
            context.AddDataBinding(list, "DataSource", model.DataMember, model.DataMember, true, true);

            if (gridControl != null)
            {
                // The settings' select mode is cast to the grid's enum, so the two enums must
                // share their underlying values.
                gridControl.MainView.SelectMode = (GridControlSelectMode)settings.SelectMode;
            }

            if (treeControl != null)
            {
                treeControl.KeyFieldName = settings.KeyMember;
                treeControl.ParentFieldName = settings.ParentMember;
                treeControl.ChildNodesFieldName = settings.ChildNodesMember;
            }

            // Focused row, selected rows and the find filter are bound two-way; selected rows are
            // bound for grids only.
            if (!string.IsNullOrEmpty(settings.FocusedRowPropertyName))
            {
                context.AddDataBinding(list, "FocusedRow", model.DataMember, settings.FocusedRowPropertyName, false, false);
            }

            if (!string.IsNullOrEmpty(settings.SelectedRowsPropertyName) && gridControl != null)
            {
                context.AddDataBinding(list, "SelectedRows", model.DataMember, settings.SelectedRowsPropertyName,
                    false, false);
            }

            if (!string.IsNullOrEmpty(settings.FindFilterTextProperty))
            {
                context.AddDataBinding(list, "FindFilterText", model.DataMember, settings.FindFilterTextProperty,
                    false, false);
            }

            // Insert, delete and enter commands are bound to the list events by name, whether or
            // not the menu bar is shown.
            if (!string.IsNullOrEmpty(settings.InsertCommand?.CommandName))
            {
                context.AddActionBinding(list, "CustomRowInsert", settings.InsertCommand.CommandName, false);
            }

            if (!string.IsNullOrEmpty(settings.DeleteCommand?.CommandName))
            {
                context.AddActionBinding(list, "CustomRowDelete", settings.DeleteCommand.CommandName, false);
            }

            if (!string.IsNullOrEmpty(settings.EnterCommand?.CommandName))
            {
                context.AddActionBinding(list, "RowEnter", settings.EnterCommand.CommandName, false);
            }

            ColorPanel menuControl = null;

            if (settings.ShowMenu)
            {
                // A 24 pixel strip with a top border that holds the image buttons, each docked to
                // the right.
                menuControl = new ColorPanel();
                context.RegisterControl(menuControl);

                menuControl.BorderEdgeStyle = BorderEdgeStyle.Top;
                menuControl.Padding = new Padding(0, 2, 0, 0);
                menuControl.BackColor = Color.WhiteSmoke;

                // Adds one menu button. Built-in commands (isDefault true) get the grid or tree as
                // their parameter, and custom commands get null. Each button's RefreshCommand
                // joins onRefresh, so it is called on every focus or data source change.
                Action<IUICommand, System.Drawing.Image, bool> addControlButton = (command, image, isDefault) =>
                {
                    UIButtonModel buttonModel = new UIButtonModel
                    {
                        Command = new UIElementCommand
                        {
                            Command = command,
                            CustomParameter = isDefault ? gridControl ?? (object)treeControl : null
                        },

                        Image = new UIElementIcon()
                        {
                            Icon = image
                        },

                        ImageOnly = true
                    };

                    var actionControl = (ELMEVEX.UI.Desktop.Controls.Common.IButtonControl)VisitButtonModel(context, buttonModel);

                    actionControl.Layout.Alignment = ControlLayoutAlignment.DockRight;
                    menuControl.Controls.Add((Control)actionControl);
                    onRefresh += actionControl.RefreshCommand;
                };

                // Move up and move down exist only for grids.
                if (!isTreeMode)
                {
                    addControlButton(new GridControlMoveUpCommand(), ELMEVEX.UI.Resources.Icons.arrow_up_16x16, true);
                    addControlButton(new GridControlMoveDownCommand(), ELMEVEX.UI.Resources.Icons.arrow_down_16x16, true);
                }

                // A custom delete command wins; otherwise the built-in remove command for the mode
                // is used and receives the list as its parameter.
                IUICommand deleteCommand = settings.DeleteCommand?.Command ?? ((IUICommand)(!isTreeMode ? new GridControlRemoveCommand() : new TreeListControlRemoveCommand()));

                if (deleteCommand != null)
                {
                    addControlButton(deleteCommand, ELMEVEX.UI.Resources.Icons.remove_16x16, settings.DeleteCommand == null);
                }

                if (isTreeMode)
                {
                    // Tree mode also gets an add-child button, custom or built-in by the same
                    // rule.
                    IUICommand insertChildCommand = settings.InsertChildCommand?.Command ?? ((IUICommand)new TreeListControlAddChildCommand());

                    if (insertChildCommand != null)
                    {
                        addControlButton(insertChildCommand, ELMEVEX.UI.Resources.Icons.add_node_16x16, settings.InsertChildCommand == null);
                    }
                }

                // The add button is created last, after delete and add-child.
                IUICommand insertCommand = settings.InsertCommand?.Command ?? ((IUICommand)(!isTreeMode ? new GridControlAddCommand() : new TreeListControlAddCommand()));

                if (insertCommand != null)
                {
                    addControlButton(insertCommand, ELMEVEX.UI.Resources.Icons.add_16x16, settings.InsertCommand == null);
                }
            }

            ColorPanel find = null;

            if (settings.ShowFind)
            {
                // A white 24 pixel strip holding a borderless text box and a search icon anchored
                // to the right.
                find = new ColorPanel();
                context.RegisterControl(find);

                find.BorderEdgeStyle = BorderEdgeStyle.Top;
                find.Padding = new Padding(0, 2, 0, 0);
                find.BackColor = Color.White;
                find.Size = new Size(100, 24);

                TextBox textBox = new TextBox();
                context.RegisterControl(textBox);

                textBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                textBox.BorderStyle = BorderStyle.None;
                textBox.ForeColor = Color.DimGray;
                textBox.Location = new Point(4, 5);
                textBox.Size = new Size(76, 13);

                find.Controls.Add(textBox);

                PictureBox pictureBox = new PictureBox();
                context.RegisterControl(pictureBox);

                pictureBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                pictureBox.Location = new Point(80, 4);
                pictureBox.Size = new Size(16, 16);
                pictureBox.Image = ELMEVEX.UI.Resources.Icons.search_16x16;

                find.Controls.Add(pictureBox);

                // Every keystroke sets the list's FindFilterText to the text as corrected by
                // FilterBuildHelper.CorrectFilter, with searchEmptyText enabled.
                textBox.TextChanged += (sender, args) =>
                {
                    list.FindFilterText =
                        FilterBuildHelper.CorrectFilter(((TextBox)sender).Text, searchEmptyText: true);
                };
            }

            Control viewControl = null;

            if (settings.ViewType == UIListViewType.ListWithDetails)
            {
                // The details view is created at once rather than lazily, with a header and no
                // footer.
                var dv = new DynamicView();
                context.RegisterControl(dv);

                dv.LazyViewCreation = false;
                dv.CreateHeader = true;
                dv.CreateFooter = false;

                viewControl = dv;

                if (gridControl != null)
                {
                    // The master detail rows of the grid are turned off, since details are shown
                    // in the separate view.
                    gridControl.MainView.EnableMasterViewMode = false;

                    // On each refresh the details view shows the focused row and takes the list's
                    // model state.
                    onRefresh += () =>
                    {
                        dv.DataContext = gridControl.MainView.FocusedRow;
                        dv.ModelState = gridControl.ModelState;
                    };

                    // Model state changes are also passed on outside the refresh path, so the
                    // details view follows them without a focus change.
                    gridControl.ModelStateChanged += (sender, args) =>
                    {
                        dv.ModelState = gridControl.ModelState;
                    };
                }
                else if (treeControl != null)
                {
                    onRefresh += () =>
                    {
                        dv.DataContext = treeControl.FocusedRow;
                        dv.ModelState = treeControl.ModelState;
                    };

                    treeControl.ModelStateChanged += (sender, args) =>
                    {
                        dv.ModelState = treeControl.ModelState;
                    };
                }
            }

            // Refresh runs on focus and data source changes of the grid or the tree; if onRefresh
            // is still null, no handler is hooked.
            if (onRefresh != null)
            {
                if (gridControl != null)
                {
                    gridControl.MainView.FocusedRowChanged += (sender, args) => onRefresh();
                    gridControl.DataSourceChanged += (sender, args) => onRefresh();
                }
                else if (treeControl != null)
                {
                    treeControl.FocusedRowChanged += (sender, args) => onRefresh();
                    treeControl.DataSourceChanged += (sender, args) => onRefresh();
                }
            }

            // Any extra part wraps the list in a container panel. The list's own border is hidden,
            // and its column headers are hidden too when a details view is present.
            if (menuControl != null || find != null || viewControl != null)
            {
                if (gridControl != null)
                {
                    if (viewControl != null)
                    {
                        gridControl.MainView.ShowColumns = false;
                    }

                    gridControl.ShowBorder = false;
                }
                else if (treeControl != null)
                {
                    if (viewControl != null)
                    {
                        treeControl.ShowColumns = false;
                    }

                    treeControl.ShowBorder = false;
                }

                var containerPanel = new ColorPanel();
                context.RegisterControl(containerPanel);

                // Beside a details view only the right edge is drawn; on its own the panel has a
                // border on all four sides.
                containerPanel.BorderEdgeStyle = viewControl != null
                    ? BorderEdgeStyle.Right
                    : (BorderEdgeStyle.Top | BorderEdgeStyle.Bottom | BorderEdgeStyle.Left | BorderEdgeStyle.Right);

                containerPanel.MinimumSize = new Size(0, 140);

                ((Control)result).Dock = DockStyle.Fill;
                // The list is added first and the strips after it. Docking works from the end of
                // the collection, so the menu, added last, sits topmost, the find box goes below
                // it, and the list fills the rest.
                containerPanel.Controls.Add((Control)result);

                if (find != null)
                {
                    find.Dock = DockStyle.Top;
                    find.Height = 24;
                    containerPanel.Controls.Add(find);
                }

                if (menuControl != null)
                {
                    menuControl.Dock = DockStyle.Top;
                    menuControl.Height = 24;

                    containerPanel.Controls.Add(menuControl);
                }

                // The container is 250 pixels high and cannot shrink below 140.
                containerPanel.Height = 250;

                result = containerPanel;
            }

            if (viewControl != null)
            {
                // With a details view, the frame holds the view filling the space and the list or
                // its container docked at the left; the view is added first, so the left docked
                // control is laid out first and the view takes the remaining width.
                IFrameControl frameControl = ControlDataTemplate.CreateFrameControl();
                context.RegisterControl(frameControl);

                frameControl.Layout.MinHeight = 140;

                viewControl.Dock = DockStyle.Fill;
                ((Control)frameControl).Controls.Add(viewControl);

                ((Control)result).Width = (gridControl != null && gridControl.MainView.Columns.Count >=5 ? 250 : 200);
                ((Control)result).Dock = DockStyle.Left;
                ((Control)frameControl).Controls.Add((Control)result);

                // The frame is 250 pixels high with a minimum of 140, matching the container
                // panel.
                frameControl.Layout.Height = 250;

                result = frameControl;
            }

            return result;
        }

        /// <summary>
        /// Uses a ready control instance if one is given, otherwise creates the template type with
        /// its parameterless constructor. A template that implements IUITemplateResolver builds the
        /// control itself; that result is returned without being registered or bound here.
        /// </summary>
        protected virtual object CreateCustomControl(IUIViewBuilder context, UIDataControlModel model,
            UICustomControlSettings settings)
        {
            object control = settings.ControlInstance;

            if (control == null)
            {
                if (typeof(IUITemplateResolver).IsAssignableFrom(settings.ControlTemplate))
                {
                    return ((IUITemplateResolver)Activator.CreateInstance(settings.ControlTemplate)).CreateControl(context,
                        model.DataMember);
                }

                control = Activator.CreateInstance(settings.ControlTemplate);
            }

            // ConvertToControl returns the instance or throws for null, so the registered control
            // is never null.
            object convertedControl = ConvertToControl(control);

            context.RegisterControl(convertedControl);

            // The value is bound two-way to the member named by ControlValuePropertyName; without
            // that name the control gets no value binding.
            if (!string.IsNullOrEmpty(settings.ControlValuePropertyName))
            {
                context.AddDataBinding(convertedControl, settings.ControlValuePropertyName, model.DataMember,
                    model.DataMember, true, false);
            }

            return convertedControl;
        }

        /// <summary>
        /// Creates a placeholder for a nested view and records it in context.View.Sections under
        /// the data member. VisitDataControlModel skips customization for such placeholders, and
        /// CreateView treats a page made of one as a nested view.
        /// </summary>
        protected virtual object CreateViewControl(IUIViewBuilder context, UIDataControlModel model,
            UIViewControlSettings settings)
        {
            var placeholderControl = ControlDataTemplate.CreatePlaceholderControl();
            context.RegisterControl(placeholderControl);

            object control = placeholderControl;

            UIViewSection section = new UIViewSection(model.DataMember, placeholderControl);
            context.View.Sections.Add(section);

            return control;
        }
        #endregion
        #region Actions

        protected virtual object CreateButtonControl(IUIViewBuilder context, UIDataControlModel model,
            UIButtonControlSettings settings)
        {
            var control = ControlDataTemplate.CreateButtonControl();
            context.RegisterControl(control);

            // The button's CommandName is bound one-way from the data member, so the model value
            // chooses the command.
            context.AddDataBinding(control, "CommandName", model.DataMember, model.DataMember, true, true);

            return control;
        }
        #endregion
        #endregion

        #region Common
        /// <summary>
        /// Returns the instance unchanged; only null is rejected with NotSupportedException.
        /// Because it is virtual, a subclass can turn other instances into controls here.
        /// </summary>
        protected virtual object ConvertToControl(object controlInstance)
        {
            var result = controlInstance;
            if (result != null)
                return result;

            throw new NotSupportedException();
        }

        /// <summary>
        /// A layout object is used as is, an IControl gives its own Layout, and a plain WinForms
        /// control gets a new ControlLayout wrapper on every call. Anything else gives null, and
        /// callers then skip layout changes.
        /// </summary>
        protected virtual IControlLayout GetControlLayout(object control)
        {
            if (control is IControlLayout layout)
            {
                return layout;
            }

            if (control is IControl iControl)
            {
                return iControl.Layout;
            }

            if (control is Control control2)
            {
                return new ELMEVEX.UI.Forms.Helpers.ControlLayout(control2);
            }

            return null;
        }

        /// <summary>
        /// Aligns a tab's content with the page's AutoSize rule, then picks the tab padding.
        /// Dynamic views get none, placeholders and layout containers get 5, 7, 5, 7, and other
        /// content gets 10 all around.
        /// </summary>
        protected virtual void SetPageChildLayout(ITabbedPage tabbedPage, UIPageModel page, object content)
        {
            IControlLayout layout = GetControlLayout(content);
            if (layout != null)
            {
                if (page.AutoSize)
                {
                    layout.Alignment = ControlLayoutAlignment.DockTop;
                    layout.Height = double.NaN;
                }
                else
                {
                    layout.Alignment = ControlLayoutAlignment.Fill;
                }
            }

            if (content is IDynamicViewControl)
            {
                tabbedPage.Layout.Padding = Thickness.Empty;
            }
            else if (content is IPlaceholderControl || content is ILayoutControl)
            {
                tabbedPage.Layout.Padding = DefaultContainerPadding;
            }
            else
            {
                // Content with a readable and writable bool ShowBorder property has its border
                // turned off and gets no tab padding.
                PropertyInfo borderProperty = content.GetType().GetProperty("ShowBorder", typeof(bool));

                if (borderProperty != null && borderProperty.CanRead && borderProperty.CanWrite)
                {
                    tabbedPage.Layout.Padding = Thickness.Empty;
                    borderProperty.SetValue(content, false, null);
                }
                else
                {
                    tabbedPage.Layout.Padding = DefaultContainerFullPadding;
                }
            }
        }

        /// <summary>
        /// Aligns a child inside a layout container and picks its margin by kind. Dynamic views are
        /// marked partial even when no layout is found for them.
        /// </summary>
        protected virtual void SetChildLayout(ILayoutControl container, object childControl, UIViewModel child)
        {
            IControlLayout layout = GetControlLayout(childControl);

            if (childControl is IDynamicViewControl)
            {
                ((IDynamicViewControl)childControl).PartialView = true;
            }

            if (layout != null)
            {
                // AutoSize children dock to the top. A negative Height means natural height (NaN),
                // a positive Height is used as given, and 0 leaves the height unchanged.
                if (child.AutoSize)
                {
                    layout.Alignment = ControlLayoutAlignment.DockTop;

                    if (child.Height < 0)
                    {
                        layout.Height = double.NaN;
                    }
                    else if (child.Height > 0)
                    {
                        layout.Height = child.Height;
                    }
                }
                else
                {
                    layout.Alignment = ControlLayoutAlignment.Fill;
                }

                // Margins are chosen in order: containers and dynamic views get none, labels get
                // DefaultLabelMargin, borderless static controls get DefaultDescriptionMargin, and
                // every other control gets DefaultControlMargin.
                if (childControl is IDynamicViewControl || childControl is ILayoutControl)
                {
                    layout.Margin = Thickness.Empty;
                }
                else if (child is UILabelModel)
                {
                    layout.Margin = DefaultLabelMargin;
                }
                else if (childControl is IStaticControl statiControl && !statiControl.ShowBorder)
                {
                    layout.Margin = DefaultDescriptionMargin;

                    // A borderless static control that is neither a label nor an edit control is
                    // drawn with the default font colour.
                    if (childControl is Control control &&
                        !(childControl is ILabelControl) &&
                        !(childControl is IEditControl))
                    {
                        control.ForeColor = UIColorResolver.DefaultFontColor;
                    }
                }
                else
                {
                    layout.Margin = DefaultControlMargin;
                }
            }
        }

        #endregion

        #region Settings

        /// <summary>
        /// Spacing values shared by the layout helpers: full padding for plain tab content,
        /// container padding for layouts, and the margins used for labels, descriptions and other
        /// controls.
        /// </summary>
        private readonly Thickness DefaultContainerFullPadding = new Thickness(10, 10, 10, 10);
        private readonly Thickness DefaultContainerPadding = new Thickness(5, 7, 5, 7);
        private readonly Thickness DefaultLabelMargin = new Thickness(2, 3, 0, 0);
        private readonly Thickness DefaultDescriptionMargin = new Thickness(2, 0, 0, 3);
        private readonly Thickness DefaultControlMargin = new Thickness(5, 3, 5, 3);
        #endregion
    }
}
