// Stand-in for the Branch Xamarin SDK's BranchUniversalObject (BranchXamarinSDK): the content a link points to,
// of which Dorladex.Apps.BranchExtensions fills only the metadata.
namespace BranchXamarinSDK
{
	public class BranchUniversalObject
	{
		public BranchContentMetadata metadata = new BranchContentMetadata();
	}
}
