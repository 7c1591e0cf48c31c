// Stand-in for the TinyJson fork's JsonPropertyAttribute, which renames a property on the wire (Service and Fee of Dorladex.Models).
using System;

namespace TinyJson
{
	/// <summary>
	/// Gives a property another name in JSON: JSONWriter writes it under <see cref="PropertyName"/>, and
	/// JSONParser.FromJsonToToken hands that key back under the property's own name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public sealed class JsonPropertyAttribute : Attribute
	{
		public string PropertyName { get; set; }
	}
}
