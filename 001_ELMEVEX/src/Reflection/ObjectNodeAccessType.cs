/*
 * Lists member access levels named as in reflection, where Family means protected and Assembly
 * means internal, with None as the default.
 */
namespace ELMEVEX.Reflection
{
    using System.Reflection;
    using System.Drawing.Design;

    public enum ObjectNodeAccessType
    {
        None,
        Public,
        Private,
        Family,
        Assembly,
        FamilyOrAssembly,
        FamilyAndAssembly
    }
}
