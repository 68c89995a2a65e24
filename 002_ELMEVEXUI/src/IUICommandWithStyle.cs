namespace ELMEVEX.UI
{
    /// <summary>
    /// A command that carries display hints: order, primary flag and colors. Null or default
    /// values leave the choice to the view.
    /// </summary>
    public interface IUICommandWithStyle : IUICommand
    {
        /// <summary>
        /// Gets whether the command is the primary one of its group.
        /// </summary>
        bool? IsPrimary { get; }

        /// <summary>
        /// Gets the display order of the command.
        /// </summary>
        int? Order { get; }

        /// <summary>
        /// Gets the text color.
        /// </summary>
        StyleColor Color { get; }

        /// <summary>
        /// Gets the background color.
        /// </summary>
        StyleColor BackgroundColor { get; }
    }
}
