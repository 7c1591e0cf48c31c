/*
 * Extends the balance panel with two short items, outstanding and credit, whose text is set
 * through OutstandingText and CreditText. Each item is visible only while its text is non-empty.
 * Both items use the same image, and they are created in InitializeTheme after the base panel has
 * built its label and buttons.
 */
using System;

using Android.Graphics;
using Android.Views;

using Java.Lang;

namespace Dorladex.Controls
{
    internal class MBBalanceShardPanelCard : MBBalanceShardPanel
    {
        private MBDynamicTableViewPanelShortItem itemCredit;

        private MBDynamicTableViewPanelShortItem itemOutstanding;

        private string creditText;

        private string outstandingText;

        public MBBalanceShardPanelCard(MBDynamicTableViewCell cell)
            : base(cell)
        {
            // Calls this class's own private InitializeTheme, which runs after the base
            // constructor has built the base panel's children.
            InitializeTheme();
        }

        public MBBalanceShardPanelCard(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        public string CreditText
        {
            get { return creditText; }
            set
            {
                if (creditText == value)
                    return;

                creditText = value;
                // Visibility follows the text. For example, null or "" hides the item and "12.50"
                // shows it. No relayout is requested here.
                itemCredit.SetVisibility(!string.IsNullOrEmpty(creditText));
                itemCredit.Text = creditText;
            }
        }

        public string OutstandingText
        {
            get { return outstandingText; }
            set
            {
                if (outstandingText == value)
                    return;

                outstandingText = value;
                // Same rule as CreditText: the item is shown only for non-empty text.
                itemOutstanding.SetVisibility(!string.IsNullOrEmpty(outstandingText));
                itemOutstanding.Text = outstandingText;
            }
        }

        private void InitializeTheme()
        {
            itemOutstanding = AddShortItem(@"Images/bill_amount", true);
            itemCredit = AddShortItem(@"Images/bill_amount", true);
        }
    }
}
