// Stand-in for the Branch Xamarin SDK's Branch class (BranchXamarinSDK), the base of BranchAndroid; Dorladex.Apps
// sets its Debug flag before starting a session.
namespace BranchXamarinSDK
{
	public abstract class Branch
	{
		/// <summary>
		/// In debug mode each session request is written to the log.
		/// </summary>
		public static bool Debug { get; set; }
	}
}
