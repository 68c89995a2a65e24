/*
 * Date editor with a nullable value between non-null Minimum and Maximum, and a precision.
 */
using System.Windows;
using ELMEVEX.UI.Attributes;
using System;

namespace ELMEVEX.UI.Desktop.Controls.Editors {
    public interface IDateTimeEditControl : IEditControl, IControl {

        /// <summary>
        /// Hides the object-typed Value from IEditControl; code using only the base interface still
        /// sees object.
        /// </summary>
        DateTime? Value { get; set; }

        DateTime Minimum { get; set; }

        DateTime Maximum { get; set; }

        bool AllowNull { get; set; }

        UIDateTimeType Precision { get; set; }
    }
}
