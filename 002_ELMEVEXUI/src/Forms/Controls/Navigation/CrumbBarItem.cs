/*
 * Breadcrumb entry with fixed text, checked by a guard when it is built, plus a settable Tag.
 */
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Forms.Controls.Navigation
{
    public class CrumbBarItem
    {
        public string Text { get; }
        public object Tag { get; set; }

        public CrumbBarItem(string text)
        {
            Guard.ArgumentIsNotNullOrWhiteSpace(text, nameof(text));
            Text = text;
        }

    }
}
