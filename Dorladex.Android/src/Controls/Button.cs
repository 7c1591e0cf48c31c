/*
 * Wraps an MBButton view in a bindable control. Most properties pass reads and writes straight
 * through to View and raise OnPropertyChanged only when the value really changes; the three
 * thickness properties raise it on every write. Command, CommandParameter and IsValidationEnabled
 * live in fields on this class, not on the view. Each XxxBinding property owns one binding object:
 * setting it disposes the previous one, aims the new one at the matching property of this control,
 * and calls UpdateTarget. The constructor subscribes to the view's Clicked and PressChanged
 * events, and OnDisposed undoes those subscriptions after releasing every binding.
 */
using System;

namespace Dorladex.Controls
{
	using Data;
	
	/// <summary>
	/// View, inherited from Control&lt;MBButton&gt;, is the MBButton that every pass-through
	/// property reads and writes.
	/// </summary>
	internal class Button : Control<MBButton>
	{
		/// <summary>
		/// The other two constructors chain into this one, so InitializeTheme runs once per
		/// instance whichever constructor is used, and the view's events are subscribed exactly
		/// once.
		/// </summary>
		public Button(MBButton button)
			: base(button)
		{
			InitializeTheme();
		}

		/// <summary>
		/// Builds a fresh MBButton in the requested style; Style can still be changed afterwards
		/// through the Style property.
		/// </summary>
		public Button(MBButtonStyle style)
			: this(new MBButton(style))
		{
		}

		/// <summary>
		/// The parameterless form is the same as asking for MBButtonStyle.None.
		/// </summary>
		public Button()
			: this(MBButtonStyle.None)
		{
		}

		/// <summary>
		/// Read-only, so no setter ever raises its notice; OnPressChanged raises it whenever the
		/// view reports a press change.
		/// </summary>
		public bool IsPressed
		{
			get
			{
				return View.IsPressed;
			}
		}

		/// <summary>
		/// MBImage.Equals decides equality here, so writing an equal image (including a binding
		/// re-pushing the same value) leaves the view alone and raises nothing.
		/// </summary>
		public MBImage AdornerImage
		{
			get
			{
				return View.AdornerImage;
			}
			set
			{
				// Both the view update and the notification are skipped for equal values, which
				// keeps bindings that listen to this control from looping on their own writes.
				if (!MBImage.Equals(View.AdornerImage, value))
				{
					View.AdornerImage = value;

					OnPropertyChanged(nameof(AdornerImage));
				}
			}
		}

		/// <summary>
		/// Every binding setter below follows this sequence: ignore the same instance, dispose the
		/// old binding, store the new one, set Target and TargetPath, call UpdateTarget, then
		/// announce the binding property itself.
		/// </summary>
		public Binding AdornerImageBinding
		{
			get
			{
				return adornerImageBinding;
			}
			set
			{
				// Re-assigning the binding already held is a no-op; without this guard the live
				// binding would be disposed and then reused.
				if (adornerImageBinding != value)
				{
					if (adornerImageBinding != null)
					{
						// The outgoing binding is disposed before the field is overwritten,
						// because after that this control holds no reference to it.
						adornerImageBinding.Dispose();
					}

					adornerImageBinding = value;

					if (adornerImageBinding != null)
					{
						// Target and TargetPath are both assigned before UpdateTarget, so that
						// call runs against a binding that already names this control and the
						// AdornerImage property.
						adornerImageBinding.Target = this;
						adornerImageBinding.TargetPath = nameof(AdornerImage);

						adornerImageBinding.UpdateTarget();
					}

					// Raised on every real change, including a change to null, so observers of the
					// binding slot learn when it is cleared.
					OnPropertyChanged(nameof(AdornerImageBinding));
				}
			}
		}

		/// <summary>
		/// Same equality-guarded pass-through as AdornerImage, compared with MBColor.Equals.
		/// </summary>
		public MBColor AdornerImageColor
		{
			get
			{
				return View.AdornerImageColor;
			}
			set
			{
				if (!MBColor.Equals(View.AdornerImageColor, value))
				{
					View.AdornerImageColor = value;

					OnPropertyChanged(nameof(AdornerImageColor));
				}
			}
		}

		/// <summary>
		/// Binds AdornerImageColor using the sequence described on AdornerImageBinding.
		/// </summary>
		public Binding AdornerImageColorBinding
		{
			get
			{
				return adornerImageColorBinding;
			}
			set
			{
				if (adornerImageColorBinding != value)
				{
					if (adornerImageColorBinding != null)
					{
						adornerImageColorBinding.Dispose();
					}

					adornerImageColorBinding = value;

					if (adornerImageColorBinding != null)
					{
						adornerImageColorBinding.Target = this;
						adornerImageColorBinding.TargetPath = nameof(AdornerImageColor);

						adornerImageColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(AdornerImageColorBinding));
				}
			}
		}

		/// <summary>
		/// The colour used for the adorner image while pressed; IsPressed tells when that state is
		/// active.
		/// </summary>
		public MBColor AdornerImagePressColor
		{
			get
			{
				return View.AdornerImagePressColor;
			}
			set
			{
				if (!MBColor.Equals(View.AdornerImagePressColor, value))
				{
					View.AdornerImagePressColor = value;

					OnPropertyChanged(nameof(AdornerImagePressColor));
				}
			}
		}

		/// <summary>
		/// Binds AdornerImagePressColor; assigning null disposes the old binding and leaves the
		/// current colour on the view.
		/// </summary>
		public Binding AdornerImagePressColorBinding
		{
			get
			{
				return adornerImagePressColorBinding;
			}
			set
			{
				if (adornerImagePressColorBinding != value)
				{
					if (adornerImagePressColorBinding != null)
					{
						adornerImagePressColorBinding.Dispose();
					}

					adornerImagePressColorBinding = value;

					if (adornerImagePressColorBinding != null)
					{
						adornerImagePressColorBinding.Target = this;
						adornerImagePressColorBinding.TargetPath = nameof(AdornerImagePressColor);

						adornerImagePressColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(AdornerImagePressColorBinding));
				}
			}
		}

