/*
 * Exposes an MBToggleSwitch view as a bindable control. Text, font, colours, checked state and
 * enabled state are forwarded to the view, and each setter raises a property change only when the
 * value differs. Seven properties have a companion Binding; assigning one disposes the previous
 * binding, aims the new one at the matching property by name and pushes its current value at once.
 * The view's CheckedChanged event is raised again as an IsChecked change, so bindings see user
 * toggles. Disposal releases every binding before unhooking that event.
 */
namespace Dorladex.Controls
{
    internal sealed class ToggleSwitch : Control<MBToggleSwitch>
    {
        /// <summary>
        /// One binding per bindable property. Each is disposed when it is replaced and when the
        /// control is disposed.
        /// </summary>
        private Data.Binding isCheckedBinding;
        private Data.Binding isEnabledBinding;
        private Data.Binding backgroundDisabledColorBinding;
        private Data.Binding backgroundOnColorBinding;
        private Data.Binding backgroundOffColorBinding;
        private Data.Binding borderColorBinding;
        private Data.Binding checkColorBinding;

        public ToggleSwitch() : base(new MBToggleSwitch())
        {
            InitializeTheme();
        }

        public MBFont Font
        {
            get
            {
                return View.Font;
            }
            set
            {
                // Assigning the font the view already has raises no Font change.
                if (View.Font != value)
                {
                    View.Font = value;
                    OnPropertyChanged("Font");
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
                    OnPropertyChanged("Text");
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
                    OnPropertyChanged("TextColor");
                }
            }
        }

