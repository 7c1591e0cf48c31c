/*
 * Holds one answer to a support step: the Id it answers, the chosen option or free text, and ids
 * of the entities a user may pick (account, bill, biller, receipt and others). Every setter raises
 * a change notification only on a real change and does no validation of its own. Length and
 * emptiness are checked only by the two static validators. Both validators apply the same rule
 * against MaxTextLength and hand back a message from Strings. Unlike the other support models,
 * this one has neither Merge nor Clone.
 */
using Dorladex.Models.Core;
using Dorladex.Models.Resources;

namespace Dorladex.Models
{
    public class SupportTreeItemAnswer : Model
    {
        #region Fields

        private string accountId;
        private string balanceId;
        private string billId;
        private string billerId;
        private string paydayId;
        private string serviceId;
        private string reminderId;
        private string suggestionId;
        private string subServiceId;
        private string receiptId;
        private string choice;
        private string id;
        private string text;

        #endregion

        #region Constructors

        public SupportTreeItemAnswer()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// This limit is shared by IsChoiceValid and IsTextValid, so changing it changes both. It
        /// counts string.Length, which is UTF-16 code units.
        /// </summary>
        public static int MaxTextLength
        {
            get
            {
                return 1000;
            }
        }

        public string AccountId
        {
            get { return accountId; }
            set
            {
                if (accountId != value)
                {
                    accountId = value;
                    OnPropertyChanged("AccountId");
                }
            }
        }

        public string BalanceId
        {
            get { return balanceId; }
            set
            {
                if (balanceId != value)
                {
                    balanceId = value;
                    OnPropertyChanged("BalanceId");
                }
            }
        }

        public string BillId
        {
            get { return billId; }
            set
            {
                if (billId != value)
                {
                    billId = value;
                    OnPropertyChanged("BillId");
                }
            }
        }

        public string BillerId
        {
            get { return billerId; }
            set
            {
                if (billerId != value)
                {
                    billerId = value;
                    OnPropertyChanged("BillerId");
                }
            }
        }

        public string ServiceId
        {
            get { return serviceId; }
            set
            {
                if (serviceId != value)
                {
                    serviceId = value;
                    OnPropertyChanged("ServiceId");
                }
            }
        }

        public string ReminderId
        {
            get { return reminderId; }
            set
            {
                if (reminderId != value)
                {
                    reminderId = value;
                    OnPropertyChanged("ReminderId");
                }
            }
        }

        public string SuggestionId
        {
            get { return suggestionId; }
            set
            {
                if (suggestionId != value)
                {
                    suggestionId = value;
                    OnPropertyChanged("SuggestionId");
                }
            }
        }

        public string SubServiceId
        {
            get { return subServiceId; }
            set
            {
                if (subServiceId != value)
                {
                    subServiceId = value;
                    OnPropertyChanged("SubServiceId");
                }
            }
        }

        public string PaydayId
        {
            get { return paydayId; }
            set
            {
                if (paydayId != value)
                {
                    paydayId = value;
                    OnPropertyChanged("PaydayId");
                }
            }
        }

        public string ReceiptId
        {
            get { return receiptId; }
            set
            {
                if (receiptId != value)
                {
                    receiptId = value;
                    OnPropertyChanged("ReceiptId");
                }
            }
        }

        /// <summary>
        /// Nothing here enforces the length limit. Callers are expected to run IsChoiceValid before
        /// assigning.
        /// </summary>
        public string Choice
        {
            get { return choice; }
            set
            {
                if (choice != value)
                {
                    choice = value;
                    OnPropertyChanged("Choice");
                }
            }
        }

        public string Id
        {
            get { return id; }
            set
            {
                if (id != value)
                {
                    id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// The setter accepts any length. The limit is applied only through IsTextValid.
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                if (text != value)
                {
                    text = value;
                    OnPropertyChanged("Text");
                }
            }
        }

        /// <summary>
        /// A null or empty choice gives MessageContentEmpty, and anything longer than MaxTextLength
        /// gives MessageContentTooLong. For example, 1000 characters pass and 1001 fail.
        /// Whitespace-only input passes, because only null and empty are rejected.
        /// </summary>
        public static bool IsChoiceValid(string choice, out string message)
        {
            if (string.IsNullOrEmpty(choice))
            {
                message = Strings.MessageContentEmpty;
                return false;
            }

            if (choice.Length > MaxTextLength)
            {
                message = Strings.MessageContentTooLong;
                return false;
            }

            // The message is null on success, so callers must check the returned bool before using
            // it.
            message = null;
            return true;
        }

        /// <summary>
        /// The same checks as IsChoiceValid, applied to free text, with the same messages and the
        /// same 1000-character bound.
        /// </summary>
        public static bool IsTextValid(string text, out string message)
        {
            if (string.IsNullOrEmpty(text))
            {
                message = Strings.MessageContentEmpty;
                return false;
            }

            if (text.Length > MaxTextLength)
            {
                message = Strings.MessageContentTooLong;
                return false;
            }

            message = null;
            return true;
        }

        #endregion
    }
}
