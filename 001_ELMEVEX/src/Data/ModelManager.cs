using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System.Runtime.Serialization;
using ELMEVEX.IO.Compression;
using ELMEVEX.Reflection;

namespace ELMEVEX.Data
{
	/// <summary>
	/// Model manager provides static serialization and deserialization tools for objects.
	/// </summary>
	public static class ModelManager
	{
		// ---------------------------------------
		#region Nested Declarations            .

		/// <summary>
		/// Represents a delegate to resolve types during serialization.
		/// </summary>
		/// <param name="assemblyName">Specifies the current assembly name in which type should be resolved.</param>
		/// <param name="typeName">Specifies the current type name for which tye should be resolved.</param>
		/// <returns>Returns resolved type or null if type cannot be resolved.</returns>
		public delegate Type TypeResolverDelegate(string assemblyName, string typeName);


		/// <summary>
		/// Binds type names read from json. CustomTypeResolver is asked first, then the default
		/// binding.
		/// </summary>
		private class CustomSerializationBinder : DefaultSerializationBinder
		{
			// ---------------------------------------
			#region Public Methods                 .
			
			public override Type BindToType(string assemblyName, string typeName) {
				// CustomTypeResolver is read on every bind, so changing it also affects
				// serializers already created.
				Type type = CustomTypeResolver?.Invoke(assemblyName, typeName);
				if (type != null)
					return type;

				// A type that cannot be bound yields null instead of the default binder's
				// exception.
				try {
					return base.BindToType(assemblyName, typeName);
				}
				catch {
					return null;
				}
			}
			#endregion // Public Methods
		}


		/// <summary>
		/// Contract resolver that drops members marked IgnoreDataMember, skips empty collections
		/// and keeps read-only members from writing type names.
		/// </summary>
		private class WritablePropertiesOnlyResolver : DefaultContractResolver
		{
			// ---------------------------------------
			#region Protected Methods              .

			protected override List<MemberInfo> GetSerializableMembers(Type objectType) {
				//members marked with IgnoreDataMember attribute are not serialized
				List<MemberInfo> members = base.GetSerializableMembers(objectType);
				// Walks backwards so RemoveAt does not shift entries still to be checked.
				// Inherited attributes count as well.
				for (int i = members.Count - 1; i >= 0; i--) {
					if (members[i].TryGetFirstAttribute<IgnoreDataMemberAttribute>(true) != null)
						members.RemoveAt(i);
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization) {
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				// A property without its own setting is treated as Ignore, matching the serializer
				// default below.
				DefaultValueHandling currDefaultValueHandling = property.DefaultValueHandling ?? DefaultValueHandling.Ignore;
				// String is excluded because it is IEnumerable but must be written as a value.
				Boolean isCollectionType = property.PropertyType != typeof(string) && typeof(System.Collections.IEnumerable).IsAssignableFrom(property.PropertyType);
				// This is a flag test, so Ignore combined with other flags, such as Populate,
				// still counts.
				if (((int)currDefaultValueHandling & (int)DefaultValueHandling.Ignore) == (int)DefaultValueHandling.Ignore && isCollectionType) {
					//if property is collection - serializer should ignore it if collection contains no values
					Predicate<Object> oldShouldSerialize = property.ShouldSerialize;
					Predicate<Object> newShouldSerialize =
						obj => {
							// Only ICollection values have a count. Other enumerables and null
							// pass here and are left to the remaining rules.
							System.Collections.ICollection currCollectionValue = property.ValueProvider.GetValue(obj) as System.Collections.ICollection;
							return currCollectionValue == null || currCollectionValue.Count > 0;
						};

					// An existing ShouldSerialize condition is kept, and both must hold.
					property
					.ShouldSerialize = oldShouldSerialize == null
									   ? newShouldSerialize
									   : o => oldShouldSerialize(o) && newShouldSerialize(o);
				}
				return property;
			}

			protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization) {
				IList<JsonProperty> properties = base.CreateProperties(type, memberSerialization);
				for (int i = properties.Count - 1; i >= 0; i--) {
					JsonProperty property = properties[i];
					if (property.Writable == false) {
						//if property is not writeable we must serialize complete object to avoid type write as it is readonly
						//string and value types are sure serialized with it's value as we need
						if (property.PropertyType == typeof(string) || property.PropertyType.IsValueType) {
							//we need to remove property as default serializer will always serialize it with TypeName
							//including if property is NULL which is not desired
							properties.RemoveAt(i);
						}
						else {
							// The value is still written; only its type name is suppressed.
							properties[i].TypeNameHandling = TypeNameHandling.None;
						}
					}
				}
				return properties;
			}
			#endregion // Protected Methods
		}

