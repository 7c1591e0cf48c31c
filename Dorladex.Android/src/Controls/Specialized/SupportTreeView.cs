/*
 * Mirrors an observable collection of support-tree step view models as child step controls in a
 * native tree view. Assigning Steps tears down the controls of the old collection, builds one
 * SupportTreeStepView per item of the new one and then follows the collection's Add and Remove
 * events. Each step control is bound to its view model and recorded in a dictionary keyed by the
 * step's Id, which RemoveStep uses to find the control to take out. StepsBinding lets the
 * collection itself come from a binding that targets Steps.
 */
using System;
using System.Collections.Generic;
using Dorladex.Data;
using Dorladex.ViewModels.Support;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Dorladex.Controls.Specialized
{
    internal class SupportTreeView : Control<MBSupportTreeView>
    {
        private ObservableCollection<SupportTreeItemViewModel> steps;

        private Binding stepsBinding;

        /// <summary>
        /// Step controls keyed by view-model Id; created in the constructor through
        /// InitializeTheme, so it exists before any step is added.
        /// </summary>
        private Dictionary<String, SupportTreeStepView> items;

        public SupportTreeView()
            : base(new MBSupportTreeView())
        {
            this.InitializeTheme();
        }

        public ObservableCollection<SupportTreeItemViewModel> Steps
        {
            get
            {
                return this.steps;
            }
            set
            {
                if (this.steps != value)
                {
                    // The handler is detached before the old controls are removed, so later
                    // changes to the old collection no longer reach this control.
                    if (this.steps != null)
                    {
                        this.steps.CollectionChanged -= new NotifyCollectionChangedEventHandler(OnStepsCollectionChanged);
                        this.RemoveSteps();
                    }

                    this.steps = value;

                    if (this.steps != null)
                    {
                        this.steps.CollectionChanged += new NotifyCollectionChangedEventHandler(OnStepsCollectionChanged);
                        this.AddSteps();
                    }

                    OnPropertyChanged(@"Steps");
                }
            }
        }

        public Binding StepsBinding
        {
            get
            {
                return this.stepsBinding;
            }
            set
            {
                if (this.stepsBinding != value)
                {
                    if (this.stepsBinding != null)
                    {
                        this.stepsBinding.Dispose();
                    }

                    this.stepsBinding = value;

                    if (this.stepsBinding != null)
                    {
                        this.stepsBinding.Target = this;
                        this.stepsBinding.TargetPath = @"Steps";
                        this.stepsBinding.UpdateTarget();
                    }

                    OnPropertyChanged(@"StepsBinding");
                }
            }
        }

        protected override void OnDisposed()
        {
            this.StepsBinding = null;

            // Steps stays assigned here, so only the event handler is detached and no step
            // controls are removed at this point.
            if (this.steps != null)
            {
                this.steps.CollectionChanged -= new NotifyCollectionChangedEventHandler(OnStepsCollectionChanged);
            }

            base.OnDisposed();
        }

        private void AddSteps()
        {
            foreach (SupportTreeItemViewModel step in this.steps)
            {
                this.AddStep(step);
            }
        }

        private void AddStep(SupportTreeItemViewModel step)
        {
            // SupportMessage and InputText are bound two-way so edits in the step control flow
            // back into the view model; the remaining bindings use the default mode, while the
            // commands and SupportMessageMaxLength are read once at creation and do not follow
            // later changes.
            SupportTreeStepView control = new SupportTreeStepView(step.Type)
            {
                DescriptionBinding = new Binding(step, @"Description"),
                SummaryBinding = new Binding(step, @"Summary"),
                IsCompletedBinding = new Binding(step, @"IsCompleted"),
                IsFinalBinding = new Binding(step, @"IsFinal"),
                IsSubmitEnabledBinding = new Binding(step, @"IsSubmitEnabled"),
                IsSubmitVisibleBinding = new Binding(step, @"IsSubmitVisible"),
                NavigationCommand = step.NavigateCommand,
                NavigationTextBinding = new Binding(step, @"NavigationText"),
                RewindCommand = step.RewindCommand,
                SubmitCommand = step.SubmitCommand,

                AddMessageCommand = step.AddMessageCommand,
                IsSupportMessageEnabledBinding = new Binding(step, @"IsSupportMessageEnabled"),
                SupportMessageBinding = new Binding(step, @"SupportMessage", BindingMode.TwoWay),
                SupportMessageMaxLength = step.SupportMessageMaxLength,

                HelpCommand = step.HelpCommand,
                HelpTopicsBinding = new Binding(step, @"HelpTopics"),

                InputMaxLengthBinding = new Binding(step, @"InputMaxLength"),
                InputPlaceholderBinding = new Binding(step, @"InputPlaceholder"),
                InputTextBinding = new Binding(step, @"InputText", BindingMode.TwoWay),

                PickerCommand = step.PickerCommand,
                PickerPlaceholderBinding = new Binding(step, @"PickerPlaceholder"),
                PickerTextBinding = new Binding(step, @"PickerText"),

                IssueCommand = step.IssueCommand,
                BillerIssueBinding = new Binding(step, @"BillerIssue")
            };

            // The indexer replaces an existing entry with the same Id instead of throwing, so with
            // a duplicate Id only the newest control stays reachable through RemoveStep.
            this.items[step.Id] = control;
            this.AddControl(control);

            this.View.AddStep(control.View, null);
        }

        private void RemoveStep(SupportTreeItemViewModel step)
        {
            // A step whose Id was never added is ignored.
            if (this.items.ContainsKey(step.Id))
            {
                SupportTreeStepView control = this.items[step.Id];
                
                // Dictionary and child-control cleanup run only in the callback passed to the
                // view, so the control stays registered until the view invokes it.
                this.View.RemoveStep(control.View, () =>
                {
                    this.items.Remove(step.Id);
                    this.RemoveControl(control);
                });
            }
        }

        private void RemoveSteps()
        {
            // Removes every child control in one call rather than step by step through RemoveStep.
            this.RemoveAllControls();
        }

        private void OnStepsCollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // A single Add event may carry several items; each becomes its own control in
                    // the order given.
                    foreach (SupportTreeItemViewModel item in e.NewItems)
                    {
                        this.AddStep(item);
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (SupportTreeItemViewModel item in e.OldItems)
                    {
                        this.RemoveStep(item);
                    }
                    break;

                // Replace, Move and Reset all throw; ObservableCollection.Clear raises Reset, so
                // clearing the bound collection ends here, and steps have to be removed one by one
                // instead.
                default:
                    throw new NotSupportedException();
            }
        }

        private void InitializeTheme()
        {
            this.items = new Dictionary<String, SupportTreeStepView>();
        }
    }
}
