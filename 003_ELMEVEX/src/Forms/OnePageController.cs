namespace ELMEVEX.Forms
{
    /// <summary>
    /// Controller of a navigator that shows a single page, as used by Page.Show and
    /// Page.ShowDialog. Its home page is the given page.
    /// </summary>
    public class OnePageController : Controller
    {
        private readonly Page m_page;

        /// <summary>Creates a controller whose home page is <paramref name="page"/>.</summary>
        public OnePageController(Page page)
        {
            m_page = page;
        }

        /// <summary>Returns the page given to the constructor.</summary>
        protected override Page GetHomePage()
        {
            return m_page;
        }
    }
}
