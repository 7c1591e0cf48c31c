/*
 * Exposes the Id and Description of one UserIntent choice as read-only properties for display.
 */
using System;
using Dorladex.Models;

namespace Dorladex.ViewModels.Start
{
  public class AskIntentChoiceViewModel : ViewModel
  {
    private readonly UserIntent choice;
    
    public AskIntentChoiceViewModel(UserIntent choice)
    {
      this.choice = choice;
    }

    public String Id
    {
      get { return choice.Id; }
    }

    public String Description
    {
      get { return choice.Description; }
    }
  }
}