		/// <summary>
		/// Overrides the base BackgroundColor so it reads and writes the button view directly; this
		/// class defines no binding slot of its own for it.
		/// </summary>
		public override MBColor BackgroundColor
		{
			get
			{
				return View.BackgroundColor;
			}

			set
			{
				if (!MBColor.Equals(View.BackgroundColor, value))
				{
					View.BackgroundColor = value;

					OnPropertyChanged(nameof(BackgroundColor));
				}
			}
		}

		/// <summary>
		/// Background colour for the pressed state, guarded by MBColor.Equals like the other
		/// colours.
		/// </summary>
		public MBColor BackgroundPressColor
		{
			get
			{
				return View.BackgroundPressColor;
			}
			set
			{
				if (!MBColor.Equals(View.BackgroundPressColor, value))
				{
					View.BackgroundPressColor = value;

					OnPropertyChanged(nameof(BackgroundPressColor));
				}
			}
		}

		/// <summary>
		/// Binds BackgroundPressColor through the shared replace, dispose and UpdateTarget
		/// sequence.
		/// </summary>
		public Binding BackgroundPressColorBinding
		{
			get
			{
				return backgroundPressColorBinding;
			}
			set
			{
				if (backgroundPressColorBinding != value)
				{
					if (backgroundPressColorBinding != null)
					{
						backgroundPressColorBinding.Dispose();
					}

					backgroundPressColorBinding = value;

					if (backgroundPressColorBinding != null)
					{
						backgroundPressColorBinding.Target = this;
						backgroundPressColorBinding.TargetPath = nameof(BackgroundPressColor);
						
						backgroundPressColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(BackgroundPressColorBinding));
				}
			}
		}

		/// <summary>
		/// Border colour for the normal state; BorderPressColor covers the pressed state.
		/// </summary>
		public MBColor BorderColor
		{
			get
			{
				return View.BorderColor;
			}

			set
			{
				if (!MBColor.Equals(View.BorderColor, value))
				{
					View.BorderColor = value;

					OnPropertyChanged(nameof(BorderColor));
				}
			}
		}

		/// <summary>
		/// Binds BorderColor; a second assignment of the same binding does nothing.
		/// </summary>
		public Binding BorderColorBinding
		{
			get
			{
				return borderColorBinding;
			}
			set
			{
				if (borderColorBinding != value)
				{
					if (borderColorBinding != null)
					{
						borderColorBinding.Dispose();
					}

					borderColorBinding = value;

					if (borderColorBinding != null)
					{
						borderColorBinding.Target = this;
						borderColorBinding.TargetPath = nameof(BorderColor);

						borderColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(BorderColorBinding));
				}
			}
		}

		/// <summary>
		/// Border colour while pressed, written to the view only when it differs.
		/// </summary>
		public MBColor BorderPressColor
		{
			get
			{
				return View.BorderPressColor;
			}

			set
			{
				if (!MBColor.Equals(View.BorderPressColor, value))
				{
					View.BorderPressColor = value;

					OnPropertyChanged(nameof(BorderPressColor));
				}
			}
		}

		/// <summary>
		/// Binds BorderPressColor the same way as the other colour bindings.
		/// </summary>
		public Binding BorderPressColorBinding
		{
			get
			{
				return borderPressColorBinding;
			}
			set
			{
				if (borderPressColorBinding != value)
				{
					if (borderPressColorBinding != null)
					{
						borderPressColorBinding.Dispose();
					}

					borderPressColorBinding = value;

					if (borderPressColorBinding != null)
					{
						borderPressColorBinding.Target = this;
						borderPressColorBinding.TargetPath = nameof(BorderPressColor);

						borderPressColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(BorderPressColorBinding));
				}
			}
		}

		/// <summary>
		/// Unlike the colour properties there is no equality check, so every write, even of an
		/// identical thickness, reaches the view and raises a notice.
		/// </summary>
		public MBThickness BorderThickness
		{
			get
			{
				return View.BorderThickness;
			}
			set
			{
				View.BorderThickness = value;

				OnPropertyChanged(nameof(BorderThickness));
			}
		}

		/// <summary>
		/// Binds BorderThickness; because that setter always notifies, each UpdateTarget call
		/// produces a notice even when the value is the same.
		/// </summary>
		public Binding BorderThicknessBinding {
			get {
				return borderThicknessBinding;
			}

			set {
				if (borderThicknessBinding != value)
				{
					if (borderThicknessBinding != null) {
						borderThicknessBinding.Dispose ();
					}

					borderThicknessBinding = value;

					if (borderThicknessBinding != null)
					{
						borderThicknessBinding.Target = this;
						borderThicknessBinding.TargetPath = nameof(BorderThickness);

						borderThicknessBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(BorderThicknessBinding));
				}
			}
		}

		/// <summary>
		/// Enum comparison with != decides whether the view and listeners are updated.
		/// </summary>
		public MBTextAlignment ContentAlignment
		{
			get
			{
				return View.ContentAlignment;
			}
			set
			{
				if (View.ContentAlignment != value)
				{
					View.ContentAlignment = value;

					OnPropertyChanged(nameof(ContentAlignment));
				}
			}
		}

		/// <summary>
		/// Binds ContentAlignment through the shared binding sequence.
		/// </summary>
		public Binding ContentAlignmentBinding
		{
			get
			{
				return contentAlignmentBinding;
			}
			set
			{
				if (contentAlignmentBinding != value)
				{
					if (contentAlignmentBinding != null)
					{
						contentAlignmentBinding.Dispose();
					}

					contentAlignmentBinding = value;

					if (contentAlignmentBinding != null)
					{
						contentAlignmentBinding.Target = this;
						contentAlignmentBinding.TargetPath = nameof(ContentAlignment);

						contentAlignmentBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(ContentAlignmentBinding));
				}
			}
		}

