/*
 * Shows the intent choices from the client's settings as a projected list of choice view models,
 * and lets the user pick one or sign in instead. Picking sends the chosen id in a settings update,
 * then goes to the entry point from the update's callback. Items stays null until OnInitialized
 * builds the projection.
 */
using System.Windows.Input;
using System.Collections.ObjectModel;
using Dorladex.Collections;
using Dorladex.Models;

namespace Dorladex.ViewModels.Start
{
  public class AskIntentViewModel : ViewModel
  {
    private readonly ICommand selectCommand;
    private readonly ICommand signInCommand;
    /// <summary>
    /// Null until OnInitialized runs.
    /// </summary>
    private ProjectedObservableCollection<UserIntent, AskIntentChoiceViewModel> items;

    public AskIntentViewModel()
    {
      selectCommand = new Command<AskIntentChoiceViewModel>(Select);
      signInCommand = new Command(SignIn);
    }

    public ICommand SignInCommand
    {
      get { return signInCommand; }
    }

    public ICommand SelectCommand
    {
      get { return selectCommand; }
    }

    public ObservableCollection<AskIntentChoiceViewModel> Items
    {
      get { return items; }
    }

    /// <summary>
    /// Projection builds one choice view model per intent from the settings choices.
    /// </summary>
    protected override void OnInitialized()
    {
      var settings = Client.Settings;
      items = new ProjectedObservableCollection<UserIntent, AskIntentChoiceViewModel>(settings.AskIntentChoices, c => new AskIntentChoiceViewModel(c));

      // Bindings that read Items before initialization saw null, so they are told it now exists.
      OnPropertyChanged("Items");
    }

    private void SignIn()
    {
      Analytics.OnAskIntentSignIn();
      Navigator.SignIn(fromFirstRun: true);
    }

    private void Select(AskIntentChoiceViewModel model)
    {
      IsBusy = true;
      Analytics.OnAskIntentViewed();

      // Only the error callback navigates on; IsBusy is never cleared here.
      Client.UpdateSettings(askIntentViewed: true, askIntentChoicesPicked: new[] { model.Id }, callback: error =>
      {
        // The error argument is not inspected, so this runs after any completed update.
        Navigator.EntryPoint();
      });
    }
  }
}
