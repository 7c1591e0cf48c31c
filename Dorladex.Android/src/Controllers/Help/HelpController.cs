/*
 * Builds the help screen as a single vertical grid bound to one HelpViewModel. A search bar sits
 * on top, followed by three star-sized scroll regions whose visibility bindings allow only one of
 * them to show at a time. Search results show while searching with matches, the search-empty panel
 * shows while searching with no matches, and the browse sections show when not searching. Every
 * control reads view-model properties or invokes view-model commands, so behaviour lives in the
 * view model. The cached logo converter is created during initialisation and released on dispose.
 */
namespace Dorladex.Controllers.Help
{
	using System;
	using System.Linq;
	using Controls;
	using Controls.Specialized;
	using Data;
	using ViewModels.Help;
	using Dorladex.Resources;
	using Android.App;
	using Android.Content.PM;

	[Activity(Name = "com.dorladex.android.help.HelpActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	class HelpController : DorladexController
	{
		/// <summary>
		/// Used by the biller-issue rows; it is null before OnInitialized and again after
		/// OnDisposed.
		/// </summary>
		CachedLogoToImageConverter logoConverter;

		public HelpController()
			: base(new HelpViewModel())
		{
		}

		protected override void OnInitialized()
		{
			// Assigned before the sections are built. The biller-issue row callback reads this
			// field each time a row renders, not when the table is created.
			logoConverter = new CachedLogoToImageConverter();

			Title = Strings.MainHelp;

			// The order of the Add calls below is the top-to-bottom order on screen. The bar is
			// Auto-sized and the other three regions are Star rows of weight 1.0.
			var grid = new VerticalGrid() { ClipsToBounds = true };
			AddSearchBar(grid);
			AddSearchResults(grid);
			AddSearchEmpty(grid);
			AddSections(grid);
			AddControlView(grid);
		}

		protected override void OnDisposed()
		{
			// Disposal is guarded and the field is cleared, so a second OnDisposed call does
			// nothing.
			if (logoConverter != null)
			{
				logoConverter.Dispose();
				logoConverter = null;
			}
		}

		void AddSections(Grid content)
		{
			HelpViewModel viewModel = GetViewModel<HelpViewModel>();

			// These calls run in on-screen order: topics, biller issues, recent payments, support
			// cases, then contact.
			var grid = new VerticalGrid();
			AddCategoriesSection(grid);
			AddBillerIssuesSection(grid);
			AddRecentPaymentsSection(grid);
			AddSupportCasesSection(grid);
			AddSupportTreeSection(grid);

			var scroll = new ScrollView();
			// Inverted, so the browse sections are hidden whenever IsSearching is true. This is
			// the opposite of the condition shared by the two search regions.
			scroll.IsVisibleBinding = new Binding(viewModel, "IsSearching", new InvertBooleanConverter());
			scroll.AddControlView(grid);
			content.Add(MBGridSizing.Star, 1.0f, scroll);
		}

		void AddCategoriesSection(Grid content)
		{
			HelpViewModel viewModel = GetViewModel<HelpViewModel>();

			var section = new Section() { Title = Strings.BrowseTopics };
			section.AddControlView(new TableView<HelpTopicTypeViewModel>()
			{
				Command = viewModel.SelectTypeCommand,
				IsScrollEnabled = false,
				IsStandalone = false,
				ItemsBinding = new Binding(viewModel, "Types"),
				RenderedCallback = (cell, category) =>
				{
					cell.ImageColor = Colors.TableViewCellImage;
					// The row icon comes from the topic's Type through a converter, and the fixed
					// ImageColor tints it.
					cell.UpdateImageBinding(category, "Type", new HelpTopicTypeToImageConverter());
					cell.UpdateTextBinding(category, "Title");
				}
			});
			content.Add(MBGridSizing.Auto, section);
		}

		void AddRecentPaymentsSection(Grid content)
		{
			HelpViewModel viewModel = GetViewModel<HelpViewModel>();

			// Shown only when not busy, while the progress circle below shows only when busy. Both
			// sit inside the table's empty view, so the table swaps between a loading spinner and
			// an empty-state message with a pay button.
			var descriptionLabel = new VerticalGrid() { IsVisibleBinding = new Binding(viewModel, "IsBusy", new InvertBooleanConverter()) };
			descriptionLabel.Add(MBGridSizing.Auto, new Label()
			{
				Font = Fonts.FontNormal,
				Text = Strings.ViewRecentPaymentsEmptyDescription,
				TextAlignment = MBTextAlignment.Center,
			});
			descriptionLabel.Add(MBGridSizing.Fixed, 10);
			descriptionLabel.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton()
			{
				Command = viewModel.PayWithPrismCommand,
				Font = Fonts.FontNormalBold,
				Text = Strings.CommandPayWithPrism,
			});

			var progressContainer = new VerticalGrid() { IsVisibleBinding = new Binding(viewModel, "IsBusy") };
			progressContainer.Add(MBGridSizing.Fixed, 10);
			progressContainer.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ProgressCircle() { IsVisibleBinding = new Binding(viewModel, "IsBusy") });
			progressContainer.Add(MBGridSizing.Fixed, 10);

			var emptyContent = new VerticalGrid();
			emptyContent.Add(MBGridSizing.Auto, descriptionLabel);
			emptyContent.Add(MBGridSizing.Auto, progressContainer);

			var tableEmptyView = new TableViewEmpty();
			tableEmptyView.AddControlView(emptyContent);

			// Narrow devices get the shorter action label so the header fits.
			var section = new Section()
			{
				ActionText = DeviceInfo.IsNarrow
					? Strings.CommandViewRecentPaymentsShort
					: Strings.CommandViewRecentPayments,
				ActionCommand = viewModel.ViewRecentPaymentsCommand,
				IsActionVisibleBinding = new Binding(viewModel, "IsViewRecentPaymentsCommandVisible"),
				Title = Strings.ViewRecentPaymentsSection,
			};

			// A plain converter is created here, not the cached field. One instance is shared by
			// every recent-payment row.
			var converterImage = new LogoToImageConverter();

			section.AddControlView(new TableView<HelpPaymentViewModel>()
			{
				Command = viewModel.SelectPaymentCommand,
				EmptyView = tableEmptyView,
				IsScrollEnabled = false,
				IsStandalone = false,
				RenderedCallback = (cell, item) =>
				{
					cell.AdornerTextFont = Fonts.FontSmall;
					cell.DetailsMaxLines = 2;
					cell.DetailsTextFlow = MBTextFlow.WordWrap;
					cell.IsAdornerTextVisible = true;
					cell.UpdateAdornerTextBinding(item, "AmountText");
					cell.UpdateDetailsTextBinding(item, "Details");
					cell.UpdateImageBinding(item, "Logo", converterImage);
					cell.UpdateTextBinding(item, "Title");
				},
				RowHeight = 75,
				ItemsBinding = new Binding
				{
					Converter = new LimitedDataSourceConverter<HelpPaymentViewModel>(),
					ConverterParameter = viewModel.MaxRecentPaymentCount,
					Source = viewModel,
					SourcePath = "Receipts"
				}
			});
			content.Add(MBGridSizing.Auto, section);
		}

		void AddSupportTreeSection(Grid content)
		{
			HelpViewModel viewModel = GetViewModel<HelpViewModel>();

			// Icon pinned to the start, then 15 units of space, then the text column taking the
			// remaining width (Star 1.0), then 10 units of trailing space.
			var innerGrid = new HorizontalGrid();
			innerGrid.Add(MBGridSizing.Auto, MBGridAlignment.Start, new ImageView("Images/header_support_problem_small"));
			innerGrid.Add(MBGridSizing.Fixed, 15);

			var contentStacking = new VerticalGrid();
			contentStacking.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontNormal, Text = Strings.SupportDescription, TextAlignment = MBTextAlignment.Left });
			contentStacking.Add(MBGridSizing.Fixed, 10);
			// Start alignment keeps the button at its natural width against the left edge instead
			// of stretching.
			contentStacking.Add(MBGridSizing.Auto, MBGridAlignment.Start, new TextButton() { Command = viewModel.SupportTreeCommand, Font = Fonts.FontNormalBold, Text = Strings.CommandLetUsKnow });
			innerGrid.Add(MBGridSizing.Star, MBGridAlignment.Start, 1.0f, contentStacking);
			innerGrid.Add(MBGridSizing.Fixed, 10);

