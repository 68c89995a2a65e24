/*
 * Makes any use of this older group-order name a compile error that points to
 * UIGroupOrderAttribute. Both constructors pass the names unchanged to the base, which normalizes
 * them.
 */
using System;
using System.Collections.Generic;

namespace ELMEVEX.UI.Attributes {
    [Obsolete("Please use UIGroupOrderAttribute instead.", true)]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class GroupOrderAttribute : UIGroupOrderAttribute {
        public GroupOrderAttribute(params string[] groups) : base(groups) { }
        public GroupOrderAttribute(IEnumerable<string> groups) : base(groups) { }
    }
}
