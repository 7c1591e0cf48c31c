/*
 * Wraps an MBTextButton as a control whose text, font, image, colours, padding, alignment and
 * enabled state are read from and written to its View. Most setters skip work when the value is
 * unchanged, and otherwise raise a change notification named after the property. Most properties
 * have a companion Binding property. Setting one aims the binding at this control and the matching
 * property name, then pushes the source value in at once. Clicks from the View are debounced and
 * then run the assigned command with its parameter. OnDisposed releases every binding, detaches
 * the click handler and clears the command.
 */
using System;

using Dorladex.Data;

namespace Dorladex.Controls
{
    /// <summary>
    /// The generic argument ties the base Control to MBTextButton, so the properties below reach
    /// the button's own members such as TextAlignment, Font and Clicked through View.
    /// </summary>
    internal class TextButton : Control<MBTextButton>
    {
        /// <summary>
        /// Both constructors end here, because the parameterless one chains in with a new
        /// MBTextButton. So the click handler is attached once per instance whichever constructor
        /// is used.
        /// </summary>
        public TextButton(MBTextButton button) : base(button)
        {
            InitializeTheme();
        }

        public TextButton() : this(new MBTextButton())
        {
            
        }

        public MBTextAlignment TextAlignment
        {
            get { return View.TextAlignment; }

            set
            {
                // The equality check means a binding that writes back the current value raises no
                // redundant "TextAlignment" notification.
                if (View.TextAlignment != value)
                {
                    View.TextAlignment = value;
                    OnPropertyChanged("TextAlignment");
                }
            }
        }

        private Binding textAlignmentBinding;

        /// <summary>
        /// Each Binding property below follows these steps. It disposes the binding it replaces, so
        /// at most one binding drives the property at a time. Assigning the same instance again
        /// does nothing, and assigning null only disposes the old one.
        /// </summary>
        public Binding TextAlignmentBinding
        {
            get { return textAlignmentBinding; }

            set
            {
                if (textAlignmentBinding != value)
                {
                    if (textAlignmentBinding != null)
                        textAlignmentBinding.Dispose();

                    textAlignmentBinding = value;

                    if (textAlignmentBinding != null)
                    {
                        textAlignmentBinding.Target = this;
                        textAlignmentBinding.TargetPath = "TextAlignment";
                        // Target and TargetPath are assigned before UpdateTarget. This lets the
                        // initial push land on this control's TextAlignment at once, instead of
                        // waiting for the source to change.
                        textAlignmentBinding.UpdateTarget();
                    }

                    OnPropertyChanged("TextAlignmentBinding");
                }
            }
        }

        public MBTextFlow TextFlow
        {
            get { return View.TextFlow; }

            set
            {
                if (View.TextFlow != value)
                {
                    View.TextFlow = value;
                    OnPropertyChanged("TextFlow");
                }
            }
        }

        private Binding textFlowBinding;
       
        public Binding TextFlowBinding
        {
            get { return textFlowBinding; }

            set
            {
                if (textFlowBinding != value)
                {
                    if (textFlowBinding != null)
                        textFlowBinding.Dispose();

                    textFlowBinding = value;

                    if (textFlowBinding != null)
                    {
                        textFlowBinding.Target = this;
                        textFlowBinding.TargetPath = "TextFlow";
                        textFlowBinding.UpdateTarget();
                    }

                    OnPropertyChanged("TextFlowBinding");
                }
            }
        }

        public MBTextFormat TextFormat
        {
            get { return View.TextFormat; }

            set
            {
                if (View.TextFormat != value)
                {
                    View.TextFormat = value;
                    OnPropertyChanged("TextFormat");
                }
            }
        }

        private Binding textFormatBinding;

        public Binding TextFormatBinding
        {
            get { return textFormatBinding; }

            set
            {
                if (textFormatBinding != value)
                {
                    if (textFormatBinding != null)
                        textFormatBinding.Dispose();

                    textFormatBinding = value;

                    if (textFormatBinding != null)
                    {
                        textFormatBinding.Target = this;
                        textFormatBinding.TargetPath = "TextFormat";
                        textFormatBinding.UpdateTarget();
                    }

                    OnPropertyChanged("TextFormatBinding");
                }
            }
        }

        /// <summary>
        /// Records only the TextInline flag; the padding it implies is stored on the View through
        /// TextPadding.
        /// </summary>
        bool isTextLine;

        public bool TextInline
        {
            get { return isTextLine; }

            set
            {
                if (isTextLine != value)
                {
                    isTextLine = value;

                    // true sets TextPadding to a thickness built from 0.25f and three zeros, and
                    // false sets MBThickness.Empty. TextInline raises no notification of its own;
                    // the TextPadding setter raises one if the padding changes. Setting
                    // TextPadding directly later leaves this flag as it was.
                    if (value)
                        TextPadding = new MBThickness(0.25f, 0, 0, 0);
                    else
                        TextPadding = MBThickness.Empty;
                }
            }
        }

