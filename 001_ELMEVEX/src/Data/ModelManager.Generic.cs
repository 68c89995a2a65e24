using System;
using System.IO;

namespace ELMEVEX.Data
{
	/// <summary>
	/// Provides static serialization and deserialization methods for the specified type.
	/// </summary>
	/// <typeparam name="T">Specifies the type of objects to serialize and deserialize.</typeparam>
	public static class ModelManager<T>
	{
		// ---------------------------------------
		#region Public Methods                 .

		/// <summary>
		/// Serializes specified model into stream as json.
		/// </summary>
		/// <param name="model">Specifies the model to serialize.</param>
		/// <param name="stream">Specifies the stream where should model be serialized.</param>
		public static void ToStream(T model, Stream stream) {
			// Every member forwards to the non-generic ModelManager, so the serializer settings
			// and CustomTypeResolver are shared by all T. Writing to a stream closes that stream
			// afterwards.
			ModelManager.ToStream(model, stream);
		}

		/// <summary>
		/// Serializes specified model into stream as compressed json.
		/// </summary>
		/// <param name="model">Specifies the model to serialize.</param>
		/// <param name="stream">Specifies the stream where should model be serialized.</param>
		public static void ToCompressedStream(T model, Stream stream) {
			// The compressed form is plain json written through the compress stream, and the
			// stream is closed afterwards.
			ModelManager.ToCompressedStream(model, stream);
		}

		/// <summary>
		/// Serializes specified model into file as json.
		/// </summary>
		/// <param name="model">Specifies the model to serialize.</param>
		/// <param name="fileName">Specifies the file name to serialize model into.</param>
		public static void ToFile(T model, String fileName) {
			ModelManager.ToFile(model, fileName);
		}

		/// <summary>
		/// Serializes specified model into compressed file as json.
		/// </summary>
		/// <param name="model">Specifies the model to serialize.</param>
		/// <param name="fileName">Specifies the file name to serialize model into.</param>
		public static void ToCompressedFile(T model, String fileName) {
			ModelManager.ToCompressedFile(model, fileName);
		}

		/// <summary>
		/// Serializes specified model into string as json.
		/// </summary>
		/// <param name="model">Specifies the model to serialize.</param>
		public static String ToString(T model) {
			// Output is never indented here; use the overload below to choose.
			return ModelManager.ToString(model);
		}

		/// <summary>
		/// Serializes specified model into string as json.
		/// </summary>
		/// <param name="model">Specifies the model to serialize.</param>
		/// <param name="indentedFormat">Specifies the value indicating whether result should be in indented format.</param>
		public static String ToString(T model, Boolean indentedFormat) {
			return ModelManager.ToString(model, indentedFormat);
		}

		/// <summary>
		/// Serializes specified model into compressed string as json.
		/// </summary>
		/// <param name="model">Specifies the model to serialize.</param>
		public static String ToCompressedString(T model) {
			return ModelManager.ToCompressedString(model);
		}

		/// <summary>
		/// Deserializes model from stream as json.
		/// </summary>
		/// <param name="stream">Specifies the stream to deserialize model from.</param>
		/// <returns>Returns deserialized object.</returns>
		public static T FromStream(Stream stream) {
			// The cast requires the result to be a T. A null result is only accepted when T is a
			// reference or nullable type. The stream is closed after reading.
			return (T)ModelManager.FromStream(stream, typeof(T));
		}

		/// <summary>
		/// Deserializes model from compressed stream as json.
		/// </summary>
		/// <param name="stream">Specifies the stream to deserialize model from.</param>
		/// <returns>Returns deserialized object.</returns>
		public static T FromCompressedStream(Stream stream) {
			return (T)ModelManager.FromCompressedStream(stream, typeof(T));
		}

		/// <summary>
		/// Deserializes model from file as json.
		/// </summary>
		/// <param name="fileName">Specifies the file name to deserialize model from.</param>
		/// <returns>Returns deserialized object.</returns>
		public static T FromFile(String fileName) {
			return (T)ModelManager.FromFile(fileName, typeof(T));
		}

		/// <summary>
		/// Deserializes model from compressed file as json.
		/// </summary>
		/// <param name="fileName">Specifies the file name to deserialize model from.</param>
		/// <returns>Returns deserialized object.</returns>
		public static T FromCompressedFile(String fileName) {
			return (T)ModelManager.FromCompressedFile(fileName, typeof(T));
		}

		/// <summary>
		/// Deserializes model from string as json.
		/// </summary>
		/// <param name="content">Specifies the string content to deserialize model from.</param>
		/// <returns>Returns deserialized object.</returns>
		public static T FromString(String content) {
			// The content must be json whose top level deserializes to T.
			return (T)ModelManager.FromString(content, typeof(T));
		}

		/// <summary>
		/// Deserializes model from compressed string as json.
		/// </summary>
		/// <param name="content">Specifies the compressed string content to deserialize model from.</param>
		/// <returns>Returns deserialized object.</returns>
		public static T FromCompressedString(String content) {
			// The content must be the output of the compressed string form, not raw json.
			return (T)ModelManager.FromCompressedString(content, typeof(T));
		}
		
		#endregion // Public Methods
	}
}
