/*
 * Drives a coupon upsell screen. On initialization it loads coupons and picks the first unexpired
 * coupon whose status is Utilized. If that coupon has eligible bills, it refreshes billers and
 * projects the bills, sorted by biller display name, into CouponBillViewModel rows. IsReady turns
 * true once nothing more is loading, and OnPropertyChanged("") asks bindings to re-read every
 * property. The confirm button's text and action follow HasBills and HasSuggestions. Closing and
 * selecting a bill both record the current UTC time through Client.UpdateSettings.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Main
{
    public class CouponUpsellViewModel : ViewModel
    {
        /// <summary>
        /// Created once in the constructor and handed out unchanged by the matching properties.
        /// </summary>
        readonly ICommand cancelCommand, confirmCommand, selectCommand;
        Coupon coupon;
        /// <summary>
        /// Stays null until PopulateEligibleBills succeeds, and HasBills treats null the same as an
        /// empty list.
        /// </summary>
        ProjectedObservableCollection<CouponEligibleBill, CouponBillViewModel> bills;
        bool isReady;

        public CouponUpsellViewModel()
        {
            cancelCommand = new Command(Cancel);
            confirmCommand = new Command(Confirm);
            selectCommand = new Command<CouponBillViewModel>(Select);
        }

        public ObservableCollection<CouponBillViewModel> Bills
        {
            get { return bills; }
        }

        public bool HasBills
        {
            get { return (bills != null && bills.Count > 0); }
        }

        public bool HasSuggestions
        {
            get
            {
                // Local internet and local television billers never count as suggestions, even
                // when their type is a suggestion type.
                return Client.Billers.Any(b => b.Type != BillerType.InternetLocal &&
                    b.Type != BillerType.TelevisionLocal && b.Type.IsSuggestion() == true);
            }
        }

        public ICommand SelectCommand
        {
            get { return selectCommand; }
        }

        public ICommand CancelCommand
        {
            get { return cancelCommand; }
        }

        public ICommand ConfirmCommand
        {
            get { return confirmCommand; }
        }

        public string ConfirmCommandText
        {
            get
            {
                // Mirrors the branches in Confirm, so the label always names the action the button
                // will take.
                if (!HasBills)
                {
                    return (HasSuggestions ? Strings.CommandLinkBillNow : Strings.CommandAddBill);
                }

                return Strings.CommandGotIt;
            }
        }

        public string Description
        {
            get { return coupon?.Description; }
        }

        public string LinkOrAddDescription
        {
            get { return (HasSuggestions ? Strings.CouponUpsellLinkDescription : Strings.CouponUpsellAddDescription); }
        }

        public bool IsReady
        {
            get { return isReady; }
        }

        protected override void OnInitialized()
        {
            // Cleared in the callback before the error check, so the busy state ends whether or
            // not the load failed.
            IsBusy = true;

            Client.LoadCoupons(error =>
            {
                IsBusy = false;

                if (error != null)
                {
                    // Navigator.Back is passed as the message box callback, so the screen leaves
                    // through the error message.
                    MessageBox.ShowError(error, () => Navigator.Back());
                    return;
                }

                // If no coupon matches, nothing further happens: isReady stays false and no change
                // is raised.
                Coupon coupon = Client.Coupons.FirstOrDefault(
                    c => !c.Expired && c.Status == CouponStatus.Utilized);

                if (coupon != null)
                {
                    this.coupon = coupon;

                    if (this.coupon.EligibleBills.Length > 0)
                    {
                        PopulateEligibleBills();
                    }
                    else
                    {
                        isReady = true;
                    }

                    // An empty property name signals that all properties changed, which covers
                    // IsReady, HasBills, Description and the command texts at once.
                    OnPropertyChanged("");
                }
            });
        }

        void PopulateEligibleBills()
        {
            // The start time is taken before the refresh request, so the span passed to
            // DeferAtLeast is measured from when the request began.
            var start = DateTime.UtcNow;

            Client.RefreshBillers(true, error =>
            {
                DeferAtLeast(TimeSpan.FromMilliseconds(1000), start, () =>
                {
                    // On a refresh error bills stays null, but isReady is still set, so the screen
                    // shows the no-bills state with the link or add label.
                    if (error == null)
                    {
                        bills = new ProjectedObservableCollection<CouponEligibleBill, CouponBillViewModel>(
                            coupon.EligibleBills.OrderBy(b => b.BillerDisplayName), b => new CouponBillViewModel(b));
                    }

                    isReady = true;
                    OnPropertyChanged("");
                });
            });
        }

        void Close()
        {
            // Only one argument carries a value, the current UTC time. The callback ignores any
            // error, and Navigator.Back runs without waiting for the update.
            Client.UpdateSettings(null, null, null, null, null, null, null, null, null, null, null, null, null, null,
                null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
                null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
                null, null, null, DateTime.UtcNow, null, null, null, null, null, null, null, null, null,
                error => {});

            Navigator.Back();
        }

        void Cancel()
        {
            Close();
        }

        void Confirm()
        {
            // With no bills listed, confirm becomes a navigation. LinkBillers is used when there
            // are suggestions, and ChooseService when there are none.
            if (!HasBills)
            {
                if (HasSuggestions)
                {
                    Navigator.LinkBillers(null);
                }
                else
                {
                    Navigator.ChooseService(RecordType.All, false);
                }

                return;
            }

            Close();
        }

        void Select(CouponBillViewModel bill)
        {
            // Unlike Close, navigation waits for the settings update callback, which runs the same
            // way whether or not it reports an error. It passes the active coupon along with
            // ids-only Biller and Bill objects.
            Client.UpdateSettings(null, null, null, null, null, null, null, null, null, null, null, null, null, null,
                null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
                null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
                null, null, null, DateTime.UtcNow, null, null, null, null, null, null, null, null, null,
                error =>
                {
                    Navigator.ViewBill(new Biller {Id = bill.ServiceId}, new Bill {Id = bill.BillId}, coupon);
                });
        }
    }
}
