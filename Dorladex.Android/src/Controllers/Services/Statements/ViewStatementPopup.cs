/*
 * Shows a statement as a popup that slides up on open and down on close, with a share button in
 * the navigation bar. The view model's FilePath is turned into a list of MBImage items by
 * PdfLocationToImageConverter, and each item becomes an ImageView stacked inside a zoomable scroll
 * view. IsLoading switches between a centred progress circle and that scroll view, and it keeps
 * the share button disabled while loading.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Services.Bills;

namespace Dorladex.Controllers.Services.Statements
{
	[Activity(Name = "com.dorladex.android.services.statements.ViewStatementActivity",
		ScreenOrientation = ScreenOrientation.Portrait)]
	class ViewStatementPopup : PopupController
	{
		public ViewStatementPopup() : base(new ViewStatementViewModel())
		{
			InAnimation = DorladexControllerAnimation.Popup;
			OutAnimation = DorladexControllerAnimation.Popdown;
		}

		protected override void OnInitialized()
		{
			ViewStatementViewModel viewModel = GetViewModel<ViewStatementViewModel>();

			Title = Strings.ViewStatementTitle;

			NavigationBarImageButton shareButton = new NavigationBarImageButton()
			{
				Command = viewModel.ShareCommand,
				Image = new MBImage("Images/action_item_share"),
				IsEnabledBinding = new Binding(viewModel, "IsLoading", new InvertBooleanConverter()),
			};

			AddRightBarButton(shareButton);

			VerticalGrid content = new VerticalGrid();

			// This view is bound to the inverse of the flag that shows loadingView, so the spinner
			// and the pages replace each other.
			ZoomableScrollView scrollView = new ZoomableScrollView()
			{
				IsVisibleBinding = new Binding(viewModel, "IsLoading", new InvertBooleanConverter()),
			};

			// Each time FilePath changes, the converter's output becomes the item list, and the
			// callback makes one ImageView per image.
			GridItemProvider<MBImage> itemProvider = new GridItemProvider<MBImage>()
			{
				ItemsBinding = new Binding(viewModel, "FilePath", new PdfLocationToImageConverter()),
				RenderCallback = (MBImage image) =>
				{
					return new ImageView()
					{
						Image = image,
					};
				}
			};

			VerticalGrid loadingView = new VerticalGrid()
			{
				IsVisibleBinding = new Binding(viewModel, "IsLoading"),
			};

			// The equal star rows above and below the auto-sized spinner centre it vertically.
			loadingView.Add(MBGridSizing.Star, 1);
			loadingView.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ProgressCircle() { IsVisible = true, SquareSize = MBMetrics.Scale(50) });
			loadingView.Add(MBGridSizing.Star, 1);

			// Pages are stacked vertically in this wrapper, which the scroll view then zooms and
			// scrolls as one control.
			VerticalGrid viewWrapper = new VerticalGrid()
			{
				ItemProvider = itemProvider
			};

			scrollView.AddControlView(viewWrapper);

			// Both views take a star row of weight 1 in the outer grid.
			content.Add(MBGridSizing.Star, 1, loadingView);
			content.Add(MBGridSizing.Star, 1, scrollView);
			AddControlView(content);
		}
	}
}
