/*
 * Describes a whole list layout: flags for the find panel, group-by area, footers, column headers
 * and automatic column width, plus the ordered settings of each column.
 */
namespace ELMEVEX.UI.ComponentModel
{
    using System.Collections.Generic;
    using ELMEVEX.Data;

    /// <summary>
    /// Represent a layout of data on a list
    /// </summary>
    public sealed class ListLayoutModel
    {
        public bool FindVisible { get; set; }

        public bool GroupByVisible { get; set; }

        public bool FooterVisible { get; set; }

        public bool GroupFooterVisible { get; set; }

        public bool ColumnsVisible { get; set; }

        public bool ColumnsAutoWidth { get; set; }

        /// <summary>
        /// The list is created with the model and has no setter, so callers add or remove columns
        /// instead of assigning a new list.
        /// </summary>
        public IList<ListLayoutColumnModel> Columns { get; } = new List<ListLayoutColumnModel>();
    }
}
