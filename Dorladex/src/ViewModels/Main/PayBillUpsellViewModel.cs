/*
 * Drives a pay-bill upsell screen that lists the current month's bills. Initialization loads the
 * bill shard range for the local year and month and keeps only shards of type Bill. It then
 * refreshes billers and projects those shards into BillViewModel rows. A null range shows an error
 * whose callback closes the screen. Confirm, link and add actions follow HasSuggestions and
 * HasBills as in the coupon upsell, but closing records no settings and selecting a bill navigates
 * at once.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Main
{
    public class PayBillUpsellViewModel : ViewModel
    {
        readonly ICommand cancelCommand, confirmCommand, selectCommand;
        readonly ICommand addBillerCommand;
        readonly ICommand linkBillerCommand;
        ProjectedObservableCollection<Shard, BillViewModel> bills;
        /// <summary>
        /// Assigned in the load callback before PopulateBills reads it, so PopulateBills must only
        /// run after that assignment.
        /// </summary>
        Shard[] shards;
        bool isReady;

        public PayBillUpsellViewModel()
        {
            addBillerCommand = new Command(AddBiller);
            cancelCommand = new Command(Cancel);
            confirmCommand = new Command(Confirm);
            linkBillerCommand = new Command(LinkBiller);
            selectCommand = new Command<BillViewModel>(Select);
        }

        public ObservableCollection<BillViewModel> Bills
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
                if (!HasBills)
                {
                    return (HasSuggestions ? Strings.CommandLinkBillNow : Strings.CommandAddBill);
                }

                return Strings.CommandGotIt;
            }
        }

        public string Description
        {
            get { return Strings.PayBillInterstitialDescription; }
        }

        public string LinkOrAddDescription
        {
            get { return (HasSuggestions ? Strings.CouponUpsellLinkDescription : Strings.CouponUpsellAddDescription); }
        }

        public ICommand LinkBillerCommand
        {
            get { return linkBillerCommand; }
        }

        public bool IsLinkBillerVisible
        {
            get { return HasSuggestions; }
        }

        public ICommand AddBillerCommand
        {
            get { return addBillerCommand; }
        }

        /// <summary>
        /// This is always the opposite of IsLinkBillerVisible, so exactly one of the two actions is
        /// shown.
        /// </summary>
        public bool IsAddBillerVisible
        {
            get { return !HasSuggestions; }
        }

        public bool IsReady
        {
            get { return isReady; }
        }

        protected override void OnInitialized()
        {
            IsBusy = true;

            // Year and month come from local time, so they follow the device's calendar rather
            // than UTC.
            Client.LoadBillShardRange(DateTime.Now.Year, DateTime.Now.Month, (range, cached) =>
            {
                IsBusy = false;

                // IsBusy is cleared before this check, so the busy state ends even if the screen
                // was disposed.
                if (IsDisposed)
                {
                    return;
                }

                if (range == null)
                {
                    MessageBox.ShowMessage(Strings.ErrorTitle, Strings.ServicesError, Close);
                    return;
                }

                // If no shard has type Bill, bills becomes an empty collection and HasBills is
                // false.
                shards = range.Shards.Where(s => s.Type == ShardType.Bill).ToArray();

                PopulateBills();
            });
        }

        void PopulateBills()
        {
            var start = DateTime.UtcNow;

            Client.RefreshBillers(true, error =>
            {
                DeferAtLeast(TimeSpan.FromMilliseconds(1000), start, () =>
                {
                    // On a refresh error bills stays null, but isReady is still set so the
                    // no-bills state appears.
                    if (error == null)
                    {
                        bills = new ProjectedObservableCollection<Shard, BillViewModel>(
                            shards, s => new BillViewModel(s));
                    }

                    isReady = true;
                    OnPropertyChanged("");
                });
            });
        }

        void Close()
        {
            Navigator.Back();
        }

        void Cancel()
        {
            Close();
        }

        void Confirm()
        {
            if (!HasBills)
            {
                // With no bills listed, confirm becomes a navigation. LinkBillers is used when
                // there are suggestions, and ChooseService when there are none.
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

        void Select(BillViewModel bill)
        {
            // The Biller and Bill carry only their ids, and no coupon is passed here.
            Navigator.ViewBill(new Biller {Id = bill.ServiceId}, new Bill {Id = bill.BillId});
        }

        void AddBiller()
        {
            Navigator.ChooseService(RecordType.All, false);
        }

        void LinkBiller()
        {
            Navigator.LinkBillers(null);
        }
    }
}
