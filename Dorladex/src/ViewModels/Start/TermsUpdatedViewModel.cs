/*
 * Asks the user to accept updated terms, showing the terms details taken from the client's Update
 * at initialization. Accept asks for confirmation first, then calls the client; on success it goes
 * to the entry point, and on failure it shows the error. The terms command opens a fixed help
 * topic.
 */
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Start
{
    public class TermsUpdatedViewModel : ViewModel
    {
        private readonly ICommand commandAccept;
        private readonly ICommand commandTermsOfService;
        private Update update;

        public TermsUpdatedViewModel()
        {
            commandAccept = new Command(Accept);
            commandTermsOfService = new Command(TermsOfService);
        }

        public ICommand AcceptCommand
        {
            get { return commandAccept; }
        }

        public ICommand TermsOfServiceCommand
        {
            get { return commandTermsOfService; }
        }

        public string Details
        {
            // Null until OnInitialized has read the update, or when the client has no update.
            get { return update == null ? null : update.TermsDetails; }
        }

        protected override void OnInitialized()
        {
            update = Client.Update;

            OnPropertyChanged(string.Empty);
        }

        private void Accept()
        {
            MessageBox.ShowConfirmation(
                Strings.TermsUpdatedAcceptTitle,
                Strings.TermsUpdatedAcceptDescription, 
                Strings.CommandAccept,
                Strings.CommandCancel,
                () =>
                {
                    // Runs only when the confirmation is accepted; the last argument is null, so
                    // cancelling does nothing.
                    IsBusy = true;

                    Client.AcceptTerms(error =>
                    {
                        // IsBusy is cleared before the disposal check, while the error display and
                        // navigation are skipped once the view model is disposed.
                        IsBusy = false;
                        if (IsDisposed) return;

                        if (error != null)
                            MessageBox.ShowError(error, null);
                        else
                            Navigator.EntryPoint();
                    });
                },
                null);
        }

        private void TermsOfService()
        {
            Navigator.ViewHelpTopic(new HelpTopic { Id = "b3a70c63979047da8e8ab0632545ee1d" });
        }
    }
}
