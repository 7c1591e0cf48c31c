namespace Dorladex.Models
{
    /// <summary>
    /// Values are implicit, so new types must go at the end to keep existing numbers the same.
    /// </summary>
    public enum NotificationType
    {
        UnpaidBill,
        System,
        Account,
        Service,
        Sync,
        Support,
        ServiceAutomaticBill,
        SystemScheduledBill,
        ReminderBill,
        Reminder,
        UserSuggestion,
        SystemSuggestion,
        ServiceScheduledBill,
        Payday,
        InviteAccepted,
        UserScheduledBill,
        SubscriptionUnenrolled,
        ServicePaidBill,
        ServicePaidBillPaymentPending,
        UserPaidBill,
        Help,
        SupportCase,
        BillerIssue,
        Receipt,
        BankAutomaticBill,
        Syncing,
        Test,
        AutoPayScheduledBill,
        ReminderScheduledBill,
        AutoPayUpdate
    }
}
