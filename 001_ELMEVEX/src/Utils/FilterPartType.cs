/*
 * Names how a filter part joins the others: and, and-not, or or.
 */
namespace ELMEVEX.Utils
{
    public enum FilterPartType: int
    {
        And, 
        AndNot, 
        Or
    }
}
