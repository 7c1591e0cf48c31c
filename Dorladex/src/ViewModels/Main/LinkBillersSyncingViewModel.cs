/*
 * Shows linking progress for one biller. On initialization it loads the biller named by the
 * "ServiceID" parameter, then, after a 20 ms defer, opens a Syncing follow-up and starts
 * Client.MonitorServiceUntilCompleted. When monitoring reports back, the screen navigates back
 * unless it is disposed, and confirming or either follow-up action also goes back. BillerName and
 * BillerLogo depend on biller, so they stay null until LoadBiller's callback has run.
 */
using System;
using System.ComponentModel;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Main
{
    public class LinkBillersSyncingViewModel : FollowUpCapableViewModel
    {
        readonly ICommand confirmCommand;
        Biller biller;
        Logo logo;
        bool logoLoading;
        string operationStatusText;
        /// <summary>
        /// Set only to 2 in this class, when the syncing follow-up opens.
        /// </summary>
        int operationStatusStage;

        public LinkBillersSyncingViewModel()
        {
            confirmCommand = new Command(Confirm);
        }

        public ICommand ConfirmCommand
        {
            get { return confirmCommand; }
        }

        public int OperationStatusStage
        {
            get { return operationStatusStage; }
            set
            {
                if (operationStatusStage != value)
                {
                    operationStatusStage = value;
                    OnPropertyChanged("OperationStatusStage");
                }
            }
        }

        public string OperationStatusText
        {
            get { return operationStatusText; }
            set
            {
                if (operationStatusText != value)
                {
                    operationStatusText = value;
                    OnPropertyChanged("OperationStatusText");
                }
            }
        }

        public string BillerName
        {
            get { return biller?.DisplayName; }
        }

        public Logo BillerLogo
        {
            get
            {
                if (logo == null && !logoLoading && !IsDisposed)
                {
                    // Starting from an empty id means no load begins while biller is null, and a
                    // later read after the biller arrives will start it.
                    string logoId = string.Empty;

                    if (biller != null)
                    {
                        logoId = biller.LogoId;
                    }

                    if (!string.IsNullOrEmpty(logoId))
                    {
                        logoLoading = true;

                        Client.LoadLogo(logoId, logo =>
                        {
                            logoLoading = false;
                            BillerLogo = logo;
                        });
                    }
                }

                return logo;
            }
            private set
            {
                if (logo != value)
                {
                    if (logo != null)
                    {
                        logo.PropertyChanged -= OnLogoPropertyChanged;
                    }

                    logo = value;

                    if (logo != null)
                    {
                        logo.PropertyChanged += OnLogoPropertyChanged;
                    }

                    OnPropertyChanged("BillerLogo");
                }
            }
        }

        public bool IsFirstRun
        {
            // Only the presence of the "FirstRun" parameter matters, not its value.
            get { return HasParameter("FirstRun"); }
        }

        protected override void OnInitialized()
        {
            string serviceId = GetParameter("ServiceID");

            Client.LoadBiller(serviceId, null, null, biller =>
            {
                this.biller = biller;

                // ShowSyncingFollowUp reads biller and BillerName, so it is scheduled only after
                // the field is assigned here.
                Defer(TimeSpan.FromMilliseconds(20), () =>
                {
                    ShowSyncingFollowUp();
                });
            });
        }

        void ShowSyncingFollowUp()
        {
            // Both follow-up callbacks navigate back, and the title formats BillerName into
            // Strings.AddBillerLinking.
            FollowUp = new FollowUpViewModel(new FollowUp
            {
                ConfirmText = Strings.AddBillerProofsValidDismiss,
                LogoId = biller?.LogoId,
                Message = Strings.AddBillerFirstRunContinueDescription,
                Title = string.Format(Strings.AddBillerLinking, BillerName),
                Type = FollowUpType.Syncing
            }, () => Navigator.Back(), () => Navigator.Back());

            // The stage and status text are set before monitoring begins, and IsOperationPending
            // is not reset anywhere in this class.
            OperationStatusStage = 2;
            OperationStatusText = Strings.SecurityFetching;
            IsOperationPending = true;

            Client.MonitorServiceUntilCompleted(biller, status =>
            {
                // The disposal check keeps a late completion from navigating away from a screen
                // that is already gone.
                if (!IsDisposed)
                {
                    Navigator.Back();
                }
            });
        }

        void Confirm()
        {
            Navigator.Back();
        }

        void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string n = e.PropertyName;

            // Only "Data" changes re-raise BillerLogo, and other logo property changes are
            // ignored.
            if (n == "Data")
            {
                OnPropertyChanged("BillerLogo");
            }
        }
    }
}
