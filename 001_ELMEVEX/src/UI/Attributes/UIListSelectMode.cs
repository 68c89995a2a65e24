namespace ELMEVEX.UI.Attributes
{
    /// <summary>
    /// Режим выделения записей в списке
    /// </summary>
    public enum UIListSelectMode
    {
        /// <summary>
        /// Включена только выбор одной записи. В случае попытки множественного
        /// выделения выделяется одна первая запись.
        /// </summary>
        OneRecord,

        /// <summary>
        /// Включена множественная выборка записей
        /// </summary>
        ManyRecords,
        
        /// <summary>
        /// Включен только выбор одной ячейки. При попытке множсественного выделения выделяется одна первая ячейка.
        /// </summary>
        OneCell,

        /// <summary>
        /// Включена множественная выборка ячеек
        /// </summary>
        ManyCells,

        /// <summary>
        /// Селекия записей через CheckBoxes
        /// </summary>
        CheckBoxes
    }
}
