/*
 * Exposes a native MBBillViewCallout as a bindable control. Each value property reads and writes
 * the view directly and raises PropertyChanged only when the new value differs from what the view
 * holds. Each paired Binding property does four things: it disposes the binding it replaces, aims
 * the new one at this control and the matching property name, pulls the bound value in at once,
 * and announces the change. The constructor hooks the view's ActionTapped event so that a tap runs
 * ActionCommand. Disposal clears every binding and unhooks that event before the base class
 * disposes.
 */
using System;
using Dorladex.Data;

namespace Dorladex.Controls.Specialized
{
	internal class BillViewCallout : Control<MBBillViewCallout>
	{
		public BillViewCallout() : base(new MBBillViewCallout())
		{
			// InitializeTheme adds exactly one ActionTapped handler, which matches the single
			// removal in OnDisposed. It must therefore run once per instance.
			InitializeTheme();
		}


		/// <summary>
		/// This is the only state kept on this control rather than on the view. It has no Binding
		/// counterpart, so it is set directly and read only when the action is tapped.
		/// </summary>
		private ICommand actionCommand;
		public ICommand ActionCommand
		{
			get => actionCommand;
			set
			{
				if (actionCommand != value)
				{
					actionCommand = value;
					OnPropertyChanged(nameof(ActionCommand));
				}
			}
		}


		/// <summary>
		/// There is no backing field, so the view is the only store. Assigning text equal to the
		/// current text changes nothing and raises no notification.
		/// </summary>
		public string ActionText
		{
			get => View.ActionText;
			set
			{
				if (View.ActionText != value)
				{
					View.ActionText = value;
					OnPropertyChanged(nameof(ActionText));
				}
			}
		}

		private Binding actionTextBinding;
		/// <summary>
		/// The old binding is disposed before the new one is stored, so at most one binding ever
		/// writes ActionText. UpdateTarget runs last, after Target and TargetPath are set, so the
		/// bound value lands on this property immediately. Assigning null only detaches. Every
		/// other Binding property in this class follows the same steps for its own property.
		/// </summary>
		public Binding ActionTextBinding
		{
			get => actionTextBinding;
			set
			{
				if (actionTextBinding != value)
				{
					if (actionTextBinding != null) { actionTextBinding.Dispose(); }
					actionTextBinding = value;
					if (actionTextBinding != null)
					{
						actionTextBinding.Target = this;
						actionTextBinding.TargetPath = nameof(ActionText);
						actionTextBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(ActionTextBinding));
				}
			}
		}


		/// <summary>
		/// Colours are compared through MBColor.Equals, so only a colour that differs from the
		/// view's current one is written and announced.
		/// </summary>
		public MBColor ActionTextColor
		{
			get => View.ActionTextColor;
			set
			{
				if (!MBColor.Equals(View.ActionTextColor, value))
				{
					View.ActionTextColor = value;
					OnPropertyChanged(nameof(ActionTextColor));
				}
			}
		}

		private Binding actionTextColorBinding;
		public Binding ActionTextColorBinding
		{
			get => actionTextColorBinding;
			set
			{
				if (actionTextColorBinding != value)
				{
					if (actionTextColorBinding != null) { actionTextColorBinding.Dispose(); }
					actionTextColorBinding = value;
					if (actionTextColorBinding != null)
					{
						actionTextColorBinding.Target = this;
						actionTextColorBinding.TargetPath = nameof(ActionTextColor);
						actionTextColorBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(ActionTextColorBinding));
				}
			}
		}


		/// <summary>
		/// ActionTextFont has no special handling; it is compared with != before it is written to
		/// the view.
		/// </summary>
		public MBFont ActionTextFont
		{
			get => View.ActionTextFont;
			set
			{
				if (View.ActionTextFont != value)
				{
					View.ActionTextFont = value;
					OnPropertyChanged(nameof(ActionTextFont));
				}
			}
		}

		private Binding actionTextFontBinding;
		public Binding ActionTextFontBinding
		{
			get => actionTextFontBinding;
			set
			{
				if (actionTextFontBinding != value)
				{
					if (actionTextFontBinding != null) { actionTextFontBinding.Dispose(); }
					actionTextFontBinding = value;
					if (actionTextFontBinding != null)
					{
						actionTextFontBinding.Target = this;
						actionTextFontBinding.TargetPath = nameof(ActionTextFont);
						actionTextFontBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(ActionTextFontBinding));
				}
			}
		}


		public MBColor ActionTextPressColor
		{
			get => View.ActionTextPressColor;
			set
			{
				if (!MBColor.Equals(View.ActionTextPressColor, value))
				{
					View.ActionTextPressColor = value;
					OnPropertyChanged(nameof(ActionTextPressColor));
				}
			}
		}

		private Binding actionTextPressColorBinding;
		public Binding ActionTextPressColorBinding
		{
			get => actionTextPressColorBinding;
			set
			{
				if (actionTextPressColorBinding != value)
				{
					if (actionTextPressColorBinding != null) { actionTextPressColorBinding.Dispose(); }
					actionTextPressColorBinding = value;
					if (actionTextPressColorBinding != null)
					{
						actionTextPressColorBinding.Target = this;
						actionTextPressColorBinding.TargetPath = nameof(ActionTextPressColor);
						actionTextPressColorBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(ActionTextPressColorBinding));
				}
			}
		}


