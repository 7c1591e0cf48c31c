/*
 * Wraps IMessageBoxService with one method per confirmation dialog. Each method picks the title,
 * message and button captions from the Strings resources, fills any format placeholders with the
 * name, date or amount given, and hands the caller's callbacks on. Methods taking Action<bool> use
 * a ShowConfirmation overload with a single result callback. The others pass a confirm action plus
 * a cancel action, using null where the method accepts none. No method keeps state or waits for an
 * answer, so the callbacks are the only way a caller learns the user's choice.
 */
using System;
using Dorladex.Controls;
using Dorladex.Models;
using Dorladex.Resources;
using System.Text;

namespace Dorladex
{
    public static class IMessageBoxServiceExtensions
    {
        /// <summary>
        /// The date goes through ToDateString before filling the description. The buttons read
        /// CommandNotifyMe and CommandNoThanks, and the choice is reported only through the one
        /// Action&lt;bool&gt; passed in.
        /// </summary>
        public static void ConfirmUpdateBillDate(
            this IMessageBoxService box,
            DateTime date,
            Action<bool> callback)
        {
            box.ShowConfirmation(
                Strings.BillUpdateDateConfirmTitle,
                string.Format(Strings.BillUpdateDateConfirmDescription, date.ToDateString()),
                Strings.CommandNotifyMe,
                Strings.CommandNoThanks,
                callback);
        }

        /// <summary>
        /// Same single-callback shape as ConfirmUpdateBillDate, with fixed text and no format
        /// arguments.
        /// </summary>
        public static void ConfirmUpdateFuturePaystubs(
            this IMessageBoxService box,
            Action<bool> callback)
        {
            box.ShowConfirmation(
                Strings.UpdateFuturePaystubsTitle,
                Strings.UpdateFuturePaystubsDescription,
                Strings.UpdateFuturePaystubsConfirm,
                Strings.UpdateFuturePaystubsCancel,
                callback);
        }

        public static void ConfirmUpdateFutureReminders(
            this IMessageBoxService box,
            Action<bool> callback)
        {
            box.ShowConfirmation(
                Strings.UpdateFutureReminderTitle,
                Strings.UpdateFutureReminderDescription,
                Strings.UpdateFutureReminderConfirm,
                Strings.UpdateFutureReminderCancel,
                callback);
        }

        public static void ConfirmUnsubscribe(
            this IMessageBoxService box,
            Action callback)
        {
            box.ShowConfirmation(
                Strings.UnsubscribeConfirmTitle,
                Strings.UnsubscribeConfirmDescription,
                Strings.CommandUnsubscribe,
                Strings.CommandCancel,
                callback,
                null);
        }

        /// <summary>
        /// price and dueDateMessage fill placeholders 0 and 1 of SubscribeConfirmDescription in
        /// that order, as already-formatted strings; swapping the arguments swaps their places in
        /// the text.
        /// </summary>
        public static void ConfirmSubscribe(
            this IMessageBoxService box,
            string price,
            string dueDateMessage,
            Action callback)
        {
            box.ShowConfirmation(
                Strings.SubscribeConfirmTitle,
                string.Format(Strings.SubscribeConfirmDescription, price, dueDateMessage),
                Strings.CommandSubscribe,
                Strings.CommandCancel,
                callback,
                null);
        }

        public static void ConfirmDeleteNotification(
            this IMessageBoxService box,
            Notification notification,
            Action callback)
        {
            box.ShowConfirmation(
                Strings.DeleteNotificationTitle,
                Strings.DeleteNotificationDescription,
                Strings.DeleteNotificationConfirm,
                Strings.CommandNo,
                callback,
                null);
        }

