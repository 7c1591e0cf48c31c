/*
 * Builds the start screen from a large logo, a header, an animated background, an upsell list with
 * a Get started button, a hidden zip-code sign-up form and a sign-in row. Each part goes to the
 * matching region of MBStartUpsellView. The bindable properties here are state that the child
 * controls bind back to, so whatever sets CanSubmit, ZipCode, IsKeyboardVisible,
 * IsOperationPending and the commands drives visibility and actions. Animations find controls by
 * their Id strings. The first attach to a window runs the intro sequence once, and the Get started
 * button swaps the upsell list for the sign-up form.
 */
using System;
using Dorladex.Data;
using Dorladex.Resources;

namespace Dorladex.Controls.Specialized
{
	internal class StartUpsellView : Control<MBStartUpsellView>
	{
		/// <summary>
		/// When true, the zip-code field shows its next action; it can be set directly or through
		/// CanSubmitBinding.
		/// </summary>
		bool canSubmit;
		Binding canSubmitBinding;
		/// <summary>
		/// Bound by the sign-in text button and by the zip-code field's next action, in that order.
		/// </summary>
		ICommand signInCommand;
		ICommand signUpCommand;
		/// <summary>
		/// Two-way bound to the zip-code field's text, so what the user types is written back here.
		/// </summary>
		string zipCode;
		Binding zipCodeBinding;
		/// <summary>
		/// When true, hides the sign-up description and the sign-in row.
		/// </summary>
		bool isKeyboardVisible;
		Binding isKeyboardVisibleBinding;
		/// <summary>
		/// When true, shows the progress circle and hides the background, the zip field, the upsell
		/// content, the sign-up description and the sign-in row.
		/// </summary>
		bool isOperationPending;
		Binding isOperationPendingBinding;
		int maxLength;
		Binding maxLengthBinding;

		/// <summary>
		/// All child controls are built here; the native view lays them out only once every region
		/// is present.
		/// </summary>
		public StartUpsellView() : base(new MBStartUpsellView())
		{
			InitializeTheme();
		}

		public bool CanSubmit
		{
			get { return canSubmit; }
			set
			{
				if(canSubmit != value)
				{
					canSubmit = value;
					OnPropertyChanged(nameof(CanSubmit));
				}
			}
		}

		public Binding CanSubmitBinding
		{
			get { return canSubmitBinding; }
			set
			{
				// Replacing a binding disposes the old one, then points the new one at CanSubmit
				// and pushes its current value at once. Every binding property below follows the
				// same pattern for its own property.
				if(canSubmitBinding != value)
				{
					canSubmitBinding?.Dispose();
					canSubmitBinding = value;
					if(canSubmitBinding != null)
					{
						canSubmitBinding.Target = this;
						canSubmitBinding.TargetPath = nameof(CanSubmit);
						canSubmitBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(CanSubmitBinding));
				}
			}
		}

		public ICommand SignInCommand
		{
			get { return signInCommand; }
			set
			{
				if(signInCommand != value)
				{
					signInCommand = value;
					OnPropertyChanged(nameof(SignInCommand));
				}
			}
		}

		public ICommand SignUpCommand
		{
			get { return signUpCommand; }
			set
			{
				if(signUpCommand != value)
				{
					signUpCommand = value;
					OnPropertyChanged(nameof(SignUpCommand));
				}
			}
		}

		public string ZipCode
		{
			get { return zipCode; }
			set
			{
				if(zipCode != value)
				{
					zipCode = value;
					OnPropertyChanged(nameof(ZipCode));
				}
			}
		}

		public Binding ZipCodeBinding
		{
			get { return zipCodeBinding; }
			set
			{
				if(zipCodeBinding != value)
				{
					zipCodeBinding?.Dispose();
					zipCodeBinding = value;
					if(zipCodeBinding != null)
					{
						zipCodeBinding.Target = this;
						zipCodeBinding.TargetPath = nameof(ZipCode);
						zipCodeBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(ZipCodeBinding));
				}
			}
		}

		public bool IsKeyboardVisible
		{
			get { return isKeyboardVisible; }
			set
			{
				if(isKeyboardVisible != value)
				{
					isKeyboardVisible = value;
					OnPropertyChanged(nameof(IsKeyboardVisible));
				}
			}
		}

		public Binding IsKeyboardVisibleBinding
		{
			get { return isKeyboardVisibleBinding; }
			set
			{
				if(isKeyboardVisibleBinding != value)
				{
					isKeyboardVisibleBinding?.Dispose();
					isKeyboardVisibleBinding = value;
					if(isKeyboardVisibleBinding != null)
					{
						isKeyboardVisibleBinding.Target = this;
						isKeyboardVisibleBinding.TargetPath = nameof(IsKeyboardVisible);
						isKeyboardVisibleBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(IsKeyboardVisibleBinding));
				}
			}
		}

