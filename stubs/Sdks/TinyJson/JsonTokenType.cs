// Stand-in for the TinyJson fork's JsonTokenType, which Dorladex.Utilities.JsonUtility (Dorladex.Client) switches on.
namespace TinyJson
{
	/// <summary>
	/// The kind of value a <see cref="JsonToken"/> holds. Dates are never detected by the parser: a date is a String
	/// token, which JsonUtility converts itself.
	/// </summary>
	public enum JsonTokenType
	{
		Null,
		Object,
		Array,
		String,
		Integer,
		Double,
		Boolean,
		Date
	}
}
