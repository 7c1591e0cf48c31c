/*
 * Wraps the native follow-up panel view in a bindable control that shows a pending message while
 * an operation runs, then either a follow-up question or a completed message. Each bindable
 * property has a matching Binding property. That setter disposes the previous binding, points the
 * new one at this control by property name, and pulls the current source value at once, so the
 * bound property's setter runs straight away. The constructor creates the pending and completed
 * content controls before any binding can push text or images into them. Setting FollowUp rebuilds
 * the follow-up content and hands its view to the native panel, which animates between the old and
 * new views. IsOperationPending fades the whole panel in or out, and IsOperationCompleted swaps
 * whatever is showing for the completed content.
 */
using Android.Runtime;
using Android.Views;
using Dorladex.ViewModels;
using System;

namespace Dorladex.Controls.Specialized
{
    internal class FollowUpPanel : Control<MBFollowUpPanel>
    {
        /// <summary>
        /// Both are created once in InitializeTheme and live as long as the control, so the text,
        /// tooltip and image setters below can write into them without a null check.
        /// </summary>
        FollowUpContentPending contentPending;
        FollowUpContentCompleted contentCompleted;

        /// <summary>
        /// The follow-up content control currently on screen, or null when none is shown.
        /// UpdateFollowUpContent replaces or removes it, and it is also cleared when the operation
        /// completes or when the panel finishes hiding.
        /// </summary>
        FollowUpContent contentFollowUp;

        public FollowUpPanel()
            : base(new MBFollowUpPanel())
        {
            // This must run in the constructor, because it creates the pending and completed
            // content and adds their views to the native panel before any property setter can
            // reach them.
            InitializeTheme();
        }

        public MBFollowUpPanel View
        {
            get
            {
                return base.View;
            }
        }

        FollowUpViewModel followUp;
        /// <summary>
        /// Assigning a different view model, null included, rebuilds or removes the follow-up
        /// content before PropertyChanged is raised. Assigning the same instance does nothing.
        /// </summary>
        public FollowUpViewModel FollowUp
        {
            get
            {
                return followUp;
            }

            set
            {
                if (followUp == value)
                    return;

                followUp = value;
                UpdateFollowUpContent();

                OnPropertyChanged("FollowUp");
            }
        }

        Data.Binding followUpBinding;
        /// <summary>
        /// Every Binding property in this class follows the same pattern. The old binding is
        /// disposed before it is replaced, and the new one targets the property of this control
        /// named in TargetPath. Setting null only releases the old binding, which is how OnDisposed
        /// clears them all.
        /// </summary>
        public Data.Binding FollowUpBinding
        {
            get
            {
                return followUpBinding;
            }

            set
            {
                if (followUpBinding == value)
                    return;

                if (followUpBinding != null)
                    followUpBinding.Dispose();

                followUpBinding = value;

                if (followUpBinding != null)
                {
                    followUpBinding.Target = this;
                    followUpBinding.TargetPath = "FollowUp";
                    // UpdateTarget runs only after Target and TargetPath are set, so FollowUp
                    // receives the source's current value immediately.
                    followUpBinding.UpdateTarget();
                }

                OnPropertyChanged("FollowUpBinding");
            }
        }

        bool isOperationPending;
        /// <summary>
        /// Setting true fades the native panel in; Show first resets the completed view to opacity
        /// 0 and the pending view to 1. Setting false fades the panel out.
        /// </summary>
        public bool IsOperationPending
        {
            get
            {
                return isOperationPending;
            }

            set
            {
                if (isOperationPending == value)
                    return;

                isOperationPending = value;

                if (isOperationPending)
                {
                    View.Show(null);
                }
                else
                {
                    // Disposal waits for the fade-out callback, so the follow-up content stays on
                    // screen while the panel fades. If completion already cleared contentFollowUp,
                    // the callback does nothing.
                    View.Hide(() =>
                    {
                        if (contentFollowUp != null)
                        {
                            contentFollowUp.Dispose();
                            contentFollowUp = null;
                        }
                    });
                }

                OnPropertyChanged("IsOperationPending");
            }
        }

        Data.Binding isOperationPendingBinding;
        public Data.Binding IsOperationPendingBinding
        {
            get
            {
                return isOperationPendingBinding;
            }

            set
            {
                if (isOperationPendingBinding == value)
                    return;

                if (isOperationPendingBinding != null)
                    isOperationPendingBinding.Dispose();

                isOperationPendingBinding = value;

                if (isOperationPendingBinding != null)
                {
                    isOperationPendingBinding.Target = this;
                    isOperationPendingBinding.TargetPath = "IsOperationPending";
                    isOperationPendingBinding.UpdateTarget();
                }

                OnPropertyChanged("IsOperationPendingBinding");
            }
        }