		public bool IsOperationPending
		{
			get { return isOperationPending; }
			set
			{
				if(isOperationPending != value)
				{
					isOperationPending = value;
					OnPropertyChanged(nameof(IsOperationPending));
				}
			}
		}

		public Binding IsOperationPendingBinding
		{
			get { return isOperationPendingBinding; }
			set
			{
				if(isOperationPendingBinding != value)
				{
					isOperationPendingBinding?.Dispose();
					isOperationPendingBinding = value;
					if(isOperationPendingBinding != null)
					{
						isOperationPendingBinding.Target = this;
						isOperationPendingBinding.TargetPath = nameof(IsOperationPending);
						isOperationPendingBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(IsOperationPendingBinding));
				}
			}
		}

		public int MaxLength
		{
			get { return maxLength; }
			set
			{
				if (maxLength != value)
				{
					maxLength = value;
					OnPropertyChanged(nameof(MaxLength));
				}
			}
		}

		public Binding MaxLengthBinding
		{
			get { return maxLengthBinding; }
			set
			{
				if(maxLengthBinding != value)
				{
					maxLengthBinding?.Dispose();
					maxLengthBinding = value;
					if(maxLengthBinding != null)
					{
						maxLengthBinding.Target = this;
						maxLengthBinding.TargetPath = nameof(MaxLength);
						maxLengthBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(MaxLengthBinding));
				}
			}
		}

		protected override void OnDisposed()
		{
			// Nulling each binding disposes it through its setter. The attach handler is removed
			// here as well, because it unsubscribes itself only if the view actually reached a
			// window.
			CanSubmitBinding = null;
			IsKeyboardVisibleBinding = null;
			IsOperationPendingBinding = null;
			MaxLengthBinding = null;
			ZipCodeBinding = null;
			View.AttachedToWindow -= OnAttachedToWindow;
			base.OnDisposed();
		}

		void InitializeTheme()
		{
			// Each Add method creates a control, registers it with AddControl and hands its native
			// view to the matching region, so the regions are filled before the first layout.
			AddLogo();
			AddHeader();
			AddBackgroundContent();
			AddUpsellContent();
			AddSignUpContent();
			AddSignInContent();
			// Intro animation is deferred until the view is in a window.
			View.AttachedToWindow += OnAttachedToWindow;
		}

		void AddLogo()
		{
			// The Id values set here and below are the names the Animator steps use to find
			// controls.
			ImageView logo = new ImageView()
			{
				Id = "start-logo",
				Image = new MBImage("Images/logo_start"),
				Scaling = MBImageScaling.Contain,
			};
			AddControl(logo);
			View.AddLogo(logo.View);
		}

		void AddHeader()
		{
			VerticalGrid inner = new VerticalGrid();
			// Small logo row is 70 tall on short devices and 94 otherwise; tall devices also get a
			// 5-unit spacer under it.
			inner.Add(MBGridSizing.Fixed, MBGridAlignment.Center, DeviceInfo.IsShort ? 70 : 94, new ImageView()
			{
				Id = "start-logo-small",
				Image = new MBImage("Images/logo_start_small"),
				Scaling = MBImageScaling.Contain,
			});
			if(DeviceInfo.IsTall)
			{
				inner.Add(MBGridSizing.Fixed, 5);
			}
			inner.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label()
			{
				Font = DeviceInfo.IsShort ? Fonts.FontNormal : Fonts.FontMedium,
				Id = "start-desc",
				Text = Strings.StartDescription,
				TextAlignment = MBTextAlignment.Center,
				TextColor = Colors.WhiteText,
			});
			inner.Add(MBGridSizing.Fixed, 15);
			AddControl(inner);
			View.AddHeader(inner.View);
		}

		void AddBackgroundContent()
		{
			// Inverted binding hides the background while an operation is pending.
			AnimatedBackgroundView background = new AnimatedBackgroundView()
			{
				Color = Colors.White.Transparent(0.20f),
				Id = "start-background",
				IsVisibleBinding = new Binding(this, nameof(IsOperationPending), new InvertBooleanConverter()),
			};
			AddControl(background);
			View.AddBackground(background.View);
		}

