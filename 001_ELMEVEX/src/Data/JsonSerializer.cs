using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using ELMEVEX.Collections;

namespace ELMEVEX.Data
{
	/// <summary>
	/// Helper static class for json serialization.
	/// </summary>
	[Obsolete(null, true)]
	public static class JsonSerializer
	{
		/// <summary>
		/// Parse given object to json, serialize obj.
		/// </summary>
		/// <param name="obj">Serialized object.</param>
		/// <returns>Json representing object, or null if obj parameter is null.</returns>
		public static string ToJson(object obj)
		{
			return ToJson(obj, Encoding.UTF8);
		}

		/// <summary>
		/// Parse given object to json, serialize obj with given encoding.
		/// </summary>
		/// <param name="obj">Serialized object.</param>
		/// <param name="encoding">Encoding.</param>
		/// <returns>Json representing object, or null if obj parameter is null.</returns>
		public static string ToJson(object obj, Encoding encoding)
		{
			if (obj == null)
				return null;

			// The serializer writes UTF-8, so non-ASCII text may be decoded wrongly with another
			// encoding.
			return encoding.GetString(ToJsonByteArray(obj));
		}

		/// <summary>
		/// Parse given object to json, serialize obj with UTF-8 encoding.
		/// </summary>
		/// <param name="obj">Serialized object.</param>
		/// <returns>Json array or null if obj parameter is null.</returns>
		public static byte[] ToJsonByteArray(object obj)
		{
			if (obj == null)
				return null;

			try
			{
				var ser = new DataContractJsonSerializer(obj.GetType());
				using (var stream = new System.IO.MemoryStream())
				{
					ser.WriteObject(stream, obj);
					return stream.ToArray();
				}
			}
			catch
			{
				throw;
			}
		}


		/// <summary>
		/// Deserialize json string into object of type T.
		/// </summary>
		/// <param name="json">Json string.</param>
		/// <returns>Deserialized object or null of json string is null.</returns>
		/// <exception cref="ArgumentException">If type type T does not match type in json string.</exception>
		public static T FromJson<T>(string json)
		{
			return (T)FromJson(json, typeof(T));
		}

		/// <summary>
		/// Parse given json object to object, serialize json with UTF-8 encoding.
		/// </summary>
		/// <param name="json">Json string.</param>
		/// <returns>Deserialized object or null of json is null.</returns>
		public static object FromJson(string json, Type targetType)
		{
			return FromJson(json, targetType, Encoding.UTF8);
		}

		/// <summary>
		/// Parse given json object to object, serialize json with given encoding.
		/// </summary>
		/// <param name="json">Json string.</param>
		/// <param name="encoding">Encoding in string json.</param>
		/// <returns>Instance of targetType, or null of json is null.</returns>
		public static object FromJson(string json, Type targetType, Encoding encoding)
		{
			if (json == null)
				return null;

			// Empty input returns a new default instance of targetType rather than null. This
			// needs a public parameterless constructor.
			if (json.Length == 0)
				return Activator.CreateInstance(targetType);

			// The string is re-encoded with the same encoding, so ToJson and FromJson with the
			// same encoding round-trip.
			return FromJsonByteArray(encoding.GetBytes(json), targetType);
		}

		/// <summary>
		/// Parse given json array to object of targetType.
		/// </summary>
		/// <param name="data">Json array</param>
		/// <returns>Deserialized object or null of json array is null.</returns>
		public static object FromJsonByteArray(byte[] data, Type targetType)
		{
			if (data == null)
				return null;

			if (data.Length == 0)
				return Activator.CreateInstance(targetType);

			try
			{
				var ser = new DataContractJsonSerializer(targetType);
				using (var stream = new System.IO.MemoryStream(data))
				{
					// Serialization errors pass through unchanged.
					return ser.ReadObject(stream);
				}
			}
			catch
			{
				throw;
			}
		}
	}
}
