/*
 * Wraps a native table cell so that each visual setting of a row can be read, written and watched
 * through one object, and so that most settings can be fed by a data binding. Plain properties
 * forward straight to the view, and most of them write and raise PropertyChanged only when the new
 * value differs. Each binding property disposes the binding it replaces, then points the new one
 * at the matching plain property by name and pushes the current source value through that
 * property's setter. The Update methods are the usual way to rebind a row. On the first call they
 * create a binding through the binding property; on later calls they re-point the same object, or
 * swap in a new one when the installed kind cannot be reused. OnDisposed clears every binding
 * through those same setters before the base class disposes.
 */
namespace Dorladex.Controls
{
	using System;
	using Data;

	/// <summary>
	/// Wraps an MBTableViewCell and exposes its visual state as properties that raise change
	/// notifications. Most properties can be driven by a replaceable binding that targets this
	/// wrapper. Each binding field holds at most one live binding per property, and this class
	/// disposes it when it is replaced or when the wrapper is disposed.
	/// </summary>
	internal class TableViewCell
		: Control<MBTableViewCell>
	{
		/// <summary>
		/// The command and the sound live on the wrapper, not on the view, so clearing them here in
		/// OnDisposed is the only cleanup they get.
		/// </summary>
		private ICommand command;
		/// <summary>
		/// Held only on the wrapper and never passed to the view by this class, so Sound returns
		/// whatever was last assigned, and null until something assigns it.
		/// </summary>
		private MBSound sound;

		/// <summary>
		/// The one binding field whose target, Sound, is stored on the wrapper rather than on the
		/// view. Values it delivers change the sound field and leave the native cell untouched.
		/// </summary>
		private Binding soundBinding;

		/// <summary>
		/// Fields typed BindingBase can hold either a plain Binding or another kind, such as
		/// MultiBinding, so their Update methods check the runtime type before casting.
		/// </summary>
		private BindingBase textBinding;
		/// <summary>
		/// Every binding field changes only inside its own property setter. The Update methods
		/// either call that setter or mutate the object already stored, so the
		/// dispose-before-replace step runs on every swap, including those made from OnDisposed.
		/// </summary>
		private Binding textAlignmentBinding;
		/// <summary>
		/// Fields typed Binding skip the MultiBinding check that their BindingBase neighbours get.
		/// Their Update methods re-point whatever object they find and never swap it out.
		/// </summary>
		private Binding textColorBinding;
		private Binding textFontBinding;
		private Binding textPaddingBinding;

		/// <summary>
		/// Typed BindingBase, so it may hold a MultiBinding. UpdateDetailsTextBinding replaces that
		/// kind with a plain Binding instead of re-pointing it.
		/// </summary>
		private BindingBase detailsTextBinding;
		private BindingBase detailsTextColorBinding;
		private Binding detailsTextPressColorBinding;

		private Binding annotationTextBinding;

		/// <summary>
		/// Values this binding delivers go through the AdornerImage setter, so each changed image
		/// can also trigger the ancestor layout pass that setter requests.
		/// </summary>
		private BindingBase adornerImageBinding;
		private Binding adornerImageColorBinding;
		private Binding adornerImagePressColorBinding;
		/// <summary>
		/// The adorner image visibility binding is typed BindingBase, but the rotation binding
		/// below is a plain Binding. Only the first can take a MultiBinding, and only its Update
		/// method checks for one.
		/// </summary>
		private BindingBase isAdornerImageVisibleBinding;
		private Binding isAdornerImageRotatingBinding;

		private Binding adornerTextBinding;
		private Binding adornerExtraTextBinding;
		private BindingBase adornerTextColorBinding;
		private Binding adornerTextPressColorBinding;
		private BindingBase isAdornerTextVisibleBinding;
		private Binding adornerTextLabelBinding;

		/// <summary>
		/// This is the only binding that can also hold a ThreadedBinding, which lets the image be
		/// produced by an IThreadedValueConverter.
		/// </summary>
		private BindingBase imageBinding;
		/// <summary>
		/// Typed BindingBase like imageBinding, but UpdateImageColorBinding only ever creates a
		/// plain Binding. The ThreadedBinding switch applies to the image alone.
		/// </summary>
		private BindingBase imageColorBinding;
		private Binding imagePressColorBinding;
		private Binding isImageVisibleBinding;

		private BindingBase annotationTextColorBinding;
		private Binding isGrayedOutBinding;
		private Binding isAdornerBarVisibleBinding;
		private BindingBase adornerBarColorBinding;
		private Binding isBorderVisibleBinding;
		private Binding isEnabledBinding;
		private Binding isProgressVisibleBinding;
		private Binding progressStyleBinding;

		private BindingBase annotationImageBinding;
		private BindingBase annotationImageColorBinding;
		private Binding isAnnotationImageVisibleBinding;
		private Binding hasLargeAnnotationImageBinding;

		/// <summary>
		/// Feeds the overridden BackgroundColor property, so a bound color ends up on the cell's
		/// own background through the same change check as a direct assignment.
		/// </summary>
		private BindingBase backgroundColorBinding;
		private Binding borderStyleBinding;

		private Binding secondaryAdornerTextBinding;
		private Binding secondaryAdornerExtraTextBinding;
		private Binding secondaryAdornerTextLabelBinding;

		/// <summary>
		/// Wraps an existing native cell; every view-backed property reads and writes that cell
		/// directly, so the wrapper keeps no separate copy of the state.
		/// </summary>
		public TableViewCell(MBTableViewCell cell)
			: base(cell)
		{
		}

		/// <summary>
		/// Creates its own native cell for callers that have none to wrap.
		/// </summary>
		public TableViewCell()
			: this(new MBTableViewCell())
		{
		}

		/// <summary>
		/// Forwards to the view and keeps no copy. A value that other code writes to the cell shows
		/// up here at once, but it raises no notification from this wrapper.
		/// </summary>
		public MBColor PaletteColor
		{
			get
			{
				return View.PaletteColor;
			}

			set
			{
				// The change check keeps an unchanged value from reaching the view or raising
				// PropertyChanged.
				if (!MBColor.Equals(View.PaletteColor, value))
				{
					// In every setter of this class the new value is stored before
					// OnPropertyChanged runs, so a handler that reads the property back already
					// sees the new value.
					View.PaletteColor = value;
					OnPropertyChanged("PaletteColor");
				}
			}
		}

		public bool IsTransparent
		{
			get
			{
				return View.IsTransparent;
			}

			set
			{
				// Plain bool comparison: setting the same flag twice in a row writes and notifies
				// only the first time.
				if (View.IsTransparent != value)
				{
					View.IsTransparent = value;
					OnPropertyChanged("IsTransparent");
				}
			}
		}

		/// <summary>
		/// String != compares by value and accepts null on either side. Null and an empty string
		/// count as different, so switching between them writes to the view and notifies.
		/// </summary>
		public string AdornerTextLabel
		{
			get
			{
				return View.AdornerTextLabel;
			}

			set
			{
				if (View.AdornerTextLabel != value)
				{
					View.AdornerTextLabel = value;
					OnPropertyChanged("AdornerTextLabel");
				}
			}
		}

		/// <summary>
		/// The wrapper takes ownership of a binding assigned here. It disposes it when another
		/// binding replaces it, when null is assigned, or from OnDisposed, so a caller that keeps a
		/// reference should stop using it after any of these.
		/// </summary>
		public Binding AdornerTextLabelBinding
		{
			get
			{
				return adornerTextLabelBinding;
			}

			set
			{
				// Comparison is by reference. Assigning the binding that is already installed does
				// nothing, so that binding is not disposed and then reused.
				if (adornerTextLabelBinding != value)
				{
					// The old binding is disposed before the new one is stored, so it can no
					// longer write into this wrapper after it has been replaced.
					if (adornerTextLabelBinding != null)
					{
						adornerTextLabelBinding.Dispose();
					}

					adornerTextLabelBinding = value;

					if (adornerTextLabelBinding != null)
					{
						// Target and TargetPath must be set before UpdateTarget, because
						// UpdateTarget writes the source value into the property named by
						// TargetPath on this object.
						adornerTextLabelBinding.Target = this;
						adornerTextLabelBinding.TargetPath = "AdornerTextLabel";

						// Pushes the current source value at once, so the row shows bound data
						// without waiting for the source to change.
						adornerTextLabelBinding.UpdateTarget();
					}

					// Raised after the new binding is in place and has updated, so listeners see
					// the final state. Assigning null detaches and still notifies.
					OnPropertyChanged("AdornerTextLabelBinding");
				}
			}
		}

		/// <summary>
		/// Second adorner label on the cell, with the same forward, compare and notify steps as
		/// AdornerTextLabel.
		/// </summary>
		public string SecondaryAdornerTextLabel
		{
			get
			{
				return View.SecondaryAdornerTextLabel;
			}

			set
			{
				if (View.SecondaryAdornerTextLabel != value)
				{
					View.SecondaryAdornerTextLabel = value;
					OnPropertyChanged("SecondaryAdornerTextLabel");
				}
			}
		}

		/// <summary>
		/// Same steps as AdornerTextLabelBinding. Only the TargetPath string differs, and it must
		/// match the property name above, because UpdateTarget writes into the property with that
		/// name.
		/// </summary>
		public Binding SecondaryAdornerTextLabelBinding
		{
			get
			{
				return secondaryAdornerTextLabelBinding;
			}

			set
			{
				if (secondaryAdornerTextLabelBinding != value)
				{
					if (secondaryAdornerTextLabelBinding != null)
					{
						secondaryAdornerTextLabelBinding.Dispose();
					}

					secondaryAdornerTextLabelBinding = value;

					if (secondaryAdornerTextLabelBinding != null)
					{
						secondaryAdornerTextLabelBinding.Target = this;
						// This literal is not checked by the compiler. If the property above is
						// renamed, it has to change with it.
						secondaryAdornerTextLabelBinding.TargetPath = "SecondaryAdornerTextLabel";

						secondaryAdornerTextLabelBinding.UpdateTarget();
					}

					OnPropertyChanged("SecondaryAdornerTextLabelBinding");
				}
			}
		}

		/// <summary>
		/// Forwards to the view. SecondaryAdornerTextBinding and UpdateSecondaryAdornerTextBinding
		/// drive it through this setter.
		/// </summary>
		public string SecondaryAdornerText
		{
			get
			{
				return View.SecondaryAdornerText;
			}

			set
			{
				if (View.SecondaryAdornerText != value)
				{
					View.SecondaryAdornerText = value;
					OnPropertyChanged("SecondaryAdornerText");
				}
			}
		}

		public Binding SecondaryAdornerTextBinding
		{
			get
			{
				return secondaryAdornerTextBinding;
			}

			set
			{
				if (secondaryAdornerTextBinding != value)
				{
					if (secondaryAdornerTextBinding != null)
					{
						secondaryAdornerTextBinding.Dispose();
					}

					secondaryAdornerTextBinding = value;

					if (secondaryAdornerTextBinding != null)
					{
						secondaryAdornerTextBinding.Target = this;
						secondaryAdornerTextBinding.TargetPath = "SecondaryAdornerText";

						secondaryAdornerTextBinding.UpdateTarget();
					}

					// The order of notifications matters here. UpdateTarget has already run the
					// SecondaryAdornerText setter, which notifies if the value changed, so that
					// notice reaches listeners before this one for the binding.
					OnPropertyChanged("SecondaryAdornerTextBinding");
				}
			}
		}

		/// <summary>
		/// Extra text for the secondary adorner. A null value is compared and stored like any other
		/// string.
		/// </summary>
		public string SecondaryAdornerExtraText
		{
			get
			{
				return View.SecondaryAdornerExtraText;
			}

			set
			{
				if (View.SecondaryAdornerExtraText != value)
				{
					View.SecondaryAdornerExtraText = value;
					OnPropertyChanged("SecondaryAdornerExtraText");
				}
			}
		}

		public Binding SecondaryAdornerExtraTextBinding
		{
			get
			{
				return secondaryAdornerExtraTextBinding;
			}

			set
			{
				if (secondaryAdornerExtraTextBinding != value)
				{
					if (secondaryAdornerExtraTextBinding != null)
					{
						secondaryAdornerExtraTextBinding.Dispose();
					}

					secondaryAdornerExtraTextBinding = value;

					if (secondaryAdornerExtraTextBinding != null)
					{
						secondaryAdornerExtraTextBinding.Target = this;
						secondaryAdornerExtraTextBinding.TargetPath = "SecondaryAdornerExtraText";

						secondaryAdornerExtraTextBinding.UpdateTarget();
					}

					OnPropertyChanged("SecondaryAdornerExtraTextBinding");
				}
			}
		}

		/// <summary>
		/// Compared with the static MBImage.Equals, as AdornerImage and Image are. An image that
		/// this method reports as equal to the current one leaves the view and listeners alone.
		/// </summary>
		public MBImage AnnotationImage
		{
			get
			{
				return View.AnnotationImage;
			}

			set
			{
				if (!MBImage.Equals(View.AnnotationImage, value))
				{
					View.AnnotationImage = value;
					OnPropertyChanged("AnnotationImage");
				}
			}
		}

		public BindingBase AnnotationImageBinding
		{
			get
			{
				return annotationImageBinding;
			}

			set
			{
				// Same replace-and-dispose pattern as the other binding properties, but on
				// BindingBase, so a MultiBinding can be assigned here as well.
				if (value != annotationImageBinding)
				{
					if (annotationImageBinding != null)
					{
						annotationImageBinding.Dispose();
					}

					annotationImageBinding = value;

					if (annotationImageBinding != null)
					{
						annotationImageBinding.Target = this;
						annotationImageBinding.TargetPath = "AnnotationImage";

						// The same call is made through BindingBase whether a plain Binding or a
						// MultiBinding was assigned, so the kind of binding decides how the value
						// is produced.
						annotationImageBinding.UpdateTarget();
					}

					OnPropertyChanged("AnnotationImageBinding");
				}
			}
		}

		/// <summary>
		/// Tint for the annotation image, compared with the MBColor != operator before anything is
		/// written.
		/// </summary>
		public MBColor AnnotationImageColor
		{
			get
			{
				return View.AnnotationImageColor;
			}

			set
			{
				if (View.AnnotationImageColor != value)
				{
					View.AnnotationImageColor = value;
					OnPropertyChanged("AnnotationImageColor");
				}
			}
		}

		/// <summary>
		/// Typed BindingBase, so UpdateAnnotationImageColorBinding may find a MultiBinding here and
		/// replace it with a plain Binding.
		/// </summary>
		public BindingBase AnnotationImageColorBinding
		{
			get
			{
				return annotationImageColorBinding;
			}

			set
			{
				if (annotationImageColorBinding != value)
				{
					if (annotationImageColorBinding != null)
					{
						annotationImageColorBinding.Dispose();
					}

					annotationImageColorBinding = value;

					if (annotationImageColorBinding != null)
					{
						annotationImageColorBinding.Target = this;
						annotationImageColorBinding.TargetPath = "AnnotationImageColor";

						annotationImageColorBinding.UpdateTarget();
					}

					OnPropertyChanged("AnnotationImageColorBinding");
				}
			}
		}

		/// <summary>
		/// Visibility of the annotation image. IsAnnotationImageVisibleBinding and its Update
		/// method drive it through this setter.
		/// </summary>
		public bool IsAnnotationImageVisible
		{
			get
			{
				return View.IsAnnotationImageVisible;
			}

			set
			{
				if (View.IsAnnotationImageVisible != value)
				{
					View.IsAnnotationImageVisible = value;
					OnPropertyChanged("IsAnnotationImageVisible");
				}
			}
		}

		public Binding IsAnnotationImageVisibleBinding
		{
			get
			{
				return isAnnotationImageVisibleBinding;
			}

			set
			{
				if (isAnnotationImageVisibleBinding != value)
				{
					if (isAnnotationImageVisibleBinding != null)
					{
						isAnnotationImageVisibleBinding.Dispose();
					}

					isAnnotationImageVisibleBinding = value;

					if (isAnnotationImageVisibleBinding != null)
					{
						isAnnotationImageVisibleBinding.Target = this;
						isAnnotationImageVisibleBinding.TargetPath = "IsAnnotationImageVisible";

						isAnnotationImageVisibleBinding.UpdateTarget();
					}

					OnPropertyChanged("IsAnnotationImageVisibleBinding");
				}
			}
		}

		/// <summary>
		/// The value is placed on the left of the comparison. For bool this is the same test as in
		/// the other setters.
		/// </summary>
		public bool HasLargeAnnotationImage
		{
			get
			{
				return View.HasLargeAnnotationImage;
			}

			set
			{
				if (value != View.HasLargeAnnotationImage)
				{
					View.HasLargeAnnotationImage = value;
					OnPropertyChanged("HasLargeAnnotationImage");
				}
			}
		}

		public Binding HasLargeAnnotationImageBinding
		{
			get
			{
				return hasLargeAnnotationImageBinding;
			}

			set
			{
				// Same pattern as above. This setter raises no PropertyChanged for the binding
				// itself; only the bound property notifies.
				if (value != hasLargeAnnotationImageBinding)
				{
					if (hasLargeAnnotationImageBinding != null)
					{
						hasLargeAnnotationImageBinding.Dispose();
					}

					hasLargeAnnotationImageBinding = value;

					if (hasLargeAnnotationImageBinding != null)
					{
						hasLargeAnnotationImageBinding.Target = this;
						hasLargeAnnotationImageBinding.TargetPath = "HasLargeAnnotationImage";

						hasLargeAnnotationImageBinding.UpdateTarget();
					}
				}
			}
		}

		/// <summary>
		/// Reads and writes the view's enabled flag. IsEnabledBinding and UpdateIsEnabledBinding
		/// drive the same property.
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
					OnPropertyChanged("IsEnabled");
				}
			}
		}

		/// <summary>
		/// Extra text shown beside the adorner text. It is written only when the new string differs
		/// by value.
		/// </summary>
		public string AdornerExtraText
		{
			get
			{
				return View.AdornerExtraText;
			}

			set
			{
				if (View.AdornerExtraText != value)
				{
					View.AdornerExtraText = value;
					OnPropertyChanged("AdornerExtraText");
				}
			}
		}

		public Binding AdornerExtraTextBinding
		{
			get
			{
				return adornerExtraTextBinding;
			}

			set
			{
				if (adornerExtraTextBinding != value)
				{
					if (adornerExtraTextBinding != null)
					{
						adornerExtraTextBinding.Dispose();
					}

					adornerExtraTextBinding = value;

					if (adornerExtraTextBinding != null)
					{
						adornerExtraTextBinding.Target = this;
						adornerExtraTextBinding.TargetPath = "AdornerExtraText";

						adornerExtraTextBinding.UpdateTarget();
					}

					OnPropertyChanged("AdornerExtraTextBinding");
				}
			}
		}

		/// <summary>
		/// The start and end progress colors are separate properties, so setting both raises two
		/// notifications, one for each name.
		/// </summary>
		public MBColor ProgressColorEnd
		{
			get
			{
				return View.ProgressColorEnd;
			}

			set
			{
				if (View.ProgressColorEnd != value)
				{
					View.ProgressColorEnd = value;
					OnPropertyChanged("ProgressColorEnd");
				}
			}
		}

		public MBColor ProgressColorStart
		{
			get
			{
				return View.ProgressColorStart;
			}

			set
			{
				if (View.ProgressColorStart != value)
				{
					View.ProgressColorStart = value;
					OnPropertyChanged("ProgressColorStart");
				}
			}
		}

		/// <summary>
		/// Progress style enum. Because the comparison is by enum value, reassigning the current
		/// style does nothing.
		/// </summary>
		public MBProgressCircleStyle ProgressStyle
		{
			get
			{
				return View.ProgressStyle;
			}

			set
			{
				if (View.ProgressStyle != value)
				{
					View.ProgressStyle = value;
					OnPropertyChanged("ProgressStyle");
				}
			}
		}

		public Binding ProgressStyleBinding
		{
			get
			{
				return progressStyleBinding;
			}

			set
			{
				if (progressStyleBinding != value)
				{
					if (progressStyleBinding != null)
					{
						progressStyleBinding.Dispose();
					}

					progressStyleBinding = value;

					if (progressStyleBinding != null)
					{
						progressStyleBinding.Target = this;
						progressStyleBinding.TargetPath = "ProgressStyle";

						progressStyleBinding.UpdateTarget();
					}

					OnPropertyChanged("ProgressStyleBinding");
				}
			}
		}

		/// <summary>
		/// Visibility of the progress indicator. It can also be bound through
		/// IsProgressVisibleBinding or UpdateIsProgressVisibleBinding.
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
					OnPropertyChanged("IsProgressVisible");
				}
			}
		}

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
						isProgressVisibleBinding.TargetPath = "IsProgressVisible";

						isProgressVisibleBinding.UpdateTarget();
					}

					OnPropertyChanged("IsProgressVisibleBinding");
				}
			}
		}

		/// <summary>
		/// Targets IsEnabled and raises its own notification at the end, unlike several binding
		/// setters further down that end without one.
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
						isEnabledBinding.TargetPath = "IsEnabled";

						isEnabledBinding.UpdateTarget();
					}

					OnPropertyChanged("IsEnabledBinding");
				}
			}
		}

		/// <summary>
		/// Border visibility forwards to the view. The border colors and the border style are
		/// separate properties below.
		/// </summary>
		public bool IsBorderVisible
		{
			get
			{
				return View.IsBorderVisible;
			}

			set
			{
				if (View.IsBorderVisible != value)
				{
					View.IsBorderVisible = value;
					OnPropertyChanged("IsBorderVisible");
				}
			}
		}

		public Binding IsBorderVisibleBinding
		{
			get
			{
				return isBorderVisibleBinding;
			}

			set
			{
				if (isBorderVisibleBinding != value)
				{
					if (isBorderVisibleBinding != null)
					{
						isBorderVisibleBinding.Dispose();
					}

					isBorderVisibleBinding = value;

					if (isBorderVisibleBinding != null)
					{
						isBorderVisibleBinding.Target = this;
						isBorderVisibleBinding.TargetPath = "IsBorderVisible";

						isBorderVisibleBinding.UpdateTarget();
					}

					OnPropertyChanged("IsBorderVisibleBinding");
				}
			}
		}

		/// <summary>
		/// The value is on the left again. This is the same test as View.IsAdornerBarVisible !=
		/// value.
		/// </summary>
		public bool IsAdornerBarVisible
		{
			get
			{
				return View.IsAdornerBarVisible;
			}

			set
			{
				if (value != View.IsAdornerBarVisible)
				{
					View.IsAdornerBarVisible = value;
					OnPropertyChanged("IsAdornerBarVisible");
				}
			}
		}

		public Binding IsAdornerBarVisibleBinding
		{
			get
			{
				return isAdornerBarVisibleBinding;
			}

			set
			{
				if (isAdornerBarVisibleBinding != value)
				{
					if (isAdornerBarVisibleBinding != null)
					{
						isAdornerBarVisibleBinding.Dispose();
					}

					isAdornerBarVisibleBinding = value;

					if (isAdornerBarVisibleBinding != null)
					{
						isAdornerBarVisibleBinding.Target = this;
						isAdornerBarVisibleBinding.TargetPath = "IsAdornerBarVisible";

						// Binding setters without a trailing OnPropertyChanged still update the
						// target, so bound values appear, but nothing observes the swap of the
						// binding object itself.
						isAdornerBarVisibleBinding.UpdateTarget();
					}
				}
			}
		}

		/// <summary>
		/// Color of the adorner bar, compared with the MBColor != operator before the view is
		/// written.
		/// </summary>
		public MBColor AdornerBarColor
		{
			get
			{
				return View.AdornerBarColor;
			}

			set
			{
				if (value != View.AdornerBarColor)
				{
					View.AdornerBarColor = value;
					OnPropertyChanged("AdornerBarColor");
				}
			}
		}

		/// <summary>
		/// Typed BindingBase, so it accepts a MultiBinding. Like IsAdornerBarVisibleBinding above,
		/// it ends without a notification for the binding itself.
		/// </summary>
		public BindingBase AdornerBarColorBinding
		{
			get
			{
				return adornerBarColorBinding;
			}

			set
			{
				if (value != adornerBarColorBinding)
				{
					if (adornerBarColorBinding != null)
					{
						adornerBarColorBinding.Dispose();
					}

					adornerBarColorBinding = value;

					if (adornerBarColorBinding != null)
					{
						adornerBarColorBinding.Target = this;
						adornerBarColorBinding.TargetPath = "AdornerBarColor";

						adornerBarColorBinding.UpdateTarget();
					}
				}
			}
		}

		/// <summary>
		/// Overrides the base Control member. Code that holds this object as its base type still
		/// reads and writes the cell's own background color.
		/// </summary>
		public override MBColor BackgroundColor
		{
			get
			{
				return View.BackgroundColor;
			}

			set
			{
				if (View.BackgroundColor != value)
				{
					View.BackgroundColor = value;
					OnPropertyChanged("BackgroundColor");
				}
			}
		}

		/// <summary>
		/// Binds the overridden BackgroundColor through its TargetPath, so bound colors pass
		/// through the change check in that setter.
		/// </summary>
		public BindingBase BackgroundColorBinding
		{
			get
			{
				return backgroundColorBinding;
			}

			set
			{
				if (backgroundColorBinding != value)
				{
					if (backgroundColorBinding != null)
					{
						backgroundColorBinding.Dispose();
					}

					backgroundColorBinding = value;

					if (backgroundColorBinding != null)
					{
						backgroundColorBinding.Target = this;
						backgroundColorBinding.TargetPath = "BackgroundColor";

						backgroundColorBinding.UpdateTarget();
					}

					OnPropertyChanged("BackgroundColorBinding");
				}
			}
		}

		/// <summary>
		/// The pressed colors of background and border have no binding field in this class, so they
		/// change only through direct assignment.
		/// </summary>
		public MBColor BackgroundPressColor
		{
			get
			{
				return View.BackgroundPressColor;
			}

			set
			{
				if (value != View.BackgroundPressColor)
				{
					View.BackgroundPressColor = value;
					OnPropertyChanged("BackgroundPressColor");
				}
			}
		}

		/// <summary>
		/// Border color for the normal state. BorderPressColor below holds the pressed one.
		/// </summary>
		public MBColor BorderColor
		{
			get
			{
				return View.BorderColor;
			}

			set
			{
				if (value != View.BorderColor)
				{
					View.BorderColor = value;
					OnPropertyChanged("BorderColor");
				}
			}
		}

		public MBColor BorderPressColor
		{
			get
			{
				return View.BorderPressColor;
			}

			set
			{
				if (value != View.BorderPressColor)
				{
					View.BorderPressColor = value;
					OnPropertyChanged("BorderPressColor");
				}
			}
		}

		/// <summary>
		/// Border style enum for the cell. BorderStyleBinding and UpdateBorderStyleBinding can
		/// drive it.
		/// </summary>
		public MBTableViewCellBorderStyle BorderStyle
		{
			get
			{
				return View.BorderStyle;
			}

			set
			{
				if (View.BorderStyle != value)
				{
					View.BorderStyle = value;
					OnPropertyChanged("BorderStyle");
				}
			}
		}

		public Binding BorderStyleBinding
		{
			get
			{
				return borderStyleBinding;
			}

			set
			{
				if (borderStyleBinding != value)
				{
					if (borderStyleBinding != null)
					{
						borderStyleBinding.Dispose();
					}

					borderStyleBinding = value;

					if (borderStyleBinding != null)
					{
						borderStyleBinding.Target = this;
						borderStyleBinding.TargetPath = "BorderStyle";

						borderStyleBinding.UpdateTarget();
					}

					OnPropertyChanged("BorderStyleBinding");
				}
			}
		}

		/// <summary>
		/// Selection state lives on the view. This class keeps no binding for it, so callers assign
		/// it directly.
		/// </summary>
		public bool IsSelected
		{
			get
			{
				return View.IsSelected;
			}

			set
			{
				if (value != View.IsSelected)
				{
					View.IsSelected = value;
					OnPropertyChanged("IsSelected");
				}
			}
		}

		public bool IsGrayedOut
		{
			get
			{
				return View.IsGrayedOut;
			}

			set
			{
				// Compares against the wrapper getter, which reads the view, so it is equivalent
				// to comparing with View.IsGrayedOut.
				if (value != IsGrayedOut)
				{
					View.IsGrayedOut = value;
					OnPropertyChanged("IsGrayedOut");
				}
			}
		}

		/// <summary>
		/// Bound values arrive through the IsGrayedOut setter, so its getter-based change check
		/// applies to them as well. Swapping the binding itself raises no notification.
		/// </summary>
		public Binding IsGrayedOutBinding
		{
			get
			{
				return isGrayedOutBinding;
			}

			set
			{
				if (value != isGrayedOutBinding)
				{
					if (isGrayedOutBinding != null)
					{
						isGrayedOutBinding.Dispose();
					}

					isGrayedOutBinding = value;

					if (isGrayedOutBinding != null)
					{
						isGrayedOutBinding.Target = this;
						isGrayedOutBinding.TargetPath = "IsGrayedOut";

						isGrayedOutBinding.UpdateTarget();
					}
				}
			}
		}

		/// <summary>
		/// Compares against its own getter, which reads the view, so this matches a direct check of
		/// View.GrayedOutTextColor.
		/// </summary>
		public MBColor GrayedOutTextColor
		{
			get
			{
				return View.GrayedOutTextColor;
			}

			set
			{
				if (value != GrayedOutTextColor)
				{
					View.GrayedOutTextColor = value;
					OnPropertyChanged("GrayedOutTextColor");
				}
			}
		}

		/// <summary>
		/// Grayed-out style enum, written only when it differs from the view's current value.
		/// </summary>
		public MBTableViewCellGrayedOutStyle GrayedOutStyle
		{
			get
			{
				return View.GrayedOutStyle;
			}

			set
			{
				if (value != GrayedOutStyle)
				{
					View.GrayedOutStyle = value;
					OnPropertyChanged("GrayedOutStyle");
				}
			}
		}

		public MBImage AdornerImage
		{
			get
			{
				return View.AdornerImage;
			}

			set
			{
				if (!MBImage.Equals(View.AdornerImage, value))
				{
					View.AdornerImage = value;

					// A new adorner image can change the cell's size. Layout is therefore
					// invalidated on each ancestor up to the containing MBTableView, not just on
					// the cell, so the table can re-measure the row.
					View.SetNeedsLayoutOnSuperviewsUntil(v => { return v is MBTableView; });

					OnPropertyChanged("AdornerImage");
				}
			}
		}

		/// <summary>
		/// Values from this binding go through the AdornerImage setter, so each new image also
		/// invalidates layout up to the MBTableView. Swapping the binding raises no notification
		/// for itself.
		/// </summary>
		public BindingBase AdornerImageBinding
		{
			get
			{
				return adornerImageBinding;
			}

			set
			{
				if (value != adornerImageBinding)
				{
					if (adornerImageBinding != null)
					{
						adornerImageBinding.Dispose();
					}

					adornerImageBinding = value;

					if (adornerImageBinding != null)
					{
						adornerImageBinding.Target = this;
						adornerImageBinding.TargetPath = "AdornerImage";

						adornerImageBinding.UpdateTarget();
					}
				}
			}
		}

		/// <summary>
		/// Tint applied to the adorner image. A plain Binding feeds it, so
		/// UpdateAdornerImageColorBinding never has to replace a MultiBinding.
		/// </summary>
		public MBColor AdornerImageColor
		{
			get
			{
				return View.AdornerImageColor;
			}

			set
			{
				if (value != View.AdornerImageColor)
				{
					View.AdornerImageColor = value;
					OnPropertyChanged("AdornerImageColor");
				}
			}
		}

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
						adornerImageColorBinding.TargetPath = "AdornerImageColor";

						adornerImageColorBinding.UpdateTarget();
					}

					OnPropertyChanged("AdornerImageColorBinding");
				}
			}
		}

		/// <summary>
		/// Tint used when the cell is pressed, kept separate from AdornerImageColor.
		/// </summary>
		public MBColor AdornerImagePressColor
		{
			get
			{
				return View.AdornerImagePressColor;
			}

			set
			{
				if (value != View.AdornerImagePressColor)
				{
					View.AdornerImagePressColor = value;
					OnPropertyChanged("AdornerImagePressColor");
				}
			}
		}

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
						adornerImagePressColorBinding.TargetPath = "AdornerImagePressColor";

						adornerImagePressColorBinding.UpdateTarget();
					}

					OnPropertyChanged("AdornerImagePressColorBinding");
				}
			}
		}

		public bool IsAdornerImageVisible
		{
			get
			{
				return View.IsAdornerImageVisible;
			}

			set
			{
				if (value != View.IsAdornerImageVisible)
				{
					View.IsAdornerImageVisible = value;
					// Visibility changes force a redraw of the cell, so the adorner appears or
					// disappears without waiting for another update.
					this.View.SetNeedsDisplay();
					OnPropertyChanged("IsAdornerImageVisible");
				}
			}
		}

		/// <summary>
		/// Bound values pass through the IsAdornerImageVisible setter, so each change they make
		/// also calls SetNeedsDisplay on the view.
		/// </summary>
		public BindingBase IsAdornerImageVisibleBinding
		{
			get
			{
				return isAdornerImageVisibleBinding;
			}

			set
			{
				if (value != isAdornerImageVisibleBinding)
				{
					if (isAdornerImageVisibleBinding != null)
					{
						isAdornerImageVisibleBinding.Dispose();
					}

					isAdornerImageVisibleBinding = value;

					if (isAdornerImageVisibleBinding != null)
					{
						isAdornerImageVisibleBinding.Target = this;
						isAdornerImageVisibleBinding.TargetPath = "IsAdornerImageVisible";

						isAdornerImageVisibleBinding.UpdateTarget();
					}
				}
			}
		}

		public MBThickness AdornerImagePadding
		{
			get
			{
				return View.AdornerImagePadding;
			}

			set
			{
				// No change check: every assignment writes to the view and raises PropertyChanged,
				// even when the value is equal.
				View.AdornerImagePadding = value;
				OnPropertyChanged("AdornerImagePadding");
			}
		}

		/// <summary>
		/// Whether the adorner image is centered. Unlike visibility and rotation, changing it
		/// requests no redraw from this wrapper.
		/// </summary>
		public bool IsAdornerImageCentered
		{
			get
			{
				return View.IsAdornerImageCentered;
			}

			set
			{
				if (value != View.IsAdornerImageCentered)
				{
					View.IsAdornerImageCentered = value;
					OnPropertyChanged("IsAdornerImageCentered");
				}
			}
		}

		public bool IsAdornerImageRotating
		{
			get
			{
				return View.IsAdornerImageRotating;
			}

			set
			{
				if (value != View.IsAdornerImageRotating)
				{
					View.IsAdornerImageRotating = value;
					// A redraw is requested so that starting or stopping rotation takes effect
					// immediately.
					this.View.SetNeedsDisplay();
					OnPropertyChanged("IsAdornerImageRotating");
				}
			}
		}

		/// <summary>
		/// Values pushed here go through IsAdornerImageRotating, which calls SetNeedsDisplay
		/// whenever the flag flips.
		/// </summary>
		public Binding IsAdornerImageRotatingBinding
		{
			get
			{
				return isAdornerImageRotatingBinding;
			}

			set
			{
				if (value != isAdornerImageRotatingBinding)
				{
					if (isAdornerImageRotatingBinding != null)
					{
						isAdornerImageRotatingBinding.Dispose();
					}

					isAdornerImageRotatingBinding = value;

					if (isAdornerImageRotatingBinding != null)
					{
						isAdornerImageRotatingBinding.Target = this;
						isAdornerImageRotatingBinding.TargetPath = "IsAdornerImageRotating";

						isAdornerImageRotatingBinding.UpdateTarget();
					}
				}
			}
		}

		/// <summary>
		/// Main image of the cell, compared with MBImage.Equals like the other image properties.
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
					OnPropertyChanged("Image");
				}
			}
		}

		/// <summary>
		/// May hold a Binding, a MultiBinding or a ThreadedBinding. The setter works only through
		/// BindingBase, so it disposes and targets any of them the same way, and no notification
		/// follows the swap.
		/// </summary>
		public BindingBase ImageBinding
		{
			get
			{
				return imageBinding;
			}

			set
			{
				if (value != imageBinding)
				{
					if (imageBinding != null)
					{
						imageBinding.Dispose();
					}

					imageBinding = value;

					if (imageBinding != null)
					{
						imageBinding.Target = this;
						imageBinding.TargetPath = "Image";

						imageBinding.UpdateTarget();
					}
				}
			}
		}

		/// <summary>
		/// Tint for the main image. ImageColorBinding and UpdateImageColorBinding drive it.
		/// </summary>
		public MBColor ImageColor
		{
			get
			{
				return View.ImageColor;
			}

			set
			{
				if (value != View.ImageColor)
				{
					View.ImageColor = value;
					OnPropertyChanged("ImageColor");
				}
			}
		}

		public BindingBase ImageColorBinding
		{
			get
			{
				return imageColorBinding;
			}

			set
			{
				if (value != imageColorBinding)
				{
					if (imageColorBinding != null)
					{
						imageColorBinding.Dispose();
					}

					imageColorBinding = value;

					if (imageColorBinding != null)
					{
						imageColorBinding.Target = this;
						imageColorBinding.TargetPath = "ImageColor";

						// Goes through the property getter, which returns the field just assigned,
						// so this is the same object as imageColorBinding.
						ImageColorBinding.UpdateTarget();
					}
				}
			}
		}

		/// <summary>
		/// Tint used for the main image while the cell is pressed.
		/// </summary>
		public MBColor ImagePressColor
		{
			get
			{
				return View.ImagePressColor;
			}

			set
			{
				if (value != View.ImagePressColor)
				{
					View.ImagePressColor = value;
					OnPropertyChanged("ImagePressColor");
				}
			}
		}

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
						imagePressColorBinding.TargetPath = "ImagePressColor";

						imagePressColorBinding.UpdateTarget();
					}

					OnPropertyChanged("ImagePressColorBinding");
				}
			}
		}

		/// <summary>
		/// Alignment enum for the main image. It has no binding in this class.
		/// </summary>
		public MBTableViewCellImageAlignment ImageAlignment
		{
			get
			{
				return View.ImageAlignment;
			}

			set
			{
				if (value != View.ImageAlignment)
				{
					View.ImageAlignment = value;
					OnPropertyChanged("ImageAlignment");
				}
			}
		}

		/// <summary>
		/// Visibility of the main image. IsImageVisibleBinding drives it through this setter.
		/// </summary>
		public bool IsImageVisible
		{
			get
			{
				return View.IsImageVisible;
			}

			set
			{
				if (value != View.IsImageVisible)
				{
					View.IsImageVisible = value;
					OnPropertyChanged("IsImageVisible");
				}
			}
		}

		public Binding IsImageVisibleBinding
		{
			get
			{
				return isImageVisibleBinding;
			}

			set
			{
				if (value != isImageVisibleBinding)
				{
					if (isImageVisibleBinding != null)
					{
						isImageVisibleBinding.Dispose();
					}

					isImageVisibleBinding = value;

					if (isImageVisibleBinding != null)
					{
						isImageVisibleBinding.Target = this;
						isImageVisibleBinding.TargetPath = "IsImageVisible";

						isImageVisibleBinding.UpdateTarget();
					}
				}
			}
		}

		/// <summary>
		/// Compared by reference, as != on an interface type is, so assigning the same command
		/// instance again raises nothing.
		/// </summary>
		public ICommand Command
		{
			get
			{
				return command;
			}

			set
			{
				if (command != value)
				{
					command = value;
					OnPropertyChanged("Command");
				}
			}
		}

		/// <summary>
		/// Held on the wrapper like Command. SoundBinding writes into this setter, so bound sounds
		/// also pass the change check.
		/// </summary>
		public MBSound Sound
		{
			get
			{
				return sound;
			}

			set
			{
				if (sound != value)
				{
					sound = value;
					OnPropertyChanged("Sound");
				}
			}
		}

		/// <summary>
		/// Ends without a notification for the binding itself. Bound values still notify through
		/// Sound.
		/// </summary>
		public Binding SoundBinding
		{
			get
			{
				return soundBinding;
			}

			set
			{
				if (value != soundBinding)
				{
					if (soundBinding != null)
					{
						soundBinding.Dispose();
					}

					soundBinding = value;

					if (soundBinding != null)
					{
						soundBinding.Target = this;
						soundBinding.TargetPath = "Sound";

						soundBinding.UpdateTarget();
					}
				}
			}
		}

		/// <summary>
		/// Row and Section are read-only here; the position is owned by the view and comes from the
		/// table that hosts it.
		/// </summary>
		public int Row
		{
			// Read from the view on each access, so it always reports whatever position the view
			// currently holds.
			get
			{
				return View.Row;
			}
		}

		/// <summary>
		/// Has the same read-only, forward-to-view form as Row.
		/// </summary>
		public int Section
		{
			get
			{
				return View.Section;
			}
		}

		/// <summary>
		/// Outer padding of the cell. TextPadding below is a separate value that applies only to
		/// the text.
		/// </summary>
		public MBThickness Padding
		{
			get
			{
				return View.Padding;
			}

			set
			{
				// Like AdornerImagePadding, this always assigns and notifies, with no change
				// check.
				View.Padding = value;

				// Padding changes the cell's measured size, so layout is invalidated up to the
				// owning MBTableView, as for AdornerImage.
				View.SetNeedsLayoutOnSuperviewsUntil(v => { return v is MBTableView; });

				OnPropertyChanged("Padding");
			}
		}

		/// <summary>
		/// The cell's main text. The check reads Text through its getter, which returns the view's
		/// value, so an equal string leaves everything unchanged.
		/// </summary>
		public string Text
		{
			get
			{
				return View.Text;
			}

			set
			{
				if (value != Text)
				{
					View.Text = value;
					OnPropertyChanged("Text");
				}
			}
		}

		/// <summary>
		/// Raises the notification for TextBinding after the new binding has pushed its value, so
		/// Text's own notification, when the value changed, reaches listeners first.
		/// </summary>
		public BindingBase TextBinding
		{
			get
			{
				return textBinding;
			}

			set
			{
				if (value != textBinding)
				{
					if (textBinding != null)
					{
						textBinding.Dispose();
					}

					textBinding = value;

					if (textBinding != null)
					{
						textBinding.Target = this;
						textBinding.TargetPath = "Text";

						textBinding.UpdateTarget();
					}

					OnPropertyChanged("TextBinding");
				}
			}
		}

		/// <summary>
		/// Text alignment enum. TextAlignmentBinding below is its bound form.
		/// </summary>
		public MBTableViewCellTextAlignment TextAlignment
		{
			get
			{
				return View.TextAlignment;
			}

			set
			{
				if (View.TextAlignment != value)
				{
					View.TextAlignment = value;
					OnPropertyChanged("TextAlignment");
				}
			}
		}

		public Binding TextAlignmentBinding
		{
			get
			{
				return textAlignmentBinding;
			}

			set
			{
				if (textAlignmentBinding != value)
				{
					if (textAlignmentBinding != null)
					{
						textAlignmentBinding.Dispose();
					}

					textAlignmentBinding = value;

					if (textAlignmentBinding != null)
					{
						textAlignmentBinding.Target = this;
						textAlignmentBinding.TargetPath = "TextAlignment";

						textAlignmentBinding.UpdateTarget();
					}

					OnPropertyChanged("TextAlignmentBinding");
				}
			}
		}

		public MBColor TextColor
		{
			get
			{
				return View.TextColor;
			}

			set
			{
				if (value != TextColor)
				{
					View.TextColor = value;
					OnPropertyChanged("TextColor");
				}
			}
		}

		/// <summary>
		/// Ends without a notification for the binding itself. Values still reach TextColor and
		/// notify from there.
		/// </summary>
		public Binding TextColorBinding
		{
			get
			{
				return textColorBinding;
			}

			set
			{
				if (value != textColorBinding)
				{
					if (textColorBinding != null)
					{
						textColorBinding.Dispose();
					}

					textColorBinding = value;

					if (textColorBinding != null)
					{
						textColorBinding.Target = this;
						textColorBinding.TargetPath = "TextColor";

						textColorBinding.UpdateTarget();
					}
				}
			}
		}

		/// <summary>
		/// Text color for the pressed state, compared against its own getter like TextColor.
		/// </summary>
		public MBColor TextPressColor
		{
			get
			{
				return View.TextPressColor;
			}

			set
			{
				if (value != TextPressColor)
				{
					View.TextPressColor = value;
					OnPropertyChanged("TextPressColor");
				}
			}
		}

		/// <summary>
		/// MBFont is compared with !=, which is reference equality unless MBFont declares its own
		/// operator. In that case two separately built but matching fonts would count as a change.
		/// </summary>
		public MBFont TextFont
		{
			get
			{
				return View.TextFont;
			}

			set
			{
				if (value != TextFont)
				{
					View.TextFont = value;
					OnPropertyChanged("TextFont");
				}
			}
		}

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
						textFontBinding.TargetPath = "TextFont";

						textFontBinding.UpdateTarget();
					}
				}
			}
		}

		/// <summary>
		/// Text flow setting forwarded to the view. It has no binding in this class.
		/// </summary>
		public MBTextFlow TextFlow
		{
			get
			{
				return View.TextFlow;
			}

			set
			{
				if (value != TextFlow)
				{
					View.TextFlow = value;
					OnPropertyChanged("TextFlow");
				}
			}
		}

		/// <summary>
		/// Unlike Padding and AdornerImagePadding, this setter has a change check, so assigning
		/// equal padding writes nothing and raises nothing.
		/// </summary>
		public MBThickness TextPadding
		{
			get
			{
				return View.TextPadding;
			}

			set
			{
				// object.Equals handles null on either side, so clearing or setting padding from
				// null does not throw.
				if (!object.Equals(View.TextPadding, value))
				{
					View.TextPadding = value;
					OnPropertyChanged("TextPadding");
				}
			}
		}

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
						textPaddingBinding.TargetPath = "TextPadding";

						textPaddingBinding.UpdateTarget();
					}

					OnPropertyChanged("TextPaddingBinding");
				}
			}
		}

		/// <summary>
		/// Secondary text shown with Text, compared by value against the view's current string.
		/// </summary>
		public string DetailsText
		{
			get
			{
				return View.DetailsText;
			}

			set
			{
				if (value != DetailsText)
				{
					View.DetailsText = value;
					OnPropertyChanged("DetailsText");
				}
			}
		}

		/// <summary>
		/// Typed BindingBase, so it can hold a MultiBinding. UpdateDetailsTextBinding swaps that
		/// kind for a plain Binding.
		/// </summary>
		public BindingBase DetailsTextBinding
		{
			get
			{
				return detailsTextBinding;
			}

			set
			{
				if (value != detailsTextBinding)
				{
					if (detailsTextBinding != null)
					{
						detailsTextBinding.Dispose();
					}

					detailsTextBinding = value;

					if (detailsTextBinding != null)
					{
						detailsTextBinding.Target = this;
						detailsTextBinding.TargetPath = "DetailsText";

						detailsTextBinding.UpdateTarget();
					}

					OnPropertyChanged("DetailsTextBinding");
				}
			}
		}

		public MBColor DetailsTextColor
		{
			get
			{
				return View.DetailsTextColor;
			}

			set
			{
				if (value != DetailsTextColor)
				{
					View.DetailsTextColor = value;
					OnPropertyChanged("DetailsTextColor");
				}
			}
		}

		/// <summary>
		/// Also typed BindingBase. Like DetailsTextBinding, it raises its notification after the
		/// first push.
		/// </summary>
		public BindingBase DetailsTextColorBinding
		{
			get
			{
				return detailsTextColorBinding;
			}

			set
			{
				if (detailsTextColorBinding != value)
				{
					if (detailsTextColorBinding != null)
					{
						detailsTextColorBinding.Dispose();
					}

					detailsTextColorBinding = value;

					if (detailsTextColorBinding != null)
					{
						detailsTextColorBinding.Target = this;
						detailsTextColorBinding.TargetPath = "DetailsTextColor";

						detailsTextColorBinding.UpdateTarget();
					}

					OnPropertyChanged("DetailsTextColorBinding");
				}
			}
		}

		public MBColor DetailsTextPressColor
		{
			get
			{
				return View.DetailsTextPressColor;
			}

			set
			{
				if (value != DetailsTextPressColor)
				{
					View.DetailsTextPressColor = value;
					OnPropertyChanged("DetailsTextPressColor");
				}
			}
		}

		public Binding DetailsTextPressColorBinding
		{
			get
			{
				return detailsTextPressColorBinding;
			}

			set
			{
				if (detailsTextPressColorBinding != value)
				{
					if (detailsTextPressColorBinding != null)
					{
						detailsTextPressColorBinding.Dispose();
					}

					detailsTextPressColorBinding = value;

					if (detailsTextPressColorBinding != null)
					{
						detailsTextPressColorBinding.Target = this;
						detailsTextPressColorBinding.TargetPath = "DetailsTextPressColor";

						detailsTextPressColorBinding.UpdateTarget();
					}

					OnPropertyChanged("DetailsTextPressColorBinding");
				}
			}
		}

		/// <summary>
		/// Font for the details text, compared with != like TextFont.
		/// </summary>
		public MBFont DetailsTextFont
		{
			get
			{
				return View.DetailsTextFont;
			}

			set
			{
				if (value != DetailsTextFont)
				{
					View.DetailsTextFont = value;
					OnPropertyChanged("DetailsTextFont");
				}
			}
		}

		public MBTextFlow DetailsTextFlow
		{
			get
			{
				return View.DetailsTextFlow;
			}

			set
			{
				if (value != DetailsTextFlow)
				{
					View.DetailsTextFlow = value;
					OnPropertyChanged("DetailsTextFlow");
				}
			}
		}

		/// <summary>
		/// Any int passes through. This wrapper applies no range check, so zero or negative values
		/// reach the view as given.
		/// </summary>
		public int DetailsMaxLines
		{
			get
			{
				return View.DetailsMaxLines;
			}

			set
			{
				if (value != DetailsMaxLines)
				{
					View.DetailsMaxLines = value;
					OnPropertyChanged("DetailsMaxLines");
				}
			}
		}

		/// <summary>
		/// Annotation text, written only when it differs by value. The annotation image members
		/// above are separate.
		/// </summary>
		public string AnnotationText
		{
			get
			{
				return View.AnnotationText;
			}

			set
			{
				if (value != AnnotationText)
				{
					View.AnnotationText = value;
					OnPropertyChanged("AnnotationText");
				}
			}
		}

		/// <summary>
		/// Ends without a notification for the binding itself. Bound strings still notify through
		/// AnnotationText.
		/// </summary>
		public Binding AnnotationTextBinding
		{
			get
			{
				return annotationTextBinding;
			}

			set
			{
				if (value != annotationTextBinding)
				{
					if (annotationTextBinding != null)
					{
						annotationTextBinding.Dispose();
					}

					annotationTextBinding = value;

					if (annotationTextBinding != null)
					{
						annotationTextBinding.Target = this;
						annotationTextBinding.TargetPath = "AnnotationText";

						annotationTextBinding.UpdateTarget();
					}
				}
			}
		}

		public MBFont AnnotationTextFont
		{
			get
			{
				return View.AnnotationTextFont;
			}

			set
			{
				if (value != AnnotationTextFont)
				{
					View.AnnotationTextFont = value;
					OnPropertyChanged("AnnotationTextFont");
				}
			}
		}

		public MBColor AnnotationTextColor
		{
			get
			{
				return View.AnnotationTextColor;
			}

			set
			{
				if (value != AnnotationTextColor)
				{
					View.AnnotationTextColor = value;
					OnPropertyChanged("AnnotationTextColor");
				}
			}
		}

		/// <summary>
		/// Typed BindingBase, and UpdateAnnotationTextColorBinding is not declared in this class,
		/// so callers assign this binding directly, a MultiBinding included.
		/// </summary>
		public BindingBase AnnotationTextColorBinding
		{
			get
			{
				return annotationTextColorBinding;
			}

			set
			{
				if (value != annotationTextColorBinding)
				{
					if (annotationTextColorBinding != null)
					{
						annotationTextColorBinding.Dispose();
					}

					annotationTextColorBinding = value;

					if (annotationTextColorBinding != null)
					{
						annotationTextColorBinding.Target = this;
						annotationTextColorBinding.TargetPath = "AnnotationTextColor";

						annotationTextColorBinding.UpdateTarget();
					}
				}
			}
		}

		/// <summary>
		/// Main adorner text, compared through its getter, which returns the view's value.
		/// </summary>
		public string AdornerText
		{
			get
			{
				return View.AdornerText;
			}

			set
			{
				if (value != AdornerText)
				{
					View.AdornerText = value;
					OnPropertyChanged("AdornerText");
				}
			}
		}

		public Binding AdornerTextBinding
		{
			get
			{
				return adornerTextBinding;
			}

			set
			{
				if (value != adornerTextBinding)
				{
					if (adornerTextBinding != null)
					{
						adornerTextBinding.Dispose();
					}

					adornerTextBinding = value;

					if (adornerTextBinding != null)
					{
						adornerTextBinding.Target = this;
						adornerTextBinding.TargetPath = "AdornerText";

						adornerTextBinding.UpdateTarget();
					}

					OnPropertyChanged("AdornerTextBinding");
				}
			}
		}

		public MBColor AdornerTextColor
		{
			get
			{
				return View.AdornerTextColor;
			}

			set
			{
				if (value != AdornerTextColor)
				{
					View.AdornerTextColor = value;
					OnPropertyChanged("AdornerTextColor");
				}
			}
		}

		/// <summary>
		/// Typed BindingBase. UpdateAdornerTextColorBinding replaces a MultiBinding it finds here
		/// before installing a plain Binding.
		/// </summary>
		public BindingBase AdornerTextColorBinding
		{
			get
			{
				return adornerTextColorBinding;
			}

			set
			{
				if (value != adornerTextColorBinding)
				{
					if (adornerTextColorBinding != null)
					{
						adornerTextColorBinding.Dispose();
					}

					adornerTextColorBinding = value;

					if (adornerTextColorBinding != null)
					{
						adornerTextColorBinding.Target = this;
						adornerTextColorBinding.TargetPath = "AdornerTextColor";

						adornerTextColorBinding.UpdateTarget();
					}

					OnPropertyChanged("AdornerTextColorBinding");
				}
			}
		}

		/// <summary>
		/// Compared against the view directly rather than through the getter, which gives the same
		/// result.
		/// </summary>
		public MBColor AdornerTextPressColor
		{
			get
			{
				return View.AdornerTextPressColor;
			}

			set
			{
				if (value != View.AdornerTextPressColor)
				{
					View.AdornerTextPressColor = value;
					OnPropertyChanged("AdornerTextPressColor");
				}
			}
		}

		public Binding AdornerTextPressColorBinding
		{
			get
			{
				return adornerTextPressColorBinding;
			}

			set
			{
				if (adornerTextPressColorBinding != value)
				{
					if (adornerTextPressColorBinding != null)
					{
						adornerTextPressColorBinding.Dispose();
					}

					adornerTextPressColorBinding = value;

					if (adornerTextPressColorBinding != null)
					{
						adornerTextPressColorBinding.Target = this;
						adornerTextPressColorBinding.TargetPath = "AdornerTextPressColor";

						adornerTextPressColorBinding.UpdateTarget();
					}

					OnPropertyChanged("AdornerTextPressColorBinding");
				}
			}
		}

		/// <summary>
		/// Font for the adorner text, compared with != like the other fonts.
		/// </summary>
		public MBFont AdornerTextFont
		{
			get
			{
				return View.AdornerTextFont;
			}

			set
			{
				if (value != AdornerTextFont)
				{
					View.AdornerTextFont = value;
					OnPropertyChanged("AdornerTextFont");
				}
			}
		}

		/// <summary>
		/// Unlike IsAdornerImageVisible, a change here requests no redraw from this wrapper.
		/// </summary>
		public bool IsAdornerTextVisible
		{
			get
			{
				return View.IsAdornerTextVisible;
			}

			set
			{
				if (value != View.IsAdornerTextVisible)
				{
					View.IsAdornerTextVisible = value;
					OnPropertyChanged("IsAdornerTextVisible");
				}
			}
		}

		/// <summary>
		/// Typed BindingBase and raises a notification after the swap, unlike
		/// IsAdornerImageVisibleBinding, which does not.
		/// </summary>
		public BindingBase IsAdornerTextVisibleBinding
		{
			get
			{
				return isAdornerTextVisibleBinding;
			}

			set
			{
				if (value != isAdornerTextVisibleBinding)
				{
					if (isAdornerTextVisibleBinding != null)
					{
						isAdornerTextVisibleBinding.Dispose();
					}

					isAdornerTextVisibleBinding = value;

					if (isAdornerTextVisibleBinding != null)
					{
						isAdornerTextVisibleBinding.Target = this;
						isAdornerTextVisibleBinding.TargetPath = "IsAdornerTextVisible";

						isAdornerTextVisibleBinding.UpdateTarget();
					}

					OnPropertyChanged("IsAdornerTextVisibleBinding");
				}
			}
		}

		/// <summary>
		/// Shortcut for callers that need no converter. It passes null as the converter to the
		/// three-argument form.
		/// </summary>
		public void UpdateAdornerTextLabelBinding(object source, string sourcePath)
		{
			UpdateAdornerTextLabelBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Central helper for rebinding one cell. The first call builds the binding; each later
		/// call re-points that same object until it is replaced through the property or cleared on
		/// disposal.
		/// </summary>
		public void UpdateAdornerTextLabelBinding(object source, string sourcePath, IValueConverter converter)
		{
			// If no binding exists yet, a new one is created through the property setter, which
			// targets this wrapper and updates it immediately.
			if (adornerTextLabelBinding == null)
			{
				// The object initializer sets Converter, Source and SourcePath before the setter
				// runs, so the setter's first UpdateTarget already sees a complete binding.
				AdornerTextLabelBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				// Otherwise the existing binding is reused and re-pointed. This avoids allocating
				// and disposing a binding each time the cell is rebound, for example when a list
				// recycles rows. Converter is always overwritten, so the two-argument overload
				// clears any converter set earlier.
				adornerTextLabelBinding.Converter = converter;
				adornerTextLabelBinding.Source = source;
				adornerTextLabelBinding.SourcePath = sourcePath;

				// Re-pointing does not refresh the target by itself, so UpdateTarget pushes the
				// value from the new source.
				adornerTextLabelBinding.UpdateTarget();
			}
		}

		/// <summary>
		/// Null-converter shortcut for the secondary adorner label.
		/// </summary>
		public void UpdateSecondaryAdornerTextLabelBinding(object source, string sourcePath)
		{
			UpdateSecondaryAdornerTextLabelBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Same create-or-reuse steps as UpdateAdornerTextLabelBinding, applied to the secondary
		/// label.
		/// </summary>
		public void UpdateSecondaryAdornerTextLabelBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (secondaryAdornerTextLabelBinding == null)
			{
				SecondaryAdornerTextLabelBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				secondaryAdornerTextLabelBinding.Converter = converter;
				secondaryAdornerTextLabelBinding.Source = source;
				secondaryAdornerTextLabelBinding.SourcePath = sourcePath;

				secondaryAdornerTextLabelBinding.UpdateTarget();
			}
		}

		public void UpdateSecondaryAdornerTextBinding(object source, string sourcePath)
		{
			UpdateSecondaryAdornerTextBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Creates or re-points the binding behind SecondaryAdornerText. The field is a plain
		/// Binding, so no type check comes before the reuse.
		/// </summary>
		public void UpdateSecondaryAdornerTextBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (secondaryAdornerTextBinding == null)
			{
				SecondaryAdornerTextBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				secondaryAdornerTextBinding.Converter = converter;
				secondaryAdornerTextBinding.Source = source;
				secondaryAdornerTextBinding.SourcePath = sourcePath;

				secondaryAdornerTextBinding.UpdateTarget();
			}
		}

		public void UpdateSecondaryAdornerExtraTextBinding(object source, string sourcePath)
		{
			UpdateSecondaryAdornerExtraTextBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-reuse for the secondary adorner extra text. A new binding goes through the
		/// setter, which raises the notification for SecondaryAdornerExtraTextBinding; a reused one
		/// raises none.
		/// </summary>
		public void UpdateSecondaryAdornerExtraTextBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (secondaryAdornerExtraTextBinding == null)
			{
				SecondaryAdornerExtraTextBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				secondaryAdornerExtraTextBinding.Converter = converter;
				secondaryAdornerExtraTextBinding.Source = source;
				secondaryAdornerExtraTextBinding.SourcePath = sourcePath;

				secondaryAdornerExtraTextBinding.UpdateTarget();
			}
		}

		/// <summary>
		/// Null-converter shortcut for the annotation image.
		/// </summary>
		public void UpdateAnnotationImageBinding(object source, string sourcePath)
		{
			UpdateAnnotationImageBinding(source, sourcePath, null);
		}

		public void UpdateAnnotationImageBinding(object source, string sourcePath, IValueConverter converter)
		{
			// A MultiBinding cannot be re-pointed to a single source, so it is replaced by a plain
			// Binding. The setter disposes the MultiBinding.
			if ((annotationImageBinding == null) || (annotationImageBinding is MultiBinding))
			{
				AnnotationImageBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				// This cast holds because the field is non-null and not a MultiBinding. It relies
				// on Binding and MultiBinding being the only kinds assigned here; any other
				// BindingBase subtype would fail the cast.
				Binding b = (Binding)annotationImageBinding;

				b.Converter = converter;
				b.Source = source;
				b.SourcePath = sourcePath;

				b.UpdateTarget();
			}
		}

		public void UpdateAnnotationImageColorBinding(object source, string sourcePath)
		{
			UpdateAnnotationImageColorBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Replaces a MultiBinding with a plain Binding the same way as
		/// UpdateAnnotationImageBinding. Otherwise the installed Binding is re-pointed and
		/// refreshed.
		/// </summary>
		public void UpdateAnnotationImageColorBinding(object source, string sourcePath, IValueConverter converter)
		{
			if ((annotationImageColorBinding == null) || (annotationImageColorBinding is MultiBinding))
			{
				AnnotationImageColorBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				Binding b = (Binding)annotationImageColorBinding;

				b.Converter = converter;
				b.Source = source;
				b.SourcePath = sourcePath;

				b.UpdateTarget();
			}
		}

		public void UpdateIsAnnotationImageVisibleBinding(object source, string sourcePath)
		{
			UpdateIsAnnotationImageVisibleBinding(source, sourcePath, null);
		}

		/// <summary>
		/// The field is a plain Binding, so null alone decides between creating and reusing.
		/// </summary>
		public void UpdateIsAnnotationImageVisibleBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (isAnnotationImageVisibleBinding == null)
			{
				IsAnnotationImageVisibleBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				isAnnotationImageVisibleBinding.Converter = converter;
				isAnnotationImageVisibleBinding.Source = source;
				isAnnotationImageVisibleBinding.SourcePath = sourcePath;

				isAnnotationImageVisibleBinding.UpdateTarget();
			}
		}

		public void UpdateIsProgressVisibleBinding(object source, string sourcePath)
		{
			UpdateIsProgressVisibleBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-reuse for progress visibility. Values reach IsProgressVisible through its
		/// setter and its change check.
		/// </summary>
		public void UpdateIsProgressVisibleBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (isProgressVisibleBinding == null)
			{
				IsProgressVisibleBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				isProgressVisibleBinding.Converter = converter;
				isProgressVisibleBinding.Source = source;
				isProgressVisibleBinding.SourcePath = sourcePath;

				isProgressVisibleBinding.UpdateTarget();
			}
		}

		public void UpdateIsEnabledBinding(object source, string sourcePath)
		{
			UpdateIsEnabledBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-reuse for the enabled flag. Each call ends with one UpdateTarget, either from
		/// the setter or from the else branch, so the flag always reflects the new source.
		/// </summary>
		public void UpdateIsEnabledBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (isEnabledBinding == null)
			{
				IsEnabledBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				isEnabledBinding.Converter = converter;
				isEnabledBinding.Source = source;
				isEnabledBinding.SourcePath = sourcePath;

				isEnabledBinding.UpdateTarget();
			}
		}

		public void UpdateTextBinding(object source, string sourcePath)
		{
			UpdateTextBinding(source, sourcePath, null);
		}

		/// <summary>
		/// For example, if TextBinding holds a MultiBinding and a row calls UpdateTextBinding(item,
		/// "Title"), the first branch runs: the setter disposes the MultiBinding, targets the new
		/// Binding at Text, pushes the value from item and notifies. A second call for another item
		/// takes the else branch and reuses that Binding.
		/// </summary>
		public void UpdateTextBinding(object source, string sourcePath, IValueConverter converter)
		{
			if ((textBinding == null) || (textBinding is MultiBinding))
			{
				TextBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				Binding b = (Binding)textBinding;

				b.Converter = converter;
				b.Source = source;
				b.SourcePath = sourcePath;

				b.UpdateTarget();
			}
		}

		public void UpdateTextColorBinding(object source, string sourcePath)
		{
			UpdateTextColorBinding(source, sourcePath, null);
		}

		public void UpdateTextColorBinding(object source, string sourcePath, IValueConverter converter)
		{
			// textColorBinding is typed Binding. The first call creates it through
			// TextColorBinding; later calls re-point it, and no notification is raised for the
			// binding on either path.
			if (textColorBinding == null)
			{
				TextColorBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				textColorBinding.Converter = converter;
				textColorBinding.Source = source;
				textColorBinding.SourcePath = sourcePath;

				textColorBinding.UpdateTarget();
			}
		}

		public void UpdateTextFontBinding(object source, string sourcePath)
		{
			UpdateTextFontBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-reuse for the text font. Fonts delivered here go through the != check in
		/// TextFont.
		/// </summary>
		public void UpdateTextFontBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (textFontBinding == null)
			{
				TextFontBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				textFontBinding.Converter = converter;
				textFontBinding.Source = source;
				textFontBinding.SourcePath = sourcePath;

				textFontBinding.UpdateTarget();
			}
		}

		public void UpdateDetailsTextBinding(object source, string sourcePath)
		{
			UpdateDetailsTextBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Applies the same MultiBinding switch as UpdateTextBinding to the details text.
		/// </summary>
		public void UpdateDetailsTextBinding(object source, string sourcePath, IValueConverter converter)
		{
			if ((detailsTextBinding == null) || (detailsTextBinding is MultiBinding))
			{
				DetailsTextBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				Binding b = (Binding)detailsTextBinding;

				b.Converter = converter;
				b.Source = source;
				b.SourcePath = sourcePath;

				b.UpdateTarget();
			}
		}

		/// <summary>
		/// DetailsTextColor has only this overload with an explicit converter. Callers pass null
		/// when they need no conversion.
		/// </summary>
		public void UpdateDetailsTextColorBinding(object source, string sourcePath, IValueConverter converter)
		{
			// A MultiBinding found here is replaced. Otherwise the existing Binding is re-pointed
			// and refreshed.
			if ((detailsTextColorBinding == null) || (detailsTextColorBinding is MultiBinding))
			{
				DetailsTextColorBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				Binding b = (Binding)detailsTextColorBinding;

				b.Converter = converter;
				b.Source = source;
				b.SourcePath = sourcePath;

				b.UpdateTarget();
			}
		}

		public void UpdateDetailsTextPressColorBinding(object source, string sourcePath)
		{
			UpdateDetailsTextPressColorBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-reuse for the pressed details color. The field is a plain Binding, so only
		/// null is checked.
		/// </summary>
		public void UpdateDetailsTextPressColorBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (detailsTextPressColorBinding == null)
			{
				DetailsTextPressColorBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				detailsTextPressColorBinding.Converter = converter;
				detailsTextPressColorBinding.Source = source;
				detailsTextPressColorBinding.SourcePath = sourcePath;

				detailsTextPressColorBinding.UpdateTarget();
			}
		}

		public void UpdateAnnotationTextBinding(object source, string sourcePath)
		{
			UpdateAnnotationTextBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-reuse for the annotation text. Creating a binding raises no notification for
		/// it, because its setter ends without one.
		/// </summary>
		public void UpdateAnnotationTextBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (annotationTextBinding == null)
			{
				AnnotationTextBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				annotationTextBinding.Converter = converter;
				annotationTextBinding.Source = source;
				annotationTextBinding.SourcePath = sourcePath;

				annotationTextBinding.UpdateTarget();
			}
		}

		public void UpdateAdornerImageBinding(object source, string sourcePath)
		{
			UpdateAdornerImageBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-reuse for the adorner image. Each value pushed by UpdateTarget passes through
		/// the AdornerImage setter and its layout request.
		/// </summary>
		public void UpdateAdornerImageBinding(object source, string sourcePath, IValueConverter converter)
		{
			if ((adornerImageBinding == null) || (adornerImageBinding is MultiBinding))
			{
				AdornerImageBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				Binding b = (Binding)adornerImageBinding;

				b.Converter = converter;
				b.Source = source;
				b.SourcePath = sourcePath;

				b.UpdateTarget();
			}
		}

		public void UpdateAdornerImageColorBinding(object source, string sourcePath)
		{
			UpdateAdornerImageColorBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-reuse for the adorner image tint, with the plain Binding field re-pointed in
		/// place.
		/// </summary>
		public void UpdateAdornerImageColorBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (adornerImageColorBinding == null)
			{
				AdornerImageColorBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				adornerImageColorBinding.Converter = converter;
				adornerImageColorBinding.Source = source;
				adornerImageColorBinding.SourcePath = sourcePath;

				adornerImageColorBinding.UpdateTarget();
			}
		}

		public void UpdateAdornerImagePressColorBinding(object source, string sourcePath)
		{
			UpdateAdornerImagePressColorBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-reuse for the pressed adorner image tint. The same steps apply as for the
		/// normal tint above.
		/// </summary>
		public void UpdateAdornerImagePressColorBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (adornerImagePressColorBinding == null)
			{
				AdornerImagePressColorBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				adornerImagePressColorBinding.Converter = converter;
				adornerImagePressColorBinding.Source = source;
				adornerImagePressColorBinding.SourcePath = sourcePath;

				adornerImagePressColorBinding.UpdateTarget();
			}
		}

		public void UpdateIsAdornerImageVisibleBinding(object source, string sourcePath)
		{
			UpdateIsAdornerImageVisibleBinding(source, sourcePath, null);
		}

		/// <summary>
		/// The field is typed BindingBase, so a MultiBinding is replaced before any reuse. Values
		/// pushed here trigger SetNeedsDisplay through the setter.
		/// </summary>
		public void UpdateIsAdornerImageVisibleBinding(object source, string sourcePath, IValueConverter converter)
		{
			if ((isAdornerImageVisibleBinding == null) || (isAdornerImageVisibleBinding is MultiBinding))
			{
				IsAdornerImageVisibleBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				Binding b = (Binding)isAdornerImageVisibleBinding;

				b.Converter = converter;
				b.Source = source;
				b.SourcePath = sourcePath;

				b.UpdateTarget();
			}
		}

		public void UpdateIsAdornerImageRotatingBinding(object source, string sourcePath)
		{
			UpdateIsAdornerImageRotatingBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-reuse for the rotation flag. A pushed value that flips it also requests a
		/// redraw.
		/// </summary>
		public void UpdateIsAdornerImageRotatingBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (isAdornerImageRotatingBinding == null)
			{
				IsAdornerImageRotatingBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				isAdornerImageRotatingBinding.Converter = converter;
				isAdornerImageRotatingBinding.Source = source;
				isAdornerImageRotatingBinding.SourcePath = sourcePath;

				isAdornerImageRotatingBinding.UpdateTarget();
			}
		}

		public void UpdateImageBinding(object source, string sourcePath)
		{
			// The explicit cast picks the IValueConverter overload. A bare null would match both
			// converter overloads and would not compile.
			UpdateImageBinding(source, sourcePath, (IValueConverter)null);
		}

		public void UpdateImageBinding(object source, string sourcePath, IValueConverter converter)
		{
			// A ThreadedBinding is also replaced, because a synchronous converter cannot be
			// installed on it. After this call the image binding is always a plain Binding.
			if ((imageBinding == null) || (imageBinding is MultiBinding) || (imageBinding is ThreadedBinding))
			{
				ImageBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				Binding b = (Binding)imageBinding;

				b.Converter = converter;
				b.Source = source;
				b.SourcePath = sourcePath;

				b.UpdateTarget();
			}
		}

		public void UpdateImageBinding(object source, string sourcePath, IThreadedValueConverter converter)
		{
			// The reverse switch: a plain Binding or a MultiBinding is replaced by a
			// ThreadedBinding, so only an existing ThreadedBinding reaches the cast below. The "is
			// Binding" test assumes ThreadedBinding does not derive from Binding; if it did, every
			// call would allocate a new binding.
			if ((imageBinding == null) || (imageBinding is Binding) || (imageBinding is MultiBinding))
			{
				ImageBinding = new ThreadedBinding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				ThreadedBinding b = (ThreadedBinding)imageBinding;

				// Reusing the ThreadedBinding keeps one binding per cell while the source changes,
				// as in the synchronous overload.
				b.Converter = converter;
				b.Source = source;
				b.SourcePath = sourcePath;

				b.UpdateTarget();
			}
		}

		public void UpdateImageColorBinding(object source, string sourcePath)
		{
			UpdateImageColorBinding(source, sourcePath, null);
		}

		/// <summary>
		/// The image color never takes a ThreadedBinding here, so only null or a MultiBinding leads
		/// to a new binding.
		/// </summary>
		public void UpdateImageColorBinding(object source, string sourcePath, IValueConverter converter)
		{
			if ((imageColorBinding == null) || (imageColorBinding is MultiBinding))
			{
				ImageColorBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				Binding b = (Binding)imageColorBinding;

				b.Converter = converter;
				b.Source = source;
				b.SourcePath = sourcePath;

				b.UpdateTarget();
			}
		}

		public void UpdateImagePressColorBinding(object source, string sourcePath)
		{
			UpdateImagePressColorBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-reuse for the pressed image tint, with notification for the binding only on
		/// creation.
		/// </summary>
		public void UpdateImagePressColorBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (imagePressColorBinding == null)
			{
				ImagePressColorBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				imagePressColorBinding.Converter = converter;
				imagePressColorBinding.Source = source;
				imagePressColorBinding.SourcePath = sourcePath;

				imagePressColorBinding.UpdateTarget();
			}
		}

		public void UpdateIsImageVisibleBinding(object source, string sourcePath)
		{
			UpdateIsImageVisibleBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-reuse for main image visibility. The field is a plain Binding, so only null is
		/// checked.
		/// </summary>
		public void UpdateIsImageVisibleBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (isImageVisibleBinding == null)
			{
				IsImageVisibleBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				isImageVisibleBinding.Converter = converter;
				isImageVisibleBinding.Source = source;
				isImageVisibleBinding.SourcePath = sourcePath;

				isImageVisibleBinding.UpdateTarget();
			}
		}

		public void UpdateAdornerTextBinding(object source, string sourcePath)
		{
			UpdateAdornerTextBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-reuse for the adorner text. A new binding raises its notification through
		/// AdornerTextBinding.
		/// </summary>
		public void UpdateAdornerTextBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (adornerTextBinding == null)
			{
				AdornerTextBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				adornerTextBinding.Converter = converter;
				adornerTextBinding.Source = source;
				adornerTextBinding.SourcePath = sourcePath;

				adornerTextBinding.UpdateTarget();
			}
		}

		public void UpdateIsAdornerTextVisibleBinding(object source, string sourcePath)
		{
			UpdateIsAdornerTextVisibleBinding(source, sourcePath, null);
		}

		/// <summary>
		/// A MultiBinding here is swapped for a plain Binding, and the setter raises its
		/// notification for the swap.
		/// </summary>
		public void UpdateIsAdornerTextVisibleBinding(object source, string sourcePath, IValueConverter converter)
		{
			if ((isAdornerTextVisibleBinding == null) || (isAdornerTextVisibleBinding is MultiBinding))
			{
				IsAdornerTextVisibleBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				Binding b = (Binding)isAdornerTextVisibleBinding;

				b.Converter = converter;
				b.Source = source;
				b.SourcePath = sourcePath;

				b.UpdateTarget();
			}
		}

		public void UpdateAdornerTextColorBinding(object source, string sourcePath)
		{
			UpdateAdornerTextColorBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Same MultiBinding switch for the adorner text color. The cast below is reached only for
		/// a non-null value that is not a MultiBinding.
		/// </summary>
		public void UpdateAdornerTextColorBinding(object source, string sourcePath, IValueConverter converter)
		{
			if ((adornerTextColorBinding == null) || (adornerTextColorBinding is MultiBinding))
			{
				AdornerTextColorBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				Binding b = (Binding)adornerTextColorBinding;

				b.Converter = converter;
				b.Source = source;
				b.SourcePath = sourcePath;

				b.UpdateTarget();
			}
		}

		public void UpdateIsGrayedOutBinding(object source, string sourcePath)
		{
			UpdateIsGrayedOutBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-reuse for the grayed-out flag. Values go through the getter-based check in
		/// IsGrayedOut.
		/// </summary>
		public void UpdateIsGrayedOutBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (isGrayedOutBinding == null)
			{
				IsGrayedOutBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				isGrayedOutBinding.Converter = converter;
				isGrayedOutBinding.Source = source;
				isGrayedOutBinding.SourcePath = sourcePath;

				isGrayedOutBinding.UpdateTarget();
			}
		}

		public void UpdateIsAdornerBarVisibleBinding(object source, string sourcePath)
		{
			UpdateIsAdornerBarVisibleBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-reuse for adorner bar visibility. Neither path raises a notification for the
		/// binding itself.
		/// </summary>
		public void UpdateIsAdornerBarVisibleBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (isAdornerBarVisibleBinding == null)
			{
				IsAdornerBarVisibleBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				isAdornerBarVisibleBinding.Converter = converter;
				isAdornerBarVisibleBinding.Source = source;
				isAdornerBarVisibleBinding.SourcePath = sourcePath;

				isAdornerBarVisibleBinding.UpdateTarget();
			}
		}

		public void UpdateAdornerBarColorBinding(object source, string sourcePath)
		{
			UpdateAdornerBarColorBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Same MultiBinding switch for the adorner bar color, whose field is typed BindingBase.
		/// </summary>
		public void UpdateAdornerBarColorBinding(object source, string sourcePath, IValueConverter converter)
		{
			if ((adornerBarColorBinding == null) || (adornerBarColorBinding is MultiBinding))
			{
				AdornerBarColorBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				Binding b = (Binding)adornerBarColorBinding;

				b.Converter = converter;
				b.Source = source;
				b.SourcePath = sourcePath;

				b.UpdateTarget();
			}
		}

		public void UpdateAdornerExtraTextBinding(object source, string sourcePath)
		{
			UpdateAdornerExtraTextBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Create-or-reuse for the adorner extra text, with the field re-pointed in place after the
		/// first call.
		/// </summary>
		public void UpdateAdornerExtraTextBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (adornerExtraTextBinding == null)
			{
				AdornerExtraTextBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				adornerExtraTextBinding.Converter = converter;
				adornerExtraTextBinding.Source = source;
				adornerExtraTextBinding.SourcePath = sourcePath;

				adornerExtraTextBinding.UpdateTarget();
			}
		}

		public void UpdateBorderStyleBinding(object source, string sourcePath)
		{
			UpdateBorderStyleBinding(source, sourcePath, null);
		}

		/// <summary>
		/// The border style binding is a plain Binding, and it notifies for itself only when a new
		/// one is created.
		/// </summary>
		public void UpdateBorderStyleBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (borderStyleBinding == null)
			{
				BorderStyleBinding = new Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				borderStyleBinding.Converter = converter;
				borderStyleBinding.Source = source;
				borderStyleBinding.SourcePath = sourcePath;

				borderStyleBinding.UpdateTarget();
			}
		}

		/// <summary>
		/// Assigning null through each binding property runs its setter, which disposes the old
		/// binding. The bindings therefore stop writing into this wrapper and the view before the
		/// base class disposes anything.
		/// </summary>
		protected override void OnDisposed()
		{
			// Assigning null where the field is already null changes nothing and raises nothing.
			// For example, on a wrapper that only ever had TextBinding set, just that binding is
			// disposed, and the other 41 assignments are no-ops.
			AdornerBarColorBinding = null;

			AdornerExtraTextBinding = null;

			AdornerImageBinding = null;
			AdornerImageColorBinding = null;
			AdornerImagePressColorBinding = null;

			AdornerTextBinding = null;
			AdornerTextColorBinding = null;
			AdornerTextPressColorBinding = null;

			// This setter ends with OnPropertyChanged, so a listener that is still attached is
			// told that the binding became null.
			AdornerTextLabelBinding = null;

			AnnotationImageBinding = null;
			AnnotationImageColorBinding = null;

			AnnotationTextBinding = null;
			AnnotationTextColorBinding = null;

			HasLargeAnnotationImageBinding = null;

			BackgroundColorBinding = null;

			BorderStyleBinding = null;

			DetailsTextBinding = null;
			DetailsTextColorBinding = null;
			DetailsTextPressColorBinding = null;

			// Clearing ImageBinding disposes whichever kind it held, plain, multi or threaded,
			// through the same BindingBase call.
			ImageBinding = null;
			ImageColorBinding = null;
			ImagePressColorBinding = null;

			IsAdornerBarVisibleBinding = null;
			IsAdornerImageVisibleBinding = null;
			IsAdornerImageRotatingBinding = null;
			IsAdornerTextVisibleBinding = null;
			IsAnnotationImageVisibleBinding = null;
			IsEnabledBinding = null;
			IsGrayedOutBinding = null;
			IsImageVisibleBinding = null;
			IsBorderVisibleBinding = null;
			IsProgressVisibleBinding = null;

			ProgressStyleBinding = null;

			SecondaryAdornerTextBinding = null;
			SecondaryAdornerTextLabelBinding = null;
			SecondaryAdornerExtraTextBinding = null;

			// Cleared before the sound field below, so this binding is already disposed when sound
			// is set to null and can no longer write into it.
			SoundBinding = null;

			TextAlignmentBinding = null;

			TextBinding = null;

			TextColorBinding = null;

			TextFontBinding = null;

			TextPaddingBinding = null;

			// Command and sound are held only by this wrapper, so their references are released
			// here.
			command = null;
			sound = null;

			// Base disposal runs last, so the view is still usable while the setters above run,
			// including their change notifications.
			base.OnDisposed();
		}
	}
}
