using System.Linq;
using Dorladex.ViewModels.Services.SubServices;

namespace Dorladex.ViewModels.Services
{
	/// <summary>
	/// The service screen's summary is the sub-service summary of the service's first sub-service:
	/// the service screen passes only ServiceID, so that sub-service is looked up first.
	/// </summary>
	public class SubServicesSummaryViewModel : SubServiceSummaryViewModel
	{
		protected override void OnInitialized()
		{
			if (HasParameter("SubServiceID"))
			{
				base.OnInitialized();
				return;
			}

			var serviceId = GetParameter("ServiceID");
			Client.LoadService(serviceId, biller =>
			{
				if (IsDisposed || biller == null)
				{
					return;
				}

				var sub = biller.SubServices.FirstOrDefault();
				if (sub != null)
				{
					// The parameters are shared with the screen, so the id is only there while the
					// base class reads it.
					AddParameter("SubServiceID", sub.Id);
					base.OnInitialized();
					RemoveParameter("SubServiceID");
				}
			});
		}
	}
}
