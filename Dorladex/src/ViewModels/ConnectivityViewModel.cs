/*
 * Backs a "cannot connect" screen with two commands. Close runs the registered callback and then
 * navigates back, and Help opens a fixed help page outside the app.
 */
using System.Windows.Input;

namespace Dorladex.ViewModels
{
    public class ConnectivityViewModel : ViewModel
    {
        private readonly ICommand closeCommand;
        private readonly ICommand helpCommand;

        public ConnectivityViewModel()
        {
            closeCommand = new Command(Close);
            helpCommand = new Command(Help);
        }

        public ICommand CloseCommand
        {
            get
            {
                return closeCommand;
            }
        }

        public ICommand HelpCommand
        {
            get
            {
                return helpCommand;
            }
        }

        private void Close()
        {
            // The callback runs before Navigator.Back, so it executes while this screen is still
            // the current one.
            InvokeCallback();
            Navigator.Back();
        }

        private void Help()
        {
            Navigator.Launch("https://www.billpay.example/help/topic/i-cant-connect");
        }
    }
}
