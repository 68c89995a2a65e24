/*
 * Holds one summary setting for a column, which is only its summary type.
 */
namespace ELMEVEX.UI.ComponentModel
{
    using System;
    using ELMEVEX.Data;

    public sealed class ListLayoutColumnSummaryModel
    {
        public ListSummaryType Type { get; set; }
    }
}
