namespace ELMEVEX.UI.Attributes
{
    /// <summary>
    /// Time span editing modes.
    /// </summary>
    public enum UITimeSpanType : int
    {
        /// <summary>
        /// Доступное для редактирования время в любую часть суток может быть со знаком +,-
        /// </summary>
        PositiveOrNegative,

        /// <summary>
        /// Доступное для редактирования показывает HH:mm
        /// </summary>
        Positive,

        /// <summary>
        /// Доступное для редактирования время суток
        /// </summary>
        TimeOfDay
    }

    /// <summary>
    /// The smallest unit shown; smaller parts are rounded.
    /// </summary>
    public enum UITimeSpanPrecision : int
    {
        /// <summary>
        /// Точное, до миллисекунд
        /// </summary>
        Milliseconds,

        /// <summary>
        /// Точное, до секунд (секунды округляются)
        /// </summary>
        Seconds,
        
        /// <summary>
        /// Точное, до минуты (секунды округляются до минут по нормальному алгоритму)
        /// </summary>
        Minutes,

        /// <summary>
        /// Точное, до часа (до минут или меньших единиц не показывается) 
        /// (секунды округляются до минут по нормальному алгоритму)
        /// </summary>
        Hours
    }
}
