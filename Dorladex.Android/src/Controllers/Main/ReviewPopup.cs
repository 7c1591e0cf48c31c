/*
 * Builds the app-review popup as three panels inside one ReviewOverlay: a star-rating prompt, a
 * follow-up for satisfied users and a follow-up for unsatisfied users. The overlay gets the view
 * model's CancelCommand and binds IsSatisfiedVisible and IsUnsatisfiedVisible from it. Each helper
 * builds one panel and passes it to the matching Add method on the overlay. Every helper fetches
 * the same ReviewViewModel that the constructor gave to the base popup.
 */
using Dorladex.Controls;
using Dorladex.ViewModels.Main;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.Resources;

namespace Dorladex.Controllers.Main
{
	class ReviewPopup : DorladexPopup
	{
		public ReviewPopup()
			: base(new ReviewViewModel())
		{
		}
		
		protected override void OnInitialized()
		{
			var viewModel = GetViewModel<ReviewViewModel>();
			
			var overlay = new ReviewOverlay();
			overlay.CancelCommand = viewModel.CancelCommand;
			overlay.IsSatisfiedVisibleBinding = new Binding(viewModel, "IsSatisfiedVisible");
			overlay.IsUnsatisfiedVisibleBinding = new Binding(viewModel, "IsUnsatisfiedVisible");
			
			// All three panels are attached to the overlay before the overlay itself is added to
			// the popup.
			AddPromptContent(overlay);
			AddSatisfiedContent(overlay);
			AddUnsatisfiedContent(overlay);
			
			AddControlView(overlay);
		}
		
		/// <summary>
		/// Builds the first panel: a logo, a title and a description above a centred row of five
		/// star buttons and a Submit / Maybe later row. This grid never sets IsVisible, so it
		/// starts visible, unlike the two follow-up panels.
		/// </summary>
		void AddPromptContent(ReviewOverlay container)
		{
			var viewModel = GetViewModel<ReviewViewModel>();
			
			var grid = new FormGrid();
			grid.Padding = new MBThickness(10, 20, 10, 20);
			grid.Add(MBGridSizing.Fixed, 5);
			
			var logoImageView = new ImageView();
			logoImageView.Image = new MBImage("Images/logo_tile");
			
			grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, logoImageView);
			grid.Add(MBGridSizing.Fixed, 20);
			
			var headerLabel = new Label();
			headerLabel.Font = Fonts.FontMediumLargeNarrowBold;
			headerLabel.TextAlignment = MBTextAlignment.Center;
			headerLabel.Text = Strings.ReviewPromptTitle;
			
			grid.Add(MBGridSizing.Auto, headerLabel);
			grid.Add(MBGridSizing.Fixed, 10);
			
			var descriptionLabel = new Label();
			descriptionLabel.Font = Fonts.FontNormal;
			descriptionLabel.TextAlignment = MBTextAlignment.Center;
			descriptionLabel.Text = Strings.ReviewPromptDescription;
			
			grid.Add(MBGridSizing.Auto, descriptionLabel);
			grid.Add(MBGridSizing.Fixed, 20);
			
