/*
 * Lets the user preview and save a color theme from ThemeViewModel. Picking a row in the theme
 * list sets SelectedTheme through a two-way binding. The PropertyChanged handler then applies that
 * theme to the global colors and redraws every view under the root superview. Save is enabled by
 * CanSubmit. When the screen is about to disappear, the model's CurrentTheme is applied again, so
 * an unsaved preview does not remain.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Settings;

namespace Dorladex.Controllers.Settings
{
	[Activity(Name = "com.dorladex.android.settings.ThemeActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	class ThemeController : DorladexController
	{
		/// <summary>
		/// Kept so AssignTheme can reach the view hierarchy to redraw it; set to null in
		/// OnDisposed.
		/// </summary>
		RootGrid root;

		public ThemeController()
			: base(new ThemeViewModel())
		{
		}

		protected override void OnInitialized()
		{
			var viewModel = GetViewModel<ThemeViewModel>();
			// Paired with the removal in OnDisposed.
			viewModel.PropertyChanged += OnModelPropertyChanged;

			// Title

			Title = Dorladex.Resources.Strings.ThemeTitle;

			// Bar

			AddRightBarButton(new NavigationBarTextButton
			{
				Command = viewModel.SaveCommand,
				IsEnabledBinding = new Binding(viewModel, ViewModel.PropertyCanSubmit),
				Text = Dorladex.Resources.Strings.CommandSave,
			});

			// Root

			root = new RootGrid
			{
				Padding = new MBThickness(20, 0, 20, 0),
			};

			root.Add(MBGridSizing.Auto, new Label
			{
				Font = Fonts.FontNormal,
				IsVisibleBinding = new Binding(viewModel, ThemeViewModel.PropertyThemeEnabled),
				Padding = new MBThickness(0, 20, 0, Paddings.PageRight),
				Text = Dorladex.Resources.Strings.ThemeDescription,
				TextAlignment = MBTextAlignment.Center,
			});

			// Shown only while theming is off, as the complement of the description label above.
			var disabled = new Border
			{
				BorderThickness = new MBThickness(0.5f, 0, 0.5f, 0),
				Corners = MBCorners.None,
				Padding = new MBThickness(20, 15, 20, 15),
				IsVisibleBinding = new Binding(viewModel, ThemeViewModel.PropertyThemeEnabled, new InvertBooleanConverter()),
			};

			var disabledContent = new VerticalGrid();
			disabledContent.Add(MBGridSizing.Auto, new Label
			{
				Font = Fonts.FontNormal,
				Padding = new MBThickness(0, 20, 0, Paddings.PageRight),
				Text = Dorladex.Resources.Strings.ThemeDisabledDescription,
				TextAlignment = MBTextAlignment.Center,
			});

			disabledContent.Add(MBGridSizing.Fixed, 10);
			disabledContent.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
			{
				Command = viewModel.ShareCommand,
				Font = Fonts.FontNormalBold,
				Text = Dorladex.Resources.Strings.CommandSharePrism,
			});

			disabled.AddControlView(disabledContent);

			root.Add(MBGridSizing.Auto, disabled);

			root.Add(MBGridSizing.Fixed, 20);
			// The table is embedded in the scrolling root rather than standalone, and its two-way
			// selection is what drives the live preview.
			root.Add(
				MBGridSizing.Auto,
				new ThemeColorsTableView
				{
					IsStandalone = false,
					ItemsBinding = new Binding(viewModel, ThemeViewModel.PropertyItems),
					SelectedItemBinding = new Binding(viewModel, ThemeViewModel.PropertySelectedTheme, BindingMode.TwoWay),
				});

			AddScrollableRootGrid(root);
		}

		protected override void OnDisposed()
		{
			var viewModel = GetViewModel<ThemeViewModel>();
			viewModel.PropertyChanged -= OnModelPropertyChanged;

			root = null;

			base.OnDisposed();
		}

		/// <summary>
		/// Runs on every disappearance, saved or not, and reapplies whatever the model holds as
		/// CurrentTheme.
		/// </summary>
		protected override void OnWillDisappear()
		{
			var viewModel = GetViewModel<ThemeViewModel>();

			// Revert theme

			AssignTheme(viewModel.CurrentTheme);

			base.OnWillDisappear();
		}

		void OnModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			var propertyName = e.PropertyName;

			// Only SelectedTheme changes trigger a repaint; other model properties are ignored
			// here.
			if (propertyName == ThemeViewModel.PropertySelectedTheme)
			{
				var viewModel = GetViewModel<ThemeViewModel>();
				AssignTheme(viewModel.SelectedTheme);
			}
		}

		void AssignTheme(ThemeColorViewModel model)
		{
			// Global colors change first, then every view under the root superview is marked for
			// redraw so it picks them up. This needs root, which is set only in OnInitialized.
			Colors.AssignTheme(model.Theme);

			var rootView = root.View.GetRootSuperview();
			rootView.SetNeedsDisplayOnAllViews();
		}
	}
}
