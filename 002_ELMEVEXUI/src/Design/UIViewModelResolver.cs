/*
 * Turns a described UI model into a tree of page and view models. CreatePageModel picks the
 * top-level elements and builds either a multi-page model, with one page per child group from
 * CreateTabPageModel, or a single content page. Each container goes through CreateLayoutViewModel,
 * which hands off by layout type to the grid, stack or wrap builder. Those builders call
 * CreateViewModel on every child, which recurses through CreateGroupViewModel and ends at
 * CreatePropertyViewModel. Stack, wrap and tab children are ordered by GetElementsInOrder, while
 * grid children are placed by their row and column, and FillCommonProperties copies read and write
 * access onto each model built. OptimizeAccessUp and OptimizeAccessDown walk a finished tree to
 * lift shared access values to a parent and drop values a node repeats from an ancestor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ELMEVEX.UI.Attributes;
using ELMEVEX.UI.Design.ViewModels.Layout;
using ELMEVEX.UI.Design.Models.Controls;
using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Design.ViewModels;

namespace ELMEVEX.UI.Design
{
    /// <summary>
    /// Almost every step is virtual, so a subclass can replace one stage and keep the rest;
    /// CreateViewModel and FillCommonProperties are the exceptions.
    /// </summary>
    public class UIViewModelResolver
    {
        /// <summary>
        /// Builds the root page for a model, gives it the model's descriptor, then runs the
        /// OptimizeAccess hook on the finished page.
        /// </summary>
        public virtual UIPageModel CreatePageModel(UIModel model)
        {
            // Only elements that have a control and no parent group count as top level, so nested
            // elements are reached later through their groups.
            var list = CollectionHelper.Combine<UIElementBase>(model.Properties, model.Groups)
                .Where(x => x.HasControl)
                .Where(x => x.ParentGroup == null)
                .ToList();
            UIPageModel result = null;
            // A single top-level group whose children are all groups and which is laid out as tabs
            // (also by default, as a custom group such as "Tab" has no layout attribute) or a
            // carousel becomes a multi-page model, one page per child group. Anything else
            // falls through to a plain content page.
            if (list.Count == 1)
            {
                var item = list[0] as UIGroup;
                if (item != null)
                {
                    // All is true on an empty sequence, so a lone group with no children that have
                    // controls still becomes a multi-page model, with no pages.
                    if (item.ChildrenWithControls.All(x => x is UIGroup))
                    {
                        if (item.LayoutType == UILayoutEngineType.TabbedPanel || item.LayoutType == UILayoutEngineType.Default || item.LayoutType == UILayoutEngineType.Carousel)
                        {
                            // Carousel layout gives a carousel page model, while TabbedPanel and
                            // Default both give tabbed pages.
                            UIMultiPageModel page = item.LayoutType == UILayoutEngineType.Carousel
                                ? (UIMultiPageModel)new UICarouselPageModel()
                                : new UITabbedPageModel();
                            FillCommonProperties(page, item);
                            foreach (var g in GetElementsInOrder(item.ChildrenWithControls).Cast<UIGroup>())
                            {
                                page.Pages.Add(CreateTabPageModel(g));
                            }
                            result = page;
                        }
                    }
                }
            }
            // Reached when there are zero or several top-level elements, or when the lone one is a
            // property, a group with a non-group child, or a group with some other layout.
            if (result == null)
            {
                var viewModel = CreateLayoutViewModel(
                    list,
                    model.LayoutType
                );
                result = new UIContentPageModel() { Content = viewModel };
            }
            result.Descriptor = model.Descriptor;
            // Must run after Descriptor and the whole content tree are set, because it receives
            // the finished page.
            OptimizeAccess(result);
            return result;
        }

        /// <summary>
        /// Builds one page of a multi-page model from a group. The page is marked partial and takes
        /// the group's icon, label text and access.
        /// </summary>
        protected virtual UIPageModel CreateTabPageModel(UIGroup element)
        {
            var children = element.ChildrenWithControls.ToList();
            // True for properties that sit well in a layout: anything but a list, a view or a
            // multi-line string. A String kind is cast to UIStringControlSettings to read
            // IsMultiline.
            Func<UIProperty, bool> complectPropertyQuery = x => x.Control.Kind != UIControlKind.List
                && x.Control.Kind != UIControlKind.View
                && (x.Control.Kind != UIControlKind.String ||
                    !((UIStringControlSettings)x.Control).IsMultiline);
            // A lone property that is a list, a view or a multi-line string becomes the page
            // content by itself, with no layout around it; every other case gets a layout built
            // with the group's layout type.
            var result = new UIContentPageModel()
            {
                IsPartial = true,
                Icon = element.Icon,
                Title = element.Label?.Display,
                Content = children.Count == 1 && children[0] is UIProperty && !complectPropertyQuery((UIProperty)children[0]) ? CreateViewModel(children[0]) : CreateLayoutViewModel(children, element.LayoutType),
            };
            // Content is a UIDataControlModel only when the lone property's model was used
            // directly; a property with custom commands comes back wrapped in a grid, so it skips
            // this step. The short-circuit also keeps children[0] from being read on an empty
            // list.
            if (result.Content is UIDataControlModel && children[0] is UIProperty)
            {
                var task = (UIProperty)children[0];
                if (task.Control is UIStringControlSettings &&
                    ((UIStringControlSettings)task.Control).IsMultiline)
                {
                    // A multi-line string page must not shrink to its content.
                    // CreatePropertyViewModel can leave AutoSize true for it, for example when its
                    // MinimumLineCount is 15 or less.
                    result.Content.AutoSize = false;
                }
            }
            FillCommonProperties(result, element);
            return result;
        }

        /// <summary>
        /// Chooses the container for a list of sibling elements by layout type. An unknown layout
        /// type throws ArgumentOutOfRangeException.
        /// </summary>
        protected virtual UIViewModel CreateLayoutViewModel(IList<UIElementBase> elements, UILayoutEngineType layoutType)
        {
            // A single unlabelled View property is returned as it is, so it fills the container
            // with no grid or stack around it.
            if (elements.Count == 1 && elements[0].Label == null && elements[0] is UIProperty &&
                ((UIProperty)elements[0]).Control.Kind == UIControlKind.View)
            {
                return CreateViewModel(elements[0]);
            }
            switch (layoutType)
            {
                case UILayoutEngineType.Default:
                case UILayoutEngineType.Table:
                    return CreateGridLayoutModel(elements);
                case UILayoutEngineType.Stack:
                    return CreateStackLayoutModel(elements);
                case UILayoutEngineType.WrapLeftToRight:
                    return CreateWrapLayoutModel(elements, WrapDirection.LeftToRight);
                case UILayoutEngineType.WrapTopDown:
                    return CreateWrapLayoutModel(elements, WrapDirection.TopDown);
                case UILayoutEngineType.WrapRightToLeft:
                    return CreateWrapLayoutModel(elements, WrapDirection.RightToLeft);
                default:
                    throw new ArgumentOutOfRangeException("layoutType", layoutType, null);
                case UILayoutEngineType.TabbedPanel:
                case UILayoutEngineType.Carousel:
                    // A tab or carousel layout used as a plain container becomes a stack only if
                    // every element has no column or column 0 and is a group or unlabelled; any
                    // labelled property or element set to a later column needs a grid instead.
                    if (!elements.All(x => (x.Layout?.Column ?? -1) <= 0 && (x is UIGroup || x.Label == null)))
                    {
                        return CreateGridLayoutModel(elements);
                    }
                    return CreateStackLayoutModel(elements);
            }
        }

        /// <summary>
        /// Stacks the children in the order given by GetElementsInOrder, each turned into its own
        /// view model.
        /// </summary>
        protected virtual UIViewModel CreateStackLayoutModel(IList<UIElementBase> elements)
        {
            var result = new UIStackLayoutModel();
            foreach (var item in GetElementsInOrder(elements))
            {
                result.Children.Add(CreateViewModel(item));
            }
            return result;
        }

        /// <summary>
        /// Expects every element to be a UIGroup: Cast throws InvalidCastException during
        /// enumeration if a property is in the list.
        /// </summary>
        protected virtual UIViewModel CreateWrapLayoutModel(IList<UIElementBase> elements, WrapDirection direction)
        {
            var result = new UIWrapLayoutModel();
            result.Direction = direction;
            foreach (var item in GetElementsInOrder(elements.Cast<UIGroup>()))
            {
                result.Children.Add(CreateViewModel(item));
            }
            return result;
        }

        /// <summary>
        /// Places elements on a grid. Elements with a free explicit position keep it, after gaps in
        /// their row and column numbers are closed up. The rest follow as full-width rows. A label
        /// column is then inserted before each column that holds a labelled, non-Boolean property.
        /// </summary>
        protected virtual UIViewModel CreateGridLayoutModel(IList<UIElementBase> elements)
        {
            var result = new UIGridLayoutModel();
            var tempList = new List<Tuple<UIElementBase, UIGridLayoutModel.Child>>();
            var layoutList = new List<Tuple<UIElementBase, UIGridLayoutModel.Child>>();
            foreach (var item in elements)
            {
                var model = new UIGridLayoutModel.Child(CreateViewModel(item));
                // Negative positions are clamped to 0; spans are copied as given.
                if (item.Layout?.HasRowOrColumn ?? false)
                {
                    model.Row = Math.Max(0, item.Layout.Row);
                    model.Column = Math.Max(0, item.Layout.Column);
                    model.RowSpan = item.Layout.RowSpan;
                    model.ColumnSpan = item.Layout.ColumnSpan;
                }
                // Elements with no explicit position, or whose cell overlaps one already placed,
                // go to layoutList and are later appended as full-width rows at the bottom.
                if (item.Layout?.HasRowOrColumn != true ||
                    tempList.Any(x => x.Item2.IntersectsWith(model)))
                {
                    layoutList.Add(Tuple.Create(item, model));
                }
                else
                {
                    tempList.Add(Tuple.Create(item, model));
                }
            }
            #region Rows

            // row is the compacted row index being filled, and count is the last declared row
            // number seen.
            int row = 0;
            {
                int count = 0;
                bool lastRowCreated = false;
                {
                    // Rows are walked in declared order, so each new declared row number maps to
                    // the next compacted index. For example, declared rows 0, 3, 3, 7 become 0, 1,
                    // 1, 2.
                    var temp = tempList.OrderBy(x => x.Item2.Row).ThenBy(x => x.Item2.Column).ToList();
                    for (int i = 0; i < temp.Count; i++)
                    {
                        var m = temp[i].Item2;
                        var e = temp[i].Item1;
                        // Starts a new row. Before moving on, the row just finished gets a default
                        // definition if none of its elements made one; at i == 0 there is no
                        // finished row.
                        if (m.Row > count)
                        {
                            if (!lastRowCreated && i > 0)
                            {
                                result.RowDefinitions.Add(default(UIGridLayoutModel.RowDefinition));
                            }
                            // diff counts the declared rows skipped. For rows 0 then 3: diff = 3 -
                            // 0 - 1 = 2, row becomes 1, and the element moves from row 3 to row 1.
                            int diff = m.Row - row - (i == 0 ? 0 : 1);
                            row += i == 0 ? 0 : 1;
                            count = m.Row;
                            lastRowCreated = false;
                            m.Row = row;
                            // Earlier elements whose span reaches the new row lose the skipped
                            // rows from their span, but always keep at least one row.
                            if (diff > 0)
                            {
                                for (int j = i - 1; j >= 0; j--)
                                {
                                    if (temp[j].Item2.Row + temp[j].Item2.RowSpan > row)
                                    {
                                        temp[j].Item2.RowSpan = Math.Max(1, temp[j].Item2.RowSpan - diff);
                                    }
                                }
                            }
                        }
                        else if (m.Row > row)
                        {
                            // Reached for a later element of the same declared row, which takes
                            // that row's compacted index.
                            m.Row = row;
                        }
                        // Each row gets at most one definition, from its first element that asks
                        // for a size. AutoSize gives a default GridLength; Absolute or Fill uses
                        // RowSize, cut to an int.
                        if (!lastRowCreated)
                        {
                            if (e.Layout != null && e.Layout.RowSizeMode != SizeMode.Default)
                            {
                                var len = e.Layout.RowSizeMode == SizeMode.AutoSize
                                    ? new GridLength()
                                    : new GridLength(e.Layout.RowSizeMode == SizeMode.Absolute ? GridUnitType.Absolute : GridUnitType.Fill, (int)e.Layout.RowSize);
                                result.RowDefinitions.Add(new UIGridLayoutModel.RowDefinition
                                {
                                    Height = len
                                });
                                lastRowCreated = true;
                            }
                            else if (!m.Content.AutoSize && m.RowSpan == 1)
                            {
                                // A single-row element that must not shrink to its content makes
                                // its row Fill.
                                result.RowDefinitions.Add(new UIGridLayoutModel.RowDefinition(GridUnitType.Fill));
                                lastRowCreated = true;
                            }
                        }
                    }
                    // Closes the last row. With no positioned elements this still adds row 0, so
                    // the appended full-width elements start at row 1.
                    if (!lastRowCreated)
                    {
                        result.RowDefinitions.Add(default(UIGridLayoutModel.RowDefinition));
                    }
                    // Spans that run past the last compacted row are cut to end on it.
                    foreach (var item in temp)
                    {
                        if (item.Item2.Row + item.Item2.RowSpan - 1 > row)
                        {
                            item.Item2.RowSpan = row - item.Item2.Row + 1;
                        }
                    }
                }
            }

            #endregion Rows
            #region Columns

            int column = 0;
            {
                int count = 0;
                bool lastColumnCreated = false;
                {
                    // Columns are compacted in the same way as rows, walking by column and then
                    // row.
                    var temp = tempList.OrderBy(x => x.Item2.Column).ThenBy(x => x.Item2.Row).ToList();
                    for (int i = 0; i < temp.Count; i++)
                    {
                        var m = temp[i].Item2;
                        var e = temp[i].Item1;
                        if (m.Column > count)
                        {
                            if (!lastColumnCreated && i > 0)
                            {
                                // A column with no sizing element gets Fill 1 here, unlike rows,
                                // which get a default definition.
                                result.ColumnDefinitions.Add(new UIGridLayoutModel.ColumnDefinition()
                                {
                                    Width = new GridLength(GridUnitType.Fill, 1)
                                });
                            }
                            int diff = m.Column - column - (i == 0 ? 0 : 1);
                            column += i == 0 ? 0 : 1;
                            count = m.Column;
                            lastColumnCreated = false;
                            m.Column = column;
                            if (diff > 0)
                            {
                                for (int j = i - 1; j >= 0; j--)
                                {
                                    if (temp[j].Item2.Column + temp[j].Item2.ColumnSpan > column)
                                    {
                                        temp[j].Item2.ColumnSpan = Math.Max(1, temp[j].Item2.ColumnSpan - diff);
                                    }
                                }
                            }
                        }
                        else if (m.Column > column)
                        {
                            m.Column = column;
                        }
                        if (!lastColumnCreated && e.Layout != null)
                        {
                            // A Default size mode with a size other than 1 still defines the column,
                            // using the stated size.
                            if (e.Layout.ColumnSizeMode != SizeMode.Default || e.Layout.ColumnSize != 1)
                            {
                                var len = e.Layout.ColumnSizeMode == SizeMode.AutoSize
                                    ? new GridLength()
                                    : new GridLength(e.Layout.ColumnSizeMode == SizeMode.Absolute ? GridUnitType.Absolute : GridUnitType.Fill, e.Layout.ColumnSize);

                                result.ColumnDefinitions.Add(new UIGridLayoutModel.ColumnDefinition()
                                {
                                    Width = len
                                });
                                lastColumnCreated = true;
                            }
                        }
                    }

                    // The last column, or the only one when no element is positioned, gets Fill 1
                    // if nothing sized it.
                    if (!lastColumnCreated)
                    {
                        result.ColumnDefinitions.Add(new UIGridLayoutModel.ColumnDefinition()
                        {
                            Width = new GridLength(GridUnitType.Fill, 1)
                        });
                    }
                    // Spans that run past the last compacted column are cut to end on it.
                    foreach (var item in temp)
                    {
                        if (item.Item2.Column + item.Item2.ColumnSpan - 1 > column)
                        {
                            item.Item2.ColumnSpan = column - item.Item2.Column + 1;
                        }
                    }
                    // Each element left aside gets its own new row below all others, starting at
                    // column 0 and spanning every compacted column. Its row is Auto when its
                    // content sizes itself, otherwise Fill.
                    for (int i = 0; i < layoutList.Count; i++)
                    {
                        var item = layoutList[i];
                        item.Item2.Row = ++row;
                        item.Item2.Column = 0;
                        item.Item2.RowSpan = 1;
                        item.Item2.ColumnSpan = column + 1;
                        tempList.Add(item);
                        //rows
                        result.RowDefinitions.Add(new UIGridLayoutModel.RowDefinition(item.Item2.Content.AutoSize ? GridUnitType.Auto : GridUnitType.Fill));
                    }
                    {
                        // If any labelled property is not a Boolean control, each column holding one
                        // gets an extra label column inserted to its left. grouping maps an
                        // original column index to its shifted index, and groupingMap marks which
                        // columns gained a label column.
                        if (tempList.Any(x => x.Item1 is UIProperty && x.Item1.Label?.Display != null))
                        {
                            var grouping = Enumerable.Range(0, result.ColumnDefinitions.Count).ToArray();
                            var groupingMap = Enumerable.Repeat(false, grouping.Length).ToArray();
                            // Walks columns from last to first, so inserting a definition at i
                            // only shifts columns already handled. Example with columns 0 and 1
                            // both labelled: grouping goes [0,1] to [0,2] to [1,3], giving four
                            // definitions with the labels in columns 0 and 2.
                            for (int i = (result.ColumnDefinitions.Count - 1); i >= 0; i--)
                            {
                                int ci = i;
                                // Only an element's starting column is checked; a labelled
                                // property that merely spans into a column does not give that
                                // column a label.
                                if (tempList.Any(x => x.Item2.Column == ci && x.Item1 is UIProperty && x.Item1.Label?.Display != null && ((UIProperty)x.Item1).Control.Kind != UIControlKind.Boolean))
                                {
                                    for (int j = i; j < grouping.Length; j++)
                                    {
                                        grouping[j]++;
                                    }
                                    groupingMap[i] = true;
                                    result.ColumnDefinitions.Insert(i, default(UIGridLayoutModel.ColumnDefinition));
                                }
                            }
                            foreach (var pair in tempList)
                            {
                                var m = pair.Item2;
                                UILabelModel label = null;
                                // The label takes the cell just left of the control, in the same
                                // row, and spans one row and one column whatever the control
                                // spans.
                                if (pair.Item1 is UIProperty && pair.Item1.Label?.Display != null && ((UIProperty)pair.Item1).Control.Kind != UIControlKind.Boolean)
                                {
                                    label = new UILabelModel
                                    {
                                        Text = pair.Item1.Label.Display,
                                        Link = pair.Item1.Label.Link,
                                        Style = pair.Item1.Label.Style,
                                        ReadAccess = pair.Item1.ReadAccess,
                                    };
                                    result.Children.Add(new UIGridLayoutModel.Child(label)
                                    {
                                        Row = m.Row,
                                        Column = grouping[m.Column] - 1,
                                    });
                                    // The label is now a separate grid child, so it is removed
                                    // from the control's metadata.
                                    if (pair.Item2.Content is UIDataControlModel)
                                    {
                                        ((UIDataControlModel)pair.Item2.Content).SetMetadata("Label", null);
                                    }
                                }
                                // A labelled control covers only its own column. An unlabelled
                                // element in a column that has a label column also covers that
                                // label column, starting one column further left. Each extra
                                // spanned column adds 2 if it gained a label column, otherwise 1.
                                int columnSpan = (label != null || !groupingMap[m.Column]) ? 1 : 2;
                                for (int j = 1; j < m.ColumnSpan; j++)
                                {
                                    columnSpan += groupingMap[m.Column + j] ? 2 : 1;
                                }
                                // For example, an unlabelled element at column 0 spanning 2, where
                                // both columns gained labels, ends at column 1 - 1 = 0 with span 2
                                // + 2 = 4.
                                m.Column = grouping[m.Column] - (label == null && groupingMap[m.Column] ? 1 : 0);
                                m.ColumnSpan = columnSpan;
                                result.Children.Add(pair.Item2);
                            }
                        }
                        else
                        {
                            // With no labels, every child keeps the compacted position set above.
                            foreach (var pair in tempList)
                            {
                                result.Children.Add(pair.Item2);
                            }
                        }
                        return result;
                    }
                }
            }

            #endregion Columns
        }
        /// <summary>
        /// Any element that is not a UIProperty is cast to UIGroup, so another kind of element
        /// throws InvalidCastException.
        /// </summary>
        protected UIViewModel CreateViewModel(UIElementBase element)
        {
            if (element is UIProperty)
            {
                return CreatePropertyViewModel((UIProperty)element);
            }
            return CreateGroupViewModel((UIGroup)element);
        }

        /// <summary>
        /// Builds the view model for a group nested inside a layout.
        /// </summary>
        protected virtual UIViewModel CreateGroupViewModel(UIGroup element)
        {
            // A group whose children are all groups is shown as embedded tabs, also for Carousel
            // layout here, and also when it has no children. The tabs are wrapped in a
            // UIPageViewModel so they fit in a layout.
            if (element.ChildrenWithControls.All(x => x is UIGroup))
            {
                if (element.LayoutType == UILayoutEngineType.TabbedPanel || element.LayoutType == UILayoutEngineType.Default || element.LayoutType == UILayoutEngineType.Carousel)
                {
                    var page = new UITabbedPageModel
                    {
                        IsPartial = true
                    };
                    foreach (var y in GetElementsInOrder(element.ChildrenWithControls).Cast<UIGroup>())
                    {
                        page.Pages.Add(CreateTabPageModel(y));
                    }
                    var model = new UIPageViewModel();
                    model.Page = page;
                    // Access is copied onto the inner page, not onto the UIPageViewModel wrapper.
                    FillCommonProperties(page, element);
                    return model;
                }
            }
            // Any other group becomes a titled box whose content is laid out with the group's own
            // layout type.
            var result = new UIGroupViewModel
            {
                Icon = element.Icon,
                Title = element.Label?.Display,
                Content = CreateLayoutViewModel(element.ChildrenWithControls.ToList(), element.LayoutType)
            };
            FillCommonProperties(result, element);
            return result;
        }

        /// <summary>
        /// Wraps a property in a data control bound by the property's name, and in a one-row grid
        /// when the control has custom commands.
        /// </summary>
        protected virtual UIViewModel CreatePropertyViewModel(UIProperty element)
        {
            var model = new UIDataControlModel()
            {
                DataMember = element.Name,
                ControlSettings = element.Control,
                Description = element.Description
            };
            // Fill row sizing always stops the control from shrinking to its content.
            if (element.Layout != null && element.Layout.RowSizeMode == SizeMode.Fill)
            {
                model.AutoSize = false;
            }
            else
            {
                // A control sizes to its content when it has an explicit Absolute or AutoSize row
                // size. Otherwise it does so unless it is a list or a multi-line string needing
                // more than 15 lines.
                model.AutoSize = (element.Layout != null &&
                                  element.Layout.RowSizeMode != SizeMode.Fill &&
                                  element.Layout.RowSizeMode != SizeMode.Default) ||
                                 (!(element.Control is UIListControlSettings) &&
                                  (!(element.Control is UIStringControlSettings) ||
                                   !((UIStringControlSettings)element.Control).IsMultiline ||
                                   ((UIStringControlSettings)element.Control).MinimumLineCount <= 15));
            }
            if (element.Layout != null && element.Layout.RowSizeMode == SizeMode.Absolute)
            {
                // An Absolute row size of 1 or less gives a height of 0.
                model.Height = element.Layout.RowSize > 1 ? element.Layout.RowSize : 0;
            }
            FillCommonProperties(model, element);
            // A Boolean control keeps its label in metadata, because the grid creates no separate
            // label for it.
            if (element.Control.Kind == UIControlKind.Boolean)
            {
                model.SetMetadata("Label", element.Label);
            }
            // The control takes the Fill column 0, and each command adds an Auto column with a
            // button. Children.Count before each add equals that button's column index, because
            // the control is child 0.
            if (element.Control.CustomCommands.Count > 0)
            {
                var result = new UIGridLayoutModel();
                result.RowDefinitions.Add(new UIGridLayoutModel.RowDefinition(GridUnitType.Auto));
                result.ColumnDefinitions.Add(new UIGridLayoutModel.ColumnDefinition(GridUnitType.Fill));
                result.Children.Add(new UIGridLayoutModel.Child(model, 0, 0));
                foreach (var item in element.Control.CustomCommands)
                {
                    var button = new UIButtonModel { Command = item };
                    result.ColumnDefinitions.Add(new UIGridLayoutModel.ColumnDefinition(GridUnitType.Auto));
                    result.Children.Add(new UIGridLayoutModel.Child(button, 0, result.Children.Count));
                }
                return result;
            }
            return model;
        }

        /// <summary>
        /// Copies only the access values. Icon and title are set by the callers themselves.
        /// </summary>
        private void FillCommonProperties(UIVisualModel model, UIElementBase element)
        {
            model.ReadAccess = element.ReadAccess;
            model.WriteAccess = element.WriteAccess;
        }

        /// <summary>
        /// Orders elements by Order, then Row, then Column. A null or negative value counts as
        /// int.MaxValue and sorts last. On a tie, groups come before properties, then the sort is
        /// by label text, or by name when there is no label. The query is deferred and runs on each
        /// enumeration.
        /// </summary>
        protected virtual IEnumerable<UIElementBase> GetElementsInOrder(IEnumerable<UIElementBase> groups)
        {
            Func<int?, int> orderGetter = x => x == null || x.Value < 0 ? int.MaxValue : x.Value;
            var query = from x in groups
                        let order = orderGetter(x.Layout?.Order)
                        let row = orderGetter(x.Layout?.Row)
                        let column = orderGetter(x.Layout?.Column)
                        orderby order, row, column, x is UIProperty, x.Label?.Display?.Text.ToString() ?? x.Name
                        select x;
            return query;
        }

        /// <summary>
        /// Runs on the finished page at the end of CreatePageModel. The base does nothing, so
        /// access stays as FillCommonProperties set it.
        /// </summary>
        protected virtual void OptimizeAccess(UIPageModel page)
        {
        }

        /// <summary>
        /// Fills missing access on each node from its children, bottom up. Children are handled
        /// first, so a node sees values already lifted from below.
        /// </summary>
        protected virtual void OptimizeAccessUp(UIVisualModel model)
        {
            // Nodes that are not trees, such as data controls, are left unchanged.
            var tree = model as IUIVisualModelTree;
            if (tree == null)
            {
                return;
            }
            foreach (var child in tree.GetChildren())
            {
                OptimizeAccessUp(child);
            }
            // A node with no read access takes its first child's value, but only if every child
            // has the same value (compared with !=). Otherwise it stays or goes back to null. A
            // node with no children, or whose first child has none, stays null. A value the node
            // already has is never replaced.
            if (model.ReadAccess == null)
            {
                int count = 0;
                foreach (var child in tree.GetChildren())
                {
                    if (model.ReadAccess == null)
                    {
                        if (count > 0)
                        {
                            break;
                        }
                        if (child.ReadAccess == null)
                        {
                            break;
                        }
                        model.ReadAccess = child.ReadAccess;
                    }
                    else if (model.ReadAccess != child.ReadAccess)
                    {
                        model.ReadAccess = null;
                        break;
                    }
                    count++;
                }
            }
            // Same rule for write access. Returning instead of breaking has the same effect,
            // because this is the last step.
            if (model.WriteAccess == null)
            {
                int count = 0;
                foreach (var child in tree.GetChildren())
                {
                    if (model.WriteAccess == null)
                    {
                        if (count > 0)
                        {
                            break;
                        }
                        if (child.WriteAccess == null)
                        {
                            return;
                        }
                        model.WriteAccess = child.WriteAccess;
                    }
                    else if (model.WriteAccess != child.WriteAccess)
                    {
                        model.WriteAccess = null;
                        return;
                    }
                    count++;
                }
            }
        }

        /// <summary>
        /// Clears access on a node when an ancestor already holds the same value; list holds the
        /// ancestors' values and should start empty.
        /// </summary>
        protected virtual void OptimizeAccessDown(UIVisualModel item, Stack<UIElementAccess> list)
        {
            if (item is IUIVisualModelTree)
            {
                // The node's own values are pushed before its children are visited and popped in
                // reverse order afterwards, so each child sees the values of all its ancestors and
                // the stack is back as it was on return.
                if (item.ReadAccess != null)
                {
                    list.Push(item.ReadAccess);
                }
                if (item.WriteAccess != null)
                {
                    list.Push(item.WriteAccess);
                }
                foreach (var child in ((IUIVisualModelTree)item).GetChildren())
                {
                    OptimizeAccessDown(child, list);
                }
                if (item.WriteAccess != null)
                {
                    list.Pop();
                }
                if (item.ReadAccess != null)
                {
                    list.Pop();
                }
            }

            // Children are handled before this point, so they are compared with this node's values
            // from before it was cleared. Read and write values share one stack, so a match with
            // either kind clears the value.
            if (list.Count > 0)
            {
                if (item.ReadAccess != null && list.Contains(item.ReadAccess))
                {
                    item.ReadAccess = null;
                }
                if (item.WriteAccess != null && list.Contains(item.WriteAccess))
                {
                    item.WriteAccess = null;
                }
            }
        }
    }
}
