// Stand-in for the TinyJson fork's JSONWriter, which Dorladex.Utilities.JsonUtility (Dorladex.Client) calls to write JSON; the
// writing itself is handed on to Newtonsoft.Json.
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TinyJson
{
	public static class JSONWriter
	{
		private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new Resolver(),
			NullValueHandling = NullValueHandling.Ignore,
			DateFormatHandling = DateFormatHandling.IsoDateFormat,
			DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind
		};

		/// <summary>
		/// Writes the public properties and fields of the object under their names (or the name a
		/// <see cref="JsonPropertyAttribute"/> gives), leaving nulls out. Enums are written as numbers, dates in ISO
		/// 8601 and byte arrays in Base64, which is what JsonUtility reads back.
		/// </summary>
		public static string ToJson(object item)
		{
			return JsonConvert.SerializeObject(item, Settings);
		}

		private sealed class Resolver : DefaultContractResolver
		{
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var property = base.CreateProperty(member, memberSerialization);
				var attribute = member.GetCustomAttribute<JsonPropertyAttribute>(true);
				if (attribute != null && !string.IsNullOrEmpty(attribute.PropertyName))
					property.PropertyName = attribute.PropertyName;
				return property;
			}
		}
	}
}
