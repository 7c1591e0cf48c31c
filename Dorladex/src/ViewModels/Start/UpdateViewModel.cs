/*
 * Presents an available app update. Initialization reads Client.Update, records its app version in
 * local settings when one exists, and then refreshes all bindings. Update opens the marketplace
 * and Skip continues to the entry point.
 */
using Dorladex.Models;

namespace Dorladex.ViewModels.Start
{
    public class UpdateViewModel : ViewModel
    {
        private readonly ICommand updateCommand;
        private readonly ICommand skipCommand;
        private Update update;

        public UpdateViewModel()
        {
            updateCommand = new Command(Update);
            skipCommand = new Command(Skip);
        }

        public ICommand UpdateCommand
        {
            get { return updateCommand; }
        }

        public ICommand SkipCommand
        {
            get { return skipCommand; }
        }

        public string Details
        {
            // Null while there is no update.
            get { return update?.Details; }
        }

        /// <summary>
        /// False when there is no update or the update is required, so a required update cannot be
        /// skipped.
        /// </summary>
        public bool CanSkip
        {
            get { return update != null && !update.Required; }
        }

        protected override void OnInitialized()
        {
            update = Client.Update;

            if (update != null)
            {
                // Skipped when no update is pending, leaving local settings unchanged.
                Client.UpdateLocalSettings(appVersion: update.AppVersion);
            }

            OnPropertyChanged("");
            base.OnInitialized();
        }

        protected override void OnDisposed()
        {
            update = null;
            base.OnDisposed();
        }

        private void Update()
        {
            Navigator.Marketplace();
        }

        private void Skip()
        {
            Navigator.EntryPoint();
        }
    }
}
