/*
 * Builds a follow-up panel with a centered title, a fixed-height table of record search results
 * and a cancel button below it. The title, the button text and the table rows come from bindings
 * to the base class's FollowUpTitle, FollowUpCancelText and FollowUpRecords properties. Tapping a
 * row hands its record to ChooseSearchResult, and the button runs Cancel. One logo converter is
 * made per panel, shared by every rendered cell, and disposed with the panel.
 */
using Dorladex.Data;
using Dorladex.ViewModels.Billers;

namespace Dorladex.Controls.Specialized
{
	internal class FollowUpContentSearchResults : FollowUpContent
	{
		/// <summary>
		/// Shared by every table cell for its logo image binding; owned by this panel and released
		/// in OnDisposed.
		/// </summary>
		CachedLogoToImageConverter converterLogo;

		public FollowUpContentSearchResults()
		{
			// Must be set before InitializeTheme, because the table's render callback reads this
			// field whenever a cell is drawn.
			converterLogo = new CachedLogoToImageConverter();
			InitializeTheme();
		}

		protected override void OnDisposed()
		{
			if(converterLogo != null)
			{
				converterLogo.Dispose();
				converterLogo = null;
			}
			base.OnDisposed();
		}

		void InitializeTheme()
		{
			Padding = new MBThickness(30, 0, 30, 0);
			VerticalGrid container = new VerticalGrid();
			container.Add(MBGridSizing.Auto, new Label()
			{
				Font = Fonts.FontMediumLargeNarrowBold,
				TextAlignment = MBTextAlignment.Center,
				TextBinding = new Binding(this, nameof(FollowUpTitle)),
			});
			container.Add(MBGridSizing.Fixed, 25);
			container.Add(MBGridSizing.Fixed, 220, InitializeTable());
			container.Add(MBGridSizing.Fixed, 25);
			container.Add(MBGridSizing.Fixed, MBGridAlignment.Center, 35, new Button(MBButtonStyle.Theme)
			{
				Command = new Command(Cancel),
				Sound = null,
				TextFont = Fonts.FontMediumLargeNarrowBold,
				MinWidth = MBMetrics.Scale(135),
				Padding = new MBThickness(15, 25, 15, 25),
				TextBinding = new Binding(this, nameof(FollowUpCancelText)),
			});
			AddControlView(container);
		}

		TableView<RecordViewModel> InitializeTable()
		{
			// Created once per table and captured by the render callback, so all cells share it.
			WebsiteUrlToDomainConverter converterUrl = new WebsiteUrlToDomainConverter();
			return new TableView<RecordViewModel>()
			{
				Command = new Command<RecordViewModel>(ChooseSearchResult),
				RenderedCallback = (TableViewCell cell, RecordViewModel record) =>
				{
					// Rebinds the cell's font, detail text, image, title and background to the
					// record being rendered, with the website shown through the URL converter.
					cell.TextFont = Fonts.FontNormal;
					cell.UpdateDetailsTextBinding(record, nameof(RecordViewModel.WebsiteUrl), converterUrl);
					cell.UpdateImageBinding(record, nameof(RecordViewModel.Logo), converterLogo);
					cell.UpdateTextBinding(record, nameof(RecordViewModel.Name));
					cell.BackgroundColor = Colors.InputFieldInOverlayBackground;
				},
				ItemsBinding = new Binding(this, nameof(FollowUpRecords)),
			};
		}
	}
}
