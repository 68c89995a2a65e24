/*
 * Reads and writes named values under one full registry path, such as one starting with
 * HKEY_CURRENT_USER, and stores an object's public read-write properties there by reflection.
 * Instance members pass the stored path to static ones built on Registry.SetValue and
 * Registry.GetValue, while GetKey opens the key itself for listing and clearing values. Booleans
 * are written as the strings "1" and "0" and read back as true only when a value's text is "1".
 */
using System;
using System.Reflection;
using ELMEVEX.Diagnostics;
using Microsoft.Win32;

namespace ELMEVEX.Win32
{
	public class RegistryData
	{
		public string RegistryKey { get; }

		public RegistryData(string registryKey)
		{
			RegistryKey = registryKey;
		}

		/// <summary>
		/// Matches the path's root hive name and opens the rest, after its backslash, as a subkey,
		/// read-only unless writable is set. It returns null when no hive matches, the key is
		/// missing, or opening fails.
		/// </summary>
		public RegistryKey GetKey(bool writable = false)
		{
			try
			{
				// Example: HKEY_CURRENT_USER\Software\App opens Software\App under
				// Registry.CurrentUser; the extra character removed is the backslash after the
				// hive name.
				if (RegistryKey.StartsWith(Registry.ClassesRoot.Name))
					return Registry.ClassesRoot.OpenSubKey(RegistryKey.Remove(0, Registry.ClassesRoot.Name.Length + 1), writable);

				if (RegistryKey.StartsWith(Registry.CurrentConfig.Name))
					return Registry.CurrentConfig.OpenSubKey(RegistryKey.Remove(0, Registry.CurrentConfig.Name.Length + 1), writable);

				if (RegistryKey.StartsWith(Registry.CurrentUser.Name))
					return Registry.CurrentUser.OpenSubKey(RegistryKey.Remove(0, Registry.CurrentUser.Name.Length + 1), writable);

				if (RegistryKey.StartsWith(Registry.LocalMachine.Name))
					return Registry.LocalMachine.OpenSubKey(RegistryKey.Remove(0, Registry.LocalMachine.Name.Length + 1), writable);

				if (RegistryKey.StartsWith(Registry.PerformanceData.Name))
					return Registry.PerformanceData.OpenSubKey(RegistryKey.Remove(0, Registry.PerformanceData.Name.Length + 1), writable);

				if (RegistryKey.StartsWith(Registry.Users.Name))
					return Registry.Users.OpenSubKey(RegistryKey.Remove(0, Registry.Users.Name.Length + 1), writable);
			}
			catch (Exception)
			{
			}

			return null;
		}

		public string[] GetValueNames()
		{
			RegistryKey key = GetKey();
			// A missing key gives an empty array rather than null.
			if (key == null)
				return new string[0];

			return key.GetValueNames();
		}

		/// <summary>
		/// Deletes every value of the key, which is opened with write access for it. A missing key
		/// is left alone.
		/// </summary>
		public void Clear()
		{
			RegistryKey key = GetKey(true);
			if (key == null)
				return;

			foreach (string name in key.GetValueNames())
			{
				key.DeleteValue(name);
			}
		}


		#region Object Extongsions
		public void SaveObject(object obj)
		{
			if (obj == null)
				return;

			var type = obj.GetType();
			foreach (var property in type.GetProperties())
			{
				// Only properties that can be both read and written are saved, which matches what
				// LoadObject can restore.
				if (!property.CanRead || !property.CanWrite)
					continue;

				// A property that fails to read or save is skipped, so the rest are still written.
				try
				{
					var propertyValue = property.GetValue(obj, null);
					if (property.PropertyType.Equals(typeof(bool)))
						Save(property.Name, (bool)propertyValue);
					else
						Save(property.Name, propertyValue);
				}
				catch (Exception)
				{
				}
			}
		}

		public object LoadObject(Type type)
		{
			// The type needs a constructor that Activator.CreateInstance can call without
			// arguments; a property whose stored value cannot be assigned is skipped by the catch
			// and keeps its initial value, while a missing bool reads as false.
			var obj = Activator.CreateInstance(type);

			foreach (var property in type.GetProperties())
			{
				if (!property.CanRead || !property.CanWrite)
					continue;

				try
				{
					object propertyValue;
					if (property.PropertyType.Equals(typeof(bool)))
						propertyValue = LoadAsBool(property.Name);
					else
						propertyValue = Load(property.Name);

					property.SetValue(obj, propertyValue, null);
				}
				catch (Exception)
				{
				}
			}
			return obj;
		}
		#endregion

		#region Save
		public void Save(string key, bool value)
		{
			Save(RegistryKey, key, value);
		}

		public void Save(string key, object value)
		{
			Save(RegistryKey, key, value);
		}
		#endregion

		#region Load
		public object Load(string key)
		{
			return Load(RegistryKey, key, null);
		}

		public object Load(string key, object defaultValue)
		{
			return Load(RegistryKey, key, defaultValue);
		}

		public bool LoadAsBool(string key)
		{
			return LoadAsBool(RegistryKey, key, false);
		}

		public bool LoadAsBool(string key, bool defaultValue)
		{
			return LoadAsBool(RegistryKey, key, defaultValue);
		}
		#endregion


		#region static Save
		public static void Save(string keyName, string valueName, bool value)
		{
			// The bool is stored as a string, so it reads back through LoadAsBool rather than as a
			// bool.
			Registry.SetValue(keyName, valueName, value ? "1" : "0");
		}

		public static void Save(string keyName, string valueName, object value)
		{
			if (value is bool)
				Save(keyName, valueName, (bool)value);
			else
				Registry.SetValue(keyName, valueName, value);
		}
		#endregion
		#region static Load

		public static object Load(string keyName, string valueName, object defaultValue)
		{
			// Registry.GetValue gives null for a missing key and, with null as its default, for a
			// missing value, so both cases fall back to defaultValue.
			object obj = Registry.GetValue(keyName, valueName, null);
			if (obj == null)
				return defaultValue;

			return obj;
		}

		public static bool LoadAsBool(string keyName, string valueName, bool defaultValue)
		{
			object obj = Load(keyName, valueName, null);
			if (obj == null)
				return defaultValue;

			// The comparison is on text: a string "1" or a DWORD 1 gives true, and anything else,
			// including "true", gives false.
			return obj.ToString() == "1";
		}
		#endregion
	}
}
