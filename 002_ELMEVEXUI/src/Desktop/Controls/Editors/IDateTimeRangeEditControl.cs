/*
 * Date-range editor whose value is a DateTimeRange bounded by Minimum and Maximum.
 */
using System;

namespace ELMEVEX.UI.Desktop.Controls.Editors {
    public interface IDateTimeRangeEditControl : IEditControl, IControl {

        DateTimeRange Value { get; set; }

        DateTime Minimum { get; set; }

        DateTime Maximum { get; set; }
    }
}
