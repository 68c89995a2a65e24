/*
 * Describes a numeric property. The unit can be given directly, by property or by display
 * provider. It also sets a view type, decimal places, and bounds, each of which can instead come
 * from a named property.
 */
using System;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class UINumericAttribute : UIDataTypeAttribute {
        public UINumericAttribute() : base() { }
        /// <summary>
        /// Bounds are stored boxed, so the overload chosen fixes their runtime type. (0, 100) picks
        /// this int form and stores Int32 values, while (0, 100.5) picks the double form and stores
        /// Double values.
        /// </summary>
        public UINumericAttribute(int minimum, int maximum) {
            this.Minimum = minimum;
            this.Maximum = maximum;
        }
        public UINumericAttribute(double minimum, double maximum) {
            this.Minimum = minimum;
            this.Maximum = maximum;
        }
        public string Unit { get; set; }
        public string UnitProperty { get; set; }
        public virtual Type UnitDisplayProviderType { get; set; }
        public virtual UINumericViewType ViewType { get; set; }
        /// <summary>
        /// Starts at -1 instead of 0.
        /// </summary>
        public int DecimalPlaces { get; set; } = -1;
        public string DecimalPlacesProperty { get; set; }
        public object Minimum { get; set; }
        public string MinimumProperty { get; set; }
        public object Maximum { get; set; }
        public string MaximumProperty { get; set; }
        [Obsolete("Use UIRelatedProperties instead")]
        public bool UseRelatedProperties { get; set; }
        /// <summary>
        /// Creates a new provider on each call and returns null when no type is set; a type lacking
        /// IDisplayProvider throws InvalidCastException.
        /// </summary>
        public virtual IDisplayProvider GetUnitDisplayProvider() {
            return UnitDisplayProviderType == null ? null : (IDisplayProvider)Activator.CreateInstance(UnitDisplayProviderType);
        }
    }
}