			var section = new Section() { IsContentBoxed = true, Title = Strings.ContactUs };
			section.AddControlView(innerGrid);
			content.Add(MBGridSizing.Auto, section);
		}

		void AddBillerIssuesSection(Grid content)
		{
			HelpViewModel viewModel = GetViewModel<HelpViewModel>();

			var section = new Section()
			{
				Title = Strings.BillerIssues,
				IsVisibleBinding = new Binding(viewModel, "HasBillerIssues")
			};

			section.AddControlView(new TableView<BillerIssueItemViewModel>()
			{
				Command = viewModel.SelectIssueCommand,
				IsScrollEnabled = false,
				IsStandalone = false,
				RenderedCallback = (cell, item) =>
				{
					cell.UpdateDetailsTextBinding(item, "Details");
					// Reads the field, so rows share the cached converter created in
					// OnInitialized.
					cell.UpdateImageBinding(item, "Logo", logoConverter);
					cell.UpdateTextBinding(item, "Title");
				},
				ItemsBinding = new Binding(viewModel, "BillerIssues")
			});
			content.Add(MBGridSizing.Auto, section);
		}

		void AddSupportCasesSection(Grid content)
		{
			HelpViewModel viewModel = GetViewModel<HelpViewModel>();

			// Same busy/empty pattern as recent payments, but with no action button in the empty
			// state.
			var descriptionLabel = new VerticalGrid() { IsVisibleBinding = new Binding(viewModel, "IsBusy", new InvertBooleanConverter()) };
			descriptionLabel.Add(MBGridSizing.Auto, new Label()
			{
				Font = Fonts.FontNormal,
				Text = Strings.SupportCasesEmptyDescription,
				TextAlignment = MBTextAlignment.Center,
			});

			var progressContainer = new VerticalGrid() { IsVisibleBinding = new Binding(viewModel, "IsBusy") };
			progressContainer.Add(MBGridSizing.Fixed, 10);
			progressContainer.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ProgressCircle() { IsVisibleBinding = new Binding(viewModel, "IsBusy") });
			progressContainer.Add(MBGridSizing.Fixed, 10);

			var emptyContent = new VerticalGrid();
			emptyContent.Add(MBGridSizing.Auto, descriptionLabel);
			emptyContent.Add(MBGridSizing.Auto, progressContainer);

			var tableEmptyView = new TableViewEmpty();
			tableEmptyView.AddControlView(emptyContent);

			var section = new Section()
			{
				ActionText = Strings.CommandViewSupportCases,
				ActionCommand = viewModel.ViewSupportCasesCommand,
				IsActionVisibleBinding = new Binding(viewModel, "IsViewSupportCasesCommandVisible"),
				Title = Strings.SupportCasesSection,
			};

			// Maps MessageStatus to one of three icons.
			var converterImage = new SupportCaseMessageStatusToImageConverter("Images/cell_icon_message", "Images/support_sent", "Images/cell_icon_message_read");
			// Unread picks between the theme colour and the normal cell image colour, so unread
			// cases stand out by tint.
			var converterUnread = new BooleanToColorConverter(Colors.Theme, Colors.TableViewCellImage);

			section.AddControlView(new TableView<HelpSupportCaseViewModel>()
			{
				Command = viewModel.SelectCaseCommand,
				EmptyView = tableEmptyView,
				IsScrollEnabled = false,
				IsStandalone = false,
				RenderedCallback = (cell, item) =>
				{
					// Gives the cell a default message icon before the status binding supplies its
					// own image.
					cell.Image = new MBImage("Images/cell_icon_message");
					cell.UpdateDetailsTextBinding(item, "Details");
					cell.UpdateImageBinding(item, "MessageStatus", converterImage);
					cell.UpdateImageColorBinding(item, "Unread", converterUnread);
					cell.UpdateTextBinding(item, "Title");
				},
				ItemsBinding = new Binding(viewModel, "Cases")
			});
			content.Add(MBGridSizing.Auto, section);
		}

		void AddSearchBar(Grid content)
		{
			HelpViewModel viewModel = GetViewModel<HelpViewModel>();

			// TwoWay, so text typed here is written back to SearchQuery as well as displayed from
			// it.
			var inputField = new FormInputField()
			{
				Corners = MBCorners.All,
				CornerRadius = 18,
				Font = Fonts.FontNormal,
				Image = new MBImage("Images/input_icon_filter"),
				ImageSpacing = 8,
				Padding = new MBThickness(9, 10, 9, 10),
				PlaceholderMode = MBFormPlaceholderMode.Classic,
				PlaceholderText = Strings.QuestionWatermark,
				ReturnKeyType = MBReturnKeyType.Search,
				TextBinding = new Binding(viewModel, "SearchQuery", BindingMode.TwoWay)
			};

			// The border draws the padded search-background strip around the rounded input field.
			var inputBorder = new Border()
			{
				BackgroundColor = Colors.SearchBackground,
				BorderThickness = MBThickness.Empty,
				Corners = MBCorners.None,
				Padding = new MBThickness(10, 10, 10, 10),
				ZPosition = 5,
			};
			inputBorder.AddControlView(inputField);

			content.Add(MBGridSizing.Auto, inputBorder);
		}

		void AddSearchResults(Grid content)
		{
			HelpViewModel viewModel = GetViewModel<HelpViewModel>();

			var section = new Section() { Title = Strings.SearchResults };
			section.AddControlView(new TableView<HelpTopicsItemViewModel>()
			{
				Command = viewModel.SelectTopicCommand,
				IsScrollEnabled = false,
				IsStandalone = false,
				ItemsBinding = new Binding(viewModel, "SearchResults"),
				RenderedCallback = (cell, topic) =>
				{
					cell.TextFont = Fonts.FontNormal;
					cell.DetailsTextFlow = MBTextFlow.WordWrapAndTruncateLastLine;
					cell.DetailsMaxLines = 2;
					cell.UpdateTextBinding(topic, "Title");
					cell.UpdateDetailsTextBinding(topic, "Details");
				},
				RowHeight = 90
			});

			var scroll = new ScrollView();
			// Both values must be true: IsSearching and not IsSearchEmpty. For example, searching
			// with three results shows this region, and searching with zero results shows the
			// empty panel instead.
			scroll.IsVisibleBinding = new MultiBinding(
				new[]
				{
					new Binding(viewModel, "IsSearching"),
					new Binding(viewModel, "IsSearchEmpty", new InvertBooleanConverter())
				},
				new MultiBooleanAndToBooleanConverter());
			scroll.AddControlView(section);
			content.Add(MBGridSizing.Star, 1.0f, scroll);
		}

		void AddSearchEmpty(Grid content)
		{
			HelpViewModel viewModel = GetViewModel<HelpViewModel>();

			var grid = new VerticalGrid();
			// Star spacers above and below, each of weight 1.0, centre the message vertically in
			// the region.
			grid.Add(MBGridSizing.Star, 1.0f);

			// On short devices the image is left out to save height. Otherwise IsSearchError
			// chooses between the error and search header images.
			if (!DeviceInfo.IsShort)
			{
				var converterImage = new BooleanToImageConverter("Images/header_error", "Images/header_search");
				grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView() { ImageBinding = new Binding(viewModel, "IsSearchError", converterImage) });
			}

			grid.Add(MBGridSizing.Fixed, 20);
			grid.Add(MBGridSizing.Auto, new Label()
			{
				Font = Fonts.FontNormal,
				Padding = new MBThickness(0, 15, 0, 15),
				TextAlignment = MBTextAlignment.Center,
				TextBinding = new Binding(viewModel, "SearchEmptyDescription"),
			});
			grid.Add(MBGridSizing.Fixed, 3);
			// Offers contact support only when IsSearchSupportCommandVisible is true.
			grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton()
			{
				Command = viewModel.SupportCommand,
				Font = Fonts.FontNormalBold,
				IsVisibleBinding = new Binding(viewModel, "IsSearchSupportCommandVisible"),
				Text = Strings.HelpNoResultsContactUs,
			});
			grid.Add(MBGridSizing.Star, 1.0f);

			var scroll = new ScrollView();
			// The reverse of the results region: visible only while searching and IsSearchEmpty is
			// true.
			scroll.IsVisibleBinding = new MultiBinding(
				new[]
				{
					new Binding(viewModel, "IsSearching"),
					new Binding(viewModel, "IsSearchEmpty")
				},
				new MultiBooleanAndToBooleanConverter());
			scroll.AddControlView(grid);
			content.Add(MBGridSizing.Star, 1.0f, scroll);
		}
	}
}