        bool isOperationCompleted;
        /// <summary>
        /// Only a change to true does any work. It drops the follow-up control, then asks the
        /// native panel to play the completion sound and cross-fade to the completed view. A change
        /// back to false only stores the value and raises PropertyChanged.
        /// </summary>
        public bool IsOperationCompleted
        {
            get
            {
                return isOperationCompleted;
            }

            set
            {
                if (isOperationCompleted == value)
                    return;

                isOperationCompleted = value;

                if (isOperationCompleted)
                {
                    if (contentFollowUp != null)
                    {
                        // The control is detached and removed here. The native panel still holds
                        // its own reference to the view, fades it out in ShowCompletedContent and
                        // disposes it when that fade ends.
                        contentFollowUp.DetachView();
                        RemoveControl(contentFollowUp);
                        contentFollowUp = null;
                    }

                    View.ShowCompletedContent();
                }

                OnPropertyChanged("IsOperationCompleted");
            }
        }

        Data.Binding isOperationCompletedBinding;
        public Data.Binding IsOperationCompletedBinding
        {
            get
            {
                return isOperationCompletedBinding;
            }

            set
            {
                if (isOperationCompletedBinding == value)
                    return;

                if (isOperationCompletedBinding != null)
                    isOperationCompletedBinding.Dispose();

                isOperationCompletedBinding = value;

                if (isOperationCompletedBinding != null)
                {
                    isOperationCompletedBinding.Target = this;
                    isOperationCompletedBinding.TargetPath = "IsOperationCompleted";
                    isOperationCompletedBinding.UpdateTarget();
                }

                OnPropertyChanged("IsOperationCompletedBinding");
            }
        }

        string operationCompletedTooltip;
        /// <summary>
        /// The value is forwarded straight to the completed content. The equality check keeps a
        /// binding that repeats the same text from reaching it again.
        /// </summary>
        public string OperationCompletedTooltip
        {
            get
            {
                return operationCompletedTooltip;
            }

            set
            {
                if (operationCompletedTooltip == value)
                    return;

                operationCompletedTooltip = value;

                contentCompleted.OperationCompletedTooltip = value;

                OnPropertyChanged("OperationCompletedTooltip");
            }
        }

        Data.Binding operationCompletedTooltipBinding;
        public Data.Binding OperationCompletedTooltipBinding
        {
            get
            {
                return operationCompletedTooltipBinding;
            }

            set
            {
                if (operationCompletedTooltipBinding == value)
                    return;

                if (operationCompletedTooltipBinding != null)
                    operationCompletedTooltipBinding.Dispose();

                operationCompletedTooltipBinding = value;

                if (operationCompletedTooltipBinding != null)
                {
                    operationCompletedTooltipBinding.Target = this;
                    operationCompletedTooltipBinding.TargetPath = "OperationCompletedTooltip";
                    operationCompletedTooltipBinding.UpdateTarget();
                }

                OnPropertyChanged("OperationCompletedTooltipBinding");
            }
        }

        MBImage operationCompletedImage;
        public MBImage OperationCompletedImage
        {
            get
            {
                return operationCompletedImage;
            }

            set
            {
                // The two-argument static Equals is used, unless MBImage declares its own, so a
                // null old or new image is compared without dereferencing it.
                if (MBImage.Equals(operationCompletedImage, value))
                    return;

                operationCompletedImage = value;

                contentCompleted.OperationCompletedImage = value;

                OnPropertyChanged("OperationCompletedImage");
            }
        }

        Data.Binding operationCompletedImageBinding;
        public Data.Binding OperationCompletedImageBinding
        {
            get
            {
                return operationCompletedImageBinding;
            }

            set
            {
                if (operationCompletedImageBinding == value)
                    return;

                if (operationCompletedImageBinding != null)
                    operationCompletedImageBinding.Dispose();

                operationCompletedImageBinding = value;

                if (operationCompletedImageBinding != null)
                {
                    operationCompletedImageBinding.Target = this;
                    operationCompletedImageBinding.TargetPath = "OperationCompletedImage";
                    operationCompletedImageBinding.UpdateTarget();
                }

                OnPropertyChanged("OperationCompletedImageBinding");
            }
        }

        string operationCompletedText;
        /// <summary>
        /// Like the tooltip and image, the text goes to the completed content, which was built in
        /// the constructor.
        /// </summary>
        public string OperationCompletedText
        {
            get
            {
                return operationCompletedText;
            }

            set
            {
                if (operationCompletedText == value)
                    return;

                operationCompletedText = value;

                contentCompleted.OperationCompletedText = value;

                OnPropertyChanged("OperationCompletedText");
            }
        }

