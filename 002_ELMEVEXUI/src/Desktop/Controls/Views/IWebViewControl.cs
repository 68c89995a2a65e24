/*
 * Web view contract: source type and source, base URL, script object, navigation flag, and a
 * method that injects script text.
 */
using ELMEVEX.UI.Attributes;

namespace ELMEVEX.UI.Desktop.Controls.Views
{
    public interface IWebViewControl : IControl
    {
        UIWebSourceType SourceType { get; set; }

        string Source { get; set; }

        string BaseUrl { get; set; }

        object ScriptObject { get; set; }

        bool AllowNavigation { get; set; }

        void InjectScript(string script);
    }
}
