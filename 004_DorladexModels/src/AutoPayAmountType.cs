namespace Dorladex.Models
{
    public enum AutoPayAmountType
    {
        Unknown,
        AmountDue,
        Balance,
        Custom,
        CustomAmount,
        MinimumDue,
        Other,
        TotalDue,
        Undefined,
    }
}
