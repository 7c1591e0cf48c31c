/*
 * Shows a page as a view model exposing a URL, a title, a navigation-bar flag and a command that
 * leaves the page. The three values are read from navigation parameters when the page initializes,
 * and each property raises a change notification only when its value actually changes.
 */
using System.Windows.Input;

namespace Dorladex.ViewModels
{
    public class BrowserViewModel
        : ViewModel
    {
        /// <summary>
        /// Created once in the constructor and handed out by DoneCommand, so bindings always get
        /// the same command instance.
        /// </summary>
        private readonly ICommand doneCommand;
        private string url;
        private string title;
        private bool isNavigationVisible;

        public BrowserViewModel()
        {
            this.doneCommand = new Command(this.Done);
        }

        public ICommand DoneCommand
        {
            get
            {
                return this.doneCommand;
            }
        }

        public string Url
        {
            get
            {
                return this.url;
            }
            set
            {
                // The equality check skips the notification when a binding writes back the same
                // string.
                if (this.url != value)
                {
                    this.url = value;
                    this.OnPropertyChanged(nameof(Url));
                }
            }
        }

        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                if (this.title != value)
                {
                    this.title = value;
                    this.OnPropertyChanged(nameof(Title));
                }
            }
        }

        public bool IsNavigationVisible
        {
            get
            {
                return this.isNavigationVisible;
            }
            set
            {
                if (this.isNavigationVisible != value)
                {
                    this.isNavigationVisible = value;
                    this.OnPropertyChanged(nameof(IsNavigationVisible));
                }
            }
        }

        /// <summary>
        /// Fills the backing fields directly instead of going through the setters, then raises one
        /// change notification for all properties together.
        /// </summary>
        protected override void OnInitialized()
        {
            this.url = this.GetParameter("Url");
            this.title = this.GetParameter("Title");
            this.isNavigationVisible = this.GetParameterAsBoolean("NavBar");
            // By INotifyPropertyChanged convention, an empty property name tells listeners that
            // every property may have changed. This single call covers Url, Title and
            // IsNavigationVisible.
            this.OnPropertyChanged("");
        }

        private void Done()
        {
            Navigator.Back();
        }
    }
}
