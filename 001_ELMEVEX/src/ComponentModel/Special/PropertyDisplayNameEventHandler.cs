/*
 * Declares the handler signature for events that carry PropertyDisplayNameEventArgs.
 */
namespace ELMEVEX.ComponentModel.Special
{
    public delegate void PropertyDisplayNameEventHandler(object sender, PropertyDisplayNameEventArgs e);
}
