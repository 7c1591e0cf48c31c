/*
 * Names payable notice levels numbered 0 (None) to 8 (Unknown) in declared order.
 */
namespace Dorladex.Models
{
    public enum PayableNoticeLevel
    {
        None,
        Success,
        Warning,
        Error,
        ErrorTextOnly,
        Exipiring,
        Prime,
        Required,
        Unknown,
    }
}
