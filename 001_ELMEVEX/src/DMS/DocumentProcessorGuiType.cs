/*
 * Lists the kinds of interface a document processor presents, with None as the default zero value.
 */
namespace ELMEVEX.DMS
{
    using ELMEVEX.Diagnostics;
    using ELMEVEX.Runtime.Caching;
    using ELMEVEX.DataStructures;

    public enum DocumentProcessorGuiType {
        None,
        Control,
        Dialog,
        ExternalDialog
    }
}
