/*
 * TimeSpan editor with a nullable value, non-null bounds, AllowNull and a precision.
 */
using System.Windows;
using ELMEVEX.UI.Attributes;
using System;

namespace ELMEVEX.UI.Desktop.Controls.Editors {
    public interface ITimeSpanEditControl : IEditControl, IControl {

        /// <summary>
        /// Hides the object-typed Value inherited from IEditControl.
        /// </summary>
        TimeSpan? Value { get; set; }

        TimeSpan Minimum { get; set; }

        TimeSpan Maximum { get; set; }

        bool AllowNull { get; set; }

        UITimeSpanPrecision Precision { get; set; }
    }
}
