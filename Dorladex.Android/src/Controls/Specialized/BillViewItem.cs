/*
 * Wraps an MBBillViewItem view as a bindable control. Each property reads and writes the matching
 * View property, and a setter raises a change notification only when the value differs from what
 * the view holds. Most properties have a companion Binding property. Once assigned, that binding
 * is pointed at this control by a property-name string and at once pushes its current value
 * through the normal setter. The three action commands live only in this class: the constructor
 * subscribes to the view's three tap events, which run the matching command. OnDisposed clears
 * every binding and unsubscribes those events before the base disposal.
 */
using System;
using Dorladex;
using Dorladex.Data;
using Dorladex.Models;

namespace Dorladex.Controls.Specialized
{
	/// <summary>
	/// The type argument fixes the type of View; every forwarding property below reads and writes
	/// the instance passed to base by the constructor.
	/// </summary>
	class BillViewItem : Control<MBBillViewItem>
	{
		/// <summary>
		/// The view is created and handed to base before InitializeTheme runs, so the tap handlers
		/// attach to the same instance that View returns.
		/// </summary>
		public BillViewItem() : base(new MBBillViewItem())
		{
			InitializeTheme();
		}

		/// <summary>
		/// There is no backing field: the value lives on the view, so the getter reflects changes
		/// made directly on View as well as through this setter.
		/// </summary>
		public MBBillViewItemActionPosition ActionPosition
		{
			get
			{
				return View.ActionPosition;
			}
			set
			{
				// Assigning the value the view already holds neither touches the view nor raises
				// PropertyChanged.
				if (View.ActionPosition != value)
				{
					View.ActionPosition = value;
					OnPropertyChanged(nameof(ActionPosition));
				}
			}
		}

		/// <summary>
		/// Assigning a binding connects it to ActionPosition. Assigning null only disposes the
		/// previous binding and leaves ActionPosition at its last value.
		/// </summary>
		public Binding ActionPositionBinding
		{
			get
			{
				return actionPositionBinding;
			}
			set
			{
				// Assigning the same Binding object again does nothing, so it is neither disposed
				// nor rewired.
				if (actionPositionBinding != value)
				{
					if (actionPositionBinding != null)
					{
						// A binding handed to this property belongs to the control from then on:
						// it is disposed as soon as it is replaced or cleared, so it cannot be
						// reused elsewhere afterwards.
						actionPositionBinding.Dispose();
					}
					actionPositionBinding = value;
					if (actionPositionBinding != null)
					{
						// Target and TargetPath must both be set before UpdateTarget, which
						// applies the binding's current value to this control at once.
						actionPositionBinding.Target = this;
						// The path is a plain string, not nameof, so it has to be changed by hand
						// if the ActionPosition property is renamed.
						actionPositionBinding.TargetPath = "ActionPosition";
						actionPositionBinding.UpdateTarget();
					}
					// Raised for removals as well as additions, since it also runs when the new
					// binding is null.
					OnPropertyChanged(nameof(ActionPositionBinding));
				}
			}
		}

		public MBColor ActionTextColor
		{
			get
			{
				return View.ActionTextColor;
			}
			set
			{
				if (!MBColor.Equals(View.ActionTextColor, value))
				{
					View.ActionTextColor = value;
					OnPropertyChanged(nameof(ActionTextColor));
				}
			}
		}

		public Binding ActionTextColorBinding
		{
			get
			{
				return actionTextColorBinding;
			}
			set
			{
				if (actionTextColorBinding != value)
				{
					if (actionTextColorBinding != null)
					{
						actionTextColorBinding.Dispose();
					}
					actionTextColorBinding = value;
					if (actionTextColorBinding != null)
					{
						actionTextColorBinding.Target = this;
						// This path leads to the ActionTextColor setter, where a value equal to
						// the view's current color is dropped without a notification.
						actionTextColorBinding.TargetPath = "ActionTextColor";
						actionTextColorBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(ActionTextColorBinding));
				}
			}
		}

		public MBColor ActionTextPressColor
		{
			get
			{
				return View.ActionTextPressColor;
			}
			set
			{
				if (!MBColor.Equals(View.ActionTextPressColor, value))
				{
					View.ActionTextPressColor = value;
					OnPropertyChanged(nameof(ActionTextPressColor));
				}
			}
		}

