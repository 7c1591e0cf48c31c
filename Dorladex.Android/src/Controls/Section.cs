/*
 * Bindable wrapper around MBSection. Each plain property forwards to the view and raises a change
 * notification only on a real change, except Padding, which notifies on every assignment. Each
 * Binding property disposes the binding it replaces, points the new one at this control's matching
 * property path, and pushes the current value at once. A click on the action button runs
 * ActionCommand. OnDisposed assigns null to every Binding property, which disposes each binding,
 * and removes the click handler.
 */
namespace Dorladex.Controls
{
    #region Using Directives

    using System;
    using System.Runtime.CompilerServices;
    using Dorladex.Data;

    #endregion

    #region Section

    internal class Section : Control<MBSection>
    {
        #region Variables

        /// <summary>
        /// Binding fields are owned here: each is disposed when replaced or when the control is
        /// disposed.
        /// </summary>
        private Binding headerBackgroundColorBinding;
        private Binding titleBinding;
        private Binding titleColorBinding;
        private Binding isContentBoxedBinding;
        private Binding actionTextBinding;
        private Binding isActionVisibleBinding;
        private ICommand actionCommand;

        #endregion

        #region Constructors

        public Section()
            : base(new MBSection())
        {
            #region Initialization

            this.InitializeTheme();

            #endregion
        }

        #endregion

        #region Section Members

        /// <summary>
        /// Read at click time, so a new command applies from the next click.
        /// </summary>
        public ICommand ActionCommand
        {
            get { return this.actionCommand; }
            set
            {
                if (this.actionCommand != value)
                {
                    this.actionCommand = value;

                    this.OnPropertyChanged("ActionCommand");
                }
            }
        }

        public string ActionText
        {
            get { return this.View.ActionText; }
            set
            {
                if (this.View.ActionText != value)
                {
                    this.View.ActionText = value;

                    this.OnPropertyChanged("ActionText");
                }
            }
        }

        /// <summary>
        /// The string TargetPath must match the property name exactly. UpdateTarget copies the
        /// source value into ActionText right away.
        /// </summary>
        public Binding ActionTextBinding
        {
            get { return this.actionTextBinding; }
            set
            {
                if (this.actionTextBinding != value)
                {
                    if (this.actionTextBinding != null)
                        this.actionTextBinding.Dispose();

                    this.actionTextBinding = value;

                    if (this.actionTextBinding != null)
                    {
                        this.actionTextBinding.Target = this;
                        this.actionTextBinding.TargetPath = "ActionText";

                        this.actionTextBinding.UpdateTarget();
                    }

                    this.OnPropertyChanged("ActionTextBinding");
                }
            }
        }

        /// <summary>
        /// The view itself calls SetNeedsLayout on a change.
        /// </summary>
        public bool IsActionVisible
        {
            get { return this.View.IsActionVisible; }
            set
            {
                if (this.View.IsActionVisible != value)
                {
                    this.View.IsActionVisible = value;

                    this.OnPropertyChanged("IsActionVisible");
                }
            }
        }

        public Binding IsActionVisibleBinding
        {
            get { return this.isActionVisibleBinding; }
            set
            {
                if (this.isActionVisibleBinding != value)
                {
                    if (this.isActionVisibleBinding != null)
                        this.isActionVisibleBinding.Dispose();

                    this.isActionVisibleBinding = value;

                    if (this.isActionVisibleBinding != null)
                    {
                        this.isActionVisibleBinding.Target = this;
                        this.isActionVisibleBinding.TargetPath = "IsActionVisible";

                        this.isActionVisibleBinding.UpdateTarget();
                    }

                    this.OnPropertyChanged("IsActionVisibleBinding");
                }
            }
        }

        public string Title
        {
            get { return this.View.Title; }
            set
            {
                if (this.View.Title != value)
                {
                    this.View.Title = value;

                    this.OnPropertyChanged("Title");
                }
            }
        }

        public Binding TitleBinding
        {
            get { return this.titleBinding; }
            set
            {
                if (this.titleBinding != value)
                {
                    if (this.titleBinding != null)
                        this.titleBinding.Dispose();

                    this.titleBinding = value;

                    if (this.titleBinding != null)
                    {
                        this.titleBinding.Target = this;
                        this.titleBinding.TargetPath = "Title";

                        this.titleBinding.UpdateTarget();
                    }

                    this.OnPropertyChanged("TitleBinding");
                }
            }
        }

