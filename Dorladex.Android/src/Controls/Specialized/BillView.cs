/*
 * Exposes an MBBillView as a bindable control. Each display property has no backing field: it
 * reads and writes the native view through View, and raises OnPropertyChanged only when the value
 * really changes. Each display property also has a companion Binding property. That property takes
 * ownership of a Binding, points it at this control by property name, and calls UpdateTarget
 * straight away. The Add methods register a child control here and insert its native view into the
 * matching area of the bill view. PayCommand runs when the view raises PullCompleted; the
 * constructor subscribes to that event, and OnDisposed unsubscribes only after every binding has
 * been released.
 */
using System;
using Dorladex.Data;

namespace Dorladex.Controls.Specialized
{
    /// <summary>
    /// The MBBillView created in the constructor is handed to Control&lt;MBBillView&gt;, and every
    /// property and Add method below reaches it through View.
    /// </summary>
    internal class BillView : Control<MBBillView>
    {
        /// <summary>
        /// Held only in this control and never passed to View; OnPullCompleted reads it each time
        /// PullCompleted fires.
        /// </summary>
        private Dorladex.ICommand commandPay;
        /// <summary>
        /// One field per bindable display property, seventeen in all. Each holds the Binding that
        /// the matching setter owns, from assignment until it is replaced or OnDisposed nulls it.
        /// </summary>
        private Binding billDisplayNameBinding;
        private Binding billInstructionsBinding;
        private Binding billerDisplayNameBinding;
        private Binding billerLogoBinding;
        private Binding canPullBinding;
        private Binding totalAmountBinding;
        private Binding totalAmountColorBinding;
        private Binding totalAmountTextBinding;
        private Binding isReadyBinding;
        private Binding isBillInstructionArrowVisibleBinding;
        private Binding isOperationPendingBinding;
        private Binding isOperationCompletedBinding;
        private Binding isStampImageVisibleBinding;
        private Binding stampImageBinding;
        private Binding isButtonTestBinding;
        private Binding isButtonTestV2Binding;
        private Binding isFooterVisibleBinding;

        // Constructors
        public BillView() : base(new MBBillView())
        {
            // The base constructor has already run at this point, so View holds the new MBBillView
            // and the PullCompleted subscription has a view to attach to.
            InitializeTheme();
        }

        // Properties
        public Dorladex.ICommand PayCommand
        {
            get { return commandPay; }
            set
            {
                // Dorladex.ICommand is an interface type, so this is a reference comparison;
                // assigning the same command instance again raises nothing.
                if (commandPay != value)
                {
                    commandPay = value;
                    // The command is stored but not pushed to the view. Replacing it takes effect
                    // at the next PullCompleted, because OnPullCompleted reads the field at that
                    // moment.
                    OnPropertyChanged("PayCommand");
                }
            }
        }

        /// <summary>
        /// The value lives only in the native view, so the getter always reports what View holds at
        /// the moment of the call.
        /// </summary>
        public Boolean IsStampImageVisible
        {
            get { return View.IsStampImageVisible; }
            set
            {
                // Writing and notifying only on a real change means that setting true twice raises
                // IsStampImageVisible once, and a binding echoing the same value causes no extra
                // notifications.
                if (View.IsStampImageVisible != value)
                {
                    View.IsStampImageVisible = value;
                    OnPropertyChanged("IsStampImageVisible");
                }
            }
        }

