/*
 * Wraps an MBBillViewLearnMore view in a bindable control. Most properties read and write the view
 * directly and raise a change notification only when the value actually changes. Each XxxBinding
 * property owns one binding object: the setter disposes the old one, points the new one at this
 * control and the matching property name, and pushes its value in at once. The command is kept on
 * the control, and the view's ButtonTapped event reaches it through OnButtonTapped. That handler
 * is attached in the constructor and detached in OnDisposed.
 */
namespace Dorladex.Controls.Specialized
{
	using Data;
	using System;
	internal class BillViewLearnMore :
		Control< MBBillViewLearnMore >
	{
		/// <summary>
		/// Not stored on the view, which only raises ButtonTapped; OnButtonTapped is the sole
		/// reader.
		/// </summary>
		private ICommand command;
		private Binding commandTextBinding;
		private BindingBase imageBinding;
		private Binding isBoxedBinding;
		private BindingBase isImageVisibleBinding;
		private Binding messageBinding;
		private Binding textAlignmentBinding;
		private Binding fontBinding;
		public BillViewLearnMore
		()
			: base( new MBBillViewLearnMore() )
		{
			// Subscribes OnButtonTapped to the view; OnDisposed removes the same handler, so the
			// two must stay paired.
			this.InitializeTheme();
		}
		public ICommand Command
		{
			get
			{
				return this.command;
			}
			set
			{
				// Reference comparison: assigning the same command instance again raises no
				// notification.
				if ( this.command != value )
				{
					this.command = value;
					this.OnPropertyChanged( "Command" );
				}
			}
		}
		public string CommandText
		{
			get
			{
				return this.View.ButtonText;
			}
			set
			{
				// String inequality compares contents, so setting identical text leaves the view
				// untouched and raises nothing.
				if ( this.View.ButtonText != value )
				{
					this.View.ButtonText = value;
					this.OnPropertyChanged( "CommandText" );
				}
			}
		}
		public Binding CommandTextBinding
		{
			get
			{
				return this.commandTextBinding;
			}
			set
			{
				if ( this.commandTextBinding != value )
				{
					// The replaced binding is disposed first, so a binding object is held by at
					// most one property at a time; assigning null only disposes and detaches.
					if ( this.commandTextBinding != null )
					{
						this.commandTextBinding.Dispose();
					}
					this.commandTextBinding = value;
					if ( this.commandTextBinding != null )
					{
						// Target and TargetPath are set before UpdateTarget so the first update
						// lands in this control's CommandText; the path string must match the
						// property name exactly or the binding writes nowhere.
						this.commandTextBinding.Target = this;
						this.commandTextBinding.TargetPath = "CommandText";
						this.commandTextBinding.UpdateTarget();
					}
					this.OnPropertyChanged( "CommandTextBinding" );
				}
			}
		}
		public MBImage Image
		{
			get
			{
				return this.View.Image;
			}
			set
			{
				// Compared with MBImage.Equals rather than !=, so an image equal by that
				// comparison to the current one is not reassigned and raises no notification.
				if ( !MBImage.Equals( this.View.Image, value ) )
				{
					this.View.Image = value;
					this.OnPropertyChanged( "Image" );
				}
			}
		}
		public BindingBase ImageBinding
		{
			get
			{
				return this.imageBinding;
			}
			set
			{
				if ( this.imageBinding != value )
				{
					if ( this.imageBinding != null )
					{
						this.imageBinding.Dispose();
					}
					this.imageBinding = value;
					if ( this.imageBinding != null )
					{
						this.imageBinding.Target = this;
						this.imageBinding.TargetPath = "Image";
						this.imageBinding.UpdateTarget();
					}
					this.OnPropertyChanged( "ImageBinding" );
				}
			}
		}
		public bool IsBoxed
		{
			get
			{
				return this.View.IsBoxed;
			}
			set
			{
				if ( this.View.IsBoxed != value )
				{
					this.View.IsBoxed = value;
					this.OnPropertyChanged( "IsBoxed" );
				}
			}
		}
		public Binding IsBoxedBinding
		{
			get
			{
				return this.isBoxedBinding;
			}
			set
			{
				if ( this.isBoxedBinding != value )
				{
					if ( this.isBoxedBinding != null )
					{
						this.isBoxedBinding.Dispose();
					}
					this.isBoxedBinding = value;
					if ( this.isBoxedBinding != null )
					{
						this.isBoxedBinding.Target = this;
						this.isBoxedBinding.TargetPath = "IsBoxed";
						this.isBoxedBinding.UpdateTarget();
					}
					this.OnPropertyChanged( "IsBoxedBinding" );
				}
			}
		}
		public bool IsImageVisible
		{
			get
			{
				return this.View.IsImageVisible;
			}
			set
			{
				if ( this.View.IsImageVisible != value )
				{
					this.View.IsImageVisible = value;
					this.OnPropertyChanged( "IsImageVisible" );
				}
			}
		}
		public BindingBase IsImageVisibleBinding
		{
			get
			{
				return this.isImageVisibleBinding;
			}
			set
			{
				if ( this.isImageVisibleBinding != value )
				{
					if ( this.isImageVisibleBinding != null )
					{
						this.isImageVisibleBinding.Dispose();
					}
					this.isImageVisibleBinding = value;
					if ( this.isImageVisibleBinding != null )
					{
						this.isImageVisibleBinding.Target = this;
						this.isImageVisibleBinding.TargetPath = "IsImageVisible";
						this.isImageVisibleBinding.UpdateTarget();
					}
					this.OnPropertyChanged( "IsImageVisibleBinding" );
				}
			}
		}
		public string Message
		{
			get
			{
				return this.View.Message;
			}
			set
			{
				if ( this.View.Message != value )
				{
					this.View.Message = value;
					this.OnPropertyChanged( "Message" );
				}
			}
		}
		public Binding MessageBinding
		{
			get
			{
				return this.messageBinding;
			}
			set
			{
				if ( this.messageBinding != value )
				{
					if ( this.messageBinding != null )
					{
						this.messageBinding.Dispose();
					}
					this.messageBinding = value;
					if ( this.messageBinding != null )
					{
						this.messageBinding.Target = this;
						this.messageBinding.TargetPath = "Message";
						this.messageBinding.UpdateTarget();
					}
					this.OnPropertyChanged( "MessageBinding" );
				}
			}
		}
		public MBTextAlignment TextAlignment
		{
			get
			{
				return this.View.TextAlignment;
			}
			set
			{
				if ( this.View.TextAlignment != value )
				{
					this.View.TextAlignment = value;
					this.OnPropertyChanged( "TextAlignment" );
				}
			}
		}
		public Binding TextAlignmentBinding
		{
			get
			{
				return this.textAlignmentBinding;
			}
			set
			{
				if ( this.textAlignmentBinding != value )
				{
					if ( this.textAlignmentBinding != null )
					{
						this.textAlignmentBinding.Dispose();
					}
					this.textAlignmentBinding = value;
					if ( this.textAlignmentBinding != null )
					{
						this.textAlignmentBinding.Target = this;
						this.textAlignmentBinding.TargetPath = "TextAlignment";
						this.textAlignmentBinding.UpdateTarget();
					}
					this.OnPropertyChanged( "TextAlignmentBinding" );
				}
			}
		}
		public MBFont Font
		{
			get
			{
				return this.View.Font;
			}
			set
			{
				if ( this.View.Font != value )
				{
					this.View.Font = value;
					this.OnPropertyChanged( "Font" );
				}
			}
		}
		public Binding FontBinding
		{
			get
			{
				return this.fontBinding;
			}
			set
			{
				if ( this.fontBinding != value )
				{
					if ( this.fontBinding != null )
					{
						this.fontBinding.Dispose();
					}
					this.fontBinding = value;
					if ( this.fontBinding != null )
					{
						this.fontBinding.Target = this;
						this.fontBinding.TargetPath = "Font";
						this.fontBinding.UpdateTarget();
					}
					this.OnPropertyChanged( "FontBinding" );
				}
			}
		}
		/// <summary>
		/// Assigning null through each binding property reuses the setters, which dispose the
		/// current binding and raise a change notification for it.
		/// </summary>
		protected override void OnDisposed
		()
		{
			this.CommandTextBinding = null;
			this.FontBinding = null;
			this.ImageBinding = null;
			this.IsBoxedBinding = null;
			this.IsImageVisibleBinding = null;
			this.MessageBinding = null;
			this.TextAlignmentBinding = null;
			// A new EventHandler over the same instance method equals the delegate added in
			// InitializeTheme, so this removes that subscription.
			this.View.ButtonTapped -= new EventHandler( this.OnButtonTapped );
			base.OnDisposed();
		}
		private void OnButtonTapped
		( object sender , EventArgs e )
		{
			// Reads the field once so the null check and the call use the same instance even if
			// Command is reassigned in between.
			ICommand command = this.command;
			if ( command != null )
			{
				// The command gets a null parameter; with no command set, a tap does nothing.
				command.Execute( null );
			}
		}
		private void InitializeTheme
		()
		{
			this.View.ButtonTapped += new EventHandler( this.OnButtonTapped );
		}
	}
}
