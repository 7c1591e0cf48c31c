/*
 * Lays out a help-topic follow-up popup as a vertical stack: a wrapped title, a 250-unit web view
 * showing the follow-up markdown, and a single confirm button, separated by 35-unit spacers.
 * Title, markup and button text come from bindings to this control's FollowUp properties. Links
 * tapped in the web view go to HelpTopicNavigate, and the button calls Confirm.
 */
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Resources;

namespace Dorladex.Controls.Specialized
{
	internal class FollowUpContentHelpTopic : FollowUpContent
	{
		public FollowUpContentHelpTopic()
		{
			InitializeTheme();
		}

		private void InitializeTheme()
		{
			Padding = new MBThickness(30, 10, 30, 10);
			VerticalGrid parts = new VerticalGrid();
			{
				parts.Add(new Label
				{
					Font = Fonts.FontMediumLargeNarrowBold,
					TextAlignment = MBTextAlignment.Center,
					TextBinding = new Binding(this, "FollowUpTitle"),
					TextFlow = MBTextFlow.WordWrap,
				});
				parts.Add(MBGridSizing.Fixed, 35);
				parts.Add(MBGridSizing.Fixed, 250, new WebView
				{
					MarkupBinding = new Binding(this, "FollowUpMarkdown"),
					NavigateCommand = new Command<string>(HelpTopicNavigate),
				});
				parts.Add(MBGridSizing.Fixed, 35);
				parts.Add(MBGridSizing.Fixed, MBGridAlignment.Center, 35, new Button(MBButtonStyle.Theme)
				{
					Command = new Command(() => Confirm()),
					Sound = null,
					TextFont = Fonts.FontMediumLargeNarrowBold,
					MinWidth = MBMetrics.Scale(135),
					Padding = new MBThickness(15, 25, 15, 25),
					TextBinding = new Binding(this, "FollowUpConfirmText"),
				});
			}

			AddControlView(parts);
		}
	}
}