		#endregion // Nested Declarations
		// ---------------------------------------
		#region Properties Implementation      .

		/// <summary>
		/// Gets or sets the custom type resolver used during deserialization.
		/// </summary>
		public static TypeResolverDelegate CustomTypeResolver { get; set; }

		#endregion // Properties Implementation
		// ---------------------------------------
		#region Public Methods                 .
		
		/// <summary>
		/// Serializes specified model into file as json.
		/// </summary>
		/// <param name="model">Specifies the model to serialize.</param>
		/// <param name="fileName">Specifies the file name to serialize model into.</param>
		public static void ToFile(this Object model, String fileName) {
			// File.Create overwrites an existing file.
			using (FileStream stream = File.Create(fileName)) {
				ToStream(model, stream);
			}			
		}

		/// <summary>
		/// Serializes specified model into file as compressed json.
		/// </summary>
		/// <param name="model">Specifies the model to serialize.</param>
		/// <param name="fileName">Specifies the file name to serialize model into.</param>
		public static void ToCompressedFile(Object model, String fileName) {
			using (FileStream stream = File.Create(fileName)) {
				ToCompressedStream(model, stream);
			}			
		}

		/// <summary>
		/// Serializes specified model into stream as json.
		/// </summary>
		/// <param name="model">Specifies the model to serialize.</param>
		/// <param name="stream">Specifies the stream where should model be serialized.</param>
		public static void ToStream(Object model, Stream stream) {
			// Disposing the StreamWriter also closes the passed stream, so it cannot be used after
			// this call. Text is written as UTF-8.
			using (StreamWriter writer = new StreamWriter(stream))
			using (JsonTextWriter jsonWriter = new JsonTextWriter(writer)) {
				Newtonsoft.Json.JsonSerializer serializer = GetSerializer();
				serializer.Serialize(jsonWriter, model);
			}
		}
		
		/// <summary>
		/// Serializes specified model into stream as compressed json.
		/// </summary>
		/// <param name="model">Specifies the model to serialize.</param>
		/// <param name="stream">Specifies the stream where should model be serialized.</param>
		public static void ToCompressedStream(Object model, Stream stream) {
			// Json is written through the compress stream, whose disposal ends the compressed
			// output.
			using (Stream compressedStream = GZipHelper.CreateCompressStream(stream)) {
				ToStream(model, compressedStream);
			}
		}

		/// <summary>
		/// Serializes specified model into string as json.
		/// </summary>
		/// <param name="model">Specifies the model to serialize.</param>
		public static String ToString(Object model) {
			return ToString(model, false);
		}

		/// <summary>
		/// Serializes specified model into string as json.
		/// </summary>
		/// <param name="model">Specifies the model to serialize.</param>
		/// <param name="indentedFormat">Specifies the value indicating whether result should be in indented format.</param>
		public static String ToString(Object model, Boolean indentedFormat) {
			// The writer uses invariant culture, so the output does not depend on the thread
			// culture.
			StringBuilder result = new StringBuilder(512);
			using (StringWriter writer = new StringWriter(result, CultureInfo.InvariantCulture))
			using (JsonTextWriter jsonWriter = new JsonTextWriter(writer)) {
				Newtonsoft.Json.JsonSerializer serializer = GetSerializer(indentedFormat ? Formatting.Indented : Formatting.None);
				serializer.Serialize(jsonWriter, model);
			}
			return result.ToString();
		}

