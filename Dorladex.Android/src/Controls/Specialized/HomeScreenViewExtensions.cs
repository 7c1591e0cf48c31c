using System;
using Dorladex.Models;

namespace Dorladex.Controls.Specialized
{
    /// <summary>
    /// Where each home screen tab sits in the row of tab panels, from left to right.
    /// </summary>
    internal static class HomeScreenViewExtensions
    {
        /// <summary>
        /// Bills 0, Balances 1, Notifications 2, More 3; the other names of the bills tab give 0.
        /// </summary>
        public static int GetTabOrder(this HomeScreenView view)
        {
            switch (view)
            {
                case HomeScreenView.Bills:
                case HomeScreenView.PayingBills:
                case HomeScreenView.Payments:
                    return 0;

                case HomeScreenView.Balances:
                    return 1;

                case HomeScreenView.Notifications:
                    return 2;

                case HomeScreenView.More:
                    return 3;

                default:
                    throw new ArgumentOutOfRangeException(nameof(view));
            }
        }
    }
}
