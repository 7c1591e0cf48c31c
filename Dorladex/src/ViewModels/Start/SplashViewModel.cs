/*
 * Carries no state or commands, and its initialization does nothing.
 */
namespace Dorladex.ViewModels.Start
{
  public class SplashViewModel : ViewModel
  {
    public SplashViewModel() { }

    protected override void OnInitialized()
    { }
  }
}
