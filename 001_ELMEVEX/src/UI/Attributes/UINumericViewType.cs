namespace ELMEVEX.UI.Attributes
{
	/// <summary>
	/// Специальные режимы отображения для числовых типов данных	
	/// </summary>
	public enum UINumericViewType
	{
		/// <summary>
		/// Отображается в зависимости от заданных мета-настроек, значения по умолчанию и предназначения 
		/// модели.
		/// </summary>
		Default,

		/// <summary>
		/// Слайдер для выбора значения
		/// </summary>
		TrackBar,
	}
}
