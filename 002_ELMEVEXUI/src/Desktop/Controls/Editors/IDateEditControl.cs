/*
 * Date editor contract: a nullable value, minimum and maximum bounds, and whether null is allowed.
 */
using System;

namespace ELMEVEX.UI.Desktop.Controls.Editors
{
    public interface IDateEditControl : IEditControl
    {
        DateTime? Value { get; set; }
        DateTime Minimum { get; set; }
        DateTime Maximum { get; set; }
        bool AllowNull { get; set; }
    }
}
