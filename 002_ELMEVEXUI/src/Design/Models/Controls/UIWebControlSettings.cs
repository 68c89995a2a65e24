/*
 * Web control settings, with the kind fixed to Web, plus a source type, a base URL, data-bound
 * members for the base URL and the script object, and a navigation flag.
 */
using ELMEVEX.ComponentModel;
using ELMEVEX.UI.Attributes;

namespace ELMEVEX.UI.Design.Models.Controls
{
    public class UIWebControlSettings : UIControlSettings
    {
        public override UIControlKind Kind => UIControlKind.Web;
        public UIWebSourceType SourceType { get; set; }
        public string BaseUrl { get; set; }
        public DataBindingMember BaseUrlMember { get; set; }
        public DataBindingMember ScriptObjectMember { get; set; }
        public bool AllowNavigation { get; set; }
    }
}