		/// <summary>
		/// Same enum guard as ContentAlignment, applied to the image placement.
		/// </summary>
		public MBTextAlignment ImageAlignment
		{
			get
			{
				return View.ImageAlignment;
			}
			set
			{
				if (View.ImageAlignment != value)
				{
					View.ImageAlignment = value;

					OnPropertyChanged(nameof(ImageAlignment));
				}
			}
		}

		/// <summary>
		/// Binds ImageAlignment; OnDisposed clears it last of all the bindings.
		/// </summary>
		public Binding ImageAlignmentBinding
		{
			get
			{
				return imageAlignmentBinding;
			}
			set
			{
				if (imageAlignmentBinding != value)
				{
					if (imageAlignmentBinding != null)
					{
						imageAlignmentBinding.Dispose();
					}

					imageAlignmentBinding = value;

					if (imageAlignmentBinding != null)
					{
						imageAlignmentBinding.Target = this;
						imageAlignmentBinding.TargetPath = nameof(ImageAlignment);

						imageAlignmentBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(ImageAlignmentBinding));
				}
			}
		}

		/// <summary>
		/// Compared with !=, so only a different Corners value reaches the view.
		/// </summary>
		public MBCorners Corners {
			get {
				return View.Corners;
			}
			set {
				if (View.Corners != value) {
					View.Corners = value;

					OnPropertyChanged (nameof (Corners));
				}
			}
		}

		/// <summary>
		/// Binds Corners; disposal of the previous binding happens before the new one is
		/// configured.
		/// </summary>
		public Binding CornersBinding
		{
			get
			{
				return cornersBinding;
			}
			set
			{
				if (cornersBinding != value)
				{
					if (cornersBinding != null)
					{
						cornersBinding.Dispose();
					}

					cornersBinding = value;

					if (cornersBinding != null)
					{
						cornersBinding.Target = this;
						cornersBinding.TargetPath = nameof(Corners);

						cornersBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(CornersBinding));
				}
			}
		}

		/// <summary>
		/// Exact float comparison: 8f followed by 8f raises nothing, while 8f followed by 8.0001f
		/// updates the view and notifies.
		/// </summary>
		public float CornerRadius {
			get {
				return View.CornerRadius;
			}
			set {
				if (View.CornerRadius != value) {
					View.CornerRadius = value;
					OnPropertyChanged (nameof (CornerRadius));
				}
			}
		}

		/// <summary>
		/// Binds CornerRadius through the shared sequence.
		/// </summary>
		public Binding CornerRadiusBinding {
			get {
				return cornerRadiusBinding;
			}

			set {
				if (cornerRadiusBinding != value)
				{
					if (cornerRadiusBinding != null) {
						cornerRadiusBinding.Dispose ();
					}

					cornerRadiusBinding = value;

					if (cornerRadiusBinding != null)
					{
						cornerRadiusBinding.Target = this;
						cornerRadiusBinding.TargetPath = nameof (CornerRadius);

						cornerRadiusBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(CornerRadiusBinding));
				}
			}
		}

		/// <summary>
		/// Float compared exactly, the same as CornerRadius.
		/// </summary>
		public float CornerBorderRadius {
			get {
				return View.CornerBorderRadius;
			}
			set {
				if (View.CornerBorderRadius != value) {
					View.CornerBorderRadius = value;
					OnPropertyChanged (nameof (CornerBorderRadius));
				}
			}
		}

		/// <summary>
		/// Binds CornerBorderRadius; nulling it disposes the binding without touching the current
		/// radius.
		/// </summary>
		public Binding CornerBorderRadiusBinding {
			get {
				return cornerBorderRadiusBinding;
			}

			set {
				if (cornerBorderRadiusBinding != value)
				{
					if (cornerBorderRadiusBinding != null) {
						cornerBorderRadiusBinding.Dispose ();
					}

					cornerBorderRadiusBinding = value;

					if (cornerBorderRadiusBinding != null)
					{
						cornerBorderRadiusBinding.Target = this;
						cornerBorderRadiusBinding.TargetPath = nameof (CornerBorderRadius);

						cornerBorderRadiusBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(CornerBorderRadiusBinding));
				}
			}
		}

		/// <summary>
		/// Stored only in this class; OnClicked reads the field when the view reports a click.
		/// </summary>
		public ICommand Command
		{
			get
			{
				return command;
			}
			set
			{
				// Reference comparison on the interface; assigning the same command object again
				// raises nothing.
				if (command != value)
				{
					command = value;

					OnPropertyChanged(nameof(Command));
				}
			}
		}

		/// <summary>
		/// Binds Command so a source can supply the command object.
		/// </summary>
		public Binding CommandBinding
		{
			get
			{
				return commandBinding;
			}
			set
			{
				if (commandBinding != value)
				{
					if (commandBinding != null)
					{
						commandBinding.Dispose();
					}

					commandBinding = value;

					if (commandBinding != null)
					{
						commandBinding.Target = this;
						commandBinding.TargetPath = nameof(Command);

						commandBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(CommandBinding));
				}
			}
		}

		/// <summary>
		/// Kept here and handed unchanged to Command.Execute on each accepted click.
		/// </summary>
		public object CommandParameter
		{
			get
			{
				return commandParameter;
			}
			set
			{
				// Comparison on object is by reference, so boxed values count as different:
				// setting a boxed 5 and then another boxed 5 raises the notice twice.
				if (commandParameter != value)
				{
					commandParameter = value;

					OnPropertyChanged(nameof(CommandParameter));
				}
			}
		}

