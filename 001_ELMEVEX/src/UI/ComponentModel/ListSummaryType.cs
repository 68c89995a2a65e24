/*
 * Lists summary functions for a list, with Custom for any other computation.
 */
using ELMEVEX.UI.Attributes;

namespace ELMEVEX.UI.ComponentModel
{
    public enum ListSummaryType
    {
        Sum,
        Min,
        Max,
        Count,
        Average,
        Custom
        
    }
}