		public Binding ActionTextPressColorBinding
		{
			get
			{
				return actionTextPressColorBinding;
			}
			set
			{
				if (actionTextPressColorBinding != value)
				{
					if (actionTextPressColorBinding != null)
					{
						actionTextPressColorBinding.Dispose();
					}
					actionTextPressColorBinding = value;
					if (actionTextPressColorBinding != null)
					{
						actionTextPressColorBinding.Target = this;
						// Each binding property pairs with its value property only through this
						// string; a misspelled path would not fail to compile.
						actionTextPressColorBinding.TargetPath = "ActionTextPressColor";
						actionTextPressColorBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(ActionTextPressColorBinding));
				}
			}
		}

		public MBColor BoxBackgroundColor
		{
			get
			{
				return View.BoxBackgroundColor;
			}
			set
			{
				if (!MBColor.Equals(View.BoxBackgroundColor, value))
				{
					// This class does not tie the box colors to IsItemBoxed; both colors are
					// passed to the view whatever IsItemBoxed holds.
					View.BoxBackgroundColor = value;
					OnPropertyChanged(nameof(BoxBackgroundColor));
				}
			}
		}

		public Binding BoxBackgroundColorBinding
		{
			get
			{
				return boxBackgroundColorBinding;
			}
			set
			{
				if (boxBackgroundColorBinding != value)
				{
					if (boxBackgroundColorBinding != null)
					{
						boxBackgroundColorBinding.Dispose();
					}
					boxBackgroundColorBinding = value;
					if (boxBackgroundColorBinding != null)
					{
						boxBackgroundColorBinding.Target = this;
						boxBackgroundColorBinding.TargetPath = "BoxBackgroundColor";
						boxBackgroundColorBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(BoxBackgroundColorBinding));
				}
			}
		}

		public MBColor BoxBorderColor
		{
			get
			{
				return View.BoxBorderColor;
			}
			set
			{
				if (!MBColor.Equals(View.BoxBorderColor, value))
				{
					View.BoxBorderColor = value;
					OnPropertyChanged(nameof(BoxBorderColor));
				}
			}
		}

		public Binding BoxBorderColorBinding
		{
			get
			{
				return boxBorderColorBinding;
			}
			set
			{
				if (boxBorderColorBinding != value)
				{
					if (boxBorderColorBinding != null)
					{
						boxBorderColorBinding.Dispose();
					}
					boxBorderColorBinding = value;
					if (boxBorderColorBinding != null)
					{
						boxBorderColorBinding.Target = this;
						boxBorderColorBinding.TargetPath = "BoxBorderColor";
						boxBorderColorBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(BoxBorderColorBinding));
				}
			}
		}

		public MBImage Image
		{
			get
			{
				return View.Image;
			}
			set
			{
				// Images are compared through MBImage.Equals before the view is updated; when the
				// two are equal, nothing is written and no notification is raised.
				if (!MBImage.Equals(View.Image, value))
				{
					View.Image = value;
					OnPropertyChanged(nameof(Image));
				}
			}
		}

