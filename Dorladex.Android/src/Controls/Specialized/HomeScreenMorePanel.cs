/*
 * Builds the home screen's "more" panel as a scrollable vertical stack: a sign-up block, a verify
 * block, a table of items and a centered sign-out button. The public properties form the binding
 * surface. A caller assigns commands and Binding objects, and each XBinding setter points its
 * binding at the matching plain property. The child controls created in InitializeTheme are bound
 * back to those plain properties by name, so a change in the bound source reaches the plain
 * property, raises OnPropertyChanged and updates the children. The property name strings in the
 * setters and in the child bindings must match exactly.
 */
using System;
using System.Collections.ObjectModel;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels.Main;
using Dorladex.Controls.Specialized;
using Android.Views;

namespace Dorladex.Controls.Specialized
{
	/// <summary>
	/// The generic argument is the native view type; the constructor hands a new
	/// MBHomeScreenMorePanel to the base, and InitializeTheme gives that view the scroll content.
	/// </summary>
	internal class HomeScreenMorePanel : Control<MBHomeScreenMorePanel>
	{

#region Variables
		/// <summary>
		/// Backing fields; each Binding field holds a binding that this control disposes when it is
		/// replaced through its setter.
		/// </summary>
		private ICommand signOutCommand;
		private ICommand selectCommand;
		private ICommand signUpCommand;
		private string signUpCommandText;
		private Binding signUpCommandTextBinding;
		private ICommand verifyCommand;
		private bool isSignUpVisible;
		private bool isVerifyVisible;
		private ObservableCollection<HomeScreenMoreItemViewModel> items;
		private Binding isSignUpVisibleBinding;
		private Binding isVerifyVisibleBinding;
		private Binding itemsBinding;
#endregion

#region Properties
		///<summary>
		///Gets/Sets signout command
		///</summary>
		public ICommand SignOutCommand
		{
			get
			{
				return signOutCommand;
			}
			set
			{
				// The inequality guard stops reassigning the same command from raising a change
				// notification.
				if (signOutCommand != value)
				{
					signOutCommand = value;
					OnPropertyChanged("SignOutCommand");
				}
			}
		}

		///<summary>
		///Gets/Sets select command
		///</summary>
		public ICommand SelectCommand
		{
			get
			{
				return selectCommand;
			}
			set
			{
				if (selectCommand != value)
				{
					selectCommand = value;
					OnPropertyChanged("SelectCommand");
				}
			}
		}

		///<summary>
		///Gets/Sets sign up command
		///</summary>
		public ICommand SignUpCommand
		{
			get
			{
				return signUpCommand;
			}
			set
			{
				if (signUpCommand != value)
				{
					signUpCommand = value;
					OnPropertyChanged("SignUpCommand");
				}
			}
		}

		///<summary>
		///Gets/Sets sign up command text
		///</summary>
		public string SignUpCommandText
		{
			get
			{
				return signUpCommandText;
			}
			set
			{
				// String inequality compares values, so assigning equal text raises nothing.
				if (signUpCommandText != value)
				{
					signUpCommandText = value;
					OnPropertyChanged("SignUpCommandText");
				}
			}
		}

		///<summary>
		///Gets/Sets sign up command text binding
		///</summary>
		public Binding SignUpCommandTextBinding
		{
			get
			{
				return signUpCommandTextBinding;
			}
			set
			{
				// A replaced binding is disposed first. The new one is then retargeted at
				// SignUpCommandText, and UpdateTarget pushes the current source value in at once,
				// so the bold sign-up label has its text without waiting for a source change.
				// Assigning null only disposes the old binding and leaves the last text in place.
				if (signUpCommandTextBinding != value)
				{
					if (signUpCommandTextBinding != null) signUpCommandTextBinding.Dispose();
					signUpCommandTextBinding = value;
					if (signUpCommandTextBinding != null)
					{
						signUpCommandTextBinding.Target = this;
						signUpCommandTextBinding.TargetPath = "SignUpCommandText";
						signUpCommandTextBinding.UpdateTarget();
					}
					OnPropertyChanged("SignUpCommandTextBinding");
				}
			}
		}

		///<summary>
		///Gets/Sets verify command
		///</summary>
		public ICommand VerifyCommand
		{
			get
			{
				return verifyCommand;
			}
			set
			{
				if (verifyCommand != value)
				{
					verifyCommand = value;
					OnPropertyChanged("VerifyCommand");
				}
			}
		}

		///<summary>
		///Gets/Sets is sign up visible
		///</summary>
		public bool IsSignUpVisible
		{
			get
			{
				return isSignUpVisible;
			}
			set
			{
				if (isSignUpVisible != value)
				{
					isSignUpVisible = value;
					OnPropertyChanged("IsSignUpVisible");
				}
			}
		}