			var starGrid = new HorizontalGrid();
			// The weight-1 star rows at both ends share the leftover width equally, which keeps
			// the five auto-sized stars and their four 20-unit gaps centred.
			starGrid.Add(MBGridSizing.Star, 1);
			// Each star button sends StarCommand with its position, 1 to 5, as the parameter. It
			// takes its image from the matching StarNFilled property through
			// ReviewStarsToImageConverter. When editing a button, the parameter and the bound
			// property name must change together.
			starGrid.Add(MBGridSizing.Auto, new Button(MBButtonStyle.None)
			{
				BackgroundColor = Colors.Transparent,
				BackgroundPressColor = Colors.Transparent,
				BorderThickness = MBThickness.Empty,
				Command = viewModel.StarCommand,
				CommandParameter = 1,
				ImageBinding = new Binding(viewModel, "Star1Filled", new ReviewStarsToImageConverter()),
				ImageColor = Colors.Theme,
				ImagePressColor = Colors.ThemeDark
			});
			starGrid.Add(MBGridSizing.Fixed, 20);
			starGrid.Add(MBGridSizing.Auto, new Button(MBButtonStyle.None)
			{
				BackgroundColor = Colors.Transparent,
				BackgroundPressColor = Colors.Transparent,
				BorderThickness = MBThickness.Empty,
				Command = viewModel.StarCommand,
				CommandParameter = 2,
				ImageBinding = new Binding(viewModel, "Star2Filled", new ReviewStarsToImageConverter()),
				ImageColor = Colors.Theme,
				ImagePressColor = Colors.ThemeDark
			});
			starGrid.Add(MBGridSizing.Fixed, 20);
			starGrid.Add(MBGridSizing.Auto, new Button(MBButtonStyle.None)
			{
				BackgroundColor = Colors.Transparent,
				BackgroundPressColor = Colors.Transparent,
				BorderThickness = MBThickness.Empty,
				Command = viewModel.StarCommand,
				CommandParameter = 3,
				ImageBinding = new Binding(viewModel, "Star3Filled", new ReviewStarsToImageConverter()),
				ImageColor = Colors.Theme,
				ImagePressColor = Colors.ThemeDark
			});
			starGrid.Add(MBGridSizing.Fixed, 20);
			starGrid.Add(MBGridSizing.Auto, new Button(MBButtonStyle.None)
			{
				BackgroundColor = Colors.Transparent,
				BackgroundPressColor = Colors.Transparent,
				BorderThickness = MBThickness.Empty,
				Command = viewModel.StarCommand,
				CommandParameter = 4,
				ImageBinding = new Binding(viewModel, "Star4Filled", new ReviewStarsToImageConverter()),
				ImageColor = Colors.Theme,
				ImagePressColor = Colors.ThemeDark
			});
			starGrid.Add(MBGridSizing.Fixed, 20);
			starGrid.Add(MBGridSizing.Auto, new Button(MBButtonStyle.None)
			{
				BackgroundColor = Colors.Transparent,
				BackgroundPressColor = Colors.Transparent,
				BorderThickness = MBThickness.Empty,
				Command = viewModel.StarCommand,
				CommandParameter = 5,
				ImageBinding = new Binding(viewModel, "Star5Filled", new ReviewStarsToImageConverter()),
				ImageColor = Colors.Theme,
				ImagePressColor = Colors.ThemeDark
			});
			starGrid.Add(MBGridSizing.Star, 1);
			
			// The star row gets a fixed height of 50 units, whatever the size of the star images.
			grid.Add(MBGridSizing.Fixed, 50, starGrid);
			
			var buttonGrid = new HorizontalGrid();
			// Submit appears only once DidRate is true. Maybe later is always present and runs the
			// same CancelCommand that the overlay receives.
			buttonGrid.Add(MBGridSizing.Star, 1, new Button(MBButtonStyle.Theme)
			{
				TextFont = Fonts.FontMediumNarrowBold,
				Command = viewModel.SubmitCommand,
				Padding = new MBThickness(15, 0, 15, 0),
				Text = Strings.CommandSubmit,
				IsVisibleBinding = new Binding(viewModel, "DidRate")
			});
			// An empty label acts as the 15-unit gap between the buttons. It shares the DidRate
			// binding with Submit, so the gap is shown or hidden together with that button.
			buttonGrid.Add(MBGridSizing.Fixed, 15, new Label()
			{
				IsVisibleBinding = new Binding(viewModel, "DidRate")
			});
			buttonGrid.Add(MBGridSizing.Star, 1, new Button(MBButtonStyle.Gray)
			{
				TextFont = Fonts.FontMediumNarrowBold,
				Command = viewModel.CancelCommand,
				Padding = new MBThickness(15, 0, 15, 0),
				Text = Strings.CommandMaybeLater
			});
			
			grid.Add(MBGridSizing.Fixed, 30);
			grid.Add(MBGridSizing.Fixed, 40, buttonGrid);
			
