/*
 * Edits the nickname of one sub-service. OnInitialized loads the biller by ServiceID and finds the
 * sub-service by SubServiceID, closing the page if either is missing; otherwise it copies the
 * current nickname into a local field. Setting Nickname validates the value with
 * Biller.IsNicknameValid. The OnPropertyChanged override raises CanSubmit again after every
 * change, so validation errors and IsBusy control the submit command. UpdateNickname sends the new
 * value through Client and navigates back on success.
 */
using Dorladex.Models;
using Dorladex.Resources;
using System.ComponentModel;
using System.Windows.Input;

namespace Dorladex.ViewModels.Services.SubServices
{
    public class SubServiceNicknameViewModel : ViewModel
    {
        #region Fields 

        private Biller? biller;
        private SubService? sub;
        private string? nickname;
        private ICommand? submitCommand;
        
        #endregion 

        #region Constructors 

        public SubServiceNicknameViewModel()
        {
            submitCommand = new Command(UpdateNickname);
        }

        #endregion

        #region Properties 

        /// <summary>
        /// Exposes the shared limit from Biller so the entry field can bind to it.
        /// </summary>
        public int MaxNicknameLength 
        {
            get { return Biller.MaxNicknameLength; }
        }

        public ICommand? SubmitCommand
        {
            get { return submitCommand; }
        }

        public bool CanSubmit
        {
            // All four conditions must hold. An invalid nickname, a pending save or an unloaded
            // sub-service each disable submitting.
            get { return sub is not null && !IsBusy && !HasErrors && !IsDisposed; }
        }

        public string? Nickname
        {
            get { return nickname; }
            set
            {
                if (nickname != value)
                {
                    nickname = value;
                    // Each new value is validated under the Nickname property name before the
                    // change is announced.
                    Validate(nameof(Nickname), value, Biller.IsNicknameValid);
                    OnPropertyChanged(nameof(Nickname));
                }
            }
        }
        #endregion
        
        #region Methods 
        
        protected override void OnInitialized()
        {
            var serviceId = GetParameter("ServiceID");
            var subServiceId = GetParameter("SubServiceID");

            Client.LoadService(serviceId!, biller =>
            {
                if (IsDisposed) return;

                if (biller is null)
                {
                    LogWarning("Service not found. ServiceID={0}", serviceId);
                    Close();
                    return;
                }
            
                this.biller = biller;

                sub = this.biller.GetSubServiceById(subServiceId);
                if (sub is null)
                {
                    LogWarning("SubService not found. ServiceID={0}, SubServiceID={1}", serviceId, subServiceId);
                    Close();
                    return;
                }
                
                this.biller.PropertyChanged += OnBillerPropertyChanged;

                // The field is set directly, so the loaded value does not go through validation.
                nickname = sub.Nickname;
                OnPropertyChanged(string.Empty);
            });
        }

        protected override void OnDisposed()
        {
            if (biller is not null)
            {
                biller.PropertyChanged -= OnBillerPropertyChanged;
                biller = null;
            }

            nickname = null;

            base.OnDisposed();
        }

        protected override void OnPropertyChanged(string? propertyName)
        {
            base.OnPropertyChanged(propertyName);
            base.OnPropertyChanged(nameof(CanSubmit));
        }
        
        private void Close()
        {
            Navigator.Back();
        }

        #endregion 
        
        #region Actions 

        private void UpdateNickname()
        {
            // An unchanged nickname sends nothing and leaves the page open.
            if (nickname != sub!.Nickname)
            {
                IsBusy = true;

                Client.UpdateSubServiceNickname(biller!, sub!, nickname, error =>
                {
                    // IsBusy is cleared before the disposed check, so the busy state ends even
                    // when the page is gone.
                    IsBusy = false;

                    if (IsDisposed) return;
                
                    if (error is not null)
                    {
                        // On failure a generic message is shown and the entry reverts to the
                        // nickname stored on the sub-service.
                        MessageBox.ShowError(Strings.CouldNotSave);
                        nickname = sub!.Nickname;
                        OnPropertyChanged(nameof(Nickname));
                        return;
                    }

                    Close();
                });
            }
        }

        private void OnBillerPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Listens on the biller for a change named after SubService.Nickname and reloads
                // the field from the sub-service, overwriting any unsaved entry.
                case nameof(SubService.Nickname):
                    nickname = sub!.Nickname;
                    OnPropertyChanged(nameof(Nickname));
                    break;
            }
        }

        #endregion 
    }
}
