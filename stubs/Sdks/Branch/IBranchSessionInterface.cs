// Stand-in for the Branch Xamarin SDK's IBranchSessionInterface (BranchXamarinSDK): how BranchAndroid.Init reports
// a started session or its error.
using System.Collections.Generic;

namespace BranchXamarinSDK
{
	public interface IBranchSessionInterface
	{
		void InitSessionComplete(Dictionary<string, object> data);

		void SessionRequestError(BranchError error);
	}
}
