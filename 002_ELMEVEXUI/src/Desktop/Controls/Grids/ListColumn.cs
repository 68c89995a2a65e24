namespace ELMEVEX.UI.Desktop.Controls.Grids
{
	using System;
	using System.ComponentModel;
	using ELMEVEX.Drawing;

	/// <summary>
	/// Колонка таблицы.
	/// </summary>
	public class ListColumn : IListColumn
	{
		/// <summary>
		/// Наименование на форме
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Заголовок для пользователя.
		/// </summary>
		public string Caption { get; set; }

		/// <summary>
		/// Имя поля с данными

		/// </summary>
		public string FieldName { get; set; }

		/// <summary>
		/// Тип колонки.

		/// </summary>
		public Type ColumnType { get; set; }

		/// <summary>
		/// Можно ли редактировать данные в ячейках колонки.
		/// </summary>
		public bool Editable { get; set; }

		/// <summary>
		/// Видимость.
		/// </summary>
		public bool Visible { get; set; }

		/// <summary>
		/// Индекс видимой колонки.

		/// </summary>
		public int VisibleIndex { get; set; }

		/// <summary>
		/// Индекс группировки.
		/// </summary>
		public int GroupIndex { get; set; }

		/// <summary>
		/// Режим определения ширины колонки.

		/// </summary>
		public GridColumnSizeMode WidthMode { get; set; }

		/// <summary>
		/// Ширина колонки в пикселях.

		/// </summary>
		public int Width { get; set; }
    
		/// <summary>
		/// Минимальная ширина колонки в пикселях.

		/// </summary>
		public int MinimumWidth { get; set; }
    
		/// <summary>
		/// Горизонтальное выравнивание текста.

		/// </summary>
		public HorizontalAlignment HorizontalAlignment { get; set; }
    
		/// <summary>
		/// Вертикальное выравнивание текста.

		/// </summary>
		public VerticalAlignment VerticalAlignment { get; set; }

		/// <summary>
		/// Формат отображения.

		/// </summary>
		public string DisplayFormat { get; set; }

		/// <summary>
		/// Ячейка со значком без картинки
		/// </summary>
		public bool IsIconOnly { get; set; }

		/// <summary>
		/// Сервис получения изображения для колонки.
		/// </summary>
		public IImageProvider CustomImageProvider { get; set; }

		/// <summary>
		/// Сервис получения ссылок для колонки.
		/// </summary>
		public ILinkProvider CustomLinkProvider { get; set; }

		/// <summary>
		/// Коллекция атрибутов колонки.
		/// </summary>
		public AttributeCollection Attributes { get; set; }

		/// <summary>
		/// Включить в поиск по ключевому слову.
		/// </summary>
		public bool UseInSearch { get; set; }

		/// <summary>
		/// Инициализирует экземпляр по умолчанию.
		/// </summary>
		public ListColumn()
		{
			// Defaults: every column starts visible and editable, with a 22-pixel minimum width.
			MinimumWidth = 22;
			Visible = true;
			Editable = true;
			// -1 means the column is not grouped; any other index is a grouping level.
			GroupIndex = -1;
		}
	}
}
