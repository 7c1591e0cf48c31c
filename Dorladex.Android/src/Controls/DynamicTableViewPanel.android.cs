/*
 * Base control for a panel built on an MBDynamicTableViewPanel. Its command text and command
 * visibility are stored on the view and can each be driven by a data binding, and a tap on the
 * view's command runs the assigned ICommand. The constructor subscribes to the view's tap event,
 * and OnDisposed disposes both bindings and unsubscribes.
 */
using System;
using Dorladex.Collections;
using Dorladex.Data;

namespace Dorladex.Controls
{
	internal abstract class DynamicTableViewPanel : Control<MBDynamicTableViewPanel>
	{
		private Binding _viewCommandTextBinding;
		private ICommand _viewCommand;

		private Binding _isViewCommandVisibleBinding;

		protected DynamicTableViewPanel(MBDynamicTableViewPanel panel)
			: base(panel)
		{
			// Subscribes OnViewCommandTapped here; OnDisposed removes the same handler.
			InitializeTheme();
		}

		public string ViewCommandText
		{
			get
			{
				return View.ViewCommandText;
			}
			set
			{
				if (value != View.ViewCommandText)
				{
					View.ViewCommandText = value;
					OnPropertyChanged("ViewCommandText");
				}
			}
		}

		public Binding ViewCommandTextBinding
		{
			get
			{
				return this._viewCommandTextBinding;
			}
			// Disposes the old binding, then aims the new one at ViewCommandText and calls
			// UpdateTarget so the text is filled at once; assigning null only clears it.
			set
			{
				if (value != this._viewCommandTextBinding)
				{
					if (this._viewCommandTextBinding != null)
					{
						this._viewCommandTextBinding.Dispose();
					}
					this._viewCommandTextBinding = value;
					if (this._viewCommandTextBinding != null)
					{
						this._viewCommandTextBinding.Target = this;
						this._viewCommandTextBinding.TargetPath = "ViewCommandText";
						this._viewCommandTextBinding.UpdateTarget();
					}
					OnPropertyChanged("ViewCommandTextBinding");
				}
			}
		}

		public ICommand ViewCommand
		{
			get
			{
				return this._viewCommand;
			}
			set
			{
				if (value != this._viewCommand)
				{
					this._viewCommand = value;
					OnPropertyChanged("ViewCommand");
				}
			}
		}

		public bool IsViewCommandVisible
		{
			get
			{
				return View.IsViewCommandVisible;
			}
			set
			{
				if (View.IsViewCommandVisible != value)
				{
					View.IsViewCommandVisible = value;
					OnPropertyChanged("IsViewCommandVisible");
				}
			}
		}

		public Binding IsViewCommandVisibleBinding
		{
			get
			{
				return this._isViewCommandVisibleBinding;
			}
			set
			{
				if (this._isViewCommandVisibleBinding != value)
				{
					if (this._isViewCommandVisibleBinding != null)
					{
						this._isViewCommandVisibleBinding.Dispose();
					}
					this._isViewCommandVisibleBinding = value;
					if (this._isViewCommandVisibleBinding != null)
					{
						this._isViewCommandVisibleBinding.Target = this;
						this._isViewCommandVisibleBinding.TargetPath = "IsViewCommandVisible";
						this._isViewCommandVisibleBinding.UpdateTarget();
					}
					OnPropertyChanged("IsViewCommandVisibleBinding");
				}
			}
		}

		public void UpdateViewCommandTextBinding(object source, string sourcePath)
		{
			UpdateViewCommandTextBinding(source, sourcePath, null);
		}

		/// <summary>
		/// The first call creates a binding through the property setter, which sets its target and
		/// path. Later calls reuse the existing binding, overwrite its source, path and converter,
		/// and refresh the target.
		/// </summary>
		public void UpdateViewCommandTextBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (this._viewCommandTextBinding == null)
			{
				ViewCommandTextBinding = new Binding()
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				this._viewCommandTextBinding.Converter = converter;
				this._viewCommandTextBinding.Source = source;
				this._viewCommandTextBinding.SourcePath = sourcePath;
				this._viewCommandTextBinding.UpdateTarget();
			}
		}

		public void UpdateIsViewCommandVisibleBinding(object source, string sourcePath)
		{
			UpdateIsViewCommandVisibleBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Same create-or-update pattern as UpdateViewCommandTextBinding, aimed at
		/// IsViewCommandVisible.
		/// </summary>
		public void UpdateIsViewCommandVisibleBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (this._isViewCommandVisibleBinding == null)
			{
				IsViewCommandVisibleBinding = new Binding()
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				this._isViewCommandVisibleBinding.Converter = converter;
				this._isViewCommandVisibleBinding.Source = source;
				this._isViewCommandVisibleBinding.SourcePath = sourcePath;
				this._isViewCommandVisibleBinding.UpdateTarget();
			}
		}

		/// <summary>
		/// Assigning null through the binding setters disposes both bindings before the tap handler
		/// is removed and the base disposal runs.
		/// </summary>
		protected override void OnDisposed()
		{
			IsViewCommandVisibleBinding = null;
			ViewCommandTextBinding = null;

			View.ViewCommandTapped -= new EventHandler(OnViewCommandTapped);

			base.OnDisposed();
		}

		private void OnViewCommandTapped(object sender, EventArgs e)
		{
			// Reads the command into a local once; it runs with a null parameter, and a tap with
			// no command does nothing.
			ICommand command = this._viewCommand;
			if (command != null)
				command.Execute(null);
		}

		private void InitializeTheme()
		{
			View.ViewCommandTapped += new EventHandler(OnViewCommandTapped);
		}
	}
}
