/*
 * Converts between the row handles of an IGridView and the row objects behind them, for both
 * selection and check state, and builds grid column definitions from a data source's item
 * properties. Each getter maps handles to objects through GetRow, and each setter first clears the
 * state and then maps items back to handles, skipping any item without a valid handle.
 * CreateColumnsFromDataSource reads UIListColumnAttribute from each property to choose, order,
 * size and align the columns, and attaches image and link providers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using ELMEVEX.ComponentModel;
using ELMEVEX.Drawing;
using ELMEVEX.UI.Attributes;

namespace ELMEVEX.UI.Desktop.Controls.Grids
{
    /// <summary>
    /// Metody rozszerzające możliwość wykorzystania interfejsu <see cref="ELMEVEX.UI.Desktop.Controls.Grids.IGridView"/> w bardziej uniwersalny sposób.
    /// </summary>
    public static class GridViewExtensions
    {
        /// <summary>
        /// Pobierz zaznaczony wiersze.
        /// </summary>
        /// <param name="view">Interfejs kontrolki.</param>
        public static object[] GetSelectedRows(this IGridView view)
        {
            int[] handles = view.GetSelectedRowsHandles();
            // With no selected handles, the focused row stands in as a one-item selection, except
            // in CheckBoxes select mode, where the result is empty even if a row is focused.
            if (handles.Length == 0)
            {
                object focusedRow = view.FocusedRow;
                if (focusedRow != null && view.SelectMode != GridControlSelectMode.CheckBoxes)
                {
                    return new object[] { focusedRow };
                }
                return Boxes.EmptyObjectArray;
            }

            object[] items = new object[handles.Length];
            for (int i = 0; i < handles.Length; i++)
            {
                // The result keeps the order of the handle array returned by
                // GetSelectedRowsHandles.
                items[i] = view.GetRow(handles[i]);
            }

            return items;
        }

        /// <summary>
        /// Ustaw zaznaczony wiersze.
        /// </summary>
        /// <param name="view">Interfejs kontrolki.</param>
        /// <param name="items">Zaznaczone wiersze.</param>
        public static void SetSelectedRows(this IGridView view, IEnumerable<object> items)
        {
            try
            {
                // ClearSelection runs first, so the given items replace the selection rather than
                // extend it; EndSelection sits in finally so the Begin/End pair stays balanced
                // even if a lookup throws.
                view.BeginSelection();
                view.ClearSelection();

                if (items != null)
                {
                    // The handle map is fetched once and each item is looked up in it; null items,
                    // items missing from the map and items with an invalid handle are skipped
                    // silently.
                    IDictionary<object, int> rowHandles = view.GetRowHandles();
                    foreach (object item in items)
                    {
                        int h;
                        if (item != null && rowHandles.TryGetValue(item, out h) && view.IsValidRowHandle(h))
                        {
                            view.SelectRow(h);
                        }
                    }
                }
            }
            finally
            {
                view.EndSelection();
            }
        }

        /// <summary>
        /// Pobierz zaznaczony wiersze.
        /// </summary>
        /// <param name="view">Interfejs kontrolki.</param>
        public static object[] GetCheckedRows(this IGridView view)
        {
            int[] handles = view.GetCheckedRowsHandles();
            if (handles.Length == 0)
            {
                return Boxes.EmptyObjectArray;
            }

            object[] items = new object[handles.Length];
            for (int i = 0; i < handles.Length; i++)
            {
                items[i] = view.GetRow(handles[i]);
            }

            return items;
        }

        /// <summary>
        /// Ustaw zaznaczone wiersze.
        /// </summary>
        /// <param name="view">Interfejs kontrolki.</param>
        /// <param name="items">Zaznaczone wiersze.</param>
        public static void SetCheckedRows(this IGridView view, IEnumerable<object> items)
        {
            // Unlike SetSelectedRows, this method has no Begin/End bracket and looks up each
            // handle with GetRowHandle; a null items argument just clears all checks.
            view.ClearChecked();
            if (items != null)
            {
                foreach (object item in items)
                {
                    int h = view.GetRowHandle(item);
                    if (view.IsValidRowHandle(h))
                    {
                        view.CheckRow(h);
                    }
                }
            }
        }

        /// <summary>
        /// Utwórz listę kolumn do zdefiniowania w kontrolce typu tabelarycznego.
        /// </summary>
        /// <param name="dataSource">Źródło danych dla kolekcji.</param>
        /// <returns>Utworzona kolekcja kolumn do zdefiniowania.</returns>
        public static IList<ListColumn> CreateColumnsFromDataSource(object dataSource)
        {
            // Only properties carrying UIListColumnAttribute become columns. An Order of -1 is
            // treated as int.MaxValue, so unordered columns go last, and ties sort by display
            // name: Orders 2, -1 and 0 come out as 0, 2, -1.
            var properties = dataSource.GetItemProperties().Cast<PropertyDescriptor>();
            var columnInfos = properties.Select(i =>
                new
                {
                    Property = i,
                    Layout = i.Attributes.GetFirstOrDefault<UIListColumnAttribute>(),
                    Description = UIMemberDescriptor.Create(i)
                })
                .Where(p => p.Layout != null)
                .OrderBy(p => p.Layout.Order == -1 ? int.MaxValue : p.Layout.Order)
                .ThenBy(p => p.Description.DisplayName)
                .ToList();

            // When no property has the attribute, the item type's default property becomes the
            // single column, laid out by a new attribute's default values.
            if (columnInfos.Count == 0)
            {
                var defaultPropertyDescriptor = TypeDescriptor.GetDefaultProperty(dataSource.GetItemType());
                if (defaultPropertyDescriptor != null)
                {
                    var defaultColumn = new { Property = defaultPropertyDescriptor, Layout = new UIListColumnAttribute(), Description = UIMemberDescriptor.Create(defaultPropertyDescriptor) };
                    columnInfos.Add(defaultColumn);
                }
            }

            List<ListColumn> columns = new List<ListColumn>();
            int visibleColumnsCount = 0;
            // If any Fill column has a Size below 10, every Fill column's width is multiplied by
            // 10 further down. For example, Fill sizes 3, 7 and 15 become 30, 70 and 150, so their
            // ratio stays the same.
            bool hasSmallRelativeColumns = columnInfos.Any(x => x.Layout.SizeMode == UIListColumnSizeMode.Fill && x.Layout.Size < 10);
            foreach (var info in columnInfos)
            {
                // Nullable is unwrapped only for the alignment check, so int? aligns like int,
                // while ColumnType keeps the declared type.
                Type propertyType = Nullable.GetUnderlyingType(info.Property.PropertyType) ?? info.Property.PropertyType;
                TypeCode propertyTypeCode = Type.GetTypeCode(propertyType);

                // Hidden columns get VisibleIndex -1 and do not advance the counter, so visible
                // columns are numbered from 0 in sort order without gaps: visible, hidden, visible
                // gives 0, -1, 1.
                ListColumn c = new ListColumn
                {
                    Name = info.Property.Name,
                    FieldName = info.Property.Name,
                    Caption = info.Description.DisplayName,
                    ColumnType = info.Property.PropertyType,
                    Editable = !info.Property.IsReadOnly,
                    Visible = !info.Layout.Hidden,
                    VisibleIndex = info.Layout.Hidden ? -1 : visibleColumnsCount++,
                    UseInSearch = info.Layout.UseInSearch,
                    Attributes = info.Property.Attributes
                };

                // Icon columns get no custom image provider; every other column gets one built
                // from its property type.
                if (info.Layout.ColumnType != UIListColumnType.Icon)
                {
                    c.CustomImageProvider = ImageProvider.CreateImageProvider(info.Property.PropertyType);
                }

                // LinkProperty names another item property, matched by exact name among all
                // properties, including those without the attribute; if no property has that name,
                // the column gets no link provider.
                if (info.Layout.LinkProperty != null)
                {
                    PropertyDescriptor linkPropertyDescriptor = properties.FirstOrDefault(x => x.Name == info.Layout.LinkProperty);
                    if (linkPropertyDescriptor != null)
                    {
                        c.CustomLinkProvider = new LinkProvider(linkPropertyDescriptor);
                    }
                }

                // Link columns are icon-only with a fixed width of 22, and the attribute's Size
                // and SizeMode are ignored.
                if (info.Layout.ColumnType == UIListColumnType.Link)
                {
                    c.IsIconOnly = true;
                    c.WidthMode = GridColumnSizeMode.Absolute;
                    c.MinimumWidth = 22;
                    c.Width = 22;
                }
                else
                {
                    c.IsIconOnly = typeof(Image).IsAssignableFrom(info.Property.PropertyType);
                    // SizeMode is cast straight to GridColumnSizeMode, so the two enums must keep
                    // matching underlying values.
                    c.WidthMode = (GridColumnSizeMode)info.Layout.SizeMode;
                    c.MinimumWidth = 1;
                    c.Width = c.WidthMode == GridColumnSizeMode.Fill & hasSmallRelativeColumns ? info.Layout.Size * 10 : info.Layout.Size;
                }

                // An explicit alignment wins. Otherwise types from SByte to Decimal in TypeCode
                // order (the integer types, Single, Double, Decimal) align Far; enums are excluded
                // because their TypeCode is that of their underlying integer.
                if (info.Layout.HorizontalAlignment != HorizontalAlignment.Default)
                {
                    c.HorizontalAlignment = info.Layout.HorizontalAlignment;
                }
                else if (!propertyType.IsEnum && propertyTypeCode >= TypeCode.SByte && propertyTypeCode <= TypeCode.Decimal)
                {
                    c.HorizontalAlignment = HorizontalAlignment.Far;
                }

                c.DisplayFormat = info.Layout.Format;

                columns.Add(c);
            }

            // This happens only when no property has the attribute and there is no default
            // property; the placeholder gives the control at least one non-editable column with an
            // empty field name.
            if (columns.Count == 0)
            {
                columns.Add(new ListColumn { FieldName = string.Empty, Editable = false });
            }

            return columns;
        }

        /// <summary>
        /// Dostawca danych dla hiperłączy.
        /// </summary>
        private class LinkProvider : ILinkProvider
        {
            /// <summary>
            /// Informacja o właściwości dostawcy danych.
            /// </summary>
            private readonly PropertyDescriptor m_descriptor;

            /// <summary>
            /// Konstruktor domyślny.
            /// </summary>
            /// <param name="descriptor">Informacja o właściwości dostawcy danych.</param>
            public LinkProvider(PropertyDescriptor descriptor)
            {
                m_descriptor = descriptor;
            }

            /// <summary>
            /// Pobierz dane opisujące cel hiperłącza.
            /// </summary>
            /// <param name="obj">Obiekt powiązany z hiperłączem.</param>
            /// <returns>Cel hiperłącza.</returns>
            public object GetLinkData(object obj)
            {
                // The link target is the linked property's value read from the given row object.
                return m_descriptor.GetValue(obj);
            }
        }
    }
}
