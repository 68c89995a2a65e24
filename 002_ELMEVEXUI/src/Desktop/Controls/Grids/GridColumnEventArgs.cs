namespace ELMEVEX.UI.Desktop.Controls.Grids
{
	using System;
	using ELMEVEX.Utils;

	/// <summary>
	/// Данные о событии, связанного с колонкой.
	/// </summary>
	public class GridColumnEventArgs : EventArgs
	{
		/// <summary>
		/// Колонка.
		/// </summary>
		public IListColumn Column { get; private set; }

		/// <summary>
		/// Признак обработки события.
		/// </summary>
		public bool Handled { get; set; }

		/// <summary>
		/// Инициализирует новый экземпляр класса.
		/// </summary>
		/// <param name="column">Колонка таблицы.</param>
		public GridColumnEventArgs(IListColumn column)
		{
			// Column must not be null, so handlers can read Column without checking it.
			Guard.ArgumentNotNull(column, "column");
			Column = column;
		}
	}
}
