/*
 * Builds a portrait screen that lists sub-services in one scrolling table. Each row is bound to
 * the item's title, bill name and logo. When the model reports it is empty, a placeholder appears
 * that offers to add a service. The row rendering callback reads the logo converter field, which
 * exists only after initialization and before disposal.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels.Main;

namespace Dorladex.Controllers.Main
{
	[Activity (Name = "com.dorladex.android.AutoPayAddSubServiceActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	class AutoPayAddSubServiceController : DorladexController
	{
		public AutoPayAddSubServiceController ()
			: base (new AutoPayAddSubServiceViewModel()) { }

		/// <summary>
		/// Shared by the logo binding of every rendered row. It is created in OnInitialized and
		/// released and cleared in OnDisposed.
		/// </summary>
		CachedLogoToImageConverter logoConverter;

		protected override void OnInitialized()
		{
			this.logoConverter = new CachedLogoToImageConverter();
			this.Title = Strings.ServiceBills;

			var table = this.InitializeTable();

			var root = new RootGrid () { Padding = MBThickness.Empty };
			root.Add (MBGridSizing.Star, 1.0f, table);
			this.AddControlView (root);
		}

		protected override void OnDisposed()
		{
			// The null check means disposal does nothing if the converter was never created.
			// Clearing the field makes a second disposal a no-op.
			if (this.logoConverter != null) {
				this.logoConverter.Dispose();
				this.logoConverter = null;
			}
		}

		Control InitializeTable ()
		{
			var model = this.GetViewModel<AutoPayAddSubServiceViewModel>();
			var emptyView = this.InitializeEmptyContent();
			var adornerColor = new ServiceToAdornerBarColorConverter();

			// The whole table shows only while IsReady holds. Rows come from Items, and a tap runs
			// SelectCommand. The attached empty view has its own visibility, bound to IsEmpty.
			return new TableView<AutoPaySubServiceViewModel>() {
				Command = model.SelectCommand,
				EmptyView = emptyView,
				IsVisibleBinding = new Binding(model, "IsReady"),
				IsScrollEnabled = true,
				IsStandalone = true,
				RenderedCallback = (cell, service) => {
					cell.ProgressStyle = MBProgressCircleStyle.Sync;
					cell.UpdateDetailsTextBinding (service, "BillName");
					// The lambda reads the logoConverter field each time a row renders, so it uses
					// whatever the field holds at that moment.
					cell.UpdateImageBinding(service, "Logo", logoConverter);
					cell.UpdateTextBinding (service, "Title");
				},
				ItemsBinding = new Binding (model, "Items")
			};
		}

		TableViewEmpty InitializeEmptyContent ()
		{
			var model = this.GetViewModel<AutoPayAddSubServiceViewModel>();
			var root = new TableViewEmpty () { IsVisibleBinding = new Binding (model, "IsEmpty") };

			var layout = new VerticalGrid();
			{
				// Image
				layout.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_services"));

				// Prompt
				layout.Add(MBGridSizing.Fixed, 25.0f);
				layout.Add(MBGridSizing.Auto, new Label() {
					Font = Fonts.FontMedium,
					TextAlignment = MBTextAlignment.Center,
					Text = Strings.ServicesNone
				});

				// Button
				layout.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton () {
					Command = model.AddServiceCommand,
					Font = Fonts.FontNormalBold,
					Text = Strings.CommandAddAService,
					TextPadding = new MBThickness (20, 0, 0, 0)
				});

				// Tooltip
				layout.Add(MBGridSizing.Auto, new Label () {
					Font = Fonts.FontSmall,
					Padding = new MBThickness (20, 0, 0, 0),
					Text = Strings.ServicesToolTip,
					TextAlignment = MBTextAlignment.Center,
					TextColor = Colors.GrayText
				});
			}

			root.AddControlView (layout);
			return root;
		}
	}
}