        public MBFont Font
        {
            get { return View.Font; }

            set
            {
                if (value != View.Font)
                {
                    View.Font = value;
                    OnPropertyChanged("Font");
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
				// Only an image that differs from the View's current one is written and announced.
				if (!MBImage.Equals(View.Image, value))
				{
					View.Image = value;
					OnPropertyChanged("Image");
				}
			}
		}

        private Binding imageBinding;

        public Binding ImageBinding
        {
            get { return imageBinding; }

            set
            {
                if (imageBinding != value)
                {
                    if (imageBinding != null)
                        imageBinding.Dispose();

                    imageBinding = value;

                    if (imageBinding != null)
                    {
                        imageBinding.Target = this;
                        imageBinding.TargetPath = "Image";
                        imageBinding.UpdateTarget();
                    }

                    OnPropertyChanged("ImageBinding");
                }
            }
        }

        public MBThickness ImagePadding
        {
            get { return View.ImagePadding; }
			set 
			{ 
                // Unlike the other setters, this writes to the View and raises "ImagePadding" on
                // every assignment, even when the value is unchanged.
                View.ImagePadding = value;

				OnPropertyChanged ("ImagePadding");
			}
        }

        public MBColor ImageColor
        {
            get { return View.ImageColor; }

            set
            {
                if (value != View.ImageColor)
                {
                    View.ImageColor = value;
                    OnPropertyChanged("ImageColor");
                }
            }
        }

        private Binding imageColorBinding;

        public Binding ImageColorBinding
        {
            get { return imageColorBinding; }

            set
            {
                if (imageColorBinding != value)
                {
                    if (imageColorBinding != null)
                        imageColorBinding.Dispose();

                    imageColorBinding = value;

                    if (imageColorBinding != null)
                    {
                        imageColorBinding.Target = this;
                        imageColorBinding.TargetPath = "ImageColor";
                        imageColorBinding.UpdateTarget();
                    }

                    OnPropertyChanged("ImageColorBinding");
                }
            }
        }

        public MBColor ImagePressColor
        {
            get { return View.ImagePressColor; }

            set
            {
                if (value != View.ImagePressColor)
                {
                    View.ImagePressColor = value;
                    OnPropertyChanged("ImagePressColor");
                }
            }
        }

        private Binding imagePressColorBinding;

        public Binding ImagePressColorBinding
        {
            get { return imagePressColorBinding; }

            set
            {
                if (imagePressColorBinding != value)
                {
                    if (imagePressColorBinding != null)
                        imagePressColorBinding.Dispose();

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

        public string Text
        {
            get { return View.Text; }
            set
            {
                if (View.Text != value)
                {
                    View.Text = value;
                    OnPropertyChanged("Text");
                }

            }
        }

        private Binding textBinding;

        /// <summary>
        /// Uses the same replace-and-dispose steps as the other binding properties, but raises no
        /// notification for TextBinding itself.
        /// </summary>
        public Binding TextBinding
        {
            get { return textBinding; }

            set
            {
                if (value != textBinding)
                {
                    if (textBinding != null)
                        textBinding.Dispose();

                    textBinding = value;

                    if (textBinding != null)
                    {
                        textBinding.Target = this;
                        textBinding.TargetPath = "Text";
                        textBinding.UpdateTarget();
                    }
                }
            }
        }

        public MBColor TextColor
        {
            get { return View.TextColor; }

            set
            {
                if (View.TextColor != value)
                {
                    View.TextColor = value;
                    OnPropertyChanged("TextColor");
                }
            }
        }

        private Binding textColorBinding;

        public Binding TextColorBinding
        {
            get { return textColorBinding; }
            set
            {
                if (value != textColorBinding)
                {
                    if (textColorBinding != null)
                        textColorBinding.Dispose();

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

        public MBColor TextPressColor
        {
            get { return View.TextPressColor; }
            set 
            {
                if (View.TextPressColor != value)
                {
                    View.TextPressColor = value;
                    OnPropertyChanged("TextPressColor");
                }
            }
        }

        private Binding textPressColorBinding;

        public Binding TextPressColorBinding
        {
            get { return textPressColorBinding; }
            set 
            {
                if (value != textPressColorBinding)
                {
                    if (textPressColorBinding != null)
                        textPressColorBinding.Dispose();

                    textPressColorBinding = value;

                    if (textPressColorBinding != null)
                    {
                        textPressColorBinding.Target = this;
                        textPressColorBinding.TargetPath = "TextPressColor";
                        textPressColorBinding.UpdateTarget();
                    }
                }
            }
        }

        public MBThickness TextPadding
        {
            get { return View.TextPadding; }
            
            set
            {
                // Compared with Equals, so assigning a thickness that Equals the current one
                // raises nothing. TextInline relies on this path to report its padding change.
                if (!View.TextPadding.Equals(value))
                {
                    View.TextPadding = value;
                    OnPropertyChanged("TextPadding");
                }
            }
        }

        /// <summary>
        /// Held here rather than on the View. OnClicked reads it at click time, so a command
        /// replaced between clicks is used on the next accepted click. CommandBinding writes it
        /// through the Command property, which raises no notification.
        /// </summary>
        private ICommand command;
        
        public ICommand Command
        {
            get { return command; }
            
            set { command = value; }
        }

		
		private object commandParameter;
		
		/// <summary>
		/// Passed unchanged to Command.Execute on each accepted click; it may be null, and setting
		/// it raises no notification.
		/// </summary>
		public object CommandParameter
		{
			get 
			{ 
				return 
				commandParameter;
			}
			
			set
			{
				commandParameter = value;
			}
		}
		
        private Binding commandBinding;
		
        public Binding CommandBinding
        {
            get { return commandBinding; }
			
            set
            {
                if (commandBinding != value)
                {
                    if (commandBinding != null)
                        commandBinding.Dispose();
				    
                    commandBinding = value;

                    if (commandBinding != null)
                    {
                        commandBinding.Target = this;
                        commandBinding.TargetPath = "Command";
                        commandBinding.UpdateTarget();
                    }
				    
                    OnPropertyChanged("CommandBinding");
                }
            }
        }

        public bool IsEnabled
        {
			get 
			{
                return View.GetEnabled();
			}
			
			set
			{
				// The current state is read back through View.GetEnabled() rather than a cached
				// field, so a change made directly on the View is also taken into account here.
				if (IsEnabled != value)
				{
                    // Disabled buttons are drawn at half opacity and enabled ones at full. A call
                    // with the state already in place changes neither opacity nor the View.
                    View.Opacity = value ? 1 : 0.5f;

                    View.SetEnabled(value);

					OnPropertyChanged("IsEnabled");
				}
			}
		}
		
        private Binding isEnabledBinding;
		
        /// <summary>
        /// Like TextBinding, this replaces and disposes without raising a notification for
        /// IsEnabledBinding itself.
        /// </summary>
        public Binding IsEnabledBinding
        {
			get { return isEnabledBinding; }

			set
			{
				if (isEnabledBinding != value)
				{
					if (isEnabledBinding != null)
						isEnabledBinding.Dispose();

					isEnabledBinding = value;

					if (isEnabledBinding != null)
					{
						isEnabledBinding.Target = this;
						isEnabledBinding.TargetPath = "IsEnabled";
						isEnabledBinding.UpdateTarget();
					}
				}
			}
		}
        
        /// <summary>
        /// Every binding setter disposes the binding it replaces, so assigning null here disposes
        /// each live binding.
        /// </summary>
        protected override void OnDisposed()
        {
            CommandBinding = null;
            ImageBinding = null;
            ImageColorBinding = null;
            ImagePressColorBinding = null;
            IsEnabledBinding = null;
            TextAlignmentBinding = null;
            TextBinding = null;
            TextColorBinding = null;
            TextFlowBinding = null;
            TextFormatBinding = null;
            TextPressColorBinding = null;

            // Mirrors the += in InitializeTheme, so the View no longer calls OnClicked on a
            // disposed control.
            View.Clicked -= OnClicked;

            // Cleared through the field, not the Command property, so a click that still arrives
            // finds no command to run.
            command = null;

            // Runs last, after this class has released the bindings and handler that refer to
            // View.
            base.OnDisposed();
        }

        /// <summary>
        /// Time of the last click that ran. DateTime.MinValue marks that no click has run yet, so
        /// the first click is never filtered.
        /// </summary>
        DateTime clickTime = DateTime.MinValue;

        void OnClicked(object sender, EventArgs e)
        {
            if (clickTime != DateTime.MinValue)
            {
                // Clicks within one second of the last accepted click are dropped. For example, if
                // a click is accepted at t = 0 ms, one at 600 ms returns here and leaves clickTime
                // unchanged. A click at 1200 ms then runs, since 1200 is not below 1000. Dropped
                // clicks therefore never extend the window.
                if ((DateTime.Now - clickTime).TotalMilliseconds < 1000)
                    return;
            }

            // Recorded even when Command is null, so a click with no command still opens a
            // one-second window in which further clicks are ignored.
            clickTime = DateTime.Now;

            if (Command != null)
                Command.Execute(CommandParameter);
        }
          
        /// <summary>
        /// Attaches the click handler. It is called only from the main constructor and is paired
        /// with the removal in OnDisposed.
        /// </summary>
        void InitializeTheme()
        { 
            View.Clicked += OnClicked;
        }
    }
}
