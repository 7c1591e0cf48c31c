/*
 * A list of support message view models whose entries come from SupportMessageListSource; it turns
 * on IsStuckAtBottom when constructed.
 */
using Android.Content;
using Dorladex.ViewModels.Support;

namespace Dorladex.Controls.Specialized {
	internal class SupportMessageList : ListView<SupportMessageViewModel> {
		public SupportMessageList() {
			this.InitializeTheme();
		}

		protected override ListViewSource<SupportMessageViewModel> CreateSource() {
			return new SupportMessageListSource(this);
		}

		private void InitializeTheme() {
			this.IsStuckAtBottom = true;
		}
	}
}
