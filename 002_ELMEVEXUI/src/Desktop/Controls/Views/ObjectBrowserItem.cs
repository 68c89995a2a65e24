namespace ELMEVEX.UI.Desktop.Controls.Views
{
	using ELMEVEX.Utils;

	/// <summary>
	/// Элемент обозреватеся объектов.
	/// </summary>
	public class ObjectBrowserItem
	{
		/// <summary>
		/// Наименование.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Значение
		/// </summary>
		public object Value { get; }

		/// <summary>
		/// Элемент обозреватеся объектов.
		/// </summary>
		public ObjectBrowserItem(string name, object value)
		{
			// Name must not be null; Value may be null.
			Guard.ArgumentNotNull(name, "name");
			Name = name;
			Value = value;
		}
	}

}
