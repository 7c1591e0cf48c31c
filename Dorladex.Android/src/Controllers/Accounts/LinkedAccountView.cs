/*
 * Shows a linked-account section that is visible only while IsSectionVisible is true. It holds a
 * bold subtitle, then a bordered block with a link image beside a description and an unlink text
 * button, then a 25-unit gap. OnInitialized builds the root and calls AddHeader before AddContent,
 * and that order fixes the vertical layout.
 */
namespace Dorladex.Controllers.Accounts
{
	using Controls;
	using Data;
	using Resources;
	using ViewModels.Accounts;

	internal class LinkedAccountView : DorladexView<LinkedAccountViewModel>
	{
		private void AddHeader(VerticalGrid content)
		{
			content.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontNormalBold, Padding = new MBThickness(0, 13, 0, 0), Text = Strings.AccountLinkedSubtitle, TextColor = Colors.DarkGrayText });
			content.Add(MBGridSizing.Fixed, 10f);
		}

		private void AddContent(VerticalGrid content)
		{
			var vm = ViewModel;
			var subContent = new VerticalGrid();
			subContent.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontNormal, TextBinding = new Binding(vm, "Description") });
			subContent.Add(MBGridSizing.Fixed, 10);
			// The unlink button's caption comes from UnlinkCommandText, and Start alignment keeps
			// the button at its natural width instead of stretching it.
			subContent.Add(MBGridSizing.Auto, MBGridAlignment.Start, new TextButton { Command = vm.UnlinkCommand, Font = Fonts.FontNormalBold, TextBinding = new Binding(vm, "UnlinkCommandText") });
			var wrapGrid = new HorizontalGrid();
			wrapGrid.Add(MBGridSizing.Auto, MBGridAlignment.Start, new ImageView("Images/header_link"));
			wrapGrid.Add(MBGridSizing.Fixed, 20);
			// The star-sized column takes the width that is left after the image and the fixed
			// 20-unit gap, so long descriptions wrap in that space.
			wrapGrid.Add(MBGridSizing.Star, 1, subContent);
			// The border has square corners. Only the first and third thickness values are
			// non-zero (0.5), and the padding is 20, 15, 20, 15.
			var border = new Border { BorderThickness = new MBThickness(0.5f, 0, 0.5f, 0), Corners = MBCorners.None, Padding = new MBThickness(20, 15, 20, 15) };
			border.AddControlView(wrapGrid);
			content.Add(MBGridSizing.Auto, border);
		}

		public LinkedAccountView()
		{
		}

		protected override void OnInitialized()
		{
			var vm = ViewModel;
			var root = new VerticalGrid();
			root.IsVisibleBinding = new Binding(vm, "IsSectionVisible");
			AddHeader(root);
			AddContent(root);
			root.Add(MBGridSizing.Fixed, 25);

			View = root;
		}
	}
}
