using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Services.Bills
{
	/// <summary>
	/// Cancelling only steps back one screen; no callback is invoked, so the caller gets no result.
	/// </summary>
	public class PayBillPromiseViewModel : ViewModel
	{
	    readonly ICommand cancelCommand;
	    
	    
	    public PayBillPromiseViewModel()
	    {
	        cancelCommand = new Command(Cancel);
	    }
	    
	    
	    public ICommand CancelCommand  { get { return cancelCommand; } }
	    
	    
	    void Cancel()
	    {
	        Navigator.Back();
	    }
	}
}
