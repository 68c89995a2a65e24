using System;
using System.Collections.Generic;
using System.Reflection;
using ELMEVEX.Collections;
using ELMEVEX.Utils;

namespace ELMEVEX.Drawing
{
	/// <summary>
	/// Centrálny správca ikon, v základe centralizovaný prístup ku ikonám v aplikácii a definícii jednotlivých ikon aplikácie.
	/// </summary>
	public class IconManager : IIconManager, IDisposable
	{
		/// <summary>
		/// Keys are always lowercase, which makes name lookups case-insensitive.
		/// </summary>
		private readonly Dictionary<string, IconItem> m_icons = new Dictionary<string, IconItem>();

		/// <summary>
		/// Kolekcia definovaných ikon v aplikácii.
		/// </summary>
		public ICollection<IconItem> Items
		{
			get
			{
				return this.m_icons.Values;
			}
		}

		/// <summary>
		/// Možno pristupovať priamo ku jednotlivým ikonám podľa názvu.
		/// </summary>
		/// <param name="name">Názov ikony.</param>
		/// <returns>Ikona, alebo null.</returns>
		public IconItem this[string name]
		{
			get 
			{
				Guard.ArgumentIsNotNullOrEmpty(name, "name");
				// Lowercases the name, so "Save" and "save" find the same item.
				return this.m_icons.TryGetValueDefault(name.ToLower(), null);
			}
		}

		/// <summary>
		/// Finalizátor.
		/// </summary>
		~IconManager()
		{
			// With disposing false, the finalizer releases nothing, because bitmaps are released
			// only by an explicit Dispose.
			this.Dispose(false);
		}

		/// <summary>
		/// Získa inštanciu ikony podľa názvu a veľkosti.
		/// </summary>
		/// <param name="name">Názov ikony.</param>
		/// <param name="size">Rozmer ikony.</param>
		/// <returns>Inštancia ikony, alebo null.</returns>
		public IconInstance GetInstance(string name, IconSize size)
		{
			var icon = this[name];
			return icon != null ? icon.Instances.Find(size, IconSizeSerachMode.ExactSize) : null;
		}

		/// <summary>
		/// Získa inštanciu ikony podľa názvu a veľkosti.
		/// </summary>
		/// <param name="name">Názov ikony.</param>
		/// <param name="size">Rozmer ikony.</param>
		/// <param name="searchMode">Mód vyhľadávania konkrétneho rozmeru.</param>
		/// <returns>Inštancia ikony, alebo null.</returns>
		public IconInstance GetInstance(string name, IconSize size, IconSizeSerachMode searchMode)
		{
			var icon = this[name];
			return icon != null ? icon.Instances.Find(size, searchMode) : null;
		}

		/// <summary>
		/// Získa obrázok ikony podľa názvu a veľkosti.
		/// </summary>
		/// <param name="name">Názov ikony.</param>
		/// <param name="size">Rozmer ikony.</param>
		/// <returns>Obrázok, alebo null.</returns>
		public System.Drawing.Image GetImage(string name, IconSize size)
		{
			var icon = this[name];
			return icon != null ? icon.GetImage(size, IconSizeSerachMode.ExactSize) : null;
		}

		/// <summary>
		/// Získa obrázok ikony podľa názvu a veľkosti.
		/// </summary>
		/// <param name="name">Názov ikony.</param>
		/// <param name="size">Rozmer ikony.</param>
		/// <param name="searchMode">Mód vyhľadávania konkrétneho rozmeru.</param>
		/// <returns>Obrázok, alebo null.</returns>
		public System.Drawing.Image GetImage(string name, IconSize size, IconSizeSerachMode searchMode)
		{
			var icon = this[name];
			return icon != null ? icon.GetImage(size, searchMode) : null;
		}

		/// <summary>
		/// Získa ikonu podľa názvu a veľkosti.
		/// </summary>
		/// <param name="name">Názov ikony.</param>
		/// <param name="size">Rozmer ikony.</param>
		/// <returns>Ikona, alebo null.</returns>
		public System.Drawing.Icon GetIcon(string name, IconSize size)
		{
			var icon = this[name];
			return icon != null ? icon.GetIcon(size, IconSizeSerachMode.ExactSize) : null;
		}

		/// <summary>
		/// Získa ikonu podľa názvu a veľkosti.
		/// </summary>
		/// <param name="name">Názov ikony.</param>
		/// <param name="size">Rozmer ikony.</param>
		/// <param name="searchMode">Mód vyhľadávania konkrétneho rozmeru.</param>
		/// <returns>Ikona, alebo null.</returns>
		public System.Drawing.Icon GetIcon(string name, IconSize size, IconSizeSerachMode searchMode)
		{
			var icon = this[name];
			return icon != null ? icon.GetIcon(size, searchMode) : null;
		}