        public static void ConfirmDeleteService(
            this IMessageBoxService box,
            Biller biller,
            Action callback)
        {
            // Chooses among three dialogs from the biller's SyncStatus. While the biller is
            // awaiting creation, awaiting deletion or queued for creation, deletion is refused
            // with an error message. That message is given no callback, so callback is never
            // invoked on this path.
            var pending = biller.SyncStatus == SyncStatus.AwaitingCreation ||
                          biller.SyncStatus == SyncStatus.AwaitingDeletion ||
                          biller.SyncStatus == SyncStatus.QueuedCreation;

            if (pending)
            {
                var title = Strings.ErrorTitle;
                // The message names the biller through DeletePendingDescriptionFormat under the
                // generic error title; ShowMessage gets null as its third argument.
                var message = string.Format(Strings.DeletePendingDescriptionFormat, biller.DisplayName);
                
                box.ShowMessage(
                    title,
                    message,
                    null);

                return;
            }

            // AcceptedAwaitingDeletion still allows deletion but uses the proofs-valid
            // description. The title, buttons and callback are the same as on the normal path
            // below.
            if (biller.SyncStatus == SyncStatus.AcceptedAwaitingDeletion)
            {
                var message = string.Format(
                    Strings.DeleteServiceProofsValidDescriptionFormat,
                    biller.DisplayName);

                box.ShowConfirmation(
                    Strings.DeleteServiceTitle,
                    message,
                    Strings.DeleteServiceConfirm,
                    Strings.CommandNo,
                    callback,
                    null);

                return;
            }

            // Every other SyncStatus gets the standard delete description.
            var description = string.Format(Strings.DeleteServiceDescriptionFormat, biller.DisplayName);

            box.ShowConfirmation(
                Strings.DeleteServiceTitle,
                description,
                Strings.DeleteServiceConfirm,
                Strings.CommandNo,
                callback,
                null);
        }

        /// <summary>
        /// Archiving has its own title, description and confirm caption but follows the delete
        /// dialogs' pattern: DisplayName fills placeholder 0 and cancel is null.
        /// </summary>
        public static void ConfirmArchiveService(
            this IMessageBoxService box,
            Biller biller,
            Action callback)
        {
            var description = string.Format(Strings.ArchiveServiceDescriptionFormat, biller.DisplayName);

            box.ShowConfirmation(
                Strings.ArchiveServiceTitle,
                description,
                Strings.ArchiveServiceConfirm,
                Strings.CommandNo,
                callback,
                null);
        }

        public static void ConfirmArchivePayday(
            this IMessageBoxService box,
            Action callback)
        {
            box.ShowConfirmation(
                Strings.ArchivePaydayTitle,
                Strings.ArchivePaydayDescription,
                Strings.ArchivePaydayConfirm,
                Strings.CommandNo,
                callback,
                null);
        }

        public static void ConfirmDeleteAccount(
            this IMessageBoxService box,
            Account account,
            Action callback)
        {
            var description = string.Format(Strings.DeleteAccountDescriptionFormat, account.DisplayName);

            box.ShowConfirmation(
                Strings.DeleteAccountTitle,
                description,
                Strings.DeleteAccountConfirm,
                Strings.CommandNo,
                callback,
                null);
        }

        /// <summary>
        /// The Biller, Shard and BalanceShard overloads differ only in where DisplayName comes
        /// from. Each forwards to the string overload, so the dialog text is defined in one place.
        /// </summary>
        public static void ConfirmDeleteSuggestion(
            this IMessageBoxService box,
            Biller biller,
            Action callback)
        {
            box.ConfirmDeleteSuggestion(biller.DisplayName, callback);
        }

        public static void ConfirmDeleteSuggestion(
            this IMessageBoxService box,
            Shard shard,
            Action callback)
        {
            box.ConfirmDeleteSuggestion(shard.DisplayName, callback);
        }

        public static void ConfirmDeleteSuggestion(
            this IMessageBoxService box,
            BalanceShard shard,
            Action callback)
        {
            box.ConfirmDeleteSuggestion(shard.DisplayName, callback);
        }

        /// <summary>
        /// Shared body for the three suggestion overloads; it can also be called directly with any
        /// name.
        /// </summary>
        public static void ConfirmDeleteSuggestion(
            this IMessageBoxService box,
            string displayName,
            Action callback)
        {
            var description = string.Format(Strings.DeleteSuggestionDescriptionFormat, displayName);

            box.ShowConfirmation(
                Strings.DeleteSuggestionTitle,
                description,
                Strings.DeleteSuggestionConfirm,
                Strings.CommandNo,
                callback,
                null);
        }

        /// <summary>
        /// The reminder delete and archive dialogs mirror the service versions but apply no
        /// SyncStatus check, so the confirmation is shown for any biller.
        /// </summary>
        public static void ConfirmDeleteReminder(
            this IMessageBoxService box,
            Biller biller,
            Action callback)
        {
            var description = string.Format(Strings.DeleteReminderDescriptionFormat, biller.DisplayName);

            box.ShowConfirmation(
                Strings.DeleteReminderTitle,
                description,
                Strings.DeleteReminderConfirm,
                Strings.CommandNo,
                callback,
                null);
        }

