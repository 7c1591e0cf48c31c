/*
 * Wraps an MBFormToggleSwitch view in a bindable control. Each value property reads and writes
 * straight through to the view, and raises a property-changed notification only when the value
 * actually differs. Each *Binding property holds at most one Binding: it disposes the previous
 * one, aims the new one at this control with a fixed property path, and pushes the source value in
 * at once through UpdateTarget. User taps reach this control through the view's CheckedChanged
 * event and are re-raised as an "IsChecked" change. OnDisposed releases every binding and that
 * handler.
 */
using System;
using Dorladex.Data;

namespace Dorladex.Controls
{
	internal class FormToggleSwitch : Control<MBFormToggleSwitch>
	{
		/// <summary>
		/// Bindings owned by this control. Null means the property is unbound, and each one is
		/// disposed when it is replaced or when the control is disposed.
		/// </summary>
		private Binding isCheckedBinding;
		private Binding isEnabledBinding;
		private Binding placeholderTextBinding;
		private Binding textBinding;
		private Binding fontBinding;
		private Binding isToggleVisibleBinding;

		public FormToggleSwitch()
			: base(new MBFormToggleSwitch())
		{
			// This subscribes to the view's CheckedChanged event. It runs after the base
			// constructor has stored the view, which View and InitializeTheme both depend on.
			InitializeTheme();
		}

		/// <summary>
		/// Hides the base View with the concrete type, so the members below can reach
		/// MBFormToggleSwitch properties without casts.
		/// </summary>
		public new MBFormToggleSwitch View
		{
			get { return base.View; }
		}

		public bool IsChecked
		{
			get { return this.View.IsChecked; }
			set
			{
				// Because of the guard, writing the current value, for example from UpdateTarget,
				// raises no notification.
				if (this.View.IsChecked != value)
				{
					this.View.IsChecked = value;
					this.OnPropertyChanged("IsChecked");
				}
			}
		}

		public Binding IsCheckedBinding
		{
			get
			{
				return isCheckedBinding;
			}
			set
			{
				if (isCheckedBinding != value)
				{
					// The binding being replaced is disposed before the swap, so this control
					// keeps exactly one live binding per property.
					if (isCheckedBinding != null)
					{
						isCheckedBinding.Dispose();
					}
					isCheckedBinding = value;
					if (isCheckedBinding != null)
					{
						// Target and TargetPath are set before UpdateTarget, which writes the
						// source value through this control's IsChecked setter. The path string
						// must match the property name.
						isCheckedBinding.Target = this;
						isCheckedBinding.TargetPath = "IsChecked";
						isCheckedBinding.UpdateTarget();
					}
					// Announces the change of the binding object itself. This is separate from any
					// "IsChecked" notification that UpdateTarget raised through the setter.
					this.OnPropertyChanged("IsCheckedBinding");
				}
			}
		}

		public bool IsEnabled
		{
			get { return this.View.IsEnabled; }
			set
			{
				if (this.View.IsEnabled != value)
				{
					this.View.IsEnabled = value;
					this.OnPropertyChanged("IsEnabled");
				}
			}
		}

		public Binding IsEnabledBinding
		{
			get
			{
				return isEnabledBinding;
			}
			set
			{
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
					this.OnPropertyChanged("IsEnabledBinding");
				}
			}
		}

		public string PlaceholderText
		{
			get { return this.View.PlaceholderText; }
			set
			{
				if (this.View.PlaceholderText != value)
				{
					this.View.PlaceholderText = value;
					this.OnPropertyChanged("PlaceholderText");
				}
			}
		}

		public Binding PlaceholderTextBinding
		{
			get
			{
				return placeholderTextBinding;
			}
			set
			{
				if (placeholderTextBinding != value)
				{
					if (placeholderTextBinding != null)
					{
						placeholderTextBinding.Dispose();
					}
					placeholderTextBinding = value;
					if (placeholderTextBinding != null)
					{
						placeholderTextBinding.Target = this;
						placeholderTextBinding.TargetPath = "PlaceholderText";
						placeholderTextBinding.UpdateTarget();
					}
					this.OnPropertyChanged("PlaceholderTextBinding");
				}
			}
		}

		public bool IsToggleVisible
		{
			get { return this.View.IsToggleVisible; }
			set
			{
				if (this.View.IsToggleVisible != value)
				{
					this.View.IsToggleVisible = value;
					this.OnPropertyChanged("IsToggleVisible");
				}
			}
		}

		public Binding IsToggleVisibleBinding
		{
			get
			{
				return isToggleVisibleBinding;
			}
			set
			{
				if (isToggleVisibleBinding != value)
				{
					if (isToggleVisibleBinding != null)
					{
						isToggleVisibleBinding.Dispose();
					}
					isToggleVisibleBinding = value;
					if (isToggleVisibleBinding != null)
					{
						isToggleVisibleBinding.Target = this;
						isToggleVisibleBinding.TargetPath = "IsToggleVisible";
						isToggleVisibleBinding.UpdateTarget();
					}
					this.OnPropertyChanged("IsToggleVisibleBinding");
				}
			}
		}

		public string Text
		{
			get { return this.View.Text; }
			set
			{
				if (this.View.Text != value)
				{
					this.View.Text = value;
					this.OnPropertyChanged("Text");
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
						textBinding.Target = this;
						textBinding.TargetPath = "Text";
						textBinding.UpdateTarget();
					}
					this.OnPropertyChanged("TextBinding");
				}
			}
		}

		/// <summary>
		/// TextIndent, unlike the other view properties here, has no Binding counterpart and can
		/// only be set directly.
		/// </summary>
		public int TextIndent
		{
			get { return this.View.TextIndent; }
			set
			{
				if (this.View.TextIndent != value)
				{
					this.View.TextIndent = value;
					this.OnPropertyChanged("TextIndent");
				}
			}
		}

		public MBFont Font
		{
			get { return this.View.Font; }
			set
			{
				if (this.View.Font != value)
				{
					this.View.Font = value;
					this.OnPropertyChanged("Font");
				}
			}
		}

		public Binding FontBinding
		{
			get
			{
				return fontBinding;
			}
			set
			{
				if (fontBinding != value)
				{
					if (fontBinding != null)
					{
						fontBinding.Dispose();
					}
					fontBinding = value;
					if (fontBinding != null)
					{
						fontBinding.Target = this;
						fontBinding.TargetPath = "Font";
						fontBinding.UpdateTarget();
					}
					this.OnPropertyChanged("FontBinding");
				}
			}
		}

		/// <summary>
		/// Setting each binding to null runs its setter, which disposes the current binding.
		/// Removing OnCheckedChanged drops the reference that the inner toggle's event holds to
		/// this control, and base.OnDisposed runs last.
		/// </summary>
		protected override void OnDisposed()
		{
			FontBinding = null;
			IsCheckedBinding = null;
			IsEnabledBinding = null;
			PlaceholderTextBinding = null;
			TextBinding = null;
			IsToggleVisibleBinding = null;
			this.View.CheckedChanged -= OnCheckedChanged;
			base.OnDisposed();
		}

		/// <summary>
		/// Raised after a tap has already flipped the toggle, so anyone reading IsChecked sees the
		/// new value.
		/// </summary>
		private void OnCheckedChanged(object sender, EventArgs e)
		{
			this.OnPropertyChanged("IsChecked");
		}

		private void InitializeTheme()
		{
			// The += goes through MBFormToggleSwitch.CheckedChanged, whose add accessor attaches
			// the handler to the inner MBToggleSwitch's event.
			this.View.CheckedChanged += new EventHandler(OnCheckedChanged);
		}
	}
}
