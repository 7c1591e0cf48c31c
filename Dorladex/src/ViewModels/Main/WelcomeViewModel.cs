/*
 * Backs a welcome screen whose only action is a close command that returns to the previous screen
 * through the navigator.
 */
namespace Dorladex.ViewModels.Main
{
    //--------------------------------------------------------------------------------------

    public class WelcomeViewModel : ViewModel
    {
        private readonly ICommand closeCommand;

        //----------------------------------------------------------------------------------

        public WelcomeViewModel()
        {
            // Created once in the constructor, so bindings see the same command instance for the
            // view model's whole lifetime.
            closeCommand = new Command(Close);
        }

        //----------------------------------------------------------------------------------

        public ICommand CloseCommand => closeCommand;

        //----------------------------------------------------------------------------------

        private void Close()
        {
            Navigator.Back();
        }

        //----------------------------------------------------------------------------------
    }

    //--------------------------------------------------------------------------------------
}
