/*
 * Numeric editor: nullable decimal value, decimal bounds, step and precision, and a unit shown
 * through an optional display provider.
 */
using System.Windows;

namespace ELMEVEX.UI.Desktop.Controls.Editors {
    public interface INumericEditControl : IEditControl, IControl {

        /// <summary>
        /// Hides the object Value from IEditControl, so callers through this interface get
        /// decimal?.
        /// </summary>
        decimal? Value { get; set; }

        decimal Minimum { get; set; }

        decimal Maximum { get; set; }

        decimal Increment { get; set; }

        bool AllowNull { get; set; }

        int DecimalPlaces { get; set; }

        object Unit { get; set; }

        IDisplayProvider UnitDisplayProvider { get; set; }
    }
}
