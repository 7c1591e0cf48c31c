/*
 * Wraps an MBActionSheetTextItem so its text, format, image, mask, and destructive flag can be set
 * or bound with change notification. Those properties read and write the view directly. IsParent,
 * Command and CommandParameter are kept only in this item's fields. Each ...Binding property owns
 * its Binding: it disposes the previous one, points the new one at this item through a
 * property-name string, and updates it immediately. Disposal clears the six bindings through their
 * setters, which disposes each. The convenience constructors chain down to the parameterless one,
 * which creates the view.
 */
namespace Dorladex.Controls
{
    using System;
    using System.Drawing;
    using Dorladex.Data;

    internal class ActionSheetTextItem : ActionSheetItem
    {
        /// <summary>
        /// Held here and not passed to View in this class, as is commandParameter.
        /// </summary>
        private ICommand command;
        private object commandParameter;

        /// <summary>
        /// Owned by this item: replacing or clearing any of these disposes the one held before.
        /// </summary>
        private Binding imageBinding;
        private Binding textBinding;
        private Binding textFormatBinding;
        private Binding isDestructiveBinding;
        private Binding isParentBinding;

        /// <summary>
        /// IsParent's value lives only here. Unlike the other flags, it has no counterpart on View.
        /// </summary>
        private bool isParent;
        private Binding isImageMaskEnabledBinding;

        /// <summary>
        /// Every other constructor chains here, so the view always exists before any property
        /// touches View.
        /// </summary>
        public ActionSheetTextItem()
            : base(new MBActionSheetTextItem())
        {
        }

        /// <summary>
        /// Command and Text go through their setters, so each raises a change notice.
        /// </summary>
        public ActionSheetTextItem(string text, ICommand command)
            : this()
        {
            Command = command;
            Text = text;
        }

        /// <summary>
        /// Chains through the two-argument constructor, so Command and Text are already set when
        /// the parameter is stored.
        /// </summary>
        public ActionSheetTextItem(string text, ICommand command, object commandParameter)
            : this(text, command)
        {
            CommandParameter = commandParameter;
        }

        /// <summary>
        /// The cast holds because the constructor gives the base an MBActionSheetTextItem.
        /// </summary>
        public MBActionSheetTextItem View
        {
            get
            {
                return (MBActionSheetTextItem)base.View;
            }
        }

        public bool IsImageMaskEnabled
        {
            get
            {
                return View.IsImageMaskEnabled;
            }
            set
            {
                // Equal values are skipped, so listeners see a change only when the flag flips.
                if (View.IsImageMaskEnabled != value)
                {
                    View.IsImageMaskEnabled = value;

                    OnPropertyChanged(nameof(IsImageMaskEnabled));
                }
            }
        }

        public Binding IsImageMaskEnabledBinding
        {
            get
            {
                return isImageMaskEnabledBinding;
            }
            set
            {
                // Reassigning the same binding does nothing. A different one replaces and disposes
                // the old.
                if (isImageMaskEnabledBinding != value)
                {
                    if (isImageMaskEnabledBinding != null)
                    {
                        isImageMaskEnabledBinding.Dispose();
                    }

                    isImageMaskEnabledBinding = value;

                    if (isImageMaskEnabledBinding != null)
                    {
                        // Target and TargetPath come before UpdateTarget so the call acts on
                        // IsImageMaskEnabled. Keep the path string in step with the property name.
                        isImageMaskEnabledBinding.Target = this;
                        isImageMaskEnabledBinding.TargetPath = "IsImageMaskEnabled";
                        isImageMaskEnabledBinding.UpdateTarget();
                    }

                    OnPropertyChanged(nameof(IsImageMaskEnabledBinding));
                }
            }
        }

        public bool IsParent
        {
            get
            {
                return isParent;
            }
            set
            {
                // Only this field changes here. Nothing in this class passes the flag to the view.
                if (isParent != value)
                {
                    isParent = value;

                    OnPropertyChanged(nameof(IsParent));
                }
            }
        }

