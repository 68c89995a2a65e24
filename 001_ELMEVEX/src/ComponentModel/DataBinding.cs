/*
 * Moves one value between a source object and a target object, in either direction, through the
 * getters and setters of two DataBindingMember instances. PushData converts the source value
 * toward the target member's type with Format, and PullData converts the target value toward the
 * source member's type with Parse. Each compares the converted value with the current one and
 * writes only when they differ, returning whether they differed. The null-value and formatting
 * settings are read on every call, so changing them affects the next push or pull.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using ELMEVEX.Reflection;
using ELMEVEX.Utils;

namespace ELMEVEX.ComponentModel
{
    /// <summary>
    /// 表示控件属性与数据源绑定信息。
    /// </summary>
    public class DataBinding
    {
        /// <summary>
        /// 数据源的绑定成员。
        /// </summary>
        public DataBindingMember SourceMember { get; }
        /// <summary>
        /// 数据源的值为 Null 时用于填充绑定目标的值。
        /// </summary>
        public object SourceNullValue { get; set; }
        /// <summary>
        /// 绑定目标的绑定成员。
        /// </summary>
        public DataBindingMember TargetMember { get; }
        /// <summary>
        /// 绑定目标的值为 Null 时用于填充数据源的值。
        /// </summary>
        public object TargetNullValue { get; set; }
        /// <summary>
        /// 指定是否使用 <see cref="FormatInfo"/> and <see cref="FormatString"/> 属性对绑定的结果进行格式化。
        /// </summary>
        public bool Formatting { get; set; }
        /// <summary>
        /// 格式化的格式信息。
        /// </summary>
        public IFormatProvider FormatInfo { get; set; }
        /// <summary>
        /// 格式化的格式指示器。
        /// </summary>
        public string FormatString { get; set; }

        public DataBinding(DataBindingMember sourceMember, DataBindingMember targetMember)
        {
            Guard.ArgumentNotNull(sourceMember, "sourceMember");
            Guard.ArgumentNotNull(targetMember, "targetMember");

            this.SourceMember = sourceMember;
            this.TargetMember = targetMember;
        }

        /// <summary>
        /// 向绑定的目标值中填充数据源的值。
        /// </summary>
        /// <param name="source">数据源实例。</param>
        /// <param name="target">绑定源的目标实例。</param>
        /// <returns></returns>
        public bool PushData(object source, object target)
        {
            var tValue = this.TargetMember.Getter(target);
            var sValue = this.SourceMember.Getter(source);
            // The comparison uses the converted value, so values that differ only before
            // conversion cause no write.
            sValue = Format(sValue);
            if (object.Equals(tValue, sValue))
                return false;

            this.TargetMember.Setter(target, sValue);
            return true;
        }
        /// <summary>
        /// 向绑定的源值中填充目标实例的值。
        /// </summary>
        /// <param name="source">数据源实例。</param>
        /// <param name="target">绑定源的目标实例。</param>
        /// <returns></returns>
        public bool PullData(object source, object target)
        {
            var sValue = this.SourceMember.Getter(source);
            var tValue = this.TargetMember.Getter(target);
            tValue = Parse(tValue);
            if (object.Equals(sValue, tValue))
                return false;

            // A null Setter skips the write, but the method still returns true because the values
            // differed.
            this.SourceMember.Setter?.Invoke(source, tValue);
            return true;
        }

        #region private methods

        private object Format(object value)
        {
            // Text formatting applies only when all four conditions hold; e.g. a double 3.5 with
            // FormatString "F2" bound to a string member becomes "3.50" under a culture that uses
            // '.' as decimal separator.
            if (this.Formatting && this.TargetMember.MemberType == typeof(string) &&
                value is IFormattable && !string.IsNullOrEmpty(this.FormatString))
            {
                return ((IFormattable)value).ToString(this.FormatString, this.FormatInfo ?? Thread.CurrentThread.CurrentCulture);
            }

            DataHelper.TryChangeType(value, this.TargetMember.MemberType, out value);
            // A string target receives an empty string instead of SourceNullValue, so
            // SourceNullValue matters only for non-string targets.
            if (DataHelper.IsNull(value))
            {
                if (this.TargetMember.MemberType == typeof(string))
                    value = string.Empty;
                else
                    value = this.SourceNullValue;
            }
            return value;
        }
        private object Parse(object value)
        {
            var mType = this.SourceMember.MemberType;
            // A single-element array is unwrapped unless the source member is a string, an IList<>
            // type, or a type an IList can be assigned to (such as object or IEnumerable); e.g. a
            // target value string[] { "5" } bound to an int source member is reduced to "5" before
            // conversion.
            if (mType != typeof(string) &&
                !mType.ContainsGenericDefinition(typeof(IList<>)) &&
                !mType.IsAssignableFrom(typeof(IList)) &&
                value != null && value is Array && ((Array)value).Length == 1)
            {
                value = ((Array)value).GetValue(0);
            }

            DataHelper.TryChangeType(value, this.SourceMember.MemberType, out value);
            if (DataHelper.IsNull(value)) value = this.TargetNullValue;
            return value;
        }
        #endregion

        public override string ToString()
        {
            return string.Concat(this.SourceMember.MemberName, " ",
                this.SourceMember.CanWrite ? "<-->" : "->", " ", this.TargetMember.MemberName);
        }
    }
}
