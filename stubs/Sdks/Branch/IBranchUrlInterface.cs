// Stand-in for the Branch Xamarin SDK's IBranchUrlInterface (BranchXamarinSDK): how BranchAndroid.GetShortURL
// reports a link or its error.
namespace BranchXamarinSDK
{
	public interface IBranchUrlInterface
	{
		void ReceivedUrl(string uri);

		void UrlRequestError(BranchError error);
	}
}
