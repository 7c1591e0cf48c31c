using Dorladex.ViewModels.Services.SubServices;

namespace Dorladex.ViewModels.Services
{
	/// <summary>
	/// The service screen's contacts are the biller's contacts, which the sub-service contact
	/// section already lists from the ServiceID parameter alone.
	/// </summary>
	public class SubServicesContactViewModel : SubServiceContactViewModel
	{
	}
}
