/*
 * Wraps a native support-message input view in a bindable control: Message, Lines, MaxLength,
 * IsOptional and ReturnKeyType read from and write straight to the view rather than to fields.
 * Message, MaxLength and IsOptional each have a Binding property that, when set, targets the
 * matching property on this control and disposes any binding it replaces. The constructor
 * subscribes to the view's MessageChanged event, whose handler raises a Message notification so
 * changes made in the view reach listeners. Disposal releases all three bindings and unsubscribes
 * the handler.
 */
using System;
using Dorladex.Data;
using Dorladex.ViewModels.Support;

namespace Dorladex.Controls.Specialized
{
    internal class SupportTreeSupportInputField : Control<MBSupportTreeSupportInputField>
    {
        private Binding messageBinding;

        private Binding maxLengthBinding;

        private Binding isOptionalBinding;

        public SupportTreeSupportInputField()
            : base(new MBSupportTreeSupportInputField())
        {
            this.InitializeTheme();
        }

        public String Message
        {
            get
            {
                return this.View.Message;
            }
            set
            {
                // Comparing against the view's current value means no notification is raised when
                // the text is unchanged, so writing back an equal value raises nothing.
                if (this.View.Message != value)
                {
                    this.View.Message = value;
                    OnPropertyChanged(@"Message");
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
                if (this.messageBinding != value)
                {
                    if (this.messageBinding != null)
                    {
                        this.messageBinding.Dispose();
                    }

                    this.messageBinding = value;

                    // Target and TargetPath are set before UpdateTarget so the binding knows which
                    // property of this control to write when it runs.
                    if (this.messageBinding != null)
                    {
                        this.messageBinding.Target = this;
                        this.messageBinding.TargetPath = @"Message";
                        this.messageBinding.UpdateTarget();
                    }

                    OnPropertyChanged(@"MessageBinding");
                }
            }
        }

        /// <summary>
        /// Lines has no companion binding, so it can only be set directly.
        /// </summary>
        public Int32 Lines
        {
            get
            {
                return this.View.Lines;
            }
            set
            {
                if (this.View.Lines != value)
                {
                    this.View.Lines = value;
                    OnPropertyChanged(@"Lines");
                }
            }
        }

        public Int32 MaxLength
        {
            get
            {
                return this.View.MaxLength;
            }
            set
            {
                if (this.View.MaxLength != value)
                {
                    this.View.MaxLength = value;
                    OnPropertyChanged(@"MaxLength");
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
                if (this.maxLengthBinding != value)
                {
                    if (this.maxLengthBinding != null)
                    {
                        this.maxLengthBinding.Dispose();
                    }

                    this.maxLengthBinding = value;

                    if (this.maxLengthBinding != null)
                    {
                        this.maxLengthBinding.Target = this;
                        this.maxLengthBinding.TargetPath = @"MaxLength";
                        this.maxLengthBinding.UpdateTarget();
                    }

                    OnPropertyChanged(@"MaxLengthBinding");
                }
            }
        }

        public Boolean IsOptional
        {
            get
            {
                return this.View.IsOptional;
            }
            set
            {
                if (this.View.IsOptional != value)
                {
                    this.View.IsOptional = value;
                    OnPropertyChanged(@"IsOptional");
                }
            }
        }

        public Binding IsOptionalBinding
        {
            get
            {
                return this.isOptionalBinding;
            }
            set
            {
                if (this.isOptionalBinding != value)
                {
                    if (this.isOptionalBinding != null)
                    {
                        this.isOptionalBinding.Dispose();
                    }

                    this.isOptionalBinding = value;

                    if (this.isOptionalBinding != null)
                    {
                        this.isOptionalBinding.Target = this;
                        this.isOptionalBinding.TargetPath = @"IsOptional";
                        this.isOptionalBinding.UpdateTarget();
                    }

                    OnPropertyChanged(@"IsOptionalBinding");
                }
            }
        }

        public MBReturnKeyType ReturnKeyType
        {
            get
            {
                return this.View.ReturnKeyType;
            }
            set
            {
                // Unlike the other properties, a change here raises no PropertyChanged
                // notification.
                if (this.View.ReturnKeyType != value)
                {
                    this.View.ReturnKeyType = value;
                }
            }
        }

        protected override void OnDisposed()
        {
            // Setting each binding property to null routes through its setter, which disposes the
            // old binding and raises a change notification.
            this.MaxLengthBinding = null;
            this.MessageBinding = null;
            this.IsOptionalBinding = null;

            // A newly built delegate for the same instance method compares equal to the one added
            // in InitializeTheme, so this removes that subscription.
            this.View.MessageChanged -= new EventHandler(OnMessageChanged);

            base.OnDisposed();
        }

        /// <summary>
        /// Called when the view reports a message change; the view already holds the new value, so
        /// only the notification is raised instead of going through the setter.
        /// </summary>
        private void OnMessageChanged(Object sender, EventArgs e)
        {
            this.OnPropertyChanged(@"Message");
        }

        private void InitializeTheme()
        {
            // Subscribed once from the constructor; OnDisposed removes it.
            this.View.MessageChanged += new EventHandler(OnMessageChanged);
        }
    }
}
