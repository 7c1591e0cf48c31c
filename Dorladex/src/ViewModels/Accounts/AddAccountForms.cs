/*
 * Enumerates which add-account form applies: none, the choose step, bank or card.
 */
namespace Dorladex.ViewModels.Accounts
{
    public enum AddAccountForms
    {
        None,
        Choose,
        Bank,
        Card
    }
}
