// Stand-in for the Branch Xamarin SDK's BranchContentMetadata (BranchXamarinSDK): the custom entries of a link's
// data, which BranchAndroid.GetShortURL puts into the link.
using System.Collections.Generic;

namespace BranchXamarinSDK
{
	public class BranchContentMetadata
	{
		internal Dictionary<string, object> CustomMetadata { get; } = new Dictionary<string, object>();

		public void loadFromDictionary(Dictionary<string, object> data)
		{
			foreach (var pair in data)
			{
				CustomMetadata[pair.Key] = pair.Value;
			}
		}
	}
}
