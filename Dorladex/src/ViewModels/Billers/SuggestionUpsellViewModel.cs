using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Billers
{
	/// <summary>
	///     Upsell screen that shows after you have authorized a biller that can have multiple services that you can pay .
	/// </summary>
	public class SuggestionUpsellViewModel : ViewModel
	{
		#region Constructors

		/// <summary>
		///     Initializes a new instance of the <see cref="SuggestionUpsellViewModel" /> class.
		/// </summary>
		public SuggestionUpsellViewModel()
		{
			cancelCommand = new Command(Cancel);
			nextCommand = new Command(Next);
		}

		#endregion

		#region Properties

		/// <summary>
		///     Gets a value indicating whether welcome Homescreen v2 is included in the split test groups.
		/// </summary>
		public bool IsSplitTestHomeScreenV2 => HasSplitTestGroup(SplitTestGroups4.HomeScreenV2);

		#endregion

		#region Commands

		private readonly ICommand cancelCommand;
		private readonly ICommand nextCommand;

		/// <summary>
		///     Gets the user wants to cancel.
		/// </summary>
		public ICommand CancelCommand => cancelCommand;

		/// <summary>
		///     Gets the user wants to proceed to the next screen.
		/// </summary>
		public ICommand NextCommand => nextCommand;

		#endregion

		#region View Model

		/// <summary>
		///     Initializes the instance.
		/// </summary>
		protected override void OnInitialized()
		{
			// The view event is logged before base initialization, once per instance.
			Analytics.OnSuggestionUpsellViewed();
			base.OnInitialized();
		}

		private void Cancel() => Navigator.Back();

		private void Next()
		{
			Analytics.OnSuggestionUpsellNext();

			// The parameter checks run in a fixed order: "ToLinkBillers" wins over
			// "ToChooseService", and only when neither is present is "SuggestionID" used.
			if (HasParameter("ToLinkBillers"))
			{
				Navigator.LinkBillers(null);
				return;
			}

			if (HasParameter("ToChooseService"))
			{
				Navigator.ChooseService(RecordType.Service, false);
				return;
			}

			// Proceed to authorize the next service
			var suggestionID = GetParameter("SuggestionID");
			// The placeholder biller carries only the suggestion id and the Suggestion type;
			// RecordType.Unknown leaves the record type to be picked on the next screen.
			Navigator.AddService(new Biller
			{
				Id = suggestionID,
				Type = BillerType.Suggestion
			}, RecordType.Unknown, false);
		}

		#endregion
	}
}
