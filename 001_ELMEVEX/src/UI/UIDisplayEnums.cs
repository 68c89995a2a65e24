/*
 * Lists column sizing modes and grid unit types; note that Fill is 0 in the first enum and 2 in
 * the second.
 */
namespace ELMEVEX.UI
{
    public enum GridColumnSizeMode : int
    {
        Fill, 
        Absolute, 
    }

    public enum GridUnitType
    {
        Auto, 
        Absolute, 
        Fill
    }
}