		public Binding ImageBinding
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
						imageBinding.TargetPath = "Image";
						imageBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(ImageBinding));
				}
			}
		}

		public MBColor ImageColor
		{
			get
			{
				return View.ImageColor;
			}
			set
			{
				// This color is compared with the != operator, as TextColor is, whereas the action
				// and box colors go through MBColor.Equals.
				if (View.ImageColor != value)
				{
					View.ImageColor = value;
					OnPropertyChanged(nameof(ImageColor));
				}
			}
		}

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
						imageColorBinding.TargetPath = "ImageColor";
						imageColorBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(ImageColorBinding));
				}
			}
		}

		public bool ImageCentered
		{
			get
			{
				return View.ImageCentered;
			}
			set
			{
				if (View.ImageCentered != value)
				{
					View.ImageCentered = value;
					OnPropertyChanged(nameof(ImageCentered));
				}
			}
		}

		public Binding ImageCenteredBinding
		{
			get
			{
				return imageCenteredBinding;
			}
			set
			{
				if (imageCenteredBinding != value)
				{
					if (imageCenteredBinding != null)
					{
						imageCenteredBinding.Dispose();
					}
					imageCenteredBinding = value;
					if (imageCenteredBinding != null)
					{
						imageCenteredBinding.Target = this;
						imageCenteredBinding.TargetPath = "ImageCentered";
						imageCenteredBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(ImageCenteredBinding));
				}
			}
		}

		public string PrimaryActionText
		{
			get
			{
				return View.PrimaryActionText;
			}
			set
			{
				// String != compares contents, so equal text from a different string instance
				// raises nothing; null and the empty string count as different values.
				if (View.PrimaryActionText != value)
				{
					View.PrimaryActionText = value;
					OnPropertyChanged(nameof(PrimaryActionText));
				}
			}
		}

		public Binding PrimaryActionTextBinding
		{
			get
			{
				return primaryActionTextBinding;
			}
			set
			{
				if (primaryActionTextBinding != value)
				{
					if (primaryActionTextBinding != null)
					{
						primaryActionTextBinding.Dispose();
					}
					primaryActionTextBinding = value;
					if (primaryActionTextBinding != null)
					{
						primaryActionTextBinding.Target = this;
						primaryActionTextBinding.TargetPath = "PrimaryActionText";
						primaryActionTextBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(PrimaryActionTextBinding));
				}
			}
		}

		/// <summary>
		/// Held only in this class, not on the view, and with no Binding companion.
		/// OnActionPrimaryTapped reads the field at tap time, so a replacement command applies from
		/// the next tap.
		/// </summary>
		public ICommand PrimaryActionCommand
		{
			get
			{
				return primaryActionCommand;
			}
			set
			{
				if (primaryActionCommand != value)
				{
					primaryActionCommand = value;
					OnPropertyChanged(nameof(PrimaryActionCommand));
				}
			}
		}

		public string SecondaryActionText
		{
			get
			{
				return View.SecondaryActionText;
			}
			set
			{
				if (View.SecondaryActionText != value)
				{
					View.SecondaryActionText = value;
					OnPropertyChanged(nameof(SecondaryActionText));
				}
			}
		}

		public Binding SecondaryActionTextBinding
		{
			get
			{
				return secondaryActionTextBinding;
			}
			set
			{
				if (secondaryActionTextBinding != value)
				{
					if (secondaryActionTextBinding != null)
					{
						secondaryActionTextBinding.Dispose();
					}
					secondaryActionTextBinding = value;
					if (secondaryActionTextBinding != null)
					{
						secondaryActionTextBinding.Target = this;
						secondaryActionTextBinding.TargetPath = "SecondaryActionText";
						secondaryActionTextBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(SecondaryActionTextBinding));
				}
			}
		}

		/// <summary>
		/// Shaped like PrimaryActionCommand and run by OnActionSecondaryTapped; setting it does not
		/// change the action's text or visibility on the view.
		/// </summary>
		public ICommand SecondaryActionCommand
		{
			get
			{
				return secondaryActionCommand;
			}
			set
			{
				if (secondaryActionCommand != value)
				{
					secondaryActionCommand = value;
					OnPropertyChanged(nameof(SecondaryActionCommand));
				}
			}
		}

		public string TertiaryActionText
		{
			get
			{
				return View.TertiaryActionText;
			}
			set
			{
				if (View.TertiaryActionText != value)
				{
					View.TertiaryActionText = value;
					OnPropertyChanged(nameof(TertiaryActionText));
				}
			}
		}

		public Binding TertiaryActionTextBinding
		{
			get
			{
				return tertiaryActionTextBinding;
			}
			set
			{
				if (tertiaryActionTextBinding != value)
				{
					if (tertiaryActionTextBinding != null)
					{
						tertiaryActionTextBinding.Dispose();
					}
					tertiaryActionTextBinding = value;
					if (tertiaryActionTextBinding != null)
					{
						tertiaryActionTextBinding.Target = this;
						tertiaryActionTextBinding.TargetPath = "TertiaryActionText";
						tertiaryActionTextBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(TertiaryActionTextBinding));
				}
			}
		}

		/// <summary>
		/// Null is allowed here as for the other two commands; the tertiary tap then does nothing.
		/// </summary>
		public ICommand TertiaryActionCommand
		{
			get
			{
				return tertiaryActionCommand;
			}
			set
			{
				if (tertiaryActionCommand != value)
				{
					tertiaryActionCommand = value;
					OnPropertyChanged(nameof(TertiaryActionCommand));
				}
			}
		}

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
						textBinding.Dispose();
					}
					textBinding = value;
					if (textBinding != null)
					{
						textBinding.Target = this;
						textBinding.TargetPath = "Text";
						textBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(TextBinding));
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
				if (View.TextColor != value)
				{
					View.TextColor = value;
					OnPropertyChanged(nameof(TextColor));
				}
			}
		}

		/// <summary>
		/// TextFont has no Binding companion and OnDisposed does not touch it, so it can only be
		/// set directly.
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
						textColorBinding.TargetPath = "TextColor";
						textColorBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(TextColorBinding));
				}
			}
		}

		public MBTextFlow TextFlow
		{
			get
			{
				return View.TextFlow;
			}
			set
			{
				if (View.TextFlow != value)
				{
					View.TextFlow = value;
					OnPropertyChanged(nameof(TextFlow));
				}
			}
		}

		public Binding TextFlowBinding
		{
			get
			{
				return textFlowBinding;
			}
			set
			{
				if (textFlowBinding != value)
				{
					if (textFlowBinding != null)
					{
						textFlowBinding.Dispose();
					}
					textFlowBinding = value;
					if (textFlowBinding != null)
					{
						textFlowBinding.Target = this;
						textFlowBinding.TargetPath = "TextFlow";
						textFlowBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(TextFlowBinding));
				}
			}
		}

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
						textFormatBinding.TargetPath = "TextFormat";
						textFormatBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(TextFormatBinding));
				}
			}
		}

		/// <summary>
		/// IsItemVisible is a property of the view; this class does not consult it before running
		/// any command.
		/// </summary>
		public bool IsItemVisible
		{
			get
			{
				return View.IsItemVisible;
			}
			set
			{
				if (View.IsItemVisible != value)
				{
					View.IsItemVisible = value;
					OnPropertyChanged(nameof(IsItemVisible));
				}
			}
		}

		public Binding IsItemVisibleBinding
		{
			get
			{
				return isItemVisibleBinding;
			}
			set
			{
				if (isItemVisibleBinding != value)
				{
					if (isItemVisibleBinding != null)
					{
						isItemVisibleBinding.Dispose();
					}
					isItemVisibleBinding = value;
					if (isItemVisibleBinding != null)
					{
						isItemVisibleBinding.Target = this;
						isItemVisibleBinding.TargetPath = "IsItemVisible";
						isItemVisibleBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(IsItemVisibleBinding));
				}
			}
		}

		public bool IsItemBoxed
		{
			get
			{
				return View.IsItemBoxed;
			}
			set
			{
				if (View.IsItemBoxed != value)
				{
					View.IsItemBoxed = value;
					OnPropertyChanged(nameof(IsItemBoxed));
				}
			}
		}

		public Binding IsItemBoxedBinding
		{
			get
			{
				return isItemBoxedBinding;
			}
			set
			{
				if (isItemBoxedBinding != value)
				{
					if (isItemBoxedBinding != null)
					{
						isItemBoxedBinding.Dispose();
					}
					isItemBoxedBinding = value;
					if (isItemBoxedBinding != null)
					{
						isItemBoxedBinding.Target = this;
						isItemBoxedBinding.TargetPath = "IsItemBoxed";
						isItemBoxedBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(IsItemBoxedBinding));
				}
			}
		}

		public bool IsPrimaryActionVisible
		{
			get
			{
				return View.IsPrimaryActionVisible;
			}
			set
			{
				if (View.IsPrimaryActionVisible != value)
				{
					View.IsPrimaryActionVisible = value;
					OnPropertyChanged(nameof(IsPrimaryActionVisible));
				}
			}
		}

		public Binding IsPrimaryActionVisibleBinding
		{
			get
			{
				return isPrimaryActionVisibleBinding;
			}
			set
			{
				if (isPrimaryActionVisibleBinding != value)
				{
					if (isPrimaryActionVisibleBinding != null)
					{
						isPrimaryActionVisibleBinding.Dispose();
					}
					isPrimaryActionVisibleBinding = value;
					if (isPrimaryActionVisibleBinding != null)
					{
						isPrimaryActionVisibleBinding.Target = this;
						isPrimaryActionVisibleBinding.TargetPath = "IsPrimaryActionVisible";
						isPrimaryActionVisibleBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(IsPrimaryActionVisibleBinding));
				}
			}
		}

		public bool IsSecondaryActionVisible
		{
			get
			{
				return View.IsSecondaryActionVisible;
			}
			set
			{
				if (View.IsSecondaryActionVisible != value)
				{
					View.IsSecondaryActionVisible = value;
					OnPropertyChanged(nameof(IsSecondaryActionVisible));
				}
			}
		}

		public Binding IsSecondaryActionVisibleBinding
		{
			get
			{
				return isSecondaryActionVisibleBinding;
			}
			set
			{
				if (isSecondaryActionVisibleBinding != value)
				{
					if (isSecondaryActionVisibleBinding != null)
					{
						isSecondaryActionVisibleBinding.Dispose();
					}
					isSecondaryActionVisibleBinding = value;
					if (isSecondaryActionVisibleBinding != null)
					{
						isSecondaryActionVisibleBinding.Target = this;
						isSecondaryActionVisibleBinding.TargetPath = "IsSecondaryActionVisible";
						isSecondaryActionVisibleBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(IsSecondaryActionVisibleBinding));
				}
			}
		}

		public bool IsTertiaryActionVisible
		{
			get
			{
				return View.IsTertiaryActionVisible;
			}
			set
			{
				if (View.IsTertiaryActionVisible != value)
				{
					View.IsTertiaryActionVisible = value;
					OnPropertyChanged(nameof(IsTertiaryActionVisible));
				}
			}
		}

		public Binding IsTertiaryActionVisibleBinding
		{
			get
			{
				return isTertiaryActionVisibleBinding;
			}
			set
			{
				if (isTertiaryActionVisibleBinding != value)
				{
					if (isTertiaryActionVisibleBinding != null)
					{
						isTertiaryActionVisibleBinding.Dispose();
					}
					isTertiaryActionVisibleBinding = value;
					if (isTertiaryActionVisibleBinding != null)
					{
						isTertiaryActionVisibleBinding.Target = this;
						isTertiaryActionVisibleBinding.TargetPath = "IsTertiaryActionVisible";
						isTertiaryActionVisibleBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(IsTertiaryActionVisibleBinding));
				}
			}
		}

		/// <summary>
		/// Each binding is cleared through its own property setter, which disposes it and raises
		/// its change notification. Order among them does not matter, since each setter touches
		/// only its own field.
		/// </summary>
		protected override void OnDisposed()
		{
			// Every binding property is in this list.
			ActionPositionBinding = null;
			ActionTextColorBinding = null;
			ActionTextPressColorBinding = null;
			ImageBinding = null;
			ImageColorBinding = null;
			ImageCenteredBinding = null;
			IsItemBoxedBinding = null;
			IsItemVisibleBinding = null;
			IsPrimaryActionVisibleBinding = null;
			IsSecondaryActionVisibleBinding = null;
			IsTertiaryActionVisibleBinding = null;
			PrimaryActionTextBinding = null;
			SecondaryActionTextBinding = null;
			TertiaryActionTextBinding = null;
			TextBinding = null;
			TextColorBinding = null;
			TextFlowBinding = null;
			TextFormatBinding = null;
			BoxBackgroundColorBinding = null;
			BoxBorderColorBinding = null;

			// Each removal pairs with an addition in InitializeTheme; the command fields
			// themselves are left as they are.
			View.PrimaryActionTapped -= OnActionPrimaryTapped;
			View.SecondaryActionTapped -= OnActionSecondaryTapped;
			View.TertiaryActionTapped -= OnActionTertiaryTapped;

			// The base call comes last, after this method has finished using View.
			base.OnDisposed();
		}

		// Event Handlers
		void OnActionPrimaryTapped(object sender, EventArgs e)
		{
			// The command runs with a null parameter and without a CanExecute check; a null
			// command makes the tap do nothing.
			primaryActionCommand?.Execute(null);
		}

		void OnActionSecondaryTapped(object sender, EventArgs e)
		{
			secondaryActionCommand?.Execute(null);
		}

		void OnActionTertiaryTapped(object sender, EventArgs e)
		{
			tertiaryActionCommand?.Execute(null);
		}

		// Theme Initializer
		void InitializeTheme()
		{
			// Subscribed once, from the constructor. OnDisposed removes exactly these three
			// handlers, so any handler added here needs a matching removal there.
			View.PrimaryActionTapped += OnActionPrimaryTapped;
			View.SecondaryActionTapped += OnActionSecondaryTapped;
			View.TertiaryActionTapped += OnActionTertiaryTapped;
		}

		// Private Fields
		Binding actionPositionBinding = null;
		/// <summary>
		/// Every binding field starts null, so the first assignment to each Binding property skips
		/// the dispose step.
		/// </summary>
		Binding actionTextColorBinding = null;
		Binding actionTextPressColorBinding = null;
		Binding imageBinding = null;
		Binding imageColorBinding = null;
		Binding imageCenteredBinding = null;
		Binding isItemVisibleBinding = null;
		Binding isItemBoxedBinding = null;
		Binding isPrimaryActionVisibleBinding = null;
		Binding isSecondaryActionVisibleBinding = null;
		Binding isTertiaryActionVisibleBinding = null;
		/// <summary>
		/// Command fields are read only by the tap handlers and are not reset in OnDisposed.
		/// </summary>
		ICommand primaryActionCommand = null;
		Binding primaryActionTextBinding = null;
		Binding secondaryActionTextBinding = null;
		ICommand secondaryActionCommand = null;
		Binding tertiaryActionTextBinding = null;
		ICommand tertiaryActionCommand = null;
		Binding textBinding = null;
		Binding textColorBinding = null;
		Binding textFlowBinding = null;
		Binding textFormatBinding = null;
		Binding boxBackgroundColorBinding = null;
		Binding boxBorderColorBinding = null;
	}
}
