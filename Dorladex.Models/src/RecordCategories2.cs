/*
 * A second uint flag set for categories beyond RecordCategories' 32 bits. All sets every bit.
 */
using System;

namespace Dorladex.Models
{
    [Flags]
    public enum RecordCategories2 : uint
    {
        None = 0,

        Prepaid = 1,
        Gift = 2,
        PrepaidPhone = 4,
        Medical = 8,
        Collections = 16,

        All = UInt32.MaxValue
    }
}