		/// <summary>
		/// Serializes specified model into compressed string as json.
		/// </summary>
		/// <param name="model">Specifies the model to serialize.</param>
		public static String ToCompressedString(Object model) {
			// Compressed strings are always written without indentation.
			return GZipHelper.CompressString(ToString(model));
		}

		/// <summary>
		/// Deserializes model from file as json.
		/// </summary>
		/// <param name="fileName">Specifies the file name to deserialize model from.</param>
		/// <param name="type">Specifies the type of object to deserialize.</param>
		/// <returns>Returns deserialized object.</returns>
		public static Object FromFile(String fileName, Type type) {
			using (FileStream stream = File.OpenRead(fileName)) {
				return FromStream(stream, type);
			}
		}

		/// <summary>
		/// Deserializes model from file as compressed json.
		/// </summary>
		/// <param name="fileName">Specifies the file name to deserialize model from.</param>
		/// <param name="type">Specifies the type of object to deserialize.</param>
		/// <returns>Returns deserialized object.</returns>
		public static Object FromCompressedFile(String fileName, Type type) {
			using (FileStream stream = File.OpenRead(fileName)) {
				return FromCompressedStream(stream, type);
			}
		}

		/// <summary>
		/// Deserializes model from stream as json.
		/// </summary>
		/// <param name="stream">Specifies the stream from which to deserialize object.</param>
		/// <param name="type">Specifies the type of object to deserialize.</param>
		/// <returns>Returns deserialized object.</returns>
		public static Object FromStream(Stream stream, Type type) {
			// Disposing the reader also closes the passed stream. The encoding is taken from a
			// byte order mark, otherwise UTF-8.
			using (StreamReader reader = new StreamReader(stream))
			using (JsonTextReader jsonReader = new JsonTextReader(reader)) {
				Newtonsoft.Json.JsonSerializer serializer = GetSerializer();
				return serializer.Deserialize(jsonReader, type);
			}
		}

		/// <summary>
		/// Deserializes model from stream as compressed json.
		/// </summary>
		/// <param name="stream">Specifies the stream from which to deserialize object.</param>
		/// <param name="type">Specifies the type of object to deserialize.</param>
		/// <returns>Returns deserialized object.</returns>
		public static Object FromCompressedStream(Stream stream, Type type) {
			using (Stream decompressStream = GZipHelper.CreateDecompresstream(stream)) {
				return FromStream(decompressStream, type);
			}
		}
		
		/// <summary>
		/// Deserializes model from string as json.
		/// </summary>
		/// <param name="content">Specifies the string content to deserialize model from.</param>
		/// <param name="type">Specifies the type of object to deserialize.</param>
		/// <returns>Returns deserialized object.</returns>
		public static Object FromString(String content, Type type) {
			using (StringReader reader = new StringReader(content))
			using (JsonTextReader jsonReader = new JsonTextReader(reader)) {
				Newtonsoft.Json.JsonSerializer serializer = GetSerializer();
				return serializer.Deserialize(jsonReader, type);
			}
		}

		/// <summary>
		/// Deserializes model from string as compressed json.
		/// </summary>
		/// <param name="content">Specifies the compressed string content to deserialize model from.</param>
		/// <param name="type">Specifies the type of object to deserialize.</param>
		/// <returns>Returns deserialized object.</returns>
		public static Object FromCompressedString(String content, Type type) {
			// The content is fully decompressed before parsing.
			content = GZipHelper.DecompressString(content);
			using (StringReader reader = new StringReader(content))
			using (JsonTextReader jsonReader = new JsonTextReader(reader)) {
				Newtonsoft.Json.JsonSerializer serializer = GetSerializer();
				return serializer.Deserialize(jsonReader, type);
			}
		}

