// Stand-in for the TinyJson fork's JSONParser, which Dorladex.Utilities.JsonUtility (Dorladex.Client) calls to read JSON; the
// parsing itself is handed on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TinyJson
{
	public static class JSONParser
	{
		/// <summary>
		/// Parses the text into a token tree. T is the type the text will fill: where one of its properties (or of the
		/// types inside it) carries a <see cref="JsonPropertyAttribute"/>, the key of that name is handed back under
		/// the property's own name. Dates stay strings and numbers with a fraction are doubles.
		/// </summary>
		public static JsonToken FromJsonToToken<T>(string json)
		{
			using (var reader = new JsonTextReader(new StringReader(json)))
			{
				reader.DateParseHandling = DateParseHandling.None;
				reader.FloatParseHandling = FloatParseHandling.Double;
				return ToToken(JToken.ReadFrom(reader), typeof(T));
			}
		}

		private static JsonToken ToToken(JToken token, Type type)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					{
						var members = new Dictionary<string, JsonToken>();
						var dictionaryValueType = GetDictionaryValueType(type);
						foreach (var property in ((JObject)token).Properties())
						{
							string name = property.Name;
							Type childType;
							if (dictionaryValueType != null)
							{
								childType = dictionaryValueType;
							}
							else
							{
								var member = FindProperty(type, property.Name);
								if (member != null)
									name = member.Name;
								childType = member != null ? member.PropertyType : null;
							}
							members[name] = ToToken(property.Value, childType);
						}
						return new JsonToken(members);
					}
				case JTokenType.Array:
					{
						var children = new List<JsonToken>();
						var elementType = GetElementType(type);
						foreach (var child in (JArray)token)
							children.Add(ToToken(child, elementType));
						return new JsonToken(children);
					}
				case JTokenType.Integer:
					return new JsonToken(JsonTokenType.Integer, ((JValue)token).Value);
				case JTokenType.Float:
					return new JsonToken(JsonTokenType.Double, ((JValue)token).Value);
				case JTokenType.Boolean:
					return new JsonToken(JsonTokenType.Boolean, ((JValue)token).Value);
				case JTokenType.Null:
				case JTokenType.Undefined:
					return new JsonToken(JsonTokenType.Null, null);
				default:
					return new JsonToken(JsonTokenType.String, (string)token);
			}
		}

		/// <summary>
		/// The property the key stands for: one renamed to the key by JsonPropertyAttribute first, then one of that name.
		/// </summary>
		private static PropertyInfo FindProperty(Type type, string key)
		{
			if (type == null)
				return null;
			foreach (var property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				var attribute = property.GetCustomAttribute<JsonPropertyAttribute>(true);
				if (attribute != null && attribute.PropertyName == key)
					return property;
			}
			try
			{
				return type.GetProperty(key);
			}
			catch (AmbiguousMatchException)
			{
				return null;
			}
		}

		private static Type GetDictionaryValueType(Type type)
		{
			if (type == null || !typeof(IDictionary).IsAssignableFrom(type))
				return null;
			foreach (var candidate in type.GetInterfaces())
			{
				if (candidate.IsGenericType && candidate.GetGenericTypeDefinition() == typeof(IDictionary<,>))
					return candidate.GenericTypeArguments[1];
			}
			return typeof(object);
		}

		private static Type GetElementType(Type type)
		{
			if (type == null)
				return null;
			if (type.IsArray)
				return type.GetElementType();
			foreach (var candidate in type.GetInterfaces())
			{
				if (candidate.IsGenericType && candidate.GetGenericTypeDefinition() == typeof(IEnumerable<>))
					return candidate.GenericTypeArguments[0];
			}
			return null;
		}
	}
}