        public bool IsChecked
        {
            get
            {
                return View.IsChecked;
            }
            set
            {
                // Comparing with the view's current state means a binding that pushes the value
                // the user already toggled to raises no second IsChecked change.
                if (IsChecked != value)
                {
                    View.IsChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        public Dorladex.Data.Binding IsCheckedBinding
        {
            get
            {
                return isCheckedBinding;
            }
            set
            {
                if (isCheckedBinding != value)
                {
                    // The replaced binding is disposed first, so it stops writing into IsChecked.
                    if (isCheckedBinding != null)
                    {
                        isCheckedBinding.Dispose();
                    }

                    isCheckedBinding = value;

                    if (isCheckedBinding != null)
                    {
                        isCheckedBinding.Target = this;
                        // TargetPath is a plain string naming the property that receives values;
                        // it has to match the property name exactly.
                        isCheckedBinding.TargetPath = "IsChecked";
                        // Runs after Target and TargetPath are in place, so the bound value is
                        // pushed into IsChecked right away.
                        isCheckedBinding.UpdateTarget();
                    }

                    // Assigning the same binding object again does nothing at all, so its value is
                    // not pushed a second time.
                    OnPropertyChanged("IsCheckedBinding");
                }
            }
        }

        public bool IsEnabled
        {
            get
            {
                return View.IsEnabled;
            }
            set
            {
                // Skipping an equal value keeps a bound IsEnabled from echoing a change
                // notification back to its binding.
                if (View.IsEnabled != value)
                {
                    View.IsEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        public Data.Binding IsEnabledBinding
        {
            get
            {
                return isEnabledBinding;
            }
            set
            {
                // Same lifecycle as IsCheckedBinding: dispose the old binding, aim the new one at
                // IsEnabled and push its current value.
                if (isEnabledBinding != value)
                {
                    if (isEnabledBinding != null)
                    {
                        isEnabledBinding.Dispose();
                    }

                    isEnabledBinding = value;

                    if (isEnabledBinding != null)
                    {
                        isEnabledBinding.Target = this;
                        isEnabledBinding.TargetPath = "IsEnabled";
                        isEnabledBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsEnabledBinding");
                }
            }
        }

        public MBColor BackgroundOnColor
        {
            get
            {
                return View.BackgroundOnColor;
            }
            set
            {
                // Colours are compared with MBColor.Equals, so assigning an equal colour leaves
                // the view untouched and raises nothing.
                if (!MBColor.Equals(View.BackgroundOnColor, value))
                {
                    View.BackgroundOnColor = value;
                    OnPropertyChanged("BackgroundOnColor");
                }
            }
        }

        public Dorladex.Data.Binding BackgroundOnColorBinding
        {
            get
            {
                return backgroundOnColorBinding;
            }
            set
            {
                // A null value just disposes the old binding and leaves BackgroundOnColor at
                // whatever the binding last set.
                if (backgroundOnColorBinding != value)
                {
                    if (backgroundOnColorBinding != null)
                    {
                        backgroundOnColorBinding.Dispose();
                    }

                    backgroundOnColorBinding = value;

                    if (backgroundOnColorBinding != null)
                    {
                        backgroundOnColorBinding.Target = this;
                        backgroundOnColorBinding.TargetPath = "BackgroundOnColor";
                        backgroundOnColorBinding.UpdateTarget();
                    }

                    OnPropertyChanged("BackgroundOnColorBinding");
                }
            }
        }

        public MBColor BackgroundOffColor
        {
            get
            {
                return View.BackgroundOffColor;
            }
            set
            {
                if (!MBColor.Equals(View.BackgroundOffColor, value))
                {
                    View.BackgroundOffColor = value;
                    OnPropertyChanged("BackgroundOffColor");
                }
            }
        }

        public Dorladex.Data.Binding BackgroundOffColorBinding
        {
            get
            {
                return backgroundOffColorBinding;
            }
            set
            {
                // Replacing this binding does not reset BackgroundOffColor; the new binding's
                // UpdateTarget overwrites it.
                if (backgroundOffColorBinding != value)
                {
                    if (backgroundOffColorBinding != null)
                    {
                        backgroundOffColorBinding.Dispose();
                    }

                    backgroundOffColorBinding = value;

                    if (backgroundOffColorBinding != null)
                    {
                        backgroundOffColorBinding.Target = this;
                        backgroundOffColorBinding.TargetPath = "BackgroundOffColor";
                        backgroundOffColorBinding.UpdateTarget();
                    }

                    OnPropertyChanged("BackgroundOffColorBinding");
                }
            }
        }

        public MBColor BackgroundDisabledColor
        {
            get
            {
                return View.BackgroundDisabledColor;
            }
            set
            {
                if (!MBColor.Equals(View.BackgroundDisabledColor, value))
                {
                    View.BackgroundDisabledColor = value;
                    OnPropertyChanged("BackgroundDisabledColor");
                }
            }
        }

        public Dorladex.Data.Binding BackgroundDisabledColorBinding
        {
            get
            {
                return backgroundDisabledColorBinding;
            }
            set
            {
                // The disabled background is bound separately from IsEnabled; the view decides
                // when each colour is shown.
                if (backgroundDisabledColorBinding != value)
                {
                    if (backgroundDisabledColorBinding != null)
                    {
                        backgroundDisabledColorBinding.Dispose();
                    }

                    backgroundDisabledColorBinding = value;

                    if (backgroundDisabledColorBinding != null)
                    {
                        backgroundDisabledColorBinding.Target = this;
                        backgroundDisabledColorBinding.TargetPath = "BackgroundDisabledColor";
                        backgroundDisabledColorBinding.UpdateTarget();
                    }

                    OnPropertyChanged("BackgroundDisabledColorBinding");
                }
            }
        }

        public MBColor BorderColor
        {
            get
            {
                return View.BorderColor;
            }
            set
            {
                if (!MBColor.Equals(View.BorderColor, value))
                {
                    View.BorderColor = value;
                    OnPropertyChanged("BorderColor");
                }
            }
        }

        public Dorladex.Data.Binding BorderColorBinding
        {
            get
            {
                return borderColorBinding;
            }
            set
            {
                // Each binding is tied to this control through Target, so the same Binding
                // instance should not also be assigned to another property.
                if (borderColorBinding != value)
                {
                    if (borderColorBinding != null)
                    {
                        borderColorBinding.Dispose();
                    }

                    borderColorBinding = value;

                    if (borderColorBinding != null)
                    {
                        borderColorBinding.Target = this;
                        borderColorBinding.TargetPath = "BorderColor";
                        borderColorBinding.UpdateTarget();
                    }

                    OnPropertyChanged("BorderColorBinding");
                }
            }
        }

        public MBColor CheckColor
        {
            get
            {
                return View.CheckColor;
            }
            set
            {
                if (!MBColor.Equals(View.CheckColor, value))
                {
                    View.CheckColor = value;
                    OnPropertyChanged("CheckColor");
                }
            }
        }

        public Dorladex.Data.Binding CheckColorBinding
        {
            get
            {
                return checkColorBinding;
            }
            set
            {
                // The CheckColor binding follows the same dispose, retarget and push order as the
                // other bindings.
                if (checkColorBinding != value)
                {
                    if (checkColorBinding != null)
                    {
                        checkColorBinding.Dispose();
                    }

                    checkColorBinding = value;

                    if (checkColorBinding != null)
                    {
                        checkColorBinding.Target = this;
                        checkColorBinding.TargetPath = "CheckColor";
                        checkColorBinding.UpdateTarget();
                    }

                    OnPropertyChanged("CheckColorBinding");
                }
            }
        }

        protected override void OnDisposed()
        {
            // Setting each binding to null goes through its setter, which disposes the binding and
            // raises the matching binding change notification.
            BackgroundDisabledColorBinding = null;
            BackgroundOnColorBinding = null;
            BackgroundOffColorBinding = null;
            BorderColorBinding = null;
            CheckColorBinding = null;
            IsCheckedBinding = null;
            IsEnabledBinding = null;

            // Unhooks the handler added in InitializeTheme so the view stops calling into the
            // disposed control.
            View.CheckedChanged -= OnCheckedChanged;

            base.OnDisposed();
        }

        /// <summary>
        /// Only a notification is raised here, not a call to the IsChecked setter, because the view
        /// already holds the new value.
        /// </summary>
        private void OnCheckedChanged(object sender, System.EventArgs e)
        {
            OnPropertyChanged("IsChecked");
        }

        private void InitializeTheme()
        {
            View.CheckedChanged += OnCheckedChanged;
        }
    }
}
