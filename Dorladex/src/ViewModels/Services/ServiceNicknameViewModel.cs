/*
 * Lets the user rename a service that is looked up by the "ServiceID" navigation parameter. The
 * view binds to a local nickname copy. That copy is seeded from the loaded Biller and overwritten
 * whenever the Biller reports a Nickname change. Loading is asynchronous, so IsReady and CanSubmit
 * stay false until the callback stores the biller. Submitting navigates back on success and
 * restores the biller's nickname on error.
 */
using System.ComponentModel;
using Dorladex.Data;
using Dorladex.Models;

namespace Dorladex.ViewModels.Services
{
    public class ServiceNicknameViewModel : ViewModel
    {
        private Biller biller;
        private string nickname;
        private ICommand submitCommand;

        public ServiceNicknameViewModel()
        {
            submitCommand = new Command(UpdateNickname);
        }

        public int MaxNicknameLength
        {
            get { return Biller.MaxNicknameLength; }
        }

        public ICommand SubmitCommand
        {
            get { return submitCommand; }
        }

        public bool CanSubmit
        {
            // Bindings see a fresh value because OnPropertyChanged raises "CanSubmit" after every
            // property notification.
            get { return IsReady && !IsBusy && !HasErrors && !IsDisposed; }
        }

        public bool IsReady
        {
            get { return biller != null; }
        }

        public string Nickname
        {
            get { return nickname; }
            set
            {
                if (nickname != value)
                {
                    nickname = value;
                    // Validation with Biller.IsNicknameValid runs before the notification, so
                    // listeners react to the already-validated value.
                    Validate("Nickname", value, Biller.IsNicknameValid);
                    OnPropertyChanged("Nickname");
                }
            }
        }

        protected override void OnInitialized()
        {
            string serviceId = GetParameter("ServiceID");

            Client.LoadService(serviceId, delegate (Biller biller)
            {
                // The load callback can arrive after the view model was disposed, so it then does
                // nothing.
                if (IsDisposed)
                {
                    return;
                }

                if (biller == null)
                {
                    LogWarning("Service not found. ServiceID={0}", serviceId);
                    Close();
                    return;
                }

                this.biller = biller;
                this.biller.PropertyChanged += OnBillerPropertyChanged;
                // The field is set directly to skip the setter's validation, and an empty property
                // name tells listeners that every property changed.
                nickname = this.biller.Nickname;
                OnPropertyChanged("");
            });
        }

        protected override void OnDisposed()
        {
            if (biller != null)
            {
                // Unsubscribing stops the biller from calling back into this disposed instance.
                biller.PropertyChanged -= OnBillerPropertyChanged;
                biller = null;
            }

            nickname = null;
            base.OnDisposed();
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            base.OnPropertyChanged("CanSubmit");
        }


        private void Close()
        {
            Navigator.Back();
        }

        private void UpdateNickname()
        {
            // An unchanged nickname sends nothing and leaves the page open.
            if (nickname != biller.Nickname)
            {
                IsBusy = true;
                Client.UpdateServiceNickname(biller, nickname, delegate (ServiceError error)
                {
                    // IsBusy is cleared before the disposal check, so it is reset even when the
                    // result is ignored.
                    IsBusy = false;
                    if (IsDisposed)
                    {
                        return;
                    }

                    if (error != null)
                    {
                        MessageBox.ShowError(Resources.Strings.CouldNotSave, null);
                        nickname = biller.Nickname;
                        OnPropertyChanged("Nickname");
                        return;
                    }

                    Close();
                });
            }
        }

        private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Nickname":

                    // An outside change replaces any unsaved edit in the local copy.
                    nickname = biller.Nickname;
                    OnPropertyChanged("Nickname");
                    break;
            }
        }
    }
}
