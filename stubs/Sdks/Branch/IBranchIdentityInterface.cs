// Stand-in for the Branch Xamarin SDK's IBranchIdentityInterface (BranchXamarinSDK): the callback of SetIdentity
// and Logout, for which the project passes null, so it has no members here.
namespace BranchXamarinSDK
{
	public interface IBranchIdentityInterface
	{
	}
}
