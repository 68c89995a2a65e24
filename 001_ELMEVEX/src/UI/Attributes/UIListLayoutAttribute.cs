/*
 * Warning-level obsolete alias that inherits every column setting and default from
 * UIListColumnAttribute unchanged.
 */
using System;

namespace ELMEVEX.UI.Attributes {
    [Obsolete("Please use UIListColumnAttribute instead.", false)]
    [AttributeUsage(AttributeTargets.Property)]
    public class UIListLayoutAttribute : UIListColumnAttribute {
        public UIListLayoutAttribute() { }
    }
}
