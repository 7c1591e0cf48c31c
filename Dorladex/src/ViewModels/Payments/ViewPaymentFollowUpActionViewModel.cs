/*
 * Wraps one bill-receipt follow-up action for display, exposing the action, its text and a default
 * flag, each of which tolerates a null action.
 */
using System;
using Dorladex.Collections;
using Dorladex.Models;

namespace Dorladex.ViewModels.Payments
{
    public class ViewPaymentFollowUpActionViewModel : ViewModel
    {
        BillReceiptFollowUpAction action;

        public ViewPaymentFollowUpActionViewModel(BillReceiptFollowUpAction action)
        {
            this.action = action;
        }

        public BillReceiptFollowUpAction Action => this.action;

        /// <summary>
        /// A null action counts as not default rather than throwing.
        /// </summary>
        public bool IsDefault => this.action != null && this.action.Default;

        public string Text => this.action?.Text;
    }
}
