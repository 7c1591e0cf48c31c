/*
 * Wraps an MBActionSheet view as a bindable control. Image, Title and IsHelpVisible pass straight
 * through to the view, and each has a Binding property aimed at it. Show hands the items' views to
 * the page and hooks each one's Clicked event. A click either runs the item's command or hides the
 * sheet. When the view reports the sheet hidden, the item handlers are detached and child controls
 * removed, so each display needs its own Show call.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Dorladex.Data;

namespace Dorladex.Controls
{
	internal class ActionSheet : Control<MBActionSheet>
	{
		#region Members

		/// <summary>
		/// Page that actually presents and dismisses the sheet; this control only builds the item
		/// list and reacts to events.
		/// </summary>
		private Page page;
		private Binding imageBinding;
		private Binding isHelpVisibleBinding;
		private Binding titleBinding;

		/// <summary>
		/// Items of the current Show call, kept so a click sender can be mapped back to its item
		/// and its handler detached; null after the sheet is hidden or disposed.
		/// </summary>
		private ActionSheetItem[] items;
		private ICommand helpCommand;

		#endregion

		#region Constructors

		public ActionSheet(Page page)
			: base(new MBActionSheet())
		{
			this.page = page;

			InitializeTheme();
		}

		#endregion

		#region Properties

		public bool IsDisplayed
		{
			get { return View.IsActionSheetShown; }
		}

		public MBImage Image
		{
			get { return View.Image; }
			set
			{
				if (!MBImage.Equals(View.Image, value))
				{
					View.Image = value;

					OnPropertyChanged("Image");
				}
			}
		}

		public Binding ImageBinding
		{
			get { return imageBinding; }
			set
			{
				if (imageBinding != value)
				{
					// Disposing the old binding first stops it from writing into this control
					// after it has been replaced.
					if (imageBinding != null)
					{
						imageBinding.Dispose();
					}

					imageBinding = value;

					if (imageBinding != null)
					{
						imageBinding.Target = this;
						imageBinding.TargetPath = "Image";
						// Pushes the source value in at once, so the property matches the source
						// before any later change.
						imageBinding.UpdateTarget();
					}

					OnPropertyChanged("ImageBinding");
				}
			}
		}

		public bool IsHelpVisible
		{
			get { return View.IsHelpVisible; }
			set
			{
				if (!Object.Equals(View.IsHelpVisible, value))
				{
					View.IsHelpVisible = value;

					OnPropertyChanged("IsHelpVisible");
				}
			}
		}

		public Binding IsHelpVisibleBinding
		{
			get { return isHelpVisibleBinding; }
			set
			{
				if (isHelpVisibleBinding != value)
				{
					if (isHelpVisibleBinding != null)
					{
						isHelpVisibleBinding.Dispose();
					}

					isHelpVisibleBinding = value;

					if (isHelpVisibleBinding != null)
					{
						isHelpVisibleBinding.Target = this;
						isHelpVisibleBinding.TargetPath = "IsHelpVisible";
						isHelpVisibleBinding.UpdateTarget();
					}

					OnPropertyChanged("IsHelpVisibleBinding");
				}
			}
		}

		public string Title
		{
			get { return View.Title; }
			set
			{
				if (View.Title != value)
				{
					View.Title = value;

					OnPropertyChanged("Title");
				}
			}
		}

		public Binding TitleBinding
		{
			get { return titleBinding; }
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

					OnPropertyChanged("TitleBinding");
				}
			}
		}
		public ICommand HelpCommand
		{
			get { return helpCommand; }
			set
			{
				if (helpCommand != value)
				{
					helpCommand = value;
					OnPropertyChanged("HelpCommand");
				}
			}
		}

		#endregion

		#region Methods
        
		public void Show(params ActionSheetItem[] items)
		{
			// A null or empty list is ignored: no sheet is shown and the stored items are left as
			// they were.
			if (items != null && items.Length > 0)
			{
				List<MBActionSheetItem> list = new List<MBActionSheetItem>();

				this.items = items;

				foreach (ActionSheetItem item in items)
				{
					MBActionSheetItem mItem = item.View;
					mItem.Clicked += OnItemClicked;

					AddControl(item);

					list.Add(mItem);
				}

				page.ShowActionSheet(list.ToArray(), null);
			}
		}

		public void Hide(bool animated, Action callback = null)
		{
			page.HideActionSheet(animated, callback);
		}

		#endregion

		#region Events

		protected override void OnDisposed()
		{
			// Assigning null goes through each setter, which disposes the current binding.
			ImageBinding = null;

			IsHelpVisibleBinding = null;

			TitleBinding = null;

			DisposeItems();

			View.ActionSheetHidden -= OnHidden;
			View.HelpClicked -= OnHelpClicked;

			base.OnDisposed();
		}
		private void DisposeItems()
		{
			if (items != null)
			{
				foreach (ActionSheetItem item in items)
				{
					item.View.Clicked -= OnItemClicked;
				}

				items = null;
			}
		}

		private void OnItemClicked(object sender, EventArgs e)
        {
            // Matches the item's view against the sender by reference, since the handlers are
            // attached to the views rather than the items.
            ActionSheetItem item = items.FirstOrDefault(i => (object)i.View == sender);
            if (item is ActionSheetTextItem text && text.Command != null)
            {
                ICommand command = text.Command;
                // A parent item runs its command while the sheet stays open. Any other item first
                // hides the sheet with animation and runs the command in the hide callback, once
                // the sheet is gone.
                if (text.IsParent)
                {
                    command.Execute(text.CommandParameter);
                }
                else
                {
                    this.Hide(true, () => command.Execute(text.CommandParameter));
                }
            }
			else
			{
				// Items that are not text items, or have no command, simply dismiss the sheet.
				Hide(true);
			}
		}

		private void OnHidden(object sender, EventArgs e)
		{
			// Runs when the view's IsActionSheetShown turns false; detaching here lets a later
			// Show start from a fresh set of handlers.
			DisposeItems();
			RemoveAllControls();
		}

		private void OnHelpClicked(object sender, EventArgs e)
		{
			ICommand helpCommand = this.helpCommand;
			if (helpCommand != null)
			{
				helpCommand.Execute(null);
			}
		}

		#endregion

		#region Methods

		private void InitializeTheme()
		{
			View.ActionSheetHidden += OnHidden;
			View.HelpClicked += OnHelpClicked;
		}

		#endregion
	}
}