		///<summary>
		///Gets/Sets is sign up visible binding
		///</summary>
		public Binding IsSignUpVisibleBinding
		{
			get
			{
				return isSignUpVisibleBinding;
			}
			set
			{
				if (isSignUpVisibleBinding != value)
				{
					// Same dispose, retarget and update sequence, aimed at IsSignUpVisible, which
					// drives the IsVisibleBinding of the whole sign-up block.
					if (isSignUpVisibleBinding != null) isSignUpVisibleBinding.Dispose();
					isSignUpVisibleBinding = value;
					if (isSignUpVisibleBinding != null)
					{
						isSignUpVisibleBinding.Target = this;
						isSignUpVisibleBinding.TargetPath = "IsSignUpVisible";
						isSignUpVisibleBinding.UpdateTarget();
					}
					OnPropertyChanged("IsSignUpVisibleBinding");
				}
			}
		}

		///<summary>
		///Gets/Sets is verify visible
		///</summary>
		public bool IsVerifyVisible
		{
			get
			{
				return isVerifyVisible;
			}
			set
			{
				if (isVerifyVisible != value)
				{
					isVerifyVisible = value;
					OnPropertyChanged("IsVerifyVisible");
				}
			}
		}

		///<summary>
		///Gets/Sets is verify visible binding
		///</summary>
		public Binding IsVerifyVisibleBinding
		{
			get
			{
				return isVerifyVisibleBinding;
			}
			set
			{
				if (isVerifyVisibleBinding != value)
				{
					// Same sequence for IsVerifyVisible, which shows or hides the verify block.
					if (isVerifyVisibleBinding != null) isVerifyVisibleBinding.Dispose();
					isVerifyVisibleBinding = value;
					if (isVerifyVisibleBinding != null)
					{
						isVerifyVisibleBinding.Target = this;
						isVerifyVisibleBinding.TargetPath = "IsVerifyVisible";
						isVerifyVisibleBinding.UpdateTarget();
					}
					OnPropertyChanged("IsVerifyVisibleBinding");
				}
			}
		}

		///<summary>
		///Gets/Sets items
		///</summary>
		public ObservableCollection<HomeScreenMoreItemViewModel> Items
		{
			get
			{
				return items;
			}
			set
			{
				if (items != value)
				{
					items = value;
					OnPropertyChanged("Items");
				}
			}
		}

		///<summary>
		///Gets/Sets items binding
		///</summary>
		public Binding ItemsBinding
		{
			get
			{
				return itemsBinding;
			}
			set
			{
				if (itemsBinding != value)
				{
					// UpdateTarget fills Items as soon as the binding is assigned, so the
					// TableView bound to Items gets its rows immediately.
					if (itemsBinding != null) itemsBinding.Dispose();
					itemsBinding = value;
					if (itemsBinding != null)
					{
						itemsBinding.Target = this;
						itemsBinding.TargetPath = "Items";
						itemsBinding.UpdateTarget();
					}
					OnPropertyChanged("ItemsBinding");
				}
			}
		}
#endregion

#region Public
		/// <summary>
		/// The base constructor must run first, because InitializeTheme uses the native view and
		/// AddControl.
		/// </summary>
		public HomeScreenMorePanel() : base(new MBHomeScreenMorePanel())
		{
			// Initialize
			InitializeTheme();
		}
#endregion

		/// <summary>
		/// Assigning null goes through each setter, which disposes the current binding and also
		/// raises a property-changed notification for it.
		/// </summary>
		protected override void OnDisposed()
		{
			// Dispose Bindings
			IsSignUpVisibleBinding = null;
			IsVerifyVisibleBinding = null;
			ItemsBinding = null;

			base.OnDisposed();
		}

		private void InitializeTheme()
		{
			// Create Content
			var content = new VerticalGrid();
			// The call order fixes the vertical order on screen: sign-up, verify, items, then
			// sign-out.
			InitializeSignUp(content);
			InitializeVerify(content);
			InitializeItems(content);
			InitializeSignOut(content);

			// Assemble
			var scrollView = new ScrollView();
			// The scroll view is registered as a child control, and its native view is passed to
			// the panel, which stretches it to the panel's full frame.
			scrollView.AddControlView(content);
			AddControl(scrollView);
			View.AddScrollContent(scrollView.View);
		}

		/// <summary>
		/// The button's content is a centered icon, a 10-unit gap, a description label and a bold
		/// action label. Its command is bound to SignUpCommand.
		/// </summary>
		private void InitializeSignUp(Grid container)
		{
			var signUpButton = new Button(MBButtonStyle.ContentTransparent)
			{
				CommandBinding = new Binding(this, "SignUpCommand")
			};
			{
				var grid = new VerticalGrid();
				grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/menu_anonymous")
				{
					ImageColor = Colors.BlackText
				});
				grid.Add(MBGridSizing.Fixed, 10);
				grid.Add(MBGridSizing.Auto, new Label
				{
					Font = Fonts.FontNormal,
					Text = Dorladex.Resources.Strings.NavigationAnonymousDescription,
					TextAlignment = MBTextAlignment.Center,
					TextColor = Colors.BlackText
				});
				// The text comes from SignUpCommandText. The color switches between the theme text
				// color and the pressed color as the button's IsPressed changes.
				grid.Add(MBGridSizing.Auto, new Label
				{
					Font = Fonts.FontNormalBold,
					TextAlignment = MBTextAlignment.Center,
					TextBinding = new Binding(this, "SignUpCommandText"),
					TextColorBinding = new Binding(signUpButton, "IsPressed", new BooleanToColorConverter(Colors.TextButtonThemeText, Colors.TextButtonThemePressText))
				});
				signUpButton.AddControlView(grid);
			}

