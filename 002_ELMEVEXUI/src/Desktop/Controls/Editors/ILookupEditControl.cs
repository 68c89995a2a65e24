/*
 * Lookup editor contract: a data source with display and value members, a display provider and an
 * item lookup, a template delegate with members for its lookup view, and whether null is allowed.
 */
using System;
using ELMEVEX.ComponentModel;

namespace ELMEVEX.UI.Desktop.Controls.Editors
{
    public interface ILookupEditControl : IEditControl
    {
        object DataSource { get; set; }
        Func<object, object> LookupViewTemplateProvider { get; set; }
        string LookupViewSelectedItemMember { get; set; }
        string LookupViewFilterMember { get; set; }

        string DisplayMember { get; set; }
        string ValueMember { get; set; }

        IDisplayProvider DisplayProvider { get; set; }
        IItemLookup ItemLookup { get; set; }

        bool AllowNull { get; set; }
    }
}
