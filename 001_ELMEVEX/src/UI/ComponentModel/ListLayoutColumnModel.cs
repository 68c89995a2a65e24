/*
 * Holds the saved settings for one list column: the member it binds to, two summary lists and the
 * per-column display options. The options are nullable, so each can be left unset. Both lists are
 * created with the object and cannot be replaced, only filled.
 */
namespace ELMEVEX.UI.ComponentModel
{
    using System.Collections.Generic;
    using ELMEVEX.Data;

    public sealed class ListLayoutColumnModel
    {
        public string MemberName { get; set; }

        public IList<ListLayoutColumnSummaryModel> Summaries { get; } = new List<ListLayoutColumnSummaryModel>();

        public IList<ListLayoutColumnSummaryModel> GroupSummaries { get; } = new List<ListLayoutColumnSummaryModel>();

        #region User generated members

        public string Caption { get; set; }

        public bool? Editable { get; set; }

        public bool? Visible { get; set; }

        public int? GroupIndex { get; set; }

        public bool? SortAscending { get; set; }

        public int? SortIndex { get; set; }

        public GridColumnSizeMode? WidthMode { get; set; }

        public int? Width { get; set; }

        public int? MinimumWidth { get; set; }

        #endregion

    }
}
