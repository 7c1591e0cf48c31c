// Stand-in for the Mixpanel SDK's Survey (Mixpanel): the surveys Mixpanel.CheckForUpdates hands back beside the
// in-app notifications; the project reads nothing of them.
namespace Mixpanel
{
	public class Survey
	{
	}
}
