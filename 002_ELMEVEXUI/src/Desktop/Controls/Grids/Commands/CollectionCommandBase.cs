using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace ELMEVEX.UI.Desktop.Controls.Grids.Commands
{
    /// <summary>
    /// Bazowa klasa dla komend zarządzania kolekcjami, takimi jak dodawanie, usuwanie oraz ustawienie pierwszeństwa.
    /// </summary>
    internal abstract class CollectionCommandBase : UICommand<IListBaseControl>
    {
        /// <summary>
        /// This caches the first creatable subtype found by an assembly scan, so later status
        /// checks for a compatible item type can skip the scan.
        /// </summary>
        private Type m_firtsAddType;

        /// <summary>
        /// Sprawdź, czy dla dostarczonego źródła danych można zainicjować dodawnie. 
        /// </summary>
        /// <param name="dataSource">Źródło obsługujące dodawanie.</param>
        /// <returns>Informacja czy dodawaine jest możliwe.</returns>
        protected bool CanAdd(object dataSource)
        {
            return CheckOrAdd(null, dataSource, true);
        }

        /// <summary>
        /// Dodaj obiekt do określonego źródła danych.
        /// </summary>
        /// <param name="control">Kontrolka skojarzona ze źródłem danych.</param>
        /// <param name="dataSource">Źródło obsługujące dodawanie.</param>
        protected void Add(IListBaseControl control, object dataSource)
        {
            CheckOrAdd(control, dataSource, false);
        }

        /// <summary>
        /// Sprawdź lub dodaj element do źródła danych.
        /// </summary>
        /// <param name="control">Kontrolka skojarzona ze źródłem danych.</param>
        /// <param name="dataSource">Źródło obsługujące dodawanie.</param>
        /// <param name="checkOnly">Informacja czy tylko czy sprawdzić mozliwość dodawanie, czy od razu wykonać akcję.</param>
        /// <returns>Informacja czy dodawaine jest możliwe.</returns>
        private bool CheckOrAdd(IListBaseControl control, object dataSource, bool checkOnly)
        {
            // Order of preference: the binding list's own AddNew, then a direct instance of the
            // item type, then creatable subtypes from the item type's assembly.
            if (!dataSource.AllowAdd())
            {
                return false;
            }

            IBindingList bindingList = dataSource as IBindingList;
            if (bindingList != null && bindingList.AllowNew)
            {
                if (!checkOnly)
                {
                    // AddNew both creates and adds the item, so it is only focused here and not
                    // added a second time.
                    SelectItem(control, bindingList.AddNew());
                }
                return true;
            }

            Type itemType = dataSource.GetItemType();
            // An unknown or object item type gives nothing concrete to create, so adding is
            // refused.
            if (itemType == null || itemType == typeof(object))
            {
                return false;
            }

            if (CanAddNewInstance(itemType))
            {
                if (!checkOnly)
                {
                    AddItem(control, dataSource, itemType);
                }
                return true;
            }

            // The check only looks for at least one subtype, which keeps status queries cheap,
            // while the real add lists all subtypes sorted by display name.
            if (checkOnly)
            {
                return HasAddTypes(itemType);
            }

            var addTypes = GetAddTypes(itemType)
                .Select(i => Tuple.Create(i, UIMemberDescriptor.Create(i)))
                .OrderBy(i => i.Item2.DisplayName)
                .ToArray();

            // A single candidate is added at once; with several, a context menu at the cursor lets
            // the user choose, and the add happens later from the menu click.
            if (addTypes.Length == 1)
            {
                AddItem(control, dataSource, addTypes[0].Item1);
            }
            else
            {
                var contextMenu = new ContextMenuStrip();
                foreach (var info in addTypes)
                {
                    // The type is copied into a local so each menu item's lambda captures its own
                    // type.
                    Type type = info.Item1;
                    contextMenu.Items.Add(info.Item2.DisplayName, info.Item2.GetImage(), (s, e) => AddItem(control, dataSource, type));
                }

                contextMenu.Show(Cursor.Position);
            }

            return true;
        }

        /// <summary>
        /// Dodaj element do określonej kolekcji.
        /// </summary>
        /// <param name="control">Kontrolka skojarzona ze źródłem danych.</param>
        /// <param name="dataSource">Źródło obsługujące dodawanie.</param>
        /// <param name="itemType">Typ tworzonego elementu.</param>
        private void AddItem(IListBaseControl control, object dataSource, Type itemType)
        {
            var newItem = Activator.CreateInstance(itemType);
            AddItem(control, dataSource, newItem);
        }

        /// <summary>
        /// Dodaj element do określonej kolekcji.
        /// </summary>
        /// <param name="control">Kontrolka skojarzona ze źródłem danych.</param>
        /// <param name="dataSource">Źródło obsługujące dodawanie.</param>
        /// <param name="item">Obiekt do dodania.</param>
        private void AddItem(IListBaseControl control, object dataSource, object item)
        {
            dataSource.Add(item);
            SelectItem(control, item);
        }

        /// <summary>
        /// Wybierz wskazany element.
        /// </summary>
        /// <param name="control">Kontrolka skojarzona ze źródłem danych.</param>
        /// <param name="item">Obiekt do wybrania.</param>
        protected void SelectItem(IListBaseControl control, object item)
        {
            control.FocusedRow = item;
        }

        /// <summary>
        /// Sprawdź, czy moża stworzyc instancję określonego typu.
        /// </summary>
        /// <param name="itemType">Typ danych dla elementu kolekcji.</param>
        /// <returns>Informacja, czy można utworzyć instancję określonego typu.</returns>
        private bool CanAddNewInstance(Type itemType)
        {
            // Only concrete types with a public parameterless constructor qualify, matching what
            // Activator.CreateInstance needs in AddItem.
            return !itemType.IsInterface && !itemType.IsAbstract && itemType.GetConstructor(Type.EmptyTypes) != null;
        }

        /// <summary>
        /// Sprawdź czy dla określonego typu danych można utworzyć elementy.
        /// </summary>
        /// <param name="itemType">Typ danych dla elementu kolekcji.</param>
        /// <returns>Informacja, czy możliwe są one utworzone.</returns>
        private bool HasAddTypes(Type itemType)
        {
            if (itemType == null)
            {
                return false;
            }

            // A cached type assignable to the requested item type answers the check without
            // scanning again; otherwise the cache is replaced by the new scan's result.
            if (m_firtsAddType != null && itemType.IsAssignableFrom(m_firtsAddType))
            {
                return true;
            }

            m_firtsAddType = GetAddTypes(itemType).FirstOrDefault();
            return m_firtsAddType != null;
        }

        /// <summary>
        /// Zwróć dostępne typy dla określonego typu danych.
        /// </summary>
        /// <param name="itemType">Typ danych dla elementu kolekcji.</param>
        /// <returns>Dostępne typy pasujące do podanego typu.</returns>
        private IEnumerable<Type> GetAddTypes(Type itemType)
        {
            // Only the item type's own assembly is scanned, so subtypes declared in other
            // assemblies are never offered.
            return itemType.Assembly.GetTypes().Where(i => itemType.IsAssignableFrom(i) && CanAddNewInstance(i));
        }

        /// <summary>
        /// Sprawdź, czy z podanej kolekcji można przemieścić element w górę.
        /// </summary>
        /// <param name="dataSource">Kolekcja do sprawdzenia.</param>
        /// <param name="item">Element, który ma zostać przemieszczony.</param>
        /// <returns>Informacja czy przemieszczenie w góre jest możliwe.</returns>
        protected bool CanMoveUp(object dataSource, object item)
        {
            return CheckOrMove(null, dataSource, item, -1, true);
        }

        /// <summary>
        /// Sprawdź, czy z podanej kolekcji można przemieścić element w dół.
        /// </summary>
        /// <param name="dataSource">Kolekcja do sprawdzenia.</param>
        /// <param name="item">Element, który ma zostać przemieszczony.</param>
        /// <returns>Informacja czy przemieszczenie w dół jest możliwe.</returns>
        protected bool CanMoveDown(object dataSource, object item)
        {
            return CheckOrMove(null, dataSource, item, 1, true);
        }

        /// <summary>
        /// Przemieść w górę podany element w kolekcji.
        /// </summary>
        /// <param name="control">Kontrolka skojarzona ze źródłem danych.</param>
        /// <param name="dataSource">Kolekcja do przemieszczenia elementu.</param>
        /// <param name="item">Element, który ma zostać przemieszczony.</param>
        protected void MoveUp(IListBaseControl control, object dataSource, object item)
        {
            CheckOrMove(control, dataSource, item, -1, false);
        }

        /// <summary>
        /// Przemieść w dół podany element w kolekcji.
        /// </summary>
        /// <param name="control">Kontrolka skojarzona ze źródłem danych.</param>
        /// <param name="dataSource">Kolekcja do przemieszczenia elementu.</param>
        /// <param name="item">Element, który ma zostać przemieszczony.</param>
        protected void MoveDown(IListBaseControl control, object dataSource, object item)
        {
            CheckOrMove(control, dataSource, item, 1, false);
        }

        /// <summary>
        /// Sprawdź lub wykonaj przemieszczenie elementu w określonej kolekcji.
        /// </summary>
        /// <param name="control">Kontrolka skojarzona ze źródłem danych.</param>
        /// <param name="dataSource">Źródło danych zawierające podany element.</param>
        /// <param name="item">Element, który ma zostać przemieszczony.</param>
        /// <param name="offset">Przesunięcie elementu: ujemne – w gore, dodatnie – w dół.</param>
        /// <param name="checkOnly">Informacja czy tylko czy sprawdzić mozliwość przemieszczenia, czy od razu wykonać akcję.</param>
        /// <returns>Informacja, czy przemieszczenie jest możliwe.</returns>
        private bool CheckOrMove(IListBaseControl control, object dataSource, object item, int offset, bool checkOnly)
        {
            IList items = dataSource as IList;
            if (items == null || item == null)
            {
                return false;
            }

            // A move is done as a remove followed by an insert, so the list has to allow both.
            if (!items.AllowAdd() || !items.AllowRemove())
            {
                return false;
            }

            // An item not in the list gives index -1; with an offset of +1 that becomes 0, which
            // passes the range check below.
            int itemIndex = items.IndexOf(item);
            int itemDestinationIndex = itemIndex + offset;
            // Moves past either end are refused, e.g. moving up at index 0 or down at index
            // Count-1.
            if (itemDestinationIndex < 0 || itemDestinationIndex >= items.Count)
            {
                return false;
            }

            if (!checkOnly)
            {
                try
                {
                    // On grid controls selection updates are batched so the brief remove and
                    // insert do not fire separate selection changes, and the finally block always
                    // ends the batch.
                    var gridControl = control as IGridControl;
                    if (gridControl != null)
                    {
                        gridControl.MainView.BeginSelection();
                    }

                    items.RemoveAt(itemIndex);
                    // Once the item is removed the list is one shorter, so inserting at
                    // itemIndex+offset puts it exactly one step away from where it was.
                    items.Insert(itemDestinationIndex, item);
                    SelectItem(control, item);
                }
                finally
                {
                    var gridControl = control as IGridControl;
                    if (gridControl != null)
                    {
                        gridControl.MainView.EndSelection();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Utwórz informację o statusie, która kojarzy się z wykonaniem akcji usunięcia, o którą użytkownik jest zawsze pytany.
        /// </summary>
        /// <returns>Informacja o statusie komendy.</returns>
        protected IUICommandStatus CreateRemovePromptStatus()
        {
            // Removal never runs straight away; this status makes the user confirm first.
            return UICommandStatus.CreatePromptStatus("Czy na pewno usunąć zazanaczoną pozycję?");
        }
    }
}
