/*
 * Tags a property with a UIDateTimeType given at construction, which the private setter keeps
 * read-only afterwards.
 */
using System;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class UIDateTimeAttribute : UIDataTypeAttribute {
        public UIDateTimeAttribute(UIDateTimeType dateTimeType) {
            this.DateTimeType = dateTimeType;
        }
        public UIDateTimeType DateTimeType { get; private set; }
    }
}
