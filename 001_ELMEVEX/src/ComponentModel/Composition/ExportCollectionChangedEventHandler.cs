/*
 * Declares the handler signature for events that report changes to an export collection.
 */
namespace ELMEVEX.ComponentModel.Composition
{
    public delegate void ExportCollectionChangedEventHandler(object sender, ExportCollectionChangedEventArgs e);
}
