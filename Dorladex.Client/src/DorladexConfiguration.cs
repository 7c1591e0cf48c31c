/*
 * Picks the API base URL from the client's local settings, or from the settings passed in when
 * built without a client.
 */
using Dorladex.Models;

namespace Dorladex
{
	internal sealed class DorladexConfiguration
	{
		private readonly DorladexClient client;
		private readonly LocalSettings localSettings;

		public DorladexConfiguration(DorladexClient client)
		{
			this.client = client;
		}

		public DorladexConfiguration(LocalSettings localSettings)
		{
			this.localSettings = localSettings;
		}


		public string ApiBaseUrl
		{
			get
			{
				var ls = client?.LocalSettings ?? localSettings;
				// In integration mode the IntegrationHost setting wins when it is set; otherwise
				// the fixed integration URL is used.
				if (ls.Integration)
				{
					return string.IsNullOrEmpty(ls.IntegrationHost) ? "https://www.integration-host.example/api/v1.0/" : ls.IntegrationHost;
				}

				return "https://api.service-host.example/api/v1.0/";
			}
		}

	}
}