			// The 25-unit rows above and below belong to the wrapper, so hiding it through
			// IsSignUpVisible also removes that padding.
			var signUp = new VerticalGrid
			{
				IsVisibleBinding = new Binding(this, "IsSignUpVisible")
			};
			signUp.Add(MBGridSizing.Fixed, 25);
			signUp.Add(MBGridSizing.Auto, signUpButton);
			signUp.Add(MBGridSizing.Fixed, 25);
			container.Add(MBGridSizing.Auto, signUp);
		}

		/// <summary>
		/// Same structure as the sign-up block, except that the bold action label uses a fixed
		/// resource string rather than a binding. Visibility follows IsVerifyVisible.
		/// </summary>
		private void InitializeVerify(Grid container)
		{
			var verifyButton = new Button(MBButtonStyle.ContentTransparent)
			{
				CommandBinding = new Binding(this, "VerifyCommand")
			};
			{
				var grid = new VerticalGrid();
				grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/menu_verify")
				{
					ImageColor = Colors.BlackText
				});
				grid.Add(MBGridSizing.Fixed, 10);
				grid.Add(MBGridSizing.Auto, new Label
				{
					Font = Fonts.FontNormal,
					Text = Dorladex.Resources.Strings.NavigationVerifyDescription,
					TextAlignment = MBTextAlignment.Center,
					TextColor = Colors.BlackText
				});
				grid.Add(MBGridSizing.Auto, new Label
				{
					Font = Fonts.FontNormalBold,
					Text = Dorladex.Resources.Strings.CommandVerifyNow,
					TextAlignment = MBTextAlignment.Center,
					TextColorBinding = new Binding(verifyButton, "IsPressed", new BooleanToColorConverter(Colors.TextButtonThemeText, Colors.TextButtonThemePressText))
				});
				verifyButton.AddControlView(grid);
			}

			var verify = new VerticalGrid
			{
				IsVisibleBinding = new Binding(this, "IsVerifyVisible")
			};
			verify.Add(MBGridSizing.Fixed, 25);
			verify.Add(MBGridSizing.Auto, verifyButton);
			verify.Add(MBGridSizing.Fixed, 25);
			container.Add(MBGridSizing.Auto, verify);
		}

		/// <summary>
		/// All three converters are created once and shared by every rendered cell. Table scrolling
		/// is turned off because the table sits inside the content grid that the outer ScrollView
		/// scrolls.
		/// </summary>
		private void InitializeItems(Grid container)
		{
			// Converters
			var converterColor = new HomeScreenMoreItemTypeToColorConverter();
			var converterImage = new HomeScreenMoreItemTypeToImageConverter();
			var converterText = new HomeScreenMoreItemTypeToTextConverter();

			container.Add(
				MBGridSizing.Auto,
				new TableView<HomeScreenMoreItemViewModel>
				{
					CommandBinding = new Binding(this, "SelectCommand"),
					Sound = Sounds.Button,
					IsScrollEnabled = false,
					IsStandalone = false,
					ItemsBinding = new Binding(this, "Items"),
					RenderedCallback = delegate(TableViewCell cell, HomeScreenMoreItemViewModel item) {
						// This runs for each rendered cell. The item's Type alone selects the
						// adorner color, the image and the main text through the three converters.
						// DetailsText and HasDetailsText supply the adorner text and decide
						// whether it is shown. The normal and pressed adorner colors use the same
						// converter, so pressing does not change that color.
						cell.AdornerTextFont = Fonts.FontMediumBold;
						cell.AdornerTextColorBinding = new Binding(item, "Type", converterColor);
						cell.AdornerTextPressColorBinding = new Binding(item, "Type", converterColor);
						cell.ImageBinding = new Binding(item, "Type", converterImage);
						cell.Padding = new MBThickness(0.0f, 15.0f, 0.0f, 25.0f);
						cell.TextBinding = new Binding(item, "Type", converterText);
						cell.TextFont = Fonts.FontMedium;
						cell.UpdateAdornerTextBinding(item, "DetailsText");
						cell.UpdateIsAdornerTextVisibleBinding(item, "HasDetailsText");
					},
					RowHeight = 60
				});
			// Fixed 20-unit gap between the table and the sign-out button.
			container.Add(MBGridSizing.Fixed, 20);
		}

		/// <summary>
		/// Adds a centered inline text button bound to SignOutCommand, followed by a 20-unit bottom
		/// gap that ends the scroll content.
		/// </summary>
		private void InitializeSignOut(Grid container)
		{
			container.Add(
				MBGridSizing.Auto,
				MBGridAlignment.Center,
				new TextButton
				{
					CommandBinding = new Binding(this, "SignOutCommand"),
					Font = Fonts.FontNormalBold,
					Text = Dorladex.Resources.Strings.SettingsSignOutPrism,
					TextInline = true
				});
			container.Add(MBGridSizing.Fixed, 20);
		}
	}
}