        public static void ConfirmArchiveReminder(
            this IMessageBoxService box,
            Biller biller,
            Action callback)
        {
            var description = string.Format(Strings.ArchiveReminderDescriptionFormat, biller.DisplayName);

            box.ShowConfirmation(
                Strings.ArchiveReminderTitle,
                description,
                Strings.ArchiveReminderConfirm,
                Strings.CommandNo,
                callback,
                null);
        }

        /// <summary>
        /// local selects the description, with SignOutDeviceLocalDescription when true; the title,
        /// captions and callback are the same either way.
        /// </summary>
        public static void ConfirmDeleteDevice(
            this IMessageBoxService box,
            bool local,
            Action callback)
        {
            var description = local
                ? Strings.SignOutDeviceLocalDescription
                : Strings.SignOutDeviceDescription;

            box.ShowConfirmation(
                Strings.SignOutDeviceTitle,
                description,
                Strings.SignOutDeviceConfirm,
                Strings.CommandNo,
                callback,
                null);
        }

        /// <summary>
        /// Unlike most single-action confirmations, this one lets the caller supply a cancel
        /// action, which defaults to null. The description depends on payable.Unknown: an unknown
        /// payable gets DismissUnknownDescription, any other gets DismissDescription.
        /// </summary>
        public static void ConfirmDismissBill(
            this IMessageBoxService box,
            Payable payable,
            Action confirm,
            Action cancel = null)
        {
            var description = payable.Unknown 
                ? Strings.DismissUnknownDescription 
                : Strings.DismissDescription;

            box.ShowConfirmation(
                Strings.DismissTitle,
                description,
                Strings.DismissConfirm,
                Strings.CommandNo,
                confirm,
                cancel);
        }

        public static void ConfirmDismissReminderBill(
            this IMessageBoxService box,
            Bill bill,
            Action confirm,
            Action cancel = null)
        {
			// Shows the same DismissUnknownDescription that ConfirmDismissBill uses for an unknown
			// payable, with the same title and buttons, so both paths look the same to the user.
			box.ShowConfirmation(
                Strings.DismissTitle,
                Strings.DismissUnknownDescription,
                Strings.DismissConfirm,
                Strings.CommandNo,
                confirm,
                cancel);
        }

        public static void ConfirmSkipReminderBill(
            this IMessageBoxService box,
            Bill bill,
            Action confirm,
            Action cancel = null)
        {
            // Skip counterpart of ConfirmDismissReminderBill, using the Skip strings and passing
            // confirm and cancel on as given.
            box.ShowConfirmation(
                Strings.SkipTitle,
                Strings.SkipUnknownDescription,
                Strings.SkipConfirm,
                Strings.CommandNo,
                confirm,
                cancel);
        }

        public static void ConfirmSignOut(
            this IMessageBoxService box,
            Action callback)
        {
            box.ShowConfirmation(
                Strings.SignOutTitle,
                Strings.SignOutDescription,
                Strings.SignOutConfirm,
                Strings.CommandNo,
                callback,
                null);
        }

        public static void ConfirmDeletePrismAccount(
            this IMessageBoxService box,
            Action callback)
        {
            box.ShowConfirmation(
                Strings.DeletePrismAccountTitle1,
                Strings.DeletePrismAccountDescription1,
                Strings.DeletePrismAccountConfirm,
                Strings.CommandNo,
                callback,
                null);
        }

        /// <summary>
        /// Both amounts go through ToCurrencyUsd before formatting, owed as placeholder 0 and
        /// selected as placeholder 1. For example, owed 50 and selected 75 fill the description in
        /// that order.
        /// </summary>
        public static void ConfirmPayMoreThanOwed(
            this IMessageBoxService box,
            decimal amountOwed,
            decimal amountSelected,
            Action callback)
        {
            box.ShowConfirmation(
                Strings.PayMoreThanOwedTitle,
                string.Format(
                    Strings.PayMoreThanOwedDescription,
                    amountOwed.ToCurrencyUsd(),
                    amountSelected.ToCurrencyUsd()),
                Strings.CommandYes,
                Strings.CommandNo,
                callback,
                null);
        }

        /// <summary>
        /// Unlike the overpay check, this dialog takes no amounts and shows fixed text.
        /// </summary>
        public static void ConfirmPayLessThanOwed(
            this IMessageBoxService box,
            Action callback)
        {
            box.ShowConfirmation(
                Strings.PayLessThanOwedTitle,
                Strings.PayLessThanOwedDescription,
                Strings.CommandYes,
                Strings.CommandNo,
                callback,
                null);
        }

