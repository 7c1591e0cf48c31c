namespace Dorladex.Models
{
    public enum AccountOwnerType
    {
        Unknown,
        BankConsumerChecking,
        Business,
        Corporate,
        Firm,
        Joint,
        None,
        NotFound,
        Personal,
        Unspecified,
        User,
    }
}
