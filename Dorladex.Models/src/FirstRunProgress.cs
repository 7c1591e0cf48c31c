/*
 * Steps of the first-run flow. Each value is explicit, so stored numbers keep their meaning. The
 * steps run 0 to 11, Completed is pinned at 255, and later names count from 256 up.
 */
namespace Dorladex.Models
{
    // do not arrange these values!
    public enum FirstRunProgress
    {
        None = 0,
        PickBillers = 1,
        AddPayday = 2,
        Track = 3,
        ConfigureBills = 4,
        Notifications = 5,
        ConfigureNotifications = 6,
        ConfigureNotificationChannels = 7,
        SignUp = 8,
        PickBillersLocal = 9,
        PickBillersAll = 10,
        LinkBillers = 11,

        // Do never change this.
        // Android part might be assuming this value.
        Completed = 255,
        AddAccount = 256,
        AddBiller = 257,
        AddReminder = 258,
        BillersFeature = 259,
        /// <summary>
        /// Complete shares Completed's value 255, so turning 255 back into a name can give either
        /// name.
        /// </summary>
        Complete = Completed,
        CompleteBillers = 260,
        CompleteNotificationChannels = 261,
        CompleteNotifications = 262,
        Finished = 263,
        FinishedLoading = 264,
        Payday = 265,
        Start = 266,
    }
}
