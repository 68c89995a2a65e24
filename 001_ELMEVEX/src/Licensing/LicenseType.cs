/*
 * Base for license kinds, giving a name, which ToString returns, and HTML terms text.
 */
namespace ELMEVEX.Licensing
{
    public abstract class LicenseType
    {
        public abstract string Name { get; }
        public abstract string TermsHTML { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
