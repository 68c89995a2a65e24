/*
 * Marks a property as a choice from a data source named by DataSourceProperty. Value, display,
 * parent and child member names describe each item. The provider and data-source factories are
 * virtual, so subclasses can supply their own.
 */
using System;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class UIDictionaryAttribute : UIDataTypeAttribute {
        /// <summary>
        /// Leaves DataSourceProperty null, for subclasses that supply data another way.
        /// </summary>
        protected UIDictionaryAttribute() {
        }
        public UIDictionaryAttribute(string dataSourceProperty) {
            this.DataSourceProperty = dataSourceProperty;
        }
        public string DataSourceProperty { get; private set; }
        public string ValueMember { get; set; }
        public string DisplayMember { get; set; }
        public Type DisplayProviderType { get; set; }
        public bool AllowNull { get; set; }
        /// <summary>
        /// True only when ParentMember is set together with ValueMember or ChildNodesMember.
        /// ParentMember "ParentId" with ValueMember "Id" gives true; ParentMember alone gives
        /// false.
        /// </summary>
        public bool IsTreeMode { get { return !string.IsNullOrEmpty(ParentMember) && (!string.IsNullOrEmpty(ValueMember) || !string.IsNullOrEmpty(ChildNodesMember)); } }
        public string ParentMember { get; set; }
        public string ChildNodesMember { get; set; }
        public bool Tokens { get; set; }
        public virtual IDisplayProvider GetDisplayProvider() {
            return DisplayProviderType == null ? null : (IDisplayProvider)Activator.CreateInstance(DisplayProviderType);
        }
        /// <summary>
        /// Always null here, and virtual so that a subclass can return a source directly.
        /// </summary>
        public virtual object GetDataSource() {
            return null;
        }
    }
}
