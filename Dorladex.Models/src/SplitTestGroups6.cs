/*
 * Holds statement-related test groups as two flag bits, 1 and 2.
 */
using System;

namespace Dorladex.Models
{
	[Flags]
	public enum SplitTestGroups6
	{
		None = 0,
		StatementsEnabled = 1,
		PaperlessStatements = 2,
	}
}
