// Stand-in for the TinyJson fork's JsonToken: one parsed JSON value, as Dorladex.Utilities.JsonUtility (Dorladex.Client) reads it.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TinyJson
{
	public sealed class JsonToken
	{
		private readonly object value;

		internal JsonToken(JsonTokenType type, object value)
		{
			Type = type;
			this.value = value;
		}

		internal JsonToken(IDictionary<string, JsonToken> dictionary)
		{
			Type = JsonTokenType.Object;
			Dictionary = dictionary;
		}

		internal JsonToken(IList<JsonToken> children)
		{
			Type = JsonTokenType.Array;
			Children = children;
		}

		public JsonTokenType Type { get; }

		/// <summary>The members of an object token, in document order; null for other tokens.</summary>
		public IDictionary<string, JsonToken> Dictionary { get; }

		/// <summary>The items of an array token; null for other tokens.</summary>
		public IList<JsonToken> Children { get; }

		/// <summary>The number of items of an array, or of members of an object; 0 for a value.</summary>
		public int Count
		{
			get
			{
				if (Children != null)
					return Children.Count;
				return Dictionary != null ? Dictionary.Count : 0;
			}
		}

		/// <summary>The member of an object token with the given key, or null when there is none.</summary>
		public JsonToken SelectToken(string key)
		{
			JsonToken token;
			return Dictionary != null && Dictionary.TryGetValue(key, out token) ? token : null;
		}

		/// <summary>The value converted to T with the invariant culture.</summary>
		public T Value<T>()
		{
			if (value == null)
				return default(T);
			if (value is T)
				return (T)value;
			return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}
	}
}