        /// <summary>
        /// Each Binding property follows the same rule: dispose the old binding, store the new one,
        /// aim it at this control, push its value, then announce the swap.
        /// </summary>
        public Binding IsStampImageVisibleBinding
        {
            get { return isStampImageVisibleBinding; }
            set
            {
                // Assigning the binding already held is a no-op, so it is not disposed and then
                // reused.
                if (isStampImageVisibleBinding != value)
                {
                    if (isStampImageVisibleBinding != null)
                    {
                        // The control owns the binding it holds. The old one is disposed before
                        // the field changes, so it cannot keep writing to this control after being
                        // replaced.
                        isStampImageVisibleBinding.Dispose();
                    }

                    isStampImageVisibleBinding = value;

                    if (isStampImageVisibleBinding != null)
                    {
                        // TargetPath is a plain string and must match the property name exactly;
                        // renaming IsStampImageVisible without changing this string would leave
                        // the binding pointing at nothing.
                        isStampImageVisibleBinding.Target = this;
                        isStampImageVisibleBinding.TargetPath = "IsStampImageVisible";
                        // Called only after Target and TargetPath are set, so the binding has a
                        // destination before it is asked to update it.
                        isStampImageVisibleBinding.UpdateTarget();
                    }

                    // Raised for null assignments as well, so listeners learn when a binding has
                    // been removed.
                    OnPropertyChanged("IsStampImageVisibleBinding");
                }
            }
        }

        public MBImage StampImage
        {
            get { return View.StampImage; }
            set
            {
                // Compared with MBImage.Equals rather than !=, so the image type's own equality
                // decides whether the view is written and StampImage is announced.
                if (!MBImage.Equals(View.StampImage, value))
                {
                    View.StampImage = value;
                    OnPropertyChanged("StampImage");
                }
            }
        }

        public Binding StampImageBinding
        {
            get { return stampImageBinding; }
            set
            {
                if (stampImageBinding != value)
                {
                    // Same ownership rule as IsStampImageVisibleBinding: the image binding being
                    // replaced is disposed here before the new one is stored.
                    if (stampImageBinding != null)
                    {
                        stampImageBinding.Dispose();
                    }

                    stampImageBinding = value;

                    if (stampImageBinding != null)
                    {
                        stampImageBinding.Target = this;
                        // With this path, the binding writes through the StampImage setter, so the
                        // MBImage.Equals check above still filters out unchanged images.
                        stampImageBinding.TargetPath = "StampImage";
                        stampImageBinding.UpdateTarget();
                    }

                    OnPropertyChanged("StampImageBinding");
                }
            }
        }

        /// <summary>
        /// IsOperationPending and IsOperationCompleted are separate flags on the view; nothing in
        /// this control keeps them exclusive, so both may be true at once.
        /// </summary>
        public Boolean IsOperationPending
        {
            get { return View.IsOperationPending; }
            set
            {
                if (View.IsOperationPending != value)
                {
                    View.IsOperationPending = value;
                    OnPropertyChanged("IsOperationPending");
                }
            }
        }

