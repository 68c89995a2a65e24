namespace ELMEVEX.UI.Design
{
    /// <summary>
    /// This type supports the extension process for the 
    /// view instances. The view extension runs before a view 
    /// gets initialized.
    /// </summary>
    public interface IUIViewExtension
    {
        /// <summary>
        /// Invoked when the view extension is attached to a view instance.
        /// </summary>
        /// <param name="view">The view instance.</param>
        void ApplyExtension(object view);
    }
}
