/*
 * Shows the items of one HelpTopicsViewModel in a pull-to-refresh topic table bound to the view
 * model's topic type. The table appears only when IsReady is true. Its empty view uses IsError to
 * switch between a support image with a contact button and an error image, with a description
 * label bound below both. Row height is chosen between 60 and 90 by IsCategories.
 */
namespace Dorladex.Controllers.Help
{
	using System;
	using Controls;
	using Controls.Specialized;
	using Data;
	using ViewModels.Help;
	using Dorladex.Resources;
	using Android.App;
	using Android.Content.PM;

	[Activity(Name = "com.dorladex.android.help.HelpTopicsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	class HelpTopicsController : DorladexController
	{
		public HelpTopicsController()
			: base(new HelpTopicsViewModel())
		{
		}

		protected override void OnInitialized()
		{
			HelpTopicsViewModel viewModel = GetViewModel<HelpTopicsViewModel>();

			Title = Strings.HelpTitle;

			TableViewEmpty emptyView = InitializeEmptyContent();

			// IsCategories is converted to a row height of either 60 or 90, so category lists and
			// topic lists use different row sizes.
			var table = new HelpTopicTableView()
			{
				Command = viewModel.SelectCommand,
				RefreshCommand = viewModel.RefreshCommand,
				IsRefreshEnabled = true,
				IsVisibleBinding = new Binding(viewModel, "IsReady"),
				TypeBinding = new Binding(viewModel, "HelpTopicType"),
				EmptyView = emptyView,
				RowHeightBinding = new Binding(viewModel, "IsCategories", new BooleanToIntegerConverter(60, 90))
			};

			// The items binding is attached only after the table has been added to the controller.
			AddControlView(table);
			table.ItemsBinding = new Binding(viewModel, "Items");
		}

		TableViewEmpty InitializeEmptyContent()
		{
			HelpTopicsViewModel viewModel = GetViewModel<HelpTopicsViewModel>();

			// The empty view carries its own visibility binding to IsEmpty rather than relying
			// only on the table.
			var table = new TableViewEmpty() { IsVisibleBinding = new Binding(viewModel, "IsEmpty") };
			var emptyContent = new VerticalGrid();
			// The support image uses the inverted binding (shown when IsError is false) and the
			// error image uses the plain one. Exactly one of the two images is visible at a time.
			emptyContent.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_support") { IsVisibleBinding = CreateErrorBinding(true) });
			emptyContent.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_error") { IsVisibleBinding = CreateErrorBinding(false) });
			emptyContent.Add(MBGridSizing.Fixed, 25);
			emptyContent.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontMedium, TextAlignment = MBTextAlignment.Center, TextBinding = new Binding(viewModel, "Description") });
			emptyContent.Add(MBGridSizing.Fixed, 3);
			// Like the support image, the contact button is hidden when IsError is true.
			emptyContent.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton() { Command = viewModel.SupportCommand, IsVisibleBinding = CreateErrorBinding(true), Font = Fonts.FontNormalBold, Text = Strings.HelpNoResultsContactUs });
			table.AddControlView(emptyContent);
			return table;
		}

		/// <summary>
		/// With inverted true the result is true when IsError is false. With inverted false no
		/// converter is set and IsError is used as is.
		/// </summary>
		Binding CreateErrorBinding(bool inverted)
		{
			IValueConverter converterInvert = inverted ? new InvertBooleanConverter() : null;
			return new Binding() { Converter = converterInvert, Source = ViewModel, SourcePath = "IsError", };
		}
	}
}
