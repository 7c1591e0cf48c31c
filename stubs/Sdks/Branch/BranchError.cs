// Stand-in for the Branch Xamarin SDK's BranchError (BranchXamarinSDK): the error a session or link request
// reports.
namespace BranchXamarinSDK
{
	public class BranchError
	{
		public BranchError(string message)
		{
			ErrorMessage = message;
		}

		public string ErrorMessage { get; }
	}
}
