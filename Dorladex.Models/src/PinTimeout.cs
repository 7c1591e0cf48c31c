/*
 * Values run 0, 1, 2, 4, 5 and skip 3. FiveSeconds equals Immediate (1).
 */
namespace Dorladex.Models
{
    public enum PinTimeout
    {
        FiveMinutes,
        Immediate,
        FifteenMinutes,
        ThirtyMinutes = 4,
        SixtyMinutes,
        FiveSeconds = Immediate,
    }
}
