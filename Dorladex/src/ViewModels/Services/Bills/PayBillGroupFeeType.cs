/*
 * Enumerates how a pay-bill group fee is given: none, percentage or amount.
 */
namespace Dorladex.ViewModels.Services.Bills
{
    public enum PayBillGroupFeeType
    {
        None,
        Percentage,
        Amount
    }
}
