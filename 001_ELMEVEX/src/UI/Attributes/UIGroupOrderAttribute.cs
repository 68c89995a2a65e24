/*
 * Lists the display order of groups for a class. Each name is normalized through
 * UIGroupAttribute.CorrectGroupName in the given order, so /A\B becomes "A/B". Empty names become
 * null, and duplicates are kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class UIGroupOrderAttribute : Attribute {
        public UIGroupOrderAttribute(params string[] groups) {
            this.Groups = groups.Select(x => UIGroupAttribute.CorrectGroupName(x)).ToArray();
        }
        public UIGroupOrderAttribute(IEnumerable<string> groups) {
            this.Groups = groups.Select(x => UIGroupAttribute.CorrectGroupName(x)).ToArray();
        }
        public string[] Groups { get; private set; }
    }
}
