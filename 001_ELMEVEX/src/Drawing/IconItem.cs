using System.Diagnostics;
using System.Windows.Media;
using ELMEVEX.Utils;

namespace ELMEVEX.Drawing
{
	/// <summary>
	/// Ikona - jedna položka v galérii ikon.
	/// </summary>
	public sealed class IconItem
	{
		/// <summary>
		/// Názov ikony.
		/// </summary>
		public string Name
		{
			// Stored lowercase by IconManager, which also uses it as the dictionary key.
			[DebuggerStepThrough]
			get;
		}

		/// <summary>
		/// Kolekcia inštancií daná ikona (v príslúšnej veľkosti rozmerov). Spoločne tvoria všetky definície pre konkrétnu ikonu.
		/// </summary>
		public IconInstanceCollection Instances
		{
			[DebuggerStepThrough]
			get;
		}

		/// <summary>
		/// Konštruktor.
		/// </summary>
		/// <param name="name">Názov vytvorenej ikony.</param>
		internal IconItem(string name)
		{
			// IconManager lowercases the name before it gets here.
			Guard.ArgumentIsNotNullOrEmpty(name, "name");
			this.Name = name;
			this.Instances = new IconInstanceCollection();
		}

		/// <summary>
		/// Získa obrazok pre danú veľkosť.
		/// </summary>
		/// <param name="size">Požadovaná veľkosť.</param>
		/// <returns>Obrázok.</returns>
		public System.Drawing.Image GetImage(IconSize size)
		{
			// Exact match only; returns null when the size is missing. The returned image is a
			// clone that the caller owns.
			var inst = this.Instances.Find(size, IconSizeSerachMode.ExactSize);
			return inst != null ? inst.GetImage() : null;
		}

		/// <summary>
		/// Získa obrazok pre danú veľkosť.
		/// </summary>
		/// <param name="size">Požadovaná veľkosť.</param>
		/// <param name="searchMode">Mód vyhľadávania konkrétneho rozmeru.</param>
		/// <returns>Obrázok.</returns>
		public System.Drawing.Image GetImage(IconSize size, IconSizeSerachMode searchMode)
		{
			var inst = this.Instances.Find(size, searchMode);
			return inst != null ? inst.GetImage() : null;
		}

		/// <summary>
		/// Získa ikonu v danej veľkosti.
		/// </summary>
		/// <param name="size">Požadovaná veľkosť.</param>
		/// <returns>Ikona.</returns>
		public System.Drawing.Icon GetIcon(IconSize size)
		{
			// Each call builds a new Icon through ImageHelper.CreateIcon, which can return null if
			// the conversion fails.
			var inst = this.Instances.Find(size, IconSizeSerachMode.ExactSize);
			return inst != null ? inst.GetIcon() : null;
		}

		/// <summary>
		/// Získa ikonu v danej veľkosti.
		/// </summary>
		/// <param name="size">Požadovaná veľkosť.</param>
		/// <param name="searchMode">Mód vyhľadávania konkrétneho rozmeru.</param>
		/// <returns>Ikona.</returns>
		public System.Drawing.Icon GetIcon(IconSize size, IconSizeSerachMode searchMode)
		{
			var inst = this.Instances.Find(size, searchMode);
			return inst != null ? inst.GetIcon() : null;
		}
	}
}
