using System;

namespace ELMEVEX.UI.Attributes {

	/// <summary>
	/// Режим отображения DateTime
	/// </summary>
	public enum UIDateTimeType {

		/// <summary>
		/// Полное отображение даты и времени
		/// </summary>
		DateTime,

		/// <summary>
		/// Отображается только датаы
		/// </summary>
		Date,

		/// <summary>
		/// Только месяц и год
		/// </summary>
		Month
	}
}
