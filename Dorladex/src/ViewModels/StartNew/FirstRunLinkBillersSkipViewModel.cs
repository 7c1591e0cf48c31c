using Dorladex.ViewModels.Start;

namespace Dorladex.ViewModels.StartNew
{
	/// <summary>
	/// The first-run skip prompt asks the same question as the classic link-billers one: confirm
	/// goes back to linking through the callback, skip through the cancel callback.
	/// </summary>
	public class FirstRunLinkBillersSkipViewModel : LinkBillersSkipViewModel
	{
	}
}
