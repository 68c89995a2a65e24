namespace ELMEVEX.UI.Attributes
{
    using System;

    /// <summary>
    /// Режим поведения колонки при переключении на новый лейаут
    /// </summary>
    public enum UIListColumnSizeMode
    {
        /// <summary>
        /// Заставить занять всю свободную ширину, если на форме
        /// остается еще не распределнное свободное место
        /// </summary>
        Fill,

        /// <summary>
        /// Установить абсолютную ширину
        /// </summary>
        Absolute,

        /// <summary>
        /// Автоматически вычисляется по ширине header
        /// </summary>
        [Obsolete("", true)]
        Header
    }
}