		/// <summary>
		/// This overrides the base BackgroundColor so that the value lives on the native view.
		/// Unlike most properties here, it has no Binding counterpart in this class.
		/// </summary>
		public override MBColor BackgroundColor
		{
			get => View.BackgroundColor;
			set
			{
				if (!MBColor.Equals(View.BackgroundColor, value))
				{
					View.BackgroundColor = value;
					OnPropertyChanged(nameof(BackgroundColor));
				}
			}
		}


		public MBColor BorderColor
		{
			get => View.BorderColor;
			set
			{
				if (!MBColor.Equals(View.BorderColor, value))
				{
					View.BorderColor = value;
					OnPropertyChanged(nameof(BorderColor));
				}
			}
		}

		private Binding borderColorBinding;
		public Binding BorderColorBinding
		{
			get => borderColorBinding;
			set
			{
				if (borderColorBinding != value)
				{
					if (borderColorBinding != null) { borderColorBinding.Dispose(); }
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
		/// Images are compared with MBImage.Equals before the view is touched. Re-assigning an
		/// equal image therefore neither redraws nor notifies.
		/// </summary>
		public MBImage Image
		{
			get => View.Image;
			set
			{
				if (!MBImage.Equals(View.Image, value))
				{
					View.Image = value;
					OnPropertyChanged(nameof(Image));
				}
			}
		}

		private Binding imageBinding;
		public Binding ImageBinding
		{
			get => imageBinding;
			set
			{
				if (imageBinding != value)
				{
					if (imageBinding != null) { imageBinding.Dispose(); }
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


		public MBColor ImageColor
		{
			get => View.ImageColor;
			set
			{
				if (!MBColor.Equals(View.ImageColor, value))
				{
					View.ImageColor = value;
					OnPropertyChanged(nameof(ImageColor));
				}
			}
		}

		private Binding imageColorBinding;
		public Binding ImageColorBinding
		{
			get => imageColorBinding;
			set
			{
				if (imageColorBinding != value)
				{
					if (imageColorBinding != null) { imageColorBinding.Dispose(); }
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
		/// This is the callout's main text, separate from the action text. Both live on the view
		/// and change independently.
		/// </summary>
		public string Text
		{
			get => View.Text;
			set
			{
				if (View.Text != value)
				{
					View.Text = value;
					OnPropertyChanged(nameof(Text));
				}
			}
		}

		private Binding textBinding;
		public Binding TextBinding
		{
			get => textBinding;
			set
			{
				if (textBinding != value)
				{
					if (textBinding != null) { textBinding.Dispose(); }
					textBinding = value;
					if (textBinding != null)
					{
						textBinding.Target = this;
						textBinding.TargetPath = nameof(Text);
						textBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(TextBinding));
				}
			}
		}


		public MBColor TextColor
		{
			get => View.TextColor;
			set
			{
				if (View.TextColor != value)
				{
					View.TextColor = value;
					OnPropertyChanged(nameof(TextColor));
				}
			}
		}

		private Binding textColorBinding;
		public Binding TextColorBinding
		{
			get => textColorBinding;
			set
			{
				if (textColorBinding != value)
				{
					if (textColorBinding != null) { textColorBinding.Dispose(); }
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
		/// TextFlow governs the main text only. Its binding follows the same dispose, retarget and
		/// pull steps as the others.
		/// </summary>
		public MBTextFlow TextFlow
		{
			get => View.TextFlow;
			set
			{
				if (View.TextFlow != value)
				{
					View.TextFlow = value;
					OnPropertyChanged(nameof(TextFlow));
				}
			}
		}

		private Binding textFlowBinding;
		public Binding TextFlowBinding
		{
			get => textFlowBinding;
			set
			{
				if (textFlowBinding != value)
				{
					if (textFlowBinding != null) { textFlowBinding.Dispose(); }
					textFlowBinding = value;
					if (textFlowBinding != null)
					{
						textFlowBinding.Target = this;
						textFlowBinding.TargetPath = nameof(TextFlow);
						textFlowBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(TextFlowBinding));
				}
			}
		}

		/// <summary>
		/// Setting each Binding property to null goes through its setter, which disposes the
		/// current binding and raises a change for it. ActionCommand is not cleared, but once the
		/// handler is removed a tap can no longer reach it. All of this happens before
		/// base.OnDisposed runs.
		/// </summary>
		protected override void OnDisposed()
		{
			ActionTextBinding = null;
			ActionTextColorBinding = null;
			ActionTextFontBinding = null;
			ActionTextPressColorBinding = null;
			BorderColorBinding = null;
			ImageBinding = null;
			ImageColorBinding = null;
			TextBinding = null;
			TextColorBinding = null;
			TextFlowBinding = null;
			View.ActionTapped -= OnActionTapped;
			base.OnDisposed();
		}

		private void OnActionTapped(object sender, EventArgs e)
		{
			// The field is copied to a local so the null check and Execute use the same reference,
			// even if ActionCommand is replaced between them.
			var actionCommand = this.actionCommand;
			// This control has no command parameter, so the command always receives null.
			if (actionCommand != null) { actionCommand.Execute(null); }
		}

		private void InitializeTheme()
		{
			// This is the only subscription to the view's event. OnDisposed removes it with the
			// same method reference.
			View.ActionTapped += OnActionTapped;
		}
	}
}
