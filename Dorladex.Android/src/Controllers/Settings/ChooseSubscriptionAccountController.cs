/*
 * Shows a portrait-only list of accounts to choose for a subscription, bound to
 * ChooseSubscriptionAccountViewModel. Initialization sets the header, the cancel and done
 * commands, and the title, details and logo bindings. It also binds the item list, binds the
 * selected item two-way, and adds an Add button that opens an action sheet for a bank or a card.
 * Each rendered row also gets a balance adorner and an annotation image whose picture and color
 * both come from the item's balance sync status and age.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels.Settings;

namespace Dorladex.Controllers.Settings
{
	[Activity(Name = "com.dorladex.android.services.bills.ChooseSubscriptionAccountActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	class ChooseSubscriptionAccountController : PickerController
	{
		/// <summary>
		/// Built once in the constructor and reused by the threaded item image binding; it is
		/// disposable, so OnDisposed releases it.
		/// </summary>
		CachedLogoToImageConverter converterLogo;
		/// <summary>
		/// Both annotation converters take the same two inputs, sync status code then age, in the
		/// order the multi-bindings list them.
		/// </summary>
		SyncStatusAndTimeToAnnotationImageColorConverter converterAnnotationColor;
		SyncStatusAndTimeToAnnotationImageConverter converterAnnotation;

		public ChooseSubscriptionAccountController()
			: base(new ChooseSubscriptionAccountViewModel())
		{
			converterAnnotation = new SyncStatusAndTimeToAnnotationImageConverter();
			converterAnnotationColor = new SyncStatusAndTimeToAnnotationImageColorConverter();
			converterLogo = new CachedLogoToImageConverter();
		}

		protected override void OnInitialized()
		{
			// Header

			HeaderText = Dorladex.Resources.Strings.ChooseAccountTitle;

			// Model

			var model = GetViewModel<ChooseSubscriptionAccountViewModel>();
			CancelCommand = model.CancelCommand;
			DoneCommand = model.DoneCommand;

			// Logo Binding

			ItemImageBinding = new ThreadedBinding
			{
				Converter = converterLogo,
				SourcePath = "Logo",
			};

			// Add / Update
			
			var addCommand = new Command(
				() =>
				{
					// Action Sheet

					var actionSheet = ActionSheet;
					actionSheet.Image = new MBImage("Images/action_title_add");
					actionSheet.Title = Dorladex.Resources.Strings.ActionSheetAdd;
					// The sheet items run the model's add commands directly, so the model decides
					// what adding a bank or card does.
					actionSheet.Show(new ActionSheetItem[]
					{
						new ActionSheetTextItem
						{
							Command = model.AddBankCommand,
							Image = new MBImage("Images/action_item_cash"),
							Text = Dorladex.Resources.Strings.CommandAddBank,
						},
						new ActionSheetTextItem
						{
							Command = model.AddCardCommand,
							Image = new MBImage("Images/action_item_credit"),
							Text = Dorladex.Resources.Strings.CommandAddCard,
						},
					});
				});

			AddRightBarButton(
				new NavigationBarTextButton
				{
					Command = addCommand,
					Text = Dorladex.Resources.Strings.CommandAdd,
				});

			// Item

			ItemDetailsBinding = new Binding
			{
				SourcePath = "Details",
			};

			// Details wrap and are cut off at three lines instead of making the row taller.
			ItemDetailsTextFlow = MBTextFlow.WordWrap | MBTextFlow.TruncateAllLines;
			ItemDetailsMaxLines = 3;
			ItemTitleBinding = new Binding
			{
				SourcePath = "Title",
			};

			// Model

			ItemsBinding = new Binding(model, ChooseSubscriptionAccountViewModel.PropertyItems);
			// TwoWay lets a tap in the list write the chosen account back to the model's selected
			// item.
			SelectedItemBinding = new Binding(model, ChooseSubscriptionAccountViewModel.PropertySelectedItem, BindingMode.TwoWay);

			// Base

			base.OnInitialized();
		}

		/// <summary>
		/// Runs the base rendering first, then builds fresh multi-bindings for the given item on
		/// every call, so the annotation follows the item now shown in this cell.
		/// </summary>
		protected override void OnItemRendered(TableViewCell cell, object item)
		{
			// Base

			base.OnItemRendered(cell, item);

			// Cell

			cell.IsAdornerTextVisible = true;
			cell.IsAnnotationImageVisible = true;
			cell.AnnotationImageBinding = new MultiBinding(
				new BindingBase[]
				{
					new Binding(item, "BalanceSyncStatusCode"),
					new Binding(item, "BalanceAge"),
				},
				converterAnnotation);

			cell.AnnotationImageColorBinding = new MultiBinding(
				new BindingBase[]
				{
					new Binding(item, "BalanceSyncStatusCode"),
					new Binding(item, "BalanceAge"),
				},
				converterAnnotationColor);

			cell.UpdateAdornerTextBinding(item, "Balance");
		}

		protected override void OnDisposed()
		{
			// The null check and reset make a repeated dispose a no-op.
			if (converterLogo != null)
			{
				converterLogo.Dispose();
				converterLogo = null;
			}
			base.OnDisposed();
		}
	}
}
