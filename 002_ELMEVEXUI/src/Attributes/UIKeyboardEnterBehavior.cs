namespace ELMEVEX.UI.Attributes
{
    /// <summary>
    /// How an editor reacts to the Enter key.
    /// </summary>
    public enum UIKeyboardEnterBehavior
    {
        /// <summary>
        /// The window decides: Enter moves to the next control, except in multi-line editors.
        /// </summary>
        Default,

        /// <summary>
        /// Enter moves the focus to the next control.
        /// </summary>
        MoveNext,

        /// <summary>
        /// Enter stays in the editor and starts a new line.
        /// </summary>
        NewLine
    }
}
