namespace ELMEVEX.UI.Design.Models.Controls.Kinds
{
    /// <summary>
    /// Settings for a button control; only the kind differs from the base.
    /// </summary>
    public class UIButtonControlSettings : UIControlSettings
    {
        /// <summary>
        /// Gets control Kind.
        /// </summary>
        /// <value>Kind.</value>
        public override UIControlKind Kind => UIControlKind.Button;
    }
}