        public Binding IsParentBinding
        {
            get
            {
                return isParentBinding;
            }
            set
            {
                if (isParentBinding != value)
                {
                    if (isParentBinding != null)
                    {
                        isParentBinding.Dispose();
                    }

                    isParentBinding = value;

                    if (isParentBinding != null)
                    {
                        // This path names IsParent, the one bound property stored on this item
                        // rather than on View.
                        isParentBinding.Target = this;
                        isParentBinding.TargetPath = "IsParent";
                        isParentBinding.UpdateTarget();
                    }

                    OnPropertyChanged(nameof(IsParentBinding));
                }
            }
        }

        public bool IsDestructive
        {
            get
            {
                return View.IsDestructive;
            }
            set
            {
                // The view's flag is written only on a real change, so a repeated value raises
                // nothing.
                if (View.IsDestructive != value)
                {
                    View.IsDestructive = value;

                    OnPropertyChanged(nameof(IsDestructive));
                }
            }
        }

        public Binding IsDestructiveBinding
        {
            get
            {
                return isDestructiveBinding;
            }
            set
            {
                if (isDestructiveBinding != value)
                {
                    if (isDestructiveBinding != null)
                    {
                        isDestructiveBinding.Dispose();
                    }

                    isDestructiveBinding = value;

                    if (isDestructiveBinding != null)
                    {
                        isDestructiveBinding.Target = this;
                        isDestructiveBinding.TargetPath = "IsDestructive";
                        isDestructiveBinding.UpdateTarget();
                    }

                    OnPropertyChanged(nameof(IsDestructiveBinding));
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
                // The static MBImage.Equals comparison decides whether the view gets the new image
                // and whether a change is raised.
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
                        // Target and TargetPath come before UpdateTarget so the binding writes
                        // into Image.
                        imageBinding.Target = this;
                        imageBinding.TargetPath = "Image";
                        imageBinding.UpdateTarget();
                    }

                    OnPropertyChanged(nameof(ImageBinding));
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
                // String inequality compares contents, so assigning an equal string raises no
                // change. Null and an empty string count as different.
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
                        // Target and TargetPath come before UpdateTarget so the binding writes
                        // into Text.
                        textBinding.Target = this;
                        textBinding.TargetPath = "Text";
                        textBinding.UpdateTarget();
                    }

                    OnPropertyChanged(nameof(TextBinding));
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
                // A format equal to the view's current one is ignored.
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
                        // Target and TargetPath come before UpdateTarget so the binding writes
                        // into TextFormat.
                        textFormatBinding.Target = this;
                        textFormatBinding.TargetPath = "TextFormat";
                        textFormatBinding.UpdateTarget();
                    }

                    OnPropertyChanged(nameof(TextFormatBinding));
                }
            }
        }

        public ICommand Command
        {
            get
            {
                return command;
            }
            set
            {
                // Only a different command is stored and announced.
                if (command != value)
                {
                    command = value;

                    OnPropertyChanged(nameof(Command));
                }
            }
        }

        public object CommandParameter
        {
            get
            {
                return commandParameter;
            }
            set
            {
                // The static type is object, so this is a reference comparison. Boxing 5 twice
                // yields two distinct objects and raises a change each time.
                if (commandParameter != value)
                {
                    commandParameter = value;

                    OnPropertyChanged(nameof(CommandParameter));
                }
            }
        }

        /// <summary>
        /// Assigning null through each setter disposes that binding before the base class finishes
        /// disposal. Command and CommandParameter have no bindings, so nothing is released for them
        /// here.
        /// </summary>
        protected override void OnDisposed()
        {
            ImageBinding = null;
            IsDestructiveBinding = null;
            IsImageMaskEnabledBinding = null;
            IsParentBinding = null;
            TextBinding = null;
            TextFormatBinding = null;

            base.OnDisposed();
        }
    }
}
