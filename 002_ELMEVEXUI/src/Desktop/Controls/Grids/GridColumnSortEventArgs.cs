namespace ELMEVEX.UI.Desktop.Controls.Grids
{
	/// <summary>
	/// Данные события изменения сортированность колонки.
	/// </summary>
	public class GridColumnSortEventArgs : GridColumnEventArgs
	{
		/// <summary>
		/// Значение, показывающее необходимость сортировать колонку по убыванию.
		/// </summary>
		public bool Descending { get; private set; }

		/// <summary>
		/// Инициализирует новый экземпляр класса.
		/// </summary>
		/// <param name="column">Колонка таблицы.</param>
		/// <param name="descending">Значение, показывающее необходимость сортировать колонку по убыванию (обратный порядок).</param>
		public GridColumnSortEventArgs(IListColumn column, bool descending) : base(column)
		{
			// False means ascending order; true means descending.
			Descending = descending;
		}
	}
}
