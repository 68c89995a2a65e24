/*
 * Declares GridTreeHelper as a public class with no members at all.
 */
namespace ELMEVEX.UI.Forms.Controls.Grids
{
    public class GridTreeHelper
    {
        
    }
}
