/*
 * Shows notes for an update that is already installed. It reads Client.Updated at initialization,
 * exposes its details, and Next continues to the entry point.
 */
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Start
{
    public class UpdatedViewModel : ViewModel
    {
        private readonly ICommand nextCommand;
        private Update update;

        public UpdatedViewModel()
        {
            nextCommand = new Command(Next);
        }

        public ICommand NextCommand
        {
            get { return nextCommand; }
        }

        public string Details
        {
            // Null when the client reports no completed update.
            get { return update?.Details; }
        }

        protected override void OnInitialized()
        {
            update = Client.Updated;
            OnPropertyChanged("");
            base.OnInitialized();
        }

        protected override void OnDisposed()
        {
            update = null;
            base.OnDisposed();
        }

        private void Next()
        {
            Navigator.EntryPoint();
        }
    }
}