			container.AddPrompt(grid);
		}
		
		/// <summary>
		/// Builds the panel for satisfied users, with a review button and a remind-later button.
		/// IsVisible starts false, so only the prompt shows at first.
		/// </summary>
		void AddSatisfiedContent(ReviewOverlay container)
		{
			var viewModel = GetViewModel<ReviewViewModel>();
			
			var grid = new FormGrid();
			grid.IsVisible = false;
			grid.Padding = new MBThickness(15, 20, 13, 20);
			grid.Add(MBGridSizing.Fixed, 5);
			
			var logoImageView = new ImageView();
			logoImageView.Image = new MBImage("Images/logo_tile");
			
			grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, logoImageView);
			grid.Add(MBGridSizing.Fixed, 15);
			
			grid.Add(MBGridSizing.Auto, new Label()
			{
				Font = Fonts.FontMediumLargeNarrowBold,
				Text = Strings.ReviewSatisfiedTitle,
				TextAlignment = MBTextAlignment.Center
			});
			grid.Add(MBGridSizing.Fixed, 7);
			
			grid.Add(MBGridSizing.Auto, new Label()
			{
				Font = Fonts.FontNormal,
				Text = Strings.ReviewSatisfiedDescription,
				TextAlignment = MBTextAlignment.Center
			});
			
			var buttonGrid = new HorizontalGrid();
			
			// The left button runs SatisfiedReviewComand and the gray one runs
			// SatisfiedRemindCommand. Maybe later here therefore triggers a different command from
			// the one on the prompt.
			buttonGrid.Add(MBGridSizing.Star, 1, new Button(MBButtonStyle.Theme)
			{
				Command = viewModel.SatisfiedReviewComand,
				Padding = new MBThickness(15, 0, 15, 0),
				Text = Strings.ReviewSatisfiedYes,
				TextFont = Fonts.FontMediumNarrowBold
			});
			buttonGrid.Add(MBGridSizing.Fixed, 15);
			buttonGrid.Add(MBGridSizing.Star, 1, new Button(MBButtonStyle.Gray)
			{
				TextFont = Fonts.FontMediumNarrowBold,
				Command = viewModel.SatisfiedRemindCommand,
				Padding = new MBThickness(15, 0, 15, 0),
				Text = Strings.CommandMaybeLater
			});
			
			// A 60-unit gap sits above the 40-unit button row, wider than the prompt's 30-unit
			// gap.
			grid.Add(MBGridSizing.Fixed, 60);
			grid.Add(MBGridSizing.Fixed, 40, buttonGrid);
			
			container.AddSatisfied(grid);
		}
		
		/// <summary>
		/// Builds the unsatisfied panel, which also starts hidden. It holds only a logo, a title
		/// and a description. Of the commands in this file, only the overlay's CancelCommand is
		/// attached around it.
		/// </summary>
		void AddUnsatisfiedContent(ReviewOverlay container)
		{
			var viewModel = GetViewModel<ReviewViewModel>();
			
			var grid = new FormGrid();
			grid.Padding = new MBThickness(15, 20, 15, 20);
			grid.IsVisible = false;
			grid.Add(MBGridSizing.Fixed, 5);
			
			var logoImageView = new ImageView();
			logoImageView.Image = new MBImage("Images/logo_tile");
			
			grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, logoImageView);
			grid.Add(MBGridSizing.Fixed, 15);
			
			grid.Add(MBGridSizing.Auto, new Label()
			{
				Font = Fonts.FontMediumNarrowBold,
				Text = Strings.ReviewUnsatisfiedTitle,
				TextAlignment = MBTextAlignment.Center
			});
			grid.Add(MBGridSizing.Fixed, 30);
			
			grid.Add(MBGridSizing.Auto, new Label()
			{
				Font = Fonts.FontNormal,
				Text = Strings.ReviewUnsatisfiedDescription,
				TextAlignment = MBTextAlignment.Center
			});
			
			container.AddUnsatisfied(grid);
		}
	}
}
