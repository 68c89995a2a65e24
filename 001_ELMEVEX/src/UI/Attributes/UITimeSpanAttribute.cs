/*
 * Marks a property as a time span of a given UITimeSpanType, with a precision that starts at
 * Minutes.
 */
using System;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Property)]
    public class UITimeSpanAttribute : UIDataTypeAttribute {
        public UITimeSpanAttribute(UITimeSpanType timeSpanType) {
            TimeSpanType = timeSpanType;
        }
        public UITimeSpanType TimeSpanType { get; private set; }
        public UITimeSpanPrecision Precision { get; set; } = UITimeSpanPrecision.Minutes;
        [Obsolete("Use Precision instead.")]
        public bool ShowSeconds {
            // Maps onto Precision: setting true gives Seconds and setting false gives Minutes.
            // Reading returns true only for Seconds, so setting false replaces any other precision
            // with Minutes.
            get { return this.Precision == UITimeSpanPrecision.Seconds; }
            set { this.Precision = value ? UITimeSpanPrecision.Seconds : UITimeSpanPrecision.Minutes; }
        }
    }
}
