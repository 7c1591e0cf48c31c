/*
 * Account owner kinds; the last four names are aliases sharing earlier members' values, so
 * Corporate equals Joint.
 */
namespace Dorladex.Models
{
    public enum AccountOwnerType
    {
        Unknown,
        BankConsumerChecking,
        Firm,
        None,
        NotFound,
        Unspecified,
        User,
        Business = Firm,
        Corporate = User,
        Joint = User,
        Personal = BankConsumerChecking,
    }
}