        Data.Binding operationCompletedTextBinding;
        public Data.Binding OperationCompletedTextBinding
        {
            get
            {
                return operationCompletedTextBinding;
            }

            set
            {
                if (operationCompletedTextBinding == value)
                    return;

                if (operationCompletedTextBinding != null)
                    operationCompletedTextBinding.Dispose();

                operationCompletedTextBinding = value;

                if (operationCompletedTextBinding != null)
                {
                    operationCompletedTextBinding.Target = this;
                    operationCompletedTextBinding.TargetPath = "OperationCompletedText";
                    operationCompletedTextBinding.UpdateTarget();
                }

                OnPropertyChanged("OperationCompletedTextBinding");
            }
        }

        string operationPendingText;
        /// <summary>
        /// This is the only property routed to the pending content; the other text, tooltip and
        /// image properties all go to the completed content.
        /// </summary>
        public string OperationPendingText
        {
            get
            {
                return operationPendingText;
            }

            set
            {
                if (operationPendingText == value)
                    return;

                operationPendingText = value;

                contentPending.OperationPendingText = value;

                OnPropertyChanged("OperationPendingText");
            }
        }

        Data.Binding operationPendingTextBinding;
        public Data.Binding OperationPendingTextBinding
        {
            get
            {
                return operationPendingTextBinding;
            }

            set
            {
                if (operationPendingTextBinding == value)
                    return;

                if (operationPendingTextBinding != null)
                    operationPendingTextBinding.Dispose();

                operationPendingTextBinding = value;

                if (operationPendingTextBinding != null)
                {
                    operationPendingTextBinding.Target = this;
                    operationPendingTextBinding.TargetPath = "OperationPendingText";
                    operationPendingTextBinding.UpdateTarget();
                }

                OnPropertyChanged("OperationPendingTextBinding");
            }
        }

        /// <summary>
        /// The footer is first registered as a child control and then its view is given to the
        /// native panel. The panel lays the pending view out to leave room for the footer, and
        /// fades the footer out with the pending view when the first follow-up arrives.
        /// </summary>
        public void AddFooter(FollowUpOverlayFooter footer)
        {
            AddControl(footer);
            View.AddFooter(footer.View);
        }

        /// <summary>
        /// Setting each binding property to null runs its setter, which disposes that binding. All
        /// seven are released this way before the base class disposes the control.
        /// </summary>
        protected override void OnDisposed()
        {
            FollowUpBinding = null;
            IsOperationPendingBinding = null;
            IsOperationCompletedBinding = null;
            OperationCompletedTooltipBinding = null;
            OperationCompletedImageBinding = null;
            OperationCompletedTextBinding = null;
            OperationPendingTextBinding = null;

            base.OnDisposed();
        }

        /// <summary>
        /// With a null view model, any shown follow-up is detached, removed and animated out by the
        /// native panel; if none is shown, nothing happens. Otherwise the old control is detached
        /// and disposed, and a new one is built from the view model and added. The native panel
        /// cross-fades to the new view and then disposes the previous native view itself.
        /// </summary>
        void UpdateFollowUpContent()
        {
            if (followUp == null)
            {
                if (contentFollowUp != null)
                {
                    contentFollowUp.DetachView();
                    RemoveControl(contentFollowUp);
                    contentFollowUp = null;
                    View.RemoveFollowUpContent();
                }

                return;
            }

            if (contentFollowUp != null)
            {
                contentFollowUp.DetachView();
                contentFollowUp.Dispose();
            }

            contentFollowUp = FollowUpContent.CreateContentFromFollowUp(followUp);

            // The same 15-unit inset on every side is given to the pending and completed content
            // in InitializeTheme.
            contentFollowUp.Padding = new MBThickness(15, 15, 15, 15);

            AddControl(contentFollowUp);
            // The view is measured and faded in by the native panel's follow-up animation; it
            // becomes the panel's current follow-up only once that animation completes.
            View.AddFollowUpContent(contentFollowUp.View);
        }

        void InitializeTheme()
        {
            // The completed view is added hidden by the native panel and becomes visible only
            // through ShowCompletedContent.
            contentPending = new FollowUpContentPending() { Padding = new MBThickness(15, 15, 15, 15) };
            contentCompleted = new FollowUpContentCompleted() { Padding = new MBThickness(15, 15, 15, 15) };

            View.AddPendingContent(contentPending.View);
            View.AddCompletedContent(contentCompleted.View);
        }
    }
}