        /// <summary>
        /// This method, the two hide dialogs and ConfirmDeletePayday pass on an optional cancel
        /// action instead of a fixed null.
        /// </summary>
        public static void ConfirmPayPastDue(
            this IMessageBoxService box,
            Action callback,
            Action cancel = null)
        {
            box.ShowConfirmation(
                Strings.PayPastDueTitle,
                Strings.PayPastDueDescription,
                Strings.CommandYes,
                Strings.CommandNo,
                callback,
                cancel);
        }

        /// <summary>
        /// The bill and balance variants share the title and the Hide/Cancel captions and differ
        /// only in the description.
        /// </summary>
        public static void ConfirmHideSubServiceBill(
            this IMessageBoxService box,
            Action callback,
            Action cancel = null)
        {
            box.ShowConfirmation(
                Strings.SubServicesHideConfirmationTitle,
                Strings.SubServicesHideBillConfirmation,
                Strings.CommandHide,
                Strings.CommandCancel,
                callback,
                cancel);
        }

        public static void ConfirmHideSubServiceBalance(
            this IMessageBoxService box,
            Action callback,
            Action cancel = null)
        {
            box.ShowConfirmation(
                Strings.SubServicesHideConfirmationTitle,
                Strings.SubServicesHideBalanceConfirmation,
                Strings.CommandHide,
                Strings.CommandCancel,
                callback,
                cancel);
        }

        public static void ConfirmDeletePayday(
            this IMessageBoxService box,
            Action callback,
            Action cancel = null)
        {
            box.ShowConfirmation(
                Strings.DeletePaydayTitle,
                Strings.DeletePaydayDescription,
                Strings.DeletePaydayConfirm,
                Strings.CommandNo,
                callback,
                cancel);
        }

        /// <summary>
        /// Builds a label for each account: DisplayName, then BalanceName in parentheses when
        /// present, then BalanceNickname after a dash inside those parentheses. For example,
        /// Checking with balance name Main and nickname Bills gives Checking (Main - Bills). With
        /// an empty BalanceName the label is just Checking, even if a nickname is set.
        /// </summary>
        public static void ConfirmLinkAccounts(
            this IMessageBoxService box,
            Account a1,
            Account a2,
            Action callback)
        {
            var b1 = new StringBuilder();
            b1.Append(a1.DisplayName);

            if (!string.IsNullOrEmpty(a1.BalanceName))
            {
                b1.Append(" (");
                b1.Append(a1.BalanceName);

                // The nickname is checked only inside the BalanceName branch, so it never appears
                // without a balance name.
                if (!string.IsNullOrEmpty(a1.BalanceNickname))
                {
                    b1.Append(" - ");
                    b1.Append(a1.BalanceNickname);
                }

                b1.Append(")");
            }

            // Same steps for the second account; a change to the label format must be made in both
            // blocks.
            var b2 = new StringBuilder();
            b2.Append(a2.DisplayName);

            if (!string.IsNullOrEmpty(a2.BalanceName))
            {
                b2.Append(" (");
                b2.Append(a2.BalanceName);

                if (!string.IsNullOrEmpty(a2.BalanceNickname))
                {
                    b2.Append(" - ");
                    b2.Append(a2.BalanceNickname);
                }

                b2.Append(")");
            }

            var format = Strings.ConfirmLinkAccountDescription;
            // string.Format calls ToString on each StringBuilder, so the built labels fill
            // placeholders 0 and 1 for a1 and a2.
            var description = string.Format(format, b1, b2);

            box.ShowConfirmation(
                Strings.ConfirmLinkAccountTitle,
                description,
                Strings.ConfirmLinkAccountConfirm,
                Strings.CommandNo,
                callback,
                null);
        }

        public static void ConfirmIdentificationCodeSync(
            this IMessageBoxService box,
            string billerName,
            Action callback,
            Action cancel = null)
        {
            // billerName fills placeholder 0 of IdentificationCodeConfirmFormat; the captions are
            // CommandOkay and CommandNoThanks.
            var format = Strings.IdentificationCodeConfirmFormat; 
            var description = string.Format(format, billerName); 

            box.ShowConfirmation(
                Strings.IdentificationCode,
                description,
                Strings.CommandOkay,
                Strings.CommandNoThanks,
                callback,
                null);
        }
    }
}
