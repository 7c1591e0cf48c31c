/*
 * Creates one SupportMessage per list position and binds it to the view model at that position.
 */
using Android.Views;
using Dorladex.Data;
using Android.Content;
using Dorladex.ViewModels.Support;

namespace Dorladex.Controls.Specialized {
	internal class SupportMessageListSource : ListViewSource<SupportMessageViewModel> {
		public SupportMessageListSource(SupportMessageList list) : base(list) {
		}

		protected override ListViewEntry CreateEntry(int position) {
			// The position is ignored, and every entry is a new SupportMessage.
			return new SupportMessage();
		}

		protected override void OnEntryCreated(ListViewEntry entry, int position) {
			SupportMessageViewModel viewModel = GetItem(position);
			SupportMessage message = (SupportMessage) entry;
			// The command is copied once here rather than bound, so this entry does not pick up
			// later changes to the view model's ActionCommand.
			message.ActionCommand = viewModel.ActionCommand;
			message.UpdateActionIconBinding(viewModel, "ActionIcon", new SupportActionIconToImageConverter());
			message.UpdateActionTextBinding(viewModel, "ActionText");
			message.UpdateIsAutomatedBinding(viewModel, "IsAutomated");
			message.UpdateIsIncomingBinding(viewModel, "IsIncoming");
			message.UpdateIsReadBinding(viewModel, "IsRead");
			message.UpdateMessageTextBinding(viewModel, "MessageText");
			message.UpdateTimestampBinding(viewModel, "Timestamp");
			message.UpdateSenderNameBinding(viewModel, "SenderName");
			message.UpdateSenderImageBinding(viewModel, "AgentImage", new AgentImageToImageConverter());
			message.UpdateIsRatingBinding(viewModel, "IsRating");
			// Rating is the only two-way binding, so a rating chosen in the entry is written back
			// to the view model.
			message.UpdateRatingBinding(viewModel, "Rating", BindingMode.TwoWay);

			base.OnEntryCreated(entry, position);
		}
	}
}
