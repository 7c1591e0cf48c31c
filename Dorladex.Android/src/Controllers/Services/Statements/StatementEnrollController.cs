/*
 * Builds the statement enrollment screen: a centred header with a PDF icon and two text labels,
 * then one themed button, all placed in a scrollable root grid. The button runs the view model's
 * EnrollCommand, is enabled through the CanSubmit binding and shows progress through IsEnrolling,
 * so all enrollment state stays in StatementEnrollViewModel.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Services.Bills;

namespace Dorladex.Controllers.Services.Statements
{
	[Activity(Name = "com.dorladex.android.services.statements.StatementActivity",
				ScreenOrientation = ScreenOrientation.Portrait)]
	class StatementEnrollController : DorladexController
	{
		/// <summary>
		/// The view model made here is fetched again in OnInitialized through GetViewModel.
		/// </summary>
		public StatementEnrollController() : base(new StatementEnrollViewModel())
		{

		}

		protected override void OnInitialized()
		{
			StatementEnrollViewModel viewModel = GetViewModel<StatementEnrollViewModel>();

			Title = Strings.StatementsHeader;

			RootGrid content = new RootGrid();
			// The header is added before the button, so it takes the top row of the grid.
			AddHeader(content);
			content.Add(MBGridSizing.Auto, new Button(MBButtonStyle.Theme)
			{
				Command = viewModel.EnrollCommand,
				IsEnabledBinding = new Binding(viewModel, "CanSubmit"),
				Text = Strings.StatementsEnrollButtonText,
				IsProgressVisibleBinding = new Binding(viewModel, "IsEnrolling")
			});
			AddScrollableRootGrid(content, true);
		}

		/// <summary>
		/// Fixed spacer rows of 20 and 10 set the gaps between icon, main text and sub text, and 20
		/// sets the gap before the button.
		/// </summary>
		void AddHeader(VerticalGrid content)
		{
			VerticalGrid view = new VerticalGrid();
			view.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_pdf") { ImageColor = Colors.Theme });
			view.Add(MBGridSizing.Fixed, 20);
			view.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontMedium, Text = Strings.StatementsEnrollMainText, TextAlignment = MBTextAlignment.Center, TextColor = Colors.BlackText });
			view.Add(MBGridSizing.Fixed, 10);
			view.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontSmall, Text = Strings.StatementsEnrollSubText, TextAlignment = MBTextAlignment.Center, TextColor = Colors.GrayText });
			view.Add(MBGridSizing.Fixed, 20);
			content.Add(MBGridSizing.Auto, view);
		}
	}
}
