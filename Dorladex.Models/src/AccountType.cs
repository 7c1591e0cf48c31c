namespace Dorladex.Models
{
    public enum AccountType
    {
        None,
        Bank,
        Card,
        Unknown,
        /// <summary>
        /// Other names the callers use for a bank account.
        /// </summary>
        Banking = Bank,
        Checking = Bank,
    }
}