		/// <summary>
		/// Removes from specified json string all empty keys and removes all arrays without child objects.
		/// </summary>
		/// <param name="json">Specifies the json string content from which to remove empty keys.</param>
		/// <returns>Returns specified json with all empty keys removed.</returns>
		public static String RemoveEmptyKeys(String json) {
			return RemoveEmptyKeys(json, false);
		}

		/// <summary>
		/// Removes from specified json string all empty keys and removes all arrays without child objects.
		/// </summary>
		/// <param name="json">Specifies the json string content from which to remove empty keys.</param>
		/// <param name="indentedFormat">Specifies the value indicating whether to generate json in pretty indented format.</param>
		/// <returns>Returns specified json with all empty keys removed.</returns>
		public static String RemoveEmptyKeys(String json, Boolean indentedFormat) {
			// Null, empty or whitespace input is returned unchanged.
			if (String.IsNullOrWhiteSpace(json)) {
				return json;
			}

			// The top level must be a json object or array; a scalar fails this cast.
			JContainer doc = (JContainer)JsonConvert.DeserializeObject(json);
			var nodesToDelete = new List<JToken>();
			// Passes repeat until one finds nothing, since removing an empty child can leave its
			// parent empty. For example, {"a":{"b":[]}} loses "b" in the first pass and "a" in the
			// second, and the third pass ends with {}.
			do {
				nodesToDelete.Clear();
				ClearEmpty(doc, nodesToDelete);
				// Removal waits until the walk is over because the children are being enumerated
				// during it.
				foreach (JToken node in nodesToDelete) {
					node.Remove();
				}
			} while (nodesToDelete.Count > 0);
			return doc.ToString(indentedFormat ? Formatting.Indented : Formatting.None);
		}
		
		#endregion // Public Methods
		// ---------------------------------------
		#region Private Methods                .

		private static void ClearEmpty(JContainer container, List<JToken> nodesToDelete) {
			if (container == null) {
				return;
			}

			// Only arrays, objects and properties are checked. Nulls, empty strings and other
			// scalars stay.
			foreach (var node in container.Children()) {
				var childContainer = node as JContainer;
				if ((node.Type == JTokenType.Array || node.Type == JTokenType.Object || node.Type == JTokenType.Property)) {
					if (node.HasValues) {
						ClearEmpty(childContainer, nodesToDelete);
					}
					else {
						// An empty value held by a property is removed together with its property,
						// so no key is left behind.
						nodesToDelete.Add(node.Parent is JProperty ? node.Parent : node);
					}
				}
			}
		}

		/// <summary>
		/// A new serializer is built per call. Auto writes a type name only where the runtime type
		/// differs from the declared type. Ignore with Populate omits default values on write and
		/// fills missing members with defaults on read. There is no depth limit, and reference
		/// loops throw.
		/// </summary>
		private static Newtonsoft.Json.JsonSerializer GetSerializer(Formatting formatting = Formatting.None) {
			Newtonsoft.Json.JsonSerializer retVal = new Newtonsoft.Json.JsonSerializer {
				SerializationBinder = new CustomSerializationBinder(),
				NullValueHandling = NullValueHandling.Ignore,
				DefaultValueHandling = DefaultValueHandling.Ignore | DefaultValueHandling.Populate,
				TypeNameHandling = TypeNameHandling.Auto,
				TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
				Formatting = formatting,
				MaxDepth = null,
				ReferenceLoopHandling = ReferenceLoopHandling.Error,
				PreserveReferencesHandling = PreserveReferencesHandling.None,
				ContractResolver = new WritablePropertiesOnlyResolver()
			};
			return retVal;
		}
		
		#endregion // Private Methods
	}
}