		/// <summary>
		/// Binds CommandParameter using the same replace, dispose and UpdateTarget sequence.
		/// </summary>
		public Binding CommandParameterBinding
		{
			get
			{
				return commandParameterBinding;
			}
			set
			{
				if (commandParameterBinding != value)
				{
					if (commandParameterBinding != null)
					{
						commandParameterBinding.Dispose();
					}

					commandParameterBinding = value;

					if (commandParameterBinding != null)
					{
						commandParameterBinding.Target = this;
						commandParameterBinding.TargetPath = nameof(CommandParameter);

						commandParameterBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(CommandParameterBinding));
				}
			}
		}

		/// <summary>
		/// Main image of the button, guarded by MBImage.Equals.
		/// </summary>
		public MBImage Image
		{
			get
			{
				return View.Image;
			}
			set
			{
				if (!MBImage.Equals(View.Image, value))
				{
					View.Image = value;

					OnPropertyChanged(nameof(Image));
				}
			}
		}

		/// <summary>
		/// Unlike every other slot this one is typed BindingBase, and it still relies only on
		/// Dispose, Target, TargetPath and UpdateTarget.
		/// </summary>
		public BindingBase ImageBinding
		{
			get
			{
				return imageBinding;
			}
			set
			{
				if (imageBinding != value)
				{
					if (imageBinding != null)
					{
						imageBinding.Dispose();
					}

					imageBinding = value;

					if (imageBinding != null)
					{
						imageBinding.Target = this;
						imageBinding.TargetPath = nameof(Image);
						
						imageBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(ImageBinding));
				}
			}
		}

		/// <summary>
		/// Tint for the main image in the normal state.
		/// </summary>
		public MBColor ImageColor
		{
			get
			{
				return View.ImageColor;
			}
			set
			{
				if (!MBColor.Equals(View.ImageColor, value))
				{
					View.ImageColor = value;

					OnPropertyChanged(nameof(ImageColor));
				}
			}
		}

		/// <summary>
		/// Binds ImageColor through the shared sequence.
		/// </summary>
		public Binding ImageColorBinding
		{
			get
			{
				return imageColorBinding;
			}
			set
			{
				if (imageColorBinding != value)
				{
					if (imageColorBinding != null)
					{
						imageColorBinding.Dispose();
					}

					imageColorBinding = value;

					if (imageColorBinding != null)
					{
						imageColorBinding.Target = this;
						imageColorBinding.TargetPath = nameof(ImageColor);

						imageColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(ImageColorBinding));
				}
			}
		}

		/// <summary>
		/// Tint for the main image while pressed.
		/// </summary>
		public MBColor ImagePressColor
		{
			get
			{
				return View.ImagePressColor;
			}
			set
			{
				if (!MBColor.Equals(View.ImagePressColor, value))
				{
					View.ImagePressColor = value;

					OnPropertyChanged(nameof(ImagePressColor));
				}
			}
		}

		/// <summary>
		/// Binds ImagePressColor; the old binding is disposed before the new one is wired.
		/// </summary>
		public Binding ImagePressColorBinding
		{
			get
			{
				return imagePressColorBinding;
			}
			set
			{
				if (imagePressColorBinding != value)
				{
					if (imagePressColorBinding != null)
					{
						imagePressColorBinding.Dispose();
					}

					imagePressColorBinding = value;

					if (imagePressColorBinding != null)
					{
						imagePressColorBinding.Target = this;
						imagePressColorBinding.TargetPath = nameof(ImagePressColor);

						imagePressColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(ImagePressColorBinding));
				}
			}
		}

		/// <summary>
		/// Written and announced on every assignment, like the other thickness properties.
		/// </summary>
		public MBThickness ImagePadding
		{
			get
			{
				return View.ImagePadding;
			}
			set
			{
				View.ImagePadding = value;

				OnPropertyChanged(nameof(ImagePadding));
			}
		}

		/// <summary>
		/// Binds ImagePadding; each UpdateTarget produces a notice because the setter has no
		/// equality check.
		/// </summary>
		public Binding ImagePaddingBinding
		{
			get
			{
				return imagePaddingBinding;
			}
			set
			{
				if (imagePaddingBinding != value)
				{
					if (imagePaddingBinding != null)
					{
						imagePaddingBinding.Dispose();
					}

					imagePaddingBinding = value;

					if (imagePaddingBinding != null)
					{
						imagePaddingBinding.Target = this;
						imagePaddingBinding.TargetPath = nameof(ImagePadding);

						imagePaddingBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(ImagePaddingBinding));
				}
			}
		}

		/// <summary>
		/// Bool pass-through that only notifies on a real flip.
		/// </summary>
		public bool IsAdornerImageCentered
		{
			get
			{
				return View.IsAdornerImageCentered;
			}
			set
			{
				if (View.IsAdornerImageCentered != value)
				{
					View.IsAdornerImageCentered = value;

					OnPropertyChanged(nameof(IsAdornerImageCentered));
				}
			}
		}

		/// <summary>
		/// Binds IsAdornerImageCentered through the shared sequence.
		/// </summary>
		public Binding IsAdornerImageCenteredBinding
		{
			get
			{
				return isAdornerImageCenteredBinding;
			}
			set
			{
				if (isAdornerImageCenteredBinding != value)
				{
					if (isAdornerImageCenteredBinding != null)
					{
						isAdornerImageCenteredBinding.Dispose();
					}

					isAdornerImageCenteredBinding = value;

					if (isAdornerImageCenteredBinding != null)
					{
						isAdornerImageCenteredBinding.Target = this;
						isAdornerImageCenteredBinding.TargetPath = nameof(IsAdornerImageCentered);

						isAdornerImageCenteredBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(IsAdornerImageCenteredBinding));
				}
			}
		}

		/// <summary>
		/// Shows or hides the adorner image on the view; no change means no notice.
		/// </summary>
		public bool IsAdornerImageVisible
		{
			get
			{
				return View.IsAdornerImageVisible;
			}
			set
			{
				if (View.IsAdornerImageVisible != value)
				{
					View.IsAdornerImageVisible = value;

					OnPropertyChanged(nameof(IsAdornerImageVisible));
				}
			}
		}