        public Binding IsOperationPendingBinding
        {
            get { return isOperationPendingBinding; }
            set
            {
                // Example: assigning binding B while A is held disposes A, stores B, aims B at
                // IsOperationPending, calls UpdateTarget on B, then raises
                // IsOperationPendingBinding.
                if (isOperationPendingBinding != value)
                {
                    if (isOperationPendingBinding != null)
                    {
                        isOperationPendingBinding.Dispose();
                    }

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
        }

        public Boolean IsOperationCompleted
        {
            get { return View.IsOperationCompleted; }
            set
            {
                if (View.IsOperationCompleted != value)
                {
                    View.IsOperationCompleted = value;
                    OnPropertyChanged("IsOperationCompleted");
                }
            }
        }

        public Binding IsOperationCompletedBinding
        {
            get { return isOperationCompletedBinding; }
            set
            {
                // Only a different binding gets through; the old one is released before the
                // replacement is stored.
                if (isOperationCompletedBinding != value)
                {
                    if (isOperationCompletedBinding != null)
                    {
                        isOperationCompletedBinding.Dispose();
                    }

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
        }

        public Boolean IsReady
        {
            get { return View.IsReady; }
            set
            {
                // As with the other display properties, an unchanged value causes neither a write
                // to View nor a notification.
                if (View.IsReady != value)
                {
                    View.IsReady = value;
                    OnPropertyChanged("IsReady");
                }
            }
        }

        public Binding IsReadyBinding
        {
            get { return isReadyBinding; }
            set
            {
                if (isReadyBinding != value)
                {
                    if (isReadyBinding != null)
                    {
                        isReadyBinding.Dispose();
                    }

                    isReadyBinding = value;

                    if (isReadyBinding != null)
                    {
                        isReadyBinding.Target = this;
                        isReadyBinding.TargetPath = "IsReady";
                        // UpdateTarget runs at assignment, not at the next source change, so the
                        // IsReady value can change before this setter returns.
                        isReadyBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsReadyBinding");
                }
            }
        }

        public String BillDisplayName
        {
            get { return View.BillDisplayName; }
            set
            {
                // String != compares contents, so an equal string from another source raises
                // nothing; null and the empty string still count as different values.
                if (View.BillDisplayName != value)
                {
                    View.BillDisplayName = value;
                    OnPropertyChanged("BillDisplayName");
                }
            }
        }

        public Binding BillDisplayNameBinding
        {
            get { return billDisplayNameBinding; }
            set
            {
                if (billDisplayNameBinding != value)
                {
                    // Setting this binding to null only disposes the old one; the BillDisplayName
                    // already written to the view stays as it was.
                    if (billDisplayNameBinding != null)
                    {
                        billDisplayNameBinding.Dispose();
                    }

                    billDisplayNameBinding = value;

                    if (billDisplayNameBinding != null)
                    {
                        billDisplayNameBinding.Target = this;
                        billDisplayNameBinding.TargetPath = "BillDisplayName";
                        billDisplayNameBinding.UpdateTarget();
                    }

                    OnPropertyChanged("BillDisplayNameBinding");
                }
            }
        }

        public String BillInstructions
        {
            get { return View.BillInstructions; }
            set
            {
                // Same content comparison as BillDisplayName, and the text is handed to the view
                // unchanged.
                if (View.BillInstructions != value)
                {
                    View.BillInstructions = value;
                    OnPropertyChanged("BillInstructions");
                }
            }
        }

        public Binding BillInstructionsBinding
        {
            get { return billInstructionsBinding; }
            set
            {
                if (billInstructionsBinding != value)
                {
                    if (billInstructionsBinding != null)
                    {
                        billInstructionsBinding.Dispose();
                    }

                    billInstructionsBinding = value;

                    if (billInstructionsBinding != null)
                    {
                        billInstructionsBinding.Target = this;
                        billInstructionsBinding.TargetPath = "BillInstructions";
                        // After this call, the instructions text may differ from what it was
                        // before the binding was assigned.
                        billInstructionsBinding.UpdateTarget();
                    }

                    OnPropertyChanged("BillInstructionsBinding");
                }
            }
        }

        public Boolean IsBillInstructionArrowVisible
        {
            get { return View.IsBillInstructionArrowVisible; }
            set
            {
                // Stored on the view separately from BillInstructions; this control does not tie
                // the arrow to whether any instructions text is set.
                if (View.IsBillInstructionArrowVisible != value)
                {
                    View.IsBillInstructionArrowVisible = value;
                    OnPropertyChanged("IsBillInstructionArrowVisible");
                }
            }
        }

        public Binding IsBillInstructionArrowVisibleBinding
        {
            get { return isBillInstructionArrowVisibleBinding; }
            set
            {
                if (isBillInstructionArrowVisibleBinding != value)
                {
                    if (isBillInstructionArrowVisibleBinding != null)
                    {
                        isBillInstructionArrowVisibleBinding.Dispose();
                    }

                    isBillInstructionArrowVisibleBinding = value;

                    if (isBillInstructionArrowVisibleBinding != null)
                    {
                        isBillInstructionArrowVisibleBinding.Target = this;
                        isBillInstructionArrowVisibleBinding.TargetPath = "IsBillInstructionArrowVisible";
                        isBillInstructionArrowVisibleBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsBillInstructionArrowVisibleBinding");
                }
            }
        }

        public String BillerDisplayName
        {
            get { return View.BillerDisplayName; }
            set
            {
                // The biller name is compared by content like the other strings, so reassigning
                // the same text is free.
                if (View.BillerDisplayName != value)
                {
                    View.BillerDisplayName = value;
                    OnPropertyChanged("BillerDisplayName");
                }
            }
        }

        public Binding BillerDisplayNameBinding
        {
            get { return billerDisplayNameBinding; }
            set
            {
                if (billerDisplayNameBinding != value)
                {
                    if (billerDisplayNameBinding != null)
                    {
                        billerDisplayNameBinding.Dispose();
                    }

                    billerDisplayNameBinding = value;

                    if (billerDisplayNameBinding != null)
                    {
                        billerDisplayNameBinding.Target = this;
                        billerDisplayNameBinding.TargetPath = "BillerDisplayName";
                        billerDisplayNameBinding.UpdateTarget();
                    }

                    OnPropertyChanged("BillerDisplayNameBinding");
                }
            }
        }

        public MBImage BillerLogo
        {
            get { return View.BillerLogo; }
            set
            {
                // Uses the same MBImage.Equals comparison as StampImage before writing the logo to
                // the view.
                if (!MBImage.Equals(View.BillerLogo, value))
                {
                    View.BillerLogo = value;
                    OnPropertyChanged("BillerLogo");
                }
            }
        }

        public Binding BillerLogoBinding
        {
            get { return billerLogoBinding; }
            set
            {
                if (billerLogoBinding != value)
                {
                    if (billerLogoBinding != null)
                    {
                        billerLogoBinding.Dispose();
                    }

                    billerLogoBinding = value;

                    if (billerLogoBinding != null)
                    {
                        billerLogoBinding.Target = this;
                        billerLogoBinding.TargetPath = "BillerLogo";
                        // The logo binding writes through BillerLogo, so its equality check
                        // applies to every value the binding pushes.
                        billerLogoBinding.UpdateTarget();
                    }

                    OnPropertyChanged("BillerLogoBinding");
                }
            }
        }

        public Boolean CanPull
        {
            get { return View.CanPull; }
            set
            {
                // Only forwarded to View; OnPullCompleted does not consult CanPull before running
                // PayCommand.
                if (View.CanPull != value)
                {
                    View.CanPull = value;
                    OnPropertyChanged("CanPull");
                }
            }
        }

        public Binding CanPullBinding
        {
            get { return canPullBinding; }
            set
            {
                if (canPullBinding != value)
                {
                    if (canPullBinding != null)
                    {
                        canPullBinding.Dispose();
                    }

                    canPullBinding = value;

                    if (canPullBinding != null)
                    {
                        canPullBinding.Target = this;
                        canPullBinding.TargetPath = "CanPull";
                        // The binding is aimed at CanPull, so values it pushes reach the view only
                        // through the setter above.
                        canPullBinding.UpdateTarget();
                    }

                    OnPropertyChanged("CanPullBinding");
                }
            }
        }

        public String TotalAmount
        {
            get { return View.TotalAmount; }
            set
            {
                // The amount is a String here and reaches the view as-is; no parsing or formatting
                // happens in this control.
                if (View.TotalAmount != value)
                {
                    View.TotalAmount = value;
                    OnPropertyChanged("TotalAmount");
                }
            }
        }

        public Binding TotalAmountBinding
        {
            get { return totalAmountBinding; }
            set
            {
                if (totalAmountBinding != value)
                {
                    if (totalAmountBinding != null)
                    {
                        totalAmountBinding.Dispose();
                    }

                    totalAmountBinding = value;

                    if (totalAmountBinding != null)
                    {
                        totalAmountBinding.Target = this;
                        totalAmountBinding.TargetPath = "TotalAmount";
                        totalAmountBinding.UpdateTarget();
                    }

                    OnPropertyChanged("TotalAmountBinding");
                }
            }
        }

        public MBColor TotalAmountColor
        {
            get { return View.TotalAmountColor; }
            set
            {
                // Both sides are cast to Object, so != is reference inequality, not any operator
                // MBColor may define; this differs from the MBImage.Equals checks used for the
                // images.
                if ((Object)View.TotalAmountColor != (Object)value)
                {
                    View.TotalAmountColor = value;
                    OnPropertyChanged("TotalAmountColor");
                }
            }
        }

        public Binding TotalAmountColorBinding
        {
            get { return totalAmountColorBinding; }
            set
            {
                if (totalAmountColorBinding != value)
                {
                    if (totalAmountColorBinding != null)
                    {
                        totalAmountColorBinding.Dispose();
                    }

                    totalAmountColorBinding = value;

                    if (totalAmountColorBinding != null)
                    {
                        totalAmountColorBinding.Target = this;
                        totalAmountColorBinding.TargetPath = "TotalAmountColor";
                        // Pushing a colour through this binding goes through the reference
                        // comparison in TotalAmountColor.
                        totalAmountColorBinding.UpdateTarget();
                    }

                    OnPropertyChanged("TotalAmountColorBinding");
                }
            }
        }

        /// <summary>
        /// Held on the view apart from TotalAmount; the two strings are set independently, and
        /// neither is derived from the other here.
        /// </summary>
        public String TotalAmountText
        {
            get { return View.TotalAmountText; }
            set
            {
                if (View.TotalAmountText != value)
                {
                    View.TotalAmountText = value;
                    OnPropertyChanged("TotalAmountText");
                }
            }
        }

        public Binding TotalAmountTextBinding
        {
            get { return totalAmountTextBinding; }
            set
            {
                if (totalAmountTextBinding != value)
                {
                    if (totalAmountTextBinding != null)
                    {
                        totalAmountTextBinding.Dispose();
                    }

                    totalAmountTextBinding = value;

                    if (totalAmountTextBinding != null)
                    {
                        totalAmountTextBinding.Target = this;
                        totalAmountTextBinding.TargetPath = "TotalAmountText";
                        totalAmountTextBinding.UpdateTarget();
                    }

                    OnPropertyChanged("TotalAmountTextBinding");
                }
            }
        }

        /// <summary>
        /// IsButtonTest and IsButtonTestV2 are independent flags on the view; setting one never
        /// changes the other here.
        /// </summary>
        public Boolean IsButtonTest
        {
            get { return View.IsButtonTest; }
            set
            {
                if (View.IsButtonTest != value)
                {
                    View.IsButtonTest = value;
                    OnPropertyChanged("IsButtonTest");
                }
            }
        }

        public Binding IsButtonTestBinding
        {
            get { return isButtonTestBinding; }
            set
            {
                if (isButtonTestBinding != value)
                {
                    if (isButtonTestBinding != null)
                    {
                        isButtonTestBinding.Dispose();
                    }

                    isButtonTestBinding = value;

                    if (isButtonTestBinding != null)
                    {
                        isButtonTestBinding.Target = this;
                        isButtonTestBinding.TargetPath = "IsButtonTest";
                        isButtonTestBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsButtonTestBinding");
                }
            }
        }

        public Boolean IsButtonTestV2
        {
            get { return View.IsButtonTestV2; }
            set
            {
                // Only a real change reaches the view and raises IsButtonTestV2.
                if (View.IsButtonTestV2 != value)
                {
                    View.IsButtonTestV2 = value;
                    OnPropertyChanged("IsButtonTestV2");
                }
            }
        }

        public Binding IsButtonTestV2Binding
        {
            get { return isButtonTestV2Binding; }
            set
            {
                if (isButtonTestV2Binding != value)
                {
                    if (isButtonTestV2Binding != null)
                    {
                        isButtonTestV2Binding.Dispose();
                    }

                    isButtonTestV2Binding = value;

                    if (isButtonTestV2Binding != null)
                    {
                        isButtonTestV2Binding.Target = this;
                        isButtonTestV2Binding.TargetPath = "IsButtonTestV2";
                        isButtonTestV2Binding.UpdateTarget();
                    }

                    OnPropertyChanged("IsButtonTestV2Binding");
                }
            }
        }

        public Boolean IsFooterVisible
        {
            get { return View.IsFooterVisible; }
            set
            {
                // Like the other flags, this forwards to the view and notifies only on change.
                if (View.IsFooterVisible != value)
                {
                    View.IsFooterVisible = value;
                    OnPropertyChanged("IsFooterVisible");
                }
            }
        }

        public Binding IsFooterVisibleBinding
        {
            get { return isFooterVisibleBinding; }
            set
            {
                if (isFooterVisibleBinding != value)
                {
                    if (isFooterVisibleBinding != null)
                    {
                        isFooterVisibleBinding.Dispose();
                    }

                    isFooterVisibleBinding = value;

                    if (isFooterVisibleBinding != null)
                    {
                        isFooterVisibleBinding.Target = this;
                        isFooterVisibleBinding.TargetPath = "IsFooterVisible";
                        isFooterVisibleBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsFooterVisibleBinding");
                }
            }
        }

        // Methods
        public void AddPicker(BillViewPicker picker)
        {
            // The child is registered with this control before its native view is inserted, so it
            // is already attached here by the time the bill view holds its view.
            AddControl(picker);
            View.AddPicker(picker.View);
        }

        public void AddItem(BillViewItem item)
        {
            AddControl(item);
            // Items go to their own slot on the bill view, separate from pickers, callouts and
            // custom views.
            View.AddItem(item.View);
        }

        public void AddCallout(BillViewCallout callout)
        {
            AddControl(callout);
            View.AddCallout(callout.View);
        }

        /// <summary>
        /// Takes a VerticalGrid instead of a dedicated bill control, and places its native view in
        /// the custom area of the bill view.
        /// </summary>
        public void AddCustomView(VerticalGrid view)
        {
            AddControl(view);
            View.AddCustomView(view.View);
        }

        public void AddLearnMore(BillViewLearnMore learnMore)
        {
            AddControl(learnMore);
            View.AddLearnMore(learnMore.View);
        }

        /// <summary>
        /// Only places the button; the button's own actions are not connected to PayCommand here,
        /// which runs only through PullCompleted.
        /// </summary>
        public void AddPayButton(Button button)
        {
            AddControl(button);
            View.AddPayButton(button.View);
        }

        protected override void OnDisposed()
        {
            // Assigning null through each setter disposes the held binding and raises its
            // ...Binding notification. Every one of the seventeen binding properties is cleared
            // here.
            BillerDisplayNameBinding = null;
            BillerLogoBinding = null;
            BillDisplayNameBinding = null;
            BillInstructionsBinding = null;
            CanPullBinding = null;
            IsBillInstructionArrowVisibleBinding = null;
            IsButtonTestBinding = null;
            IsButtonTestV2Binding = null;
            IsFooterVisibleBinding = null;
            IsStampImageVisibleBinding = null;
            StampImageBinding = null;
            IsReadyBinding = null;
            IsOperationCompletedBinding = null;
            IsOperationPendingBinding = null;
            TotalAmountBinding = null;
            TotalAmountColorBinding = null;
            TotalAmountTextBinding = null;

            // Removed after the bindings are released and before base.OnDisposed, while View is
            // still reachable, so a late PullCompleted cannot reach this disposed control.
            View.PullCompleted -= OnPullCompleted;

            base.OnDisposed();
        }

        // Events
        private void OnPullCompleted(Object sender, EventArgs e)
        {
            // Copied to a local so the null check and the call use the same command, even if
            // PayCommand is reassigned in between.
            Dorladex.ICommand command = commandPay;

            if (command != null)
            {
                // Execute receives a null parameter. With no command set, PullCompleted is
                // ignored.
                command.Execute(null);
            }
        }

        // Private Methods
        private void InitializeTheme()
        {
            // This is the only place PullCompleted is subscribed; OnDisposed removes the same
            // handler.
            View.PullCompleted += OnPullCompleted;
        }
    }
}
