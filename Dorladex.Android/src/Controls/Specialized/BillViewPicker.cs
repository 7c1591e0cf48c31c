/*
 * Wraps an MBBillViewPicker view as a bindable control. Its properties forward to View and raise
 * change notifications only when a value differs. Title, Details, Notice, Level, Image and
 * IsEnabled each have a Binding companion; it is attached to this control by a property-name
 * string and applied at once. BorderColor and Command have none. The constructor subscribes to the
 * view's Clicked event, which runs Command, and OnDisposed clears the six bindings and
 * unsubscribes before the base disposal.
 */
using System;
using Dorladex;
using Dorladex.Data;
using Dorladex.Models;

namespace Dorladex.Controls.Specialized
{
	class BillViewPicker : Control<MBBillViewPicker>
	{
		public BillViewPicker() : base(new MBBillViewPicker())
		{
			InitializeTheme();
		}

		/// <summary>
		/// Kept in a field rather than on the view. OnPickerClicked reads it at click time, so a
		/// replaced command applies from the next click.
		/// </summary>
		public ICommand Command
		{
			get
			{
				return command;
			}
			set
			{
				if (command != value)
				{
					command = value;
					OnPropertyChanged(nameof(Command));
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
				// Only the view's flag changes here; this class does not look at IsEnabled before
				// running Command.
				if (View.IsEnabled != value)
				{
					View.IsEnabled = value;
					OnPropertyChanged(nameof(IsEnabled));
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
					// The old binding is disposed even when the new value is null; OnDisposed
					// relies on this to detach each binding.
					if (isEnabledBinding != null)
					{
						isEnabledBinding.Dispose();
					}
					isEnabledBinding = value;
					if (isEnabledBinding != null)
					{
						isEnabledBinding.Target = this;
						isEnabledBinding.TargetPath = "IsEnabled";
						// UpdateTarget applies the binding's current value at once, through the
						// setter this path string names.
						isEnabledBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(IsEnabledBinding));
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
						imageBinding.Target = this;
						imageBinding.TargetPath = "Image";
						imageBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(ImageBinding));
				}
			}
		}

		/// <summary>
		/// No Binding companion, so OnDisposed has nothing to clear for it.
		/// </summary>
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
					OnPropertyChanged(nameof(BorderColor));
				}
			}
		}

		public string Title
		{
			get
			{
				return View.Title;
			}
			set
			{
				if (View.Title != value)
				{
					View.Title = value;
					OnPropertyChanged(nameof(Title));
				}
			}
		}

		public Binding TitleBinding
		{
			get
			{
				return titleBinding;
			}
			set
			{
				if (titleBinding != value)
				{
					if (titleBinding != null)
					{
						titleBinding.Dispose();
					}
					titleBinding = value;
					if (titleBinding != null)
					{
						titleBinding.Target = this;
						titleBinding.TargetPath = "Title";
						titleBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(TitleBinding));
				}
			}
		}

		public string Details
		{
			get
			{
				return View.Details;
			}
			set
			{
				if (View.Details != value)
				{
					View.Details = value;
					OnPropertyChanged(nameof(Details));
				}
			}
		}

		public Binding DetailsBinding
		{
			get
			{
				return detailsBinding;
			}
			set
			{
				if (detailsBinding != value)
				{
					if (detailsBinding != null)
					{
						detailsBinding.Dispose();
					}
					detailsBinding = value;
					if (detailsBinding != null)
					{
						detailsBinding.Target = this;
						detailsBinding.TargetPath = "Details";
						detailsBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(DetailsBinding));
				}
			}
		}

		public string Notice
		{
			get
			{
				return View.Notice;
			}
			set
			{
				// Strings compare by content, so an equal string from another source raises no
				// notification.
				if (View.Notice != value)
				{
					View.Notice = value;
					OnPropertyChanged(nameof(Notice));
				}
			}
		}

		public Binding NoticeBinding
		{
			get
			{
				return noticeBinding;
			}
			set
			{
				if (noticeBinding != value)
				{
					if (noticeBinding != null)
					{
						noticeBinding.Dispose();
					}
					noticeBinding = value;
					if (noticeBinding != null)
					{
						noticeBinding.Target = this;
						noticeBinding.TargetPath = "Notice";
						noticeBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(NoticeBinding));
				}
			}
		}

		public MBBillViewPickerLevel Level
		{
			get
			{
				return View.Level;
			}
			set
			{
				if (View.Level != value)
				{
					View.Level = value;
					OnPropertyChanged(nameof(Level));
				}
			}
		}

		public Binding LevelBinding
		{
			get
			{
				return levelBinding;
			}
			set
			{
				if (levelBinding != value)
				{
					if (levelBinding != null)
					{
						levelBinding.Dispose();
					}
					levelBinding = value;
					if (levelBinding != null)
					{
						levelBinding.Target = this;
						levelBinding.TargetPath = "Level";
						levelBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(LevelBinding));
				}
			}
		}

		/// <summary>
		/// Setting each of the six binding properties to null disposes that binding and raises its
		/// change notification.
		/// </summary>
		protected override void OnDisposed()
		{
			DetailsBinding = null;
			ImageBinding = null;
			IsEnabledBinding = null;
			LevelBinding = null;
			NoticeBinding = null;
			TitleBinding = null;

			// Removes the single handler added in InitializeTheme, before the base disposal runs.
			View.Clicked -= OnPickerClicked;
			base.OnDisposed();
		}

		// Event Handlers
		void OnPickerClicked(object sender, EventArgs e)
		{
			// The command runs with a null parameter and without a CanExecute check. Clicks do not
			// arrive while IsEnabled is false.
			command?.Execute(null);
		}

		// Theme Initializer
		void InitializeTheme()
		{
			// Runs once, from the constructor, on the view instance passed to base.
			View.Clicked += OnPickerClicked;
		}

		// Private Fields
		ICommand command = null;
		/// <summary>
		/// Every binding field starts null, so the first assignment to each Binding property skips
		/// the dispose step.
		/// </summary>
		Binding imageBinding = null;
		Binding titleBinding = null;
		Binding detailsBinding = null;
		Binding noticeBinding = null;
		Binding isEnabledBinding = null;
		Binding levelBinding = null;
	}
}
