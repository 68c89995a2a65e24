namespace ELMEVEX.UI.Design
{
    /// <summary>
    /// Standardowe nazwy akcji.
    /// </summary>
    public class SpecialActionsNames
    {
        /// <summary>
        /// Akcja potwierdzająca wyświetlone dane. 
        /// </summary>
        public const string Ok = "@Ok";

        /// <summary>
        /// Akcja potwierdzająca wyświetlone dane do zatwierdzenia. 
        /// </summary>
        public const string Apply = "@Apply";

        /// <summary>
        /// Akcja anulująca wyświetlone dane. 
        /// </summary>
        public const string Cancel = "@Cancel";

        /// <summary>
        /// Akcja wyświetla menu funkcji. 
        /// </summary>
        public const string Functions = "@Functions";

        /// <summary>
        /// Akcja wyświetla menu kontextowe. 
        /// </summary>
        public const string ContextMenu = "@ContextMenu";

        /// <summary>
        /// Akcja otwierająca domyślne okno w oknie hiperłącza. 
        /// </summary>
        public const string Link = "@Link";
    }
}
