using System;
using System.Linq;
using System.Windows.Forms;

namespace ELMEVEX.Forms
{
    /// <summary>
    /// Page the Navigator shows for unexpected errors: the full text of each exception (type,
    /// message, inner exceptions and stack trace) and a button that closes the page.
    /// </summary>
    public class ErrorPage : Page
    {
        private readonly TextBox TB_Details;

        /// <summary>Creates a page listing the given exceptions.</summary>
        public ErrorPage(Exception[] exceptions)
        {
            Title = Core.Resources.Names.Error;

            TB_Details = new TextBox()
            {
                Multiline = true,
                ReadOnly = true,
                WordWrap = false,
                ScrollBars = ScrollBars.Both,
                Dock = DockStyle.Fill,
                Text = string.Join(Environment.NewLine + Environment.NewLine,
                    (exceptions ?? new Exception[0]).Where(x => x != null).Select(x => x.ToString()))
            };
            Controls.Add(TB_Details);

            BottomMenu.Items.Add(Core.Resources.Names.Close, (s, e) => Close());
        }
    }
}
