/*
 * Enumerates which add-service form applies: none, service or reminder.
 */
namespace Dorladex.ViewModels.Billers
{
    public enum AddServiceForms
    {
        None,
        Service,
        Reminder
    }
}
