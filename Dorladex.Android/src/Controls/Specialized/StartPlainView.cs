/*
 * Builds a start screen whose state lives in its own fields, not on the wrapped view.
 * InitializeTheme creates the whole control tree once, and the child controls bind back to this
 * control's properties by name. IsKeyboardVisible and IsOperationPending choose which parts are
 * visible. ZipCode is exchanged two ways with the zip code field, CanSubmit shows that field's
 * action button, and SignUpCommand and SignInCommand run when their buttons are pressed. The
 * XxxBinding properties let outside sources feed these fields, with the same dispose-and-replace
 * pattern for each, and OnDisposed releases them.
 */
namespace Dorladex.Controls.Specialized
{
	using Data;
	using Resources;
	using System;
	using System.Collections.Generic;
	internal class StartPlainView :
		Control< MBStartPlainView >
	{
		/// <summary>
		/// Read only through the child controls' bindings below; a setter that skipped
		/// OnPropertyChanged with the matching name would leave those children stale.
		/// </summary>
		private bool canSubmit;
		private Binding canSubmitBinding;
		private ICommand signInCommand;
		private ICommand signUpCommand;
		/// <summary>
		/// Written both by ZipCodeBinding and, through the TwoWay TextBinding in InitializeTheme,
		/// by the input field's text.
		/// </summary>
		private String zipCode;
		private Binding zipCodeBinding;
		private bool isKeyboardVisible;
		private Binding isKeyboardVisibleBinding;
		private bool isOperationPending;
		private Binding isOperationPendingBinding;
		/// <summary>
		/// Starts at 0 until set or bound; it is passed unchanged to the input field's
		/// MaxLengthBinding.
		/// </summary>
		private int maxLength;
		private Binding maxLengthBinding;
		public StartPlainView
		()
			: base( new MBStartPlainView() )
		{
			this.InitializeTheme();
		}
		public bool CanSubmit
		{
			get
			{
				return this.canSubmit;
			}
			set
			{
				if ( this.canSubmit != value )
				{
					this.canSubmit = value;
					this.OnPropertyChanged( "CanSubmit" );
				}
			}
		}
		public Binding CanSubmitBinding
		{
			get
			{
				return this.canSubmitBinding;
			}
			set
			{
				if ( this.canSubmitBinding != value )
				{
					// The old binding is disposed before the new one is stored; Target and
					// TargetPath are set before UpdateTarget so the first value lands in
					// CanSubmit.
					if ( this.canSubmitBinding != null )
					{
						this.canSubmitBinding.Dispose();
					}
					this.canSubmitBinding = value;
					if ( this.canSubmitBinding != null )
					{
						this.canSubmitBinding.Target = this;
						this.canSubmitBinding.TargetPath = "CanSubmit";
						this.canSubmitBinding.UpdateTarget();
					}
					this.OnPropertyChanged( "CanSubmitBinding" );
				}
			}
		}
		public ICommand SignInCommand
		{
			get
			{
				return this.signInCommand;
			}
			set
			{
				if ( this.signInCommand != value )
				{
					this.signInCommand = value;
					this.OnPropertyChanged( "SignInCommand" );
				}
			}
		}
		public ICommand SignUpCommand
		{
			get
			{
				return this.signUpCommand;
			}
			set
			{
				if ( this.signUpCommand != value )
				{
					this.signUpCommand = value;
					this.OnPropertyChanged( "SignUpCommand" );
				}
			}
		}
		public String ZipCode
		{
			get
			{
				return this.zipCode;
			}
			set
			{
				if ( this.zipCode != value )
				{
					this.zipCode = value;
					this.OnPropertyChanged( "ZipCode" );
				}
			}
		}
		public Binding ZipCodeBinding
		{
			get
			{
				return this.zipCodeBinding;
			}
			set
			{
				if ( this.zipCodeBinding != value )
				{
					if ( this.zipCodeBinding != null )
					{
						this.zipCodeBinding.Dispose();
					}
					this.zipCodeBinding = value;
					if ( this.zipCodeBinding != null )
					{
						this.zipCodeBinding.Target = this;
						// The path string must equal the property name; renaming ZipCode means
						// updating this string and the bindings in InitializeTheme.
						this.zipCodeBinding.TargetPath = "ZipCode";
						this.zipCodeBinding.UpdateTarget();
					}
					this.OnPropertyChanged( "ZipCodeBinding" );
				}
			}
		}
		public bool IsKeyboardVisible
		{
			get
			{
				return this.isKeyboardVisible;
			}
			set
			{
				if ( this.isKeyboardVisible != value )
				{
					this.isKeyboardVisible = value;
					this.OnPropertyChanged( "IsKeyboardVisible" );
				}
			}
		}
		public Binding IsKeyboardVisibleBinding
		{
			get
			{
				return this.isKeyboardVisibleBinding;
			}
			set
			{
				if ( this.isKeyboardVisibleBinding != value )
				{
					if ( this.isKeyboardVisibleBinding != null )
					{
						this.isKeyboardVisibleBinding.Dispose();
					}
					this.isKeyboardVisibleBinding = value;
					if ( this.isKeyboardVisibleBinding != null )
					{
						this.isKeyboardVisibleBinding.Target = this;
						this.isKeyboardVisibleBinding.TargetPath = "IsKeyboardVisible";
						this.isKeyboardVisibleBinding.UpdateTarget();
					}
					this.OnPropertyChanged( "IsKeyboardVisibleBinding" );
				}
			}
		}
		public bool IsOperationPending
		{
			get
			{
				return this.isOperationPending;
			}
			set
			{
				if ( this.isOperationPending != value )
				{
					this.isOperationPending = value;
					this.OnPropertyChanged( "IsOperationPending" );
				}
			}
		}
		public Binding IsOperationPendingBinding
		{
			get
			{
				return this.isOperationPendingBinding;
			}
			set
			{
				if ( this.isOperationPendingBinding != value )
				{
					if ( this.isOperationPendingBinding != null )
					{
						this.isOperationPendingBinding.Dispose();
					}
					this.isOperationPendingBinding = value;
					if ( this.isOperationPendingBinding != null )
					{
						this.isOperationPendingBinding.Target = this;
						this.isOperationPendingBinding.TargetPath = "IsOperationPending";
						this.isOperationPendingBinding.UpdateTarget();
					}
					this.OnPropertyChanged( "IsOperationPendingBinding" );
				}
			}
		}
		public int MaxLength
		{
			get
			{
				return this.maxLength;
			}
			set
			{
				if ( this.maxLength != value )
				{
					this.maxLength = value;
					this.OnPropertyChanged( "MaxLength" );
				}
			}
		}
		public Binding MaxLengthBinding
		{
			get
			{
				return this.maxLengthBinding;
			}
			set
			{
				if ( this.maxLengthBinding != value )
				{
					if ( this.maxLengthBinding != null )
					{
						this.maxLengthBinding.Dispose();
					}
					this.maxLengthBinding = value;
					if ( this.maxLengthBinding != null )
					{
						this.maxLengthBinding.Target = this;
						this.maxLengthBinding.TargetPath = "MaxLength";
						this.maxLengthBinding.UpdateTarget();
					}
					this.OnPropertyChanged( "MaxLengthBinding" );
				}
			}
		}
		/// <summary>
		/// Nulling each binding property runs its setter, which disposes the current binding. The
		/// bindings created inside InitializeTheme are held by the child controls, not by these
		/// fields.
		/// </summary>
		protected override void OnDisposed
		()
		{
			this.CanSubmitBinding = null;
			this.IsKeyboardVisibleBinding = null;
			this.IsOperationPendingBinding = null;
			this.MaxLengthBinding = null;
			this.ZipCodeBinding = null;
			base.OnDisposed();
		}
		private void InitializeTheme
		()
		{
			// Header column: a 30 spacer, the centered logo, a 15 spacer, then the description
			// text.
			VerticalGrid verticalGrid = new VerticalGrid();
			verticalGrid.Add( MBGridSizing.Fixed
				, 30.0f );
			verticalGrid.Add( MBGridSizing.Auto
				, MBGridAlignment.Center
				, new ImageView( "Images/logo_start_small" ) );
			verticalGrid.Add( MBGridSizing.Fixed
				, 15.0f );
			// The label binds to IsKeyboardVisible through InvertBooleanConverter, so it shows
			// only while the keyboard is hidden: true becomes false and hides it.
			verticalGrid.Add( MBGridSizing.Auto
				, new Label() {
					Font = Fonts.FontMediumLarge,
						IsVisibleBinding = new Binding( this
						, "IsKeyboardVisible"
						, new InvertBooleanConverter() ),
					Text = Strings.StartDescription,
					TextAlignment = MBTextAlignment.Center,
					TextColor = Colors.White
				} );
			// A single Star row with weight 1.0 gives the header column all the height its parent
			// row assigns.
			VerticalGrid productDescriptionGrid = new VerticalGrid();
			productDescriptionGrid.Add( MBGridSizing.Star
				, 1.0f
				, verticalGrid );
			// Visible when IsOperationPending is true; actionGrid uses the same source inverted,
			// so the spinner and the zip code entry are never shown together.
			ProgressCircle actionProgress = new ProgressCircle() {
				ColorEnd = Colors.ProgressCircleWhiteEnd,
					ColorStart = Colors.ProgressCircleWhiteStart,
					IsVisibleBinding = new Binding( this, "IsOperationPending" ),
					SquareSize = MBMetrics.Scale( 50.0f )
			};
			VerticalGrid actionGrid = new VerticalGrid() {
				IsVisibleBinding = new Binding( this
					, "IsOperationPending"
					, new InvertBooleanConverter() )
			};
			actionGrid.Add( MBGridSizing.Fixed
				, 10.0f );
			// The field's text tracks ZipCode in both directions. Its action image appears only
			// while CanSubmit is true, and tapping it runs SignUpCommand. Validation, caret and
			// clear button are turned off.
			actionGrid.Add( MBGridSizing.Auto
				, MBGridAlignment.Stretch
				, new FormZipCodeInputField() {
					ActionCommandBinding = new Binding( this
						, "SignUpCommand" ),
					ActionImage = new MBImage( "Images/command_next" ),
					ActionImageColor = Colors.ButtonWhiteOutlineBorder,
					ActionImagePressColor = Colors.ButtonWhiteOutlinePressBorder,
					BackgroundColor = Colors.White.Transparent( 0.35f ),
					BorderColor = Colors.White,
					Font = Fonts.FontMediumLargeBold,
					IsActionVisibleBinding = new Binding( this, "CanSubmit" ),
					IsCaretHidden = true,
					IsClearHidden = true,
					IsValidationEnabled = false,
					MaxLengthBinding = new Binding( this, "MaxLength" ),
					PlaceholderMode = MBFormPlaceholderMode.Classic,
					PlaceholderText = Strings.SignUpZipCode,
					PlaceholderTextColor = Colors.WhiteText,
					TextAlignment = MBTextAlignment.Center,
					TextBinding = new Binding( this
						, "ZipCode"
						, BindingMode.TwoWay ),
					TextColor = Colors.WhiteText
				} );
			actionGrid.Add( MBGridSizing.Fixed
				, 10.0f );
			actionGrid.Add( MBGridSizing.Auto
				, new Label() {
					Font = Fonts.FontNormal,
					Text = Strings.StartZipCodeDescription,
					TextAlignment = MBTextAlignment.Center,
					TextColor = Colors.WhiteText
				} );
			// Both flags are inverted, then ANDed. With the keyboard up and no pending operation,
			// the inputs are false and true, so the result is false and the footer hides. It shows
			// only when both flags are false.
			VerticalGrid footerGrid = new VerticalGrid() {
				IsVisibleBinding = new MultiBinding( new Binding[] {
								new Binding(
									this,
									"IsKeyboardVisible",
									new InvertBooleanConverter()),
									new Binding(
										this,
										"IsOperationPending",
										new InvertBooleanConverter())},
							new MultiBooleanAndToBooleanConverter())
			};
			// This Star spacer comes first, so the sign-in text and button sit at the bottom of
			// the footer area, above the final 20 spacer.
			footerGrid.Add( MBGridSizing.Star
				, 1.0f );
			footerGrid.Add( MBGridSizing.Auto
				, new Label() {
					Font = Fonts.FontMedium,
					Text = Strings.StartAlreadyHaveAnAccount,
					TextAlignment = MBTextAlignment.Center,
					TextColor = Colors.WhiteText
				} );
			footerGrid.Add( MBGridSizing.Fixed
				, 3.0f );
			footerGrid.Add( MBGridSizing.Auto
				, MBGridAlignment.Center
				, new TextButton() {
					CommandBinding = new Binding( this
						, "SignInCommand" ),
					Font = Fonts.FontMediumBold,
					Text = Strings.CommandSignIn,
					TextColor = Colors.WhiteText,
					TextPressColor = Colors.WhiteTransparentText
				} );
			footerGrid.Add( MBGridSizing.Fixed
				, 20.0f );
			VerticalGrid actionsGrid = new VerticalGrid();
			actionsGrid.Add( MBGridSizing.Star
				, 1.0f
				, footerGrid );
			// Root rows from top to bottom: header, spinner, zip code entry and footer. The Star
			// weights 1.5 and 1.0 split the space left by the Auto rows 3:2; 500 spare units would
			// give 300 and 200.
			RootGrid grid = new RootGrid() {
				Padding = MBThickness.Empty
			};
			grid.Add( MBGridSizing.Star
				, 1.5f
				, productDescriptionGrid );
			grid.Add( MBGridSizing.Auto
				, MBGridAlignment.Center
				, actionProgress );
			grid.Add( MBGridSizing.Auto
				, actionGrid );
			grid.Add( MBGridSizing.Star
				, 1.0f
				, actionsGrid );
			// Only the root grid is attached; every other control reaches the screen through it.
			this.AddControlView( grid );
		}
	}
}
