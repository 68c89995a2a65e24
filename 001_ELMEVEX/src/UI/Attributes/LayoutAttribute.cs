/*
 * Makes any use of this older layout name a compile error pointing to UILayoutAttribute. Its
 * hidden SizeMode property only reads and writes ColumnSizeMode, so RowSizeMode cannot be reached
 * through it.
 */
using System;
using System.ComponentModel;

namespace ELMEVEX.UI.Attributes {
    [Obsolete("Please use UILayoutAttribute instead.", true)]
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class LayoutAttribute : UILayoutAttribute {
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Please use ColumnSizeMode instead", false)]
        public SizeMode SizeMode { get { return this.ColumnSizeMode; } set { this.ColumnSizeMode = value; } }
    }
}
