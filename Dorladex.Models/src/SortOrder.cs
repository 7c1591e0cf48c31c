namespace Dorladex.Models
{
	/// <summary>
	/// Client-side ordering of records.
	/// </summary>
	public enum SortOrder
	{
		/// <summary>
		/// ByName is zero, so an unset sort order falls back to sorting by name.
		/// </summary>
		ByName = 0,
		ByType = 1,
		Name = ByName,
		Type = ByType,
	}
}