		/// <summary>
		/// Pridanie novej ikony.
		/// </summary>
		/// <param name="name">Názov.</param>
		/// <param name="supportSkinning">Indikácia, či grafické prvky ikony možno meniť skinmi.</param>
		/// <param name="image">Inštancia ikony.</param>
		public void Add(string name, bool supportSkinning, System.Drawing.Image image)
		{
			Guard.ArgumentIsNotNullOrEmpty(name, "name");
			Guard.ArgumentNotNull(image, "image");
			
			name = name.ToLower();

			var item = this[name];
			bool newItem = item == null;
			// A new item is registered only after its first instance is added, so a rejected image
			// (not square, duplicate size, or not a Bitmap) never leaves an empty entry in the
			// dictionary.
			if (item == null)
				item = new IconItem(name);

			// The cast throws InvalidCastException when the image is not a Bitmap. The bitmap is
			// stored without copying, so the manager owns it and releases it on Dispose.
			item.Instances.Add(new IconInstance((System.Drawing.Bitmap)image, supportSkinning));
			if (newItem)
				this.m_icons.Add(name, item);
		}

		/// <summary>
		/// Pridanie novej ikony.
		/// </summary>
		/// <param name="name">Názov.</param>
		/// <param name="supportSkinning">Indikácia, či grafické prvky ikony možno meniť skinmi.</param>
		/// <param name="instances">Inštancie ikony v rôznych veľkostiach.</param>
		public void Add(string name, bool supportSkinning, params System.Drawing.Image[] instances)
		{
			Guard.ArgumentIsNotNullOrEmpty(name, "name");
			Guard.ArgumentNotNull(instances, "instances");

			this.Add(name, supportSkinning, (IEnumerable<System.Drawing.Image>)instances);
		}

		/// <summary>
		/// Pridanie novej ikony.
		/// <param name="name">Názov.</param>
		/// <param name="supportSkinning">Indikácia, či grafické prvky ikony možno meniť skinmi.</param>
		/// <param name="instances">Inštancie ikony v rôznych veľkostiach.</param>
		/// </summary>
		public void Add(string name, bool supportSkinning, IEnumerable<System.Drawing.Image> instances)
		{
			Guard.ArgumentIsNotNullOrEmpty(name, "name");
			Guard.ArgumentNotNull(instances, "instances");

			name = name.ToLower();

			var item = this[name];
			bool newItem = item == null;
			if (newItem)
				item = new IconItem(name);

			// If one image fails partway through, the instances added before it stay on the item,
			// but a new item is registered only when the loop completes.
			foreach (var image in instances)
				item.Instances.Add(new IconInstance((System.Drawing.Bitmap)image, supportSkinning));

			// An empty sequence does not register a new item.
			if (newItem && item.Instances.Count > 0)
				this.m_icons.Add(name, item);
		}

		///<remarks>
		///Pridá všetky obrázky (Bitmap) zo statických vlastností resource triedy. Prípona názvu _NxN alebo _sNxN určuje rozmer, 's' znamená podporu skinov.
		///</remarks>
		public void AddFromResource(Type resourceType)
		{
			// Only public static Bitmap properties are used, such as those generated on resource
			// classes.
			foreach (PropertyInfo pi in resourceType.GetProperties(BindingFlags.Static | BindingFlags.Public))
			{
				if (pi.PropertyType != typeof(System.Drawing.Bitmap))
					continue;

				string name = pi.Name;
				int indexOfTracker = name.LastIndexOf('_');
				bool support = false;
				// The suffix must have at least three characters after '_'. For Icon_16x16, the
				// '_' is at index 4 and the name length is 10.
				if (indexOfTracker != -1 && indexOfTracker + 3 < name.Length)      //there is space also for [x_sMMx]
				{
					int indexOfX = name.IndexOf('x', indexOfTracker + 1);
					if (indexOfX != -1)
					{
						bool isIconInstanceSection = true;
						// A leading 's' marks skinning support and is skipped before the digit
						// check.
						if (name[indexOfTracker + 1] == 's')
						{
							support = true;
							indexOfTracker++;
						}
						for (int q = indexOfTracker + 1; q < name.Length; q++)
						{
							// Accepts digits and the first 'x' only, so "32x32" passes. Any other
							// character means the text after '_' is part of the name.
							if (q == indexOfX || Char.IsNumber(name[q]))
								continue;
							isIconInstanceSection = false;
							break;
						}
						// When the suffix is valid, it is removed, so Open_16x16 and Open_s32x32
						// both become instances of the icon "open". The size itself comes from the
						// bitmap width, not from the suffix.
						if (isIconInstanceSection) //name = rectangleToolStripButtonIcon, rectangleToolStripButtonIcon_32x32 or rectangleToolStripButtonIcon_s32x32
							name = name.Substring(0, support ? indexOfTracker - 1 : indexOfTracker);
						else
							support = false;
					}
				}

				// A property without a suffix is added under its whole name. Two properties with
				// the same size under the same name throw.
				this.Add(name, support, (System.Drawing.Image)pi.GetValue(null, null));
			}
		}

		public bool Remove(string name)
		{
			// Removing an icon does not release its bitmaps.
			return this.m_icons.Remove(name.ToLower());
		}

		/// <summary>
		/// Uvoľnenie obrázkov všetkých inštancií ikon.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Releases every stored bitmap. Images handed out by GetImage are clones and stay
				// valid.
				foreach (var item in this.m_icons.Values)
				{
					foreach (var inst in item.Instances)
						inst.InternalDispose();
				}
			}
		}
	}
}
