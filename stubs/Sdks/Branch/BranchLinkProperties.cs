// Stand-in for the Branch Xamarin SDK's BranchLinkProperties (BranchXamarinSDK): the channel and feature a link is
// tagged with.
namespace BranchXamarinSDK
{
	public class BranchLinkProperties
	{
		public string channel;

		public string feature;
	}
}
