/*
 * Backs a screen that reads IsSignedIn and IsPin from navigation parameters when it initializes.
 * It lets a signed-in user without a PIN request a download link for their username, or open the
 * website from Strings.UrlWebsite. isDone records a successful send, and CanSubmit combines it
 * with the sign-in, PIN and busy state.
 */
using Dorladex.Resources;

namespace Dorladex.ViewModels.Main
{
    public class SnapViewModel : ViewModel
    {
        readonly ICommand messageCommand;
        readonly ICommand websiteCommand;
        bool isSignedIn;
        bool isPin;
        bool isDone;

        public SnapViewModel()
        {
            messageCommand = new Command(SendMessage);
            websiteCommand = new Command(ViewWebsite);
        }

        public bool IsSignedIn
        {
            get
            {
                return isSignedIn;
            }
        }

        public bool IsPin
        {
            get
            {
                return isPin;
            }
        }

        public bool IsDone
        {
            get
            {
                return isDone;
            }
        }

        public bool CanSend
        {
            // Unlike CanSubmit, this ignores IsDone and IsBusy, so sending stays available after a
            // success.
            get { return IsSignedIn && !IsPin; }
        }

        public bool CanSubmit
        {
            get { return IsSignedIn && !IsDone && !IsPin && !IsBusy; }
        }

        public ICommand MessageCommand
        {
            get { return messageCommand; }
        }

        public ICommand WebsiteCommand
        {
            get { return websiteCommand; }
        }

        /// <summary>
        /// Every notification sent through this override also announces CanSubmit, because
        /// CanSubmit depends on several other properties.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            base.OnPropertyChanged("CanSubmit");
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();

            isSignedIn = GetParameterAsBoolean("IsSignedIn");
            isPin = GetParameterAsBoolean("IsPin");
            // The parameters are written straight to fields, so bindings are refreshed once with
            // an empty name.
            OnPropertyChanged(string.Empty);
        }

        protected override void OnDisposed()
        {
            base.OnDisposed();
        }

        void SendMessage()
        {
            IsBusy = true;
            Client.SendDownloadLink(Client.Settings.Username, error =>
            {
                // Only a successful send sets isDone; after a failure, CanSubmit turns true again
                // once IsBusy clears, which allows another attempt.
                this.isDone = (error == null);
                OnPropertyChanged("IsDone");
                IsBusy = false;
            });
        }

        void ViewWebsite()
        {
            Navigator.Launch(Strings.UrlWebsite);
        }
    }
}