        /// <summary>
        /// MBColor.Equals is used for colour comparison, as in MBSection.
        /// </summary>
        public MBColor TitleColor
        {
            get { return this.View.TitleColor; }
            set
            {
                if (!MBColor.Equals(this.View.TitleColor, value))
                {
                    this.View.TitleColor = value;

                    this.OnPropertyChanged("TitleColor");
                }
            }
        }

        public Binding TitleColorBinding
        {
            get { return this.titleColorBinding; }
            set
            {
                if (this.titleColorBinding != value)
                {
                    if (this.titleColorBinding != null)
                        this.titleColorBinding.Dispose();

                    this.titleColorBinding = value;

                    if (this.titleColorBinding != null)
                    {
                        this.titleColorBinding.Target = this;
                        this.titleColorBinding.TargetPath = "TitleColor";

                        this.titleColorBinding.UpdateTarget();
                    }

                    this.OnPropertyChanged("TitleColorBinding");
                }
            }
        }

        public bool IsContentBoxed
        {
            get { return this.View.IsContentBoxed; }
            set
            {
                if (this.View.IsContentBoxed != value)
                {
                    this.View.IsContentBoxed = value;

                    this.OnPropertyChanged("IsContentBoxed");
                }
            }
        }

        public Binding IsContentBoxedBinding
        {
            get { return this.isContentBoxedBinding; }
            set
            {
                if (this.isContentBoxedBinding != value)
                {
                    if (this.isContentBoxedBinding != null)
                        this.isContentBoxedBinding.Dispose();

                    this.isContentBoxedBinding = value;

                    if (this.isContentBoxedBinding != null)
                    {
                        this.isContentBoxedBinding.Target = this;
                        this.isContentBoxedBinding.TargetPath = "IsContentBoxed";

                        this.isContentBoxedBinding.UpdateTarget();
                    }

                    this.OnPropertyChanged("IsContentBoxedBinding");
                }
            }
        }

        public MBColor HeaderBackgroundColor
        {
            get { return this.View.HeaderBackgroundColor; }
            set
            {
                if (!MBColor.Equals(this.View.HeaderBackgroundColor, value))
                {
                    this.View.HeaderBackgroundColor = value;

                    this.OnPropertyChanged("HeaderBackgroundColor");
                }
            }
        }

        public Binding HeaderBackgroundColorBinding
        {
            get { return this.headerBackgroundColorBinding; }
            set
            {
                if (this.headerBackgroundColorBinding != value)
                {
                    if (this.headerBackgroundColorBinding != null)
                        this.headerBackgroundColorBinding.Dispose();

                    this.headerBackgroundColorBinding = value;

                    if (this.headerBackgroundColorBinding != null)
                    {
                        this.headerBackgroundColorBinding.Target = this;
                        this.headerBackgroundColorBinding.TargetPath = "HeaderBackgroundColor";

                        this.headerBackgroundColorBinding.UpdateTarget();
                    }

                    this.OnPropertyChanged("HeaderBackgroundColorBinding");
                }
            }
        }

        /// <summary>
        /// Always forwards and notifies, matching the view's setter, which has no equality check.
        /// </summary>
        public MBThickness Padding
        {
            get { return this.View.Padding; }
            set
            {
                this.View.Padding = value;

                this.OnPropertyChanged("Padding");
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Assigning null through the setters disposes each binding and raises its change
        /// notification. The handler is removed before base.OnDisposed while View is still
        /// reachable.
        /// </summary>
        protected override void OnDisposed()
        {
            this.ActionTextBinding = null;
            this.HeaderBackgroundColorBinding = null;
            this.IsActionVisibleBinding = null;
            this.IsContentBoxedBinding = null;
            this.TitleBinding = null;
            this.TitleColorBinding = null;

            this.View.ActionClicked -= this.OnActionClicked;

            base.OnDisposed();
        }

        #endregion

        #region Events

        /// <summary>
        /// The field is copied first so the null check and the call see the same command; it runs
        /// with a null parameter.
        /// </summary>
        private void OnActionClicked(object sender, EventArgs e)
        {
            ICommand command = this.actionCommand;

            if (command != null)
                command.Execute(null);
        }

        #endregion

        #region Theme

        /// <summary>
        /// Paired with the removal in OnDisposed.
        /// </summary>
        private void InitializeTheme()
        {
            this.View.ActionClicked += this.OnActionClicked;
        }

        #endregion
    }

    #endregion
}