		/// <summary>
		/// Binds IsAdornerImageVisible through the shared sequence.
		/// </summary>
		public Binding IsAdornerImageVisibleBinding
		{
			get
			{
				return isAdornerImageVisibleBinding;
			}
			set
			{
				if (isAdornerImageVisibleBinding != value)
				{
					if (isAdornerImageVisibleBinding != null)
					{
						isAdornerImageVisibleBinding.Dispose();
					}

					isAdornerImageVisibleBinding = value;

					if (isAdornerImageVisibleBinding != null)
					{
						isAdornerImageVisibleBinding.Target = this;
						isAdornerImageVisibleBinding.TargetPath = nameof(IsAdornerImageVisible);

						isAdornerImageVisibleBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(IsAdornerImageVisibleBinding));
				}
			}
		}
		
		/// <summary>
		/// Forwards the enabled state to the view; this class itself does not consult it before
		/// running Command.
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				return View.IsEnabled;
			}
			set
			{
				if (View.IsEnabled != value)
				{
					View.IsEnabled = value;

					OnPropertyChanged(nameof(IsEnabled));
				}
			}
		}

		/// <summary>
		/// Binds IsEnabled through the shared sequence.
		/// </summary>
		public Binding IsEnabledBinding
		{
			get
			{
				return isEnabledBinding;
			}
			set
			{
				if (isEnabledBinding != value)
				{
					if (isEnabledBinding != null)
					{
						isEnabledBinding.Dispose();
					}

					isEnabledBinding = value;

					if (isEnabledBinding != null)
					{
						isEnabledBinding.Target = this;
						isEnabledBinding.TargetPath = nameof(IsEnabled);

						isEnabledBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(IsEnabledBinding));
				}
			}
		}

		/// <summary>
		/// Stored on the view; this class only forwards it and announces changes.
		/// </summary>
		public bool IsKeyboardHiddenOnClick
		{
			get
			{
				return View.IsKeyboardHiddenOnClick;
			}

			set
			{
				if (View.IsKeyboardHiddenOnClick != value)
				{
					View.IsKeyboardHiddenOnClick = value;

					OnPropertyChanged(nameof(IsKeyboardHiddenOnClick));
				}
			}
		}

		/// <summary>
		/// Binds IsKeyboardHiddenOnClick through the shared sequence.
		/// </summary>
		public Binding IsKeyboardHiddenOnClickBinding
		{
			get
			{
				return isKeyboardHiddenOnClickBinding;
			}
			set
			{
				if (isKeyboardHiddenOnClickBinding != value)
				{
					if (isKeyboardHiddenOnClickBinding != null)
					{
						isKeyboardHiddenOnClickBinding.Dispose();
					}

					isKeyboardHiddenOnClickBinding = value;

					if (isKeyboardHiddenOnClickBinding != null)
					{
						isKeyboardHiddenOnClickBinding.Target = this;
						isKeyboardHiddenOnClickBinding.TargetPath = nameof(IsKeyboardHiddenOnClick);

						isKeyboardHiddenOnClickBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(IsKeyboardHiddenOnClickBinding));
				}
			}
		}

		/// <summary>
		/// Toggles the view's progress display; ProgressStartColor and ProgressEndColor are its two
		/// colours.
		/// </summary>
		public bool IsProgressVisible
		{
			get
			{
				return View.IsProgressVisible;
			}
			set
			{
				if (View.IsProgressVisible != value)
				{
					View.IsProgressVisible = value;

					OnPropertyChanged(nameof(IsProgressVisible));
				}
			}
		}

		/// <summary>
		/// Binds IsProgressVisible through the shared sequence.
		/// </summary>
		public Binding IsProgressVisibleBinding
		{
			get
			{
				return isProgressVisibleBinding;
			}
			set
			{
				if (isProgressVisibleBinding != value)
				{
					if (isProgressVisibleBinding != null)
					{
						isProgressVisibleBinding.Dispose();
					}

					isProgressVisibleBinding = value;

					if (isProgressVisibleBinding != null)
					{
						isProgressVisibleBinding.Target = this;
						isProgressVisibleBinding.TargetPath = nameof(IsProgressVisible);

						isProgressVisibleBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(IsProgressVisibleBinding));
				}
			}
		}

		/// <summary>
		/// First of the two progress colours, equality-guarded like the rest.
		/// </summary>
		public MBColor ProgressStartColor
		{
			get
			{
				return View.ProgressStartColor;
			}
			set
			{
				if (!MBColor.Equals(View.ProgressStartColor, value))
				{
					View.ProgressStartColor = value;

					OnPropertyChanged(nameof(ProgressStartColor));
				}
			}
		}

		/// <summary>
		/// Binds ProgressStartColor through the shared sequence.
		/// </summary>
		public Binding ProgressStartColorBinding
		{
			get
			{
				return progressStartColorBinding;
			}
			set
			{
				if (progressStartColorBinding != value)
				{
					if (progressStartColorBinding != null)
					{
						progressStartColorBinding.Dispose();
					}

					progressStartColorBinding = value;

					if (progressStartColorBinding != null)
					{
						progressStartColorBinding.Target = this;
						progressStartColorBinding.TargetPath = nameof(ProgressStartColor);

						progressStartColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(ProgressStartColorBinding));
				}
			}
		}

		/// <summary>
		/// Second progress colour, compared with MBColor.Equals.
		/// </summary>
		public MBColor ProgressEndColor
		{
			get
			{
				return View.ProgressEndColor;
			}
			set
			{
				if (!MBColor.Equals(View.ProgressEndColor, value))
				{
					View.ProgressEndColor = value;

					OnPropertyChanged(nameof(ProgressEndColor));
				}
			}
		}

		/// <summary>
		/// Binds ProgressEndColor through the shared sequence.
		/// </summary>
		public Binding ProgressEndColorBinding
		{
			get
			{
				return progressEndColorBinding;
			}
			set
			{
				if (progressEndColorBinding != value)
				{
					if (progressEndColorBinding != null)
					{
						progressEndColorBinding.Dispose();
					}

					progressEndColorBinding = value;

					if (progressEndColorBinding != null)
					{
						progressEndColorBinding.Target = this;
						progressEndColorBinding.TargetPath = nameof(ProgressEndColor);

						progressEndColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(ProgressEndColorBinding));
				}
			}
		}

		/// <summary>
		/// Kept in a field because it governs the text binding rather than the view; the
		/// TextBinding setter reads it when a new binding arrives.
		/// </summary>
		public bool IsValidationEnabled
		{
			get
			{
				return isValidationEnabled;
			}
			set
			{
				// The handler is added or removed only on a real flip, so repeated writes of true
				// never stack a second subscription on the same binding.
				if (isValidationEnabled != value)
				{
					isValidationEnabled = value;

					// With no text binding yet, only the flag changes; enabling first and
					// assigning TextBinding later still ends up subscribed.
					if (textBinding != null)
					{
						if (isValidationEnabled)
						{
							// Example: TextBinding set while disabled, then this set to true,
							// turns on error notification and attaches OnTextValidationError to
							// that existing binding.
							textBinding.NotifyOnValidationError = true;
							textBinding.ValidationError += OnTextValidationError;
						}
						else
						{
							// Turning validation off switches notification off and removes the
							// handler from the current text binding.
							textBinding.NotifyOnValidationError = false;
							textBinding.ValidationError -= OnTextValidationError;
						}
					}

					OnPropertyChanged(nameof(IsValidationEnabled));
				}
			}
		}

		/// <summary>
		/// Binds IsValidationEnabled, so a source can switch validation and thereby the text
		/// binding's hook.
		/// </summary>
		public Binding IsValidationEnabledBinding
		{
			get
			{
				return isValidationEnabledBinding;
			}
			set
			{
				if (isValidationEnabledBinding != value)
				{
					if (isValidationEnabledBinding != null)
					{
						isValidationEnabledBinding.Dispose();
					}

					isValidationEnabledBinding = value;

					if (isValidationEnabledBinding != null)
					{
						isValidationEnabledBinding.Target = this;
						isValidationEnabledBinding.TargetPath = nameof(IsValidationEnabled);

						isValidationEnabledBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(IsValidationEnabledBinding));
				}
			}
		}

		/// <summary>
		/// Exact float comparison decides whether the view's minimum width changes.
		/// </summary>
		public float MinWidth
		{
			get
			{
				return View.MinWidth;
			}
			set
			{
				if (View.MinWidth != value)
				{
					View.MinWidth = value;

					OnPropertyChanged(nameof(MinWidth));
				}
			}
		}

		/// <summary>
		/// Binds MinWidth through the shared sequence.
		/// </summary>
		public Binding MinWidthBinding
		{
			get
			{
				return minWidthBinding;
			}
			set
			{
				if (minWidthBinding != value)
				{
					if (minWidthBinding != null)
					{
						minWidthBinding.Dispose();
					}

					minWidthBinding = value;

					if (minWidthBinding != null)
					{
						minWidthBinding.Target = this;
						minWidthBinding.TargetPath = nameof(MinWidth);

						minWidthBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(MinWidthBinding));
				}
			}
		}

		/// <summary>
		/// No equality check, so every assignment reaches the view and notifies.
		/// </summary>
		public MBThickness Padding
		{
			get
			{
				return View.Padding;
			}
			set
			{
				View.Padding = value;

				OnPropertyChanged(nameof(Padding));
			}
		}

		/// <summary>
		/// Binds Padding; each UpdateTarget call raises a Padding notice.
		/// </summary>
		public Binding PaddingBinding
		{
			get
			{
				return paddingBinding;
			}
			set
			{
				if (paddingBinding != value)
				{
					if (paddingBinding != null)
					{
						paddingBinding.Dispose();
					}

					paddingBinding = value;

					if (paddingBinding != null)
					{
						paddingBinding.Target = this;
						paddingBinding.TargetPath = nameof(Padding);

						paddingBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(PaddingBinding));
				}
			}
		}

		/// <summary>
		/// Compared with !=; the view is written only when that says the value differs.
		/// </summary>
		public MBSound Sound
		{
			get
			{
				return View.Sound;
			}
			set
			{
				if (View.Sound != value)
				{
					View.Sound = value;

					OnPropertyChanged(nameof(Sound));
				}
			}
		}

		/// <summary>
		/// Binds Sound through the shared sequence.
		/// </summary>
		public Binding SoundBinding
		{
			get
			{
				return soundBinding;
			}
			set
			{
				if (soundBinding != value)
				{
					if (soundBinding != null)
					{
						soundBinding.Dispose();
					}

					soundBinding = value;

					if (soundBinding != null)
					{
						soundBinding.Target = this;
						soundBinding.TargetPath = nameof(Sound);

						soundBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(SoundBinding));
				}
			}
		}

		/// <summary>
		/// Changes the view's style after construction; the constructors only set the starting
		/// style.
		/// </summary>
		public MBButtonStyle Style
		{
			get
			{
				return View.Style;
			}
			set
			{
				if (View.Style != value)
				{
					View.Style = value;

					OnPropertyChanged(nameof(Style));
				}
			}
		}

		/// <summary>
		/// Binds Style through the shared sequence.
		/// </summary>
		public Binding StyleBinding
		{
			get
			{
				return styleBinding;
			}
			set
			{
				if (styleBinding != value)
				{
					if (styleBinding != null)
					{
						styleBinding.Dispose();
					}

					styleBinding = value;

					if (styleBinding != null)
					{
						styleBinding.Target = this;
						styleBinding.TargetPath = nameof(Style);

						styleBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(StyleBinding));
				}
			}
		}

		/// <summary>
		/// String != compares contents, so assigning an equal but separate string such as a new
		/// "OK" over "OK" raises nothing.
		/// </summary>
		public string Text
		{
			get
			{
				return View.Text;
			}
			set
			{
				if (View.Text != value)
				{
					View.Text = value;

					OnPropertyChanged(nameof(Text));
				}
			}
		}

		/// <summary>
		/// Owns the validation hook as well as the binding, so this setter also manages
		/// subscription to ValidationError.
		/// </summary>
		public Binding TextBinding
		{
			get
			{
				return textBinding;
			}
			set
			{
				if (textBinding != value)
				{
					if (textBinding != null)
					{
						// The handler is removed before disposal so the outgoing binding keeps no
						// reference to this control's method.
						textBinding.ValidationError -= OnTextValidationError;
						textBinding.Dispose();
					}

					textBinding = value;

					if (textBinding != null)
					{
						// Replacing the text binding disposes the old one. Whatever validation
						// hook the old binding held goes away with it, and the new binding is
						// subscribed here when validation is enabled.
						textBinding.Target = this;
						// The flag is checked after Target and TargetPath are set, keeping the
						// binding fully configured before any hook is added.
						textBinding.TargetPath = nameof(Text);

						// The hook is attached before UpdateTarget, so the handler is already in
						// place when that first update runs.
						if (isValidationEnabled)
						{
							textBinding.NotifyOnValidationError = true;
							textBinding.ValidationError += OnTextValidationError;
						}

						textBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(TextBinding));
				}
			}
		}

		/// <summary>
		/// Text colour in the normal state, guarded by MBColor.Equals.
		/// </summary>
		public MBColor TextColor
		{
			get
			{
				return View.TextColor;
			}
			set
			{
				if (!MBColor.Equals(View.TextColor, value))
				{
					View.TextColor = value;

					OnPropertyChanged(nameof(TextColor));
				}
			}
		}

		/// <summary>
		/// Binds TextColor through the shared sequence.
		/// </summary>
		public Binding TextColorBinding
		{
			get
			{
				return textColorBinding;
			}
			set
			{
				if (textColorBinding != value)
				{
					if (textColorBinding != null)
					{
						textColorBinding.Dispose();
					}

					textColorBinding = value;

					if (textColorBinding != null)
					{
						textColorBinding.Target = this;
						textColorBinding.TargetPath = nameof(TextColor);

						textColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(TextColorBinding));
				}
			}
		}

		/// <summary>
		/// Text colour while pressed.
		/// </summary>
		public MBColor TextPressColor
		{
			get
			{
				return View.TextPressColor;
			}
			set
			{
				if (!MBColor.Equals(View.TextPressColor, value))
				{
					View.TextPressColor = value;

					OnPropertyChanged(nameof(TextPressColor));
				}
			}
		}

		/// <summary>
		/// Binds TextPressColor through the shared sequence.
		/// </summary>
		public Binding TextPressColorBinding
		{
			get
			{
				return textPressColorBinding;
			}
			set
			{
				if (textPressColorBinding != value)
				{
					if (textPressColorBinding != null)
					{
						textPressColorBinding.Dispose();
					}

					textPressColorBinding = value;

					if (textPressColorBinding != null)
					{
						textPressColorBinding.Target = this;
						textPressColorBinding.TargetPath = nameof(TextPressColor);

						textPressColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(TextPressColorBinding));
				}
			}
		}

		/// <summary>
		/// Always written and announced, like the other thickness properties.
		/// </summary>
		public MBThickness TextPadding
		{
			get
			{
				return View.TextPadding;
			}
			set
			{
				View.TextPadding = value;

				OnPropertyChanged(nameof(TextPadding));
			}
		}

		/// <summary>
		/// Binds TextPadding; each UpdateTarget produces a notice because the setter has no
		/// equality check.
		/// </summary>
		public Binding TextPaddingBinding
		{
			get
			{
				return textPaddingBinding;
			}
			set
			{
				if (textPaddingBinding != value)
				{
					if (textPaddingBinding != null)
					{
						textPaddingBinding.Dispose();
					}

					textPaddingBinding = value;

					if (textPaddingBinding != null)
					{
						textPaddingBinding.Target = this;
						textPaddingBinding.TargetPath = nameof(TextPadding);

						textPaddingBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(TextPaddingBinding));
				}
			}
		}

		/// <summary>
		/// Compared with !=, so only a different MBFont value is pushed to the view.
		/// </summary>
		public MBFont TextFont
		{
			get
			{
				return View.TextFont;
			}
			set
			{
				if (View.TextFont != value)
				{
					View.TextFont = value;

					OnPropertyChanged(nameof(TextFont));
				}
			}
		}

		/// <summary>
		/// Binds TextFont through the shared sequence.
		/// </summary>
		public Binding TextFontBinding
		{
			get
			{
				return textFontBinding;
			}
			set
			{
				if (textFontBinding != value)
				{
					if (textFontBinding != null)
					{
						textFontBinding.Dispose();
					}

					textFontBinding = value;

					if (textFontBinding != null)
					{
						textFontBinding.Target = this;
						textFontBinding.TargetPath = nameof(TextFont);

						textFontBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(TextFontBinding));
				}
			}
		}

		/// <summary>
		/// Enum-style != guard before the view's format changes.
		/// </summary>
		public MBTextFormat TextFormat
		{
			get
			{
				return View.TextFormat;
			}
			set
			{
				if (View.TextFormat != value)
				{
					View.TextFormat = value;

					OnPropertyChanged(nameof(TextFormat));
				}
			}
		}

		/// <summary>
		/// Binds TextFormat through the shared sequence.
		/// </summary>
		public Binding TextFormatBinding
		{
			get
			{
				return textFormatBinding;
			}
			set
			{
				if (textFormatBinding != value)
				{
					if (textFormatBinding != null)
					{
						textFormatBinding.Dispose();
					}

					textFormatBinding = value;

					if (textFormatBinding != null)
					{
						textFormatBinding.Target = this;
						textFormatBinding.TargetPath = nameof(TextFormat);

						textFormatBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(TextFormatBinding));
				}
			}
		}

		/// <summary>
		/// Each null assignment runs the matching setter, which disposes that binding and raises
		/// its notice if one was set; bindings already null are skipped by the inequality guard.
		/// </summary>
		protected override void OnDisposed()
		{
			// Bindings are released before the view events are detached and before base.OnDisposed
			// runs.
			AdornerImageBinding = null;
			AdornerImageColorBinding = null;
			AdornerImagePressColorBinding = null;
			BackgroundPressColorBinding = null;
			BorderColorBinding = null;
			BorderPressColorBinding = null;
			BorderThicknessBinding = null;
			ContentAlignmentBinding = null;
			CornersBinding = null;
			CommandBinding = null;
			CommandParameterBinding = null;
			ImageBinding = null;
			ImageColorBinding = null;
			ImagePressColorBinding = null;
			ImagePaddingBinding = null;
			IsAdornerImageCenteredBinding = null;
			IsAdornerImageVisibleBinding = null;
			IsEnabledBinding = null;
			IsKeyboardHiddenOnClickBinding = null;
			IsProgressVisibleBinding = null;
			IsValidationEnabledBinding = null;
			MinWidthBinding = null;
			PaddingBinding = null;
			ProgressStartColorBinding = null;
			ProgressEndColorBinding = null;
			SoundBinding = null;
			StyleBinding = null;
			// Clearing TextBinding also removes OnTextValidationError from that binding before
			// disposing it.
			TextBinding = null;
			TextColorBinding = null;
			TextPressColorBinding = null;
			TextPaddingBinding = null;
			TextFontBinding = null;
			TextFormatBinding = null;
			CornerRadiusBinding = null;
			CornerBorderRadiusBinding = null;
			ImageAlignmentBinding = null;
				
			// Detaches the two handlers that InitializeTheme attached, so the view no longer calls
			// into this control.
			View.Clicked -= OnClicked;
			View.PressChanged -= OnPressChanged;
			
			// Base cleanup runs last, after every binding and event link owned here is gone.
			base.OnDisposed();
		}

		// MARK: Protected

		protected virtual void OnTextValidationError(object sender, ValidationErrorEventArgs e)
		{
		}
		
		// MARK: Private

		private void OnClicked(object sender, EventArgs e)
		{
			// MinValue marks that no click has been accepted yet, so the very first click is never
			// throttled.
			if (clickTime != DateTime.MinValue)
			{
				// Clicks within one second of the last accepted click are dropped: accepted at 0
				// ms, ignored at 400 ms, accepted at 1200 ms. A negative difference, as after the
				// clock moves back, also counts as under 1000.
				if ((DateTime.Now - clickTime).TotalMilliseconds < 1000)
				{
					// An ignored click does not refresh clickTime, so the one-second window runs
					// from the last accepted click.
					return;
				}
			}
			// Recorded even when no command is set, so a click without a command still opens a
			// one-second window.
			clickTime = DateTime.Now;

			if (command != null)
			{
				// The stored parameter goes to Execute as is, possibly null.
				command.Execute(commandParameter);
			}
		}

		/// <summary>
		/// Turns the view's press notice into a property change for IsPressed, so bindings and the
		/// pressed colours stay in sync.
		/// </summary>
		private void OnPressChanged(object sender, EventArgs e)
		{
			OnPropertyChanged(nameof(IsPressed));
		}

		/// <summary>
		/// Event wiring kept together here so OnDisposed can undo it line for line.
		/// </summary>
		private void InitializeTheme()
		{
			View.Clicked += OnClicked;
			View.PressChanged += OnPressChanged;
		}

		// MARK: Members
		
		private bool isValidationEnabled;
		/// <summary>
		/// Holds the time of the last accepted click; OnClicked is its only reader and writer.
		/// </summary>
		private DateTime clickTime = DateTime.MinValue;
		private Binding adornerImageBinding;
		private Binding adornerImageColorBinding;
		private Binding adornerImagePressColorBinding;
		private Binding backgroundPressColorBinding;
		private Binding borderColorBinding;
		private Binding borderPressColorBinding;
		private Binding borderThicknessBinding;
		private Binding contentAlignmentBinding;
		private Binding cornersBinding;
		private Binding cornerRadiusBinding;
		private Binding cornerBorderRadiusBinding;
		/// <summary>
		/// Backing field for Command, read directly by OnClicked.
		/// </summary>
		private ICommand command;
		private Binding commandBinding;
		private object commandParameter;
		private Binding commandParameterBinding;
		/// <summary>
		/// Typed BindingBase to match the ImageBinding property, unlike the other slots.
		/// </summary>
		private BindingBase imageBinding;
		private Binding imageColorBinding;
		private Binding imagePressColorBinding;
		private Binding imagePaddingBinding;
		private Binding isAdornerImageCenteredBinding;
		private Binding isAdornerImageVisibleBinding;
		private Binding isEnabledBinding;
		private Binding isKeyboardHiddenOnClickBinding;
		private Binding isProgressVisibleBinding;
		private Binding isValidationEnabledBinding;
		private Binding minWidthBinding;
		private Binding paddingBinding;
		private Binding soundBinding;
		private Binding styleBinding;
		/// <summary>
		/// Besides its binding role, this field is what IsValidationEnabled changes when the flag
		/// flips.
		/// </summary>
		private Binding textBinding;
		private Binding textColorBinding;
		private Binding textPressColorBinding;
		private Binding textPaddingBinding;
		private Binding textFontBinding;
		private Binding textFormatBinding;
		private Binding progressStartColorBinding;
		private Binding progressEndColorBinding;
		private Binding imageAlignmentBinding;
	}
}