		void AddSignUpContent()
		{
			// Sign-up form starts hidden, and OnGetStartedClicked fades it in by its Id.
			VerticalGrid container = new VerticalGrid()
			{
				Id = "start-signup",
				IsVisible = false,
			};
			// Field shows its next action only while CanSubmit is true, and that action runs
			// SignUpCommand. The field hides while an operation is pending.
			FormZipCodeInputField inputZipCode = new FormZipCodeInputField()
			{
				ActionCommandBinding = new Binding(this, nameof(SignUpCommand)),
				ActionImage = new MBImage("Images/command_next"),
				ActionImageColor = Colors.White,
				ActionImagePressColor = Colors.White.Transparent(0.35f),
				BackgroundColor = Colors.Transparent,
				BorderColor = Colors.Transparent,
				Font = Fonts.FontMediumLargeBold,
				IsActionVisibleBinding = new Binding(this, nameof(CanSubmit)),
				IsCaretHidden = true,
				IsClearHidden = true,
				IsVisibleBinding = new Binding(this, nameof(IsOperationPending), new InvertBooleanConverter()),
				PlaceholderMode = MBFormPlaceholderMode.Classic,
				PlaceholderText = Strings.SignUpZipCode,
				PlaceholderTextColor = Colors.WhiteText,
				TextAlignment = MBTextAlignment.Center,
				TextBinding = new Binding(this, nameof(ZipCode), BindingMode.TwoWay),
				TextColor = Colors.WhiteText,
			};
			container.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, inputZipCode);
			container.Add(MBGridSizing.Fixed, 20);
			// Shows only when the keyboard is hidden and no operation is pending: each flag is
			// inverted, then the two are ANDed. For example, with the keyboard visible and nothing
			// pending, false AND true gives false, so the description hides.
			container.Add(MBGridSizing.Auto, new Label()
			{
				Font = Fonts.FontNormal,
				Id = "start-signup-desc",
				IsVisibleBinding = new MultiBinding(new Binding[] { new Binding(this, nameof(IsKeyboardVisible), new InvertBooleanConverter()), new Binding(this, nameof(IsOperationPending), new InvertBooleanConverter()) }, new MultiBooleanAndToBooleanConverter()),
				Text = Strings.StartZipCodeDescription,
				TextAlignment = MBTextAlignment.Center,
				TextColor = Colors.WhiteText,
			});
			// Spinner is visible exactly while IsOperationPending is true, the opposite of the
			// field above it.
			container.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ProgressCircle()
			{
				ColorEnd = Colors.ProgressCircleWhiteEnd,
				ColorStart = Colors.ProgressCircleWhiteStart,
				IsVisibleBinding = new Binding(this, nameof(IsOperationPending)),
				SquareSize = MBMetrics.Scale(50),
			});
			AddControl(container);
			View.AddSignUpContent(container.View);
		}

		void AddUpsellContent()
		{
			VerticalGrid container = new VerticalGrid()
			{
				Id = "start-upsell",
				IsVisibleBinding = new Binding(this, nameof(IsOperationPending), new InvertBooleanConverter()),
			};
			// Images and descriptions are paired by index into three upsell items.
			string[] images = new string[]
			{
				"Images/firstrun_upsell_calendar",
				"Images/firstrun_upsell_money",
				"Images/firstrun_upsell_phone",
			};
			string[] descriptions = new string[]
			{
				Strings.FirstRunUpsellDescription1,
				Strings.FirstRunUpsellDescription2,
				Strings.FirstRunUpsellDescription3,
			};
			VerticalGrid list = new VerticalGrid()
			{
				Id = "start-upsell-list",
			};
			list.Add(MBGridSizing.Auto, CreateUpsellItem(images[0], descriptions[0]));
			list.Add(MBGridSizing.Fixed, MBMetrics.SelectUnscaled(10, 15, 25));
			list.Add(MBGridSizing.Auto, CreateUpsellItem(images[1], descriptions[1]));
			list.Add(MBGridSizing.Fixed, MBMetrics.SelectUnscaled(10, 15, 25));
			list.Add(MBGridSizing.Auto, CreateUpsellItem(images[2], descriptions[2]));
			// Equal star rows above and below the list center it vertically in the space left
			// after the button and the closing 50-unit spacer.
			container.Add(MBGridSizing.Star, 1);
			container.Add(MBGridSizing.Auto, list);
			container.Add(MBGridSizing.Star, 1);
			// Button runs OnGetStartedClicked, which only starts animations and does not touch any
			// bound command.
			container.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness(0, 20, 0, 20), new Button(MBButtonStyle.None)
			{
				BackgroundColor = MBColor.FromArgb(0.4f, 0xFFFFFF),
				BackgroundPressColor = MBColor.FromArgb(0.3f, 0x000000),
				BorderThickness = MBThickness.Empty,
				Command = new Command(OnGetStartedClicked),
				TextFont = Fonts.FontMediumLargeNarrowBold,
				Id = "start-getstarted",
				Padding = MBMetrics.Select(new MBThickness(13, 20, 13, 20), new MBThickness(15, 20, 15, 20), new MBThickness(17, 20, 17, 20)),
				Text = Strings.CommandGetStarted,
				TextColor = Colors.WhiteText,
				TextPressColor = Colors.WhiteText,
			});
			container.Add(MBGridSizing.Fixed, 50);
			AddControl(container);
			View.AddUpsellContent(container.View);
		}

		void AddSignInContent()
		{
			// Same rule as the sign-up description: the row is visible only while the keyboard is
			// hidden and no operation is pending.
			HorizontalGrid signIn = new HorizontalGrid()
			{
				Id = "start-signin",
				IsVisibleBinding = new MultiBinding(new Binding[] { new Binding(this, nameof(IsKeyboardVisible), new InvertBooleanConverter()), new Binding(this, nameof(IsOperationPending), new InvertBooleanConverter()) }, new MultiBooleanAndToBooleanConverter()),
			};
			signIn.Add(MBGridSizing.Auto, new Label()
			{
				Font = Fonts.FontSmall,
				Text = Strings.StartAlreadyHaveAnAccount,
				TextColor = Colors.WhiteText,
			});
			signIn.Add(MBGridSizing.Fixed, 10);
			signIn.Add(MBGridSizing.Auto, new TextButton()
			{
				CommandBinding = new Binding(this, nameof(SignInCommand)),
				Font = Fonts.FontSmallBold,
				Text = Strings.CommandSignIn,
				TextColor = Colors.WhiteText,
				TextInline = true,
				TextPressColor = Colors.WhiteTransparentText,
			});
			// Wrapper centers the sign-in row and adds 15 units below it; the native view pins
			// this wrapper to the bottom of the content area.
			VerticalGrid inner = new VerticalGrid();
			inner.Add(MBGridSizing.Auto, MBGridAlignment.Center, signIn);
			inner.Add(MBGridSizing.Fixed, 15);
			AddControl(inner);
			View.AddSignInContent(inner.View);
		}

		/// <summary>
		/// Builds one upsell row: a leading spacer of 25 on tall devices and 15 otherwise, the
		/// tinted icon, a gap, the description filling the remaining width, then a trailing gap.
		/// </summary>
		Grid CreateUpsellItem(string image, string description)
		{
			HorizontalGrid horizontal = new HorizontalGrid();
			horizontal.Add(MBGridSizing.Fixed, DeviceInfo.IsTall ? 25 : 15);
			horizontal.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView()
			{
				Image = new MBImage(image),
				ImageColor = Colors.WhiteText,
			});
			horizontal.Add(MBGridSizing.Fixed, MBMetrics.SelectUnscaled(10, 15, 15));
			VerticalGrid vertical = new VerticalGrid();
			vertical.Add(MBGridSizing.Auto, new Label()
			{
				Font = Fonts.FontSmall,
				Text = description,
				TextColor = Colors.WhiteText,
			});
			horizontal.Add(MBGridSizing.Star, MBGridAlignment.Center, 1, vertical);
			horizontal.Add(MBGridSizing.Fixed, MBMetrics.SelectUnscaled(10, 15, 20));
			return horizontal;
		}

		void OnAttachedToWindow(object sender, EventArgs e)
		{
			// Unsubscribes first, so the intro runs only on the first attach. Prepare receives
			// this control, whose children carry the Ids named in each step, and then Execute
			// starts the sequence.
			View.AttachedToWindow -= OnAttachedToWindow;
			Animator animator = new Animator(
				Animator.CreateDelay("start-logo", 100),
				Animator.CreateFadeOut("start-logo"),
				Animator.CreateFadeIn("start-logo-small"),
				Animator.CreateFadeDown("start-desc"),
				Animator.CreateBackgroundReveal("start-background"),
				Animator.CreateList("start-upsell-list"),
				Animator.CreateFadeIn("start-getstarted"),
				Animator.CreateFadeUp("start-signin"));
			animator.Prepare(this);
			animator.Execute();
		}

		void OnGetStartedClicked()
		{
			// Hides the button and the upsell list, resizes the background with 55, then fades in
			// the sign-up form and its description. Unlike the intro, this runs on every press of
			// the button.
			Animator animator = new Animator(
				Animator.CreateFadeOut("start-getstarted"),
				Animator.CreateListOut("start-upsell-list"),
				Animator.CreateBackgroundResize("start-background", 55),
				Animator.CreateFadeIn("start-signup"),
				Animator.CreateFadeUp("start-signup-desc"));
			animator.Prepare(this);
			animator.Execute();
		}
	}
}
