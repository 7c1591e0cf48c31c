/*
 * Bit flags for account types, so values combine: Bank | CardDebit is 9, and Card's bit is
 * separate from its subtypes.
 */
namespace Dorladex.ViewModels.Services.Bills
{
    using System;

    [Flags]
    public enum PayBillGroupAccountType
    {
        None = 0,
        Bank = 1 << 0,
        Card = 1 << 1,
        CardCredit = 1 << 2,
        CardDebit = 1 << 3,
        CardPrepaid = 1 << 4
    }
}
