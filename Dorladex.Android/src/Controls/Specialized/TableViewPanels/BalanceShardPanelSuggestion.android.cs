/*
 * Adapts an MBBalanceShardPanelSuggestion view, created over the table cell's view, to data
 * binding. Each bindable property keeps its value in the view and raises PropertyChanged only on a
 * change. Its paired Binding property attaches a Binding that targets this panel, and the
 * Update*Binding methods either retarget an existing binding or create one through that property.
 * Taps on the view's connect and delete buttons are relayed to ConnectCommand and DeleteCommand by
 * handlers subscribed in InitializeTheme and removed in OnDisposed.
 */
using System;
using Dorladex.Data;
using Dorladex.ViewModels;

namespace Dorladex.Controls.Specialized.TableViewPanels
{
	internal class BalanceShardPanelSuggestion : DynamicTableViewPanel
	{
		/// <summary>
		/// The view is built in the base constructor call, so it already exists when
		/// InitializeTheme subscribes to its events.
		/// </summary>
		public BalanceShardPanelSuggestion(DynamicTableViewCell cell) : base(new MBBalanceShardPanelSuggestion(cell.View))
		{
			this.InitializeTheme();
		}

		/// <summary>
		/// The cast holds because the constructor passes an MBBalanceShardPanelSuggestion to the
		/// base.
		/// </summary>
		public MBBalanceShardPanelSuggestion View
		{
			get
			{
				return (MBBalanceShardPanelSuggestion)base.View;
			}
		}

		/// <summary>
		/// Kept in this panel, not in the view; read only when the view reports a tap.
		/// </summary>
		public ICommand ConnectCommand
		{
			get
			{
				return this.commandConnect;
			}
			set
			{
				if (this.commandConnect != value)
				{
					this.commandConnect = value;
					this.OnPropertyChanged("ConnectCommand");
				}
			}
		}

		public ICommand DeleteCommand
		{
			get
			{
				return this.commandDelete;
			}
			set
			{
				if (this.commandDelete != value)
				{
					this.commandDelete = value;
					this.OnPropertyChanged("DeleteCommand");
				}
			}
		}

		public string ConnectCommandText
		{
			get
			{
				// There is no backing field: the view holds the text, so a read returns whatever
				// the view currently has.
				return this.View.ConnectCommandText;
			}
			set
			{
				if (this.View.ConnectCommandText != value)
				{
					this.View.ConnectCommandText = value;
					this.OnPropertyChanged("ConnectCommandText");
				}
			}
		}

		public Binding ConnectCommandTextBinding
		{
			get
			{
				return this.connectCommandTextBinding;
			}
			set
			{
				// The previous binding is disposed, and a new one targets this panel's
				// ConnectCommandText; UpdateTarget copies the source value in immediately.
				// Assigning null only disposes.
				if (this.connectCommandTextBinding != value)
				{
					if (this.connectCommandTextBinding != null)
					{
						this.connectCommandTextBinding.Dispose();
					}
					this.connectCommandTextBinding = value;
					if (this.connectCommandTextBinding != null)
					{
						this.connectCommandTextBinding.Target = this;
						this.connectCommandTextBinding.TargetPath = "ConnectCommandText";
						this.connectCommandTextBinding.UpdateTarget();
					}
					this.OnPropertyChanged("ConnectCommandTextBinding");
				}
			}
		}

		public bool IsConnectCommandVisible
		{
			get
			{
				return this.View.IsConnectCommandVisible;
			}
			set
			{
				if (this.View.IsConnectCommandVisible != value)
				{
					this.View.IsConnectCommandVisible = value;
					this.OnPropertyChanged("IsConnectCommandVisible");
				}
			}
		}

		public Binding IsConnectCommandVisibleBinding
		{
			get
			{
				return this.isConnectCommandVisibleBinding;
			}
			set
			{
				if (this.isConnectCommandVisibleBinding != value)
				{
					if (this.isConnectCommandVisibleBinding != null)
					{
						this.isConnectCommandVisibleBinding.Dispose();
					}
					this.isConnectCommandVisibleBinding = value;
					if (this.isConnectCommandVisibleBinding != null)
					{
						this.isConnectCommandVisibleBinding.Target = this;
						this.isConnectCommandVisibleBinding.TargetPath = "IsConnectCommandVisible";
						this.isConnectCommandVisibleBinding.UpdateTarget();
					}
					this.OnPropertyChanged("IsConnectCommandVisibleBinding");
				}
			}
		}

		public bool IsDeleteCommandVisible
		{
			get
			{
				return this.View.IsDeleteCommandVisible;
			}
			set
			{
				if (this.View.IsDeleteCommandVisible != value)
				{
					this.View.IsDeleteCommandVisible = value;
					this.OnPropertyChanged("IsDeleteCommandVisible");
				}
			}
		}

		public Binding IsDeleteCommandVisibleBinding
		{
			get
			{
				return this.isDeleteCommandVisibleBinding;
			}
			set
			{
				if (this.isDeleteCommandVisibleBinding != value)
				{
					if (this.isDeleteCommandVisibleBinding != null)
					{
						this.isDeleteCommandVisibleBinding.Dispose();
					}
					this.isDeleteCommandVisibleBinding = value;
					if (this.isDeleteCommandVisibleBinding != null)
					{
						this.isDeleteCommandVisibleBinding.Target = this;
						this.isDeleteCommandVisibleBinding.TargetPath = "IsDeleteCommandVisible";
						this.isDeleteCommandVisibleBinding.UpdateTarget();
					}
					this.OnPropertyChanged("IsDeleteCommandVisibleBinding");
				}
			}
		}

		public string Description
		{
			get
			{
				// Description is stored in the view's Details.
				return this.View.Details;
			}
			set
			{
				if (this.View.Details != value)
				{
					this.View.Details = value;
					this.OnPropertyChanged("Description");
				}
			}
		}

		public Binding DescriptionBinding
		{
			get
			{
				return this.descriptionBinding;
			}
			set
			{
				if (this.descriptionBinding != value)
				{
					if (this.descriptionBinding != null)
					{
						this.descriptionBinding.Dispose();
					}
					this.descriptionBinding = value;
					if (this.descriptionBinding != null)
					{
						this.descriptionBinding.Target = this;
						this.descriptionBinding.TargetPath = "Description";
						this.descriptionBinding.UpdateTarget();
					}
					this.OnPropertyChanged("DescriptionBinding");
				}
			}
		}

		public bool IsDeleting
		{
			get
			{
				return this.View.IsDeleting;
			}
			set
			{
				if (this.View.IsDeleting != value)
				{
					this.View.IsDeleting = value;
					this.OnPropertyChanged("IsDeleting");
				}
			}
		}

		public Binding IsDeletingBinding
		{
			get
			{
				return this.isDeletingBinding;
			}
			set
			{
				if (this.isDeletingBinding != value)
				{
					if (this.isDeletingBinding != null)
					{
						this.isDeletingBinding.Dispose();
					}
					this.isDeletingBinding = value;
					if (this.isDeletingBinding != null)
					{
						this.isDeletingBinding.Target = this;
						this.isDeletingBinding.TargetPath = "IsDeleting";
						this.isDeletingBinding.UpdateTarget();
					}
					this.OnPropertyChanged("IsDeletingBinding");
				}
			}
		}

		/// <summary>
		/// The two-argument overloads pass a null converter, which also clears a converter set
		/// earlier.
		/// </summary>
		public void UpdateConnectCommandTextBinding(object source, string sourcePath)
		{
			this.UpdateConnectCommandTextBinding(source, sourcePath, null);
		}

		public void UpdateConnectCommandTextBinding(object source, string sourcePath, IValueConverter converter)
		{
			// An existing binding is reused: converter, source and path are all replaced, even
			// with nulls, and the target is refreshed. Otherwise a new Binding goes through the
			// property setter, which sets its target and path.
			if (this.connectCommandTextBinding != null)
			{
				this.connectCommandTextBinding.Converter = converter;
				this.connectCommandTextBinding.Source = source;
				this.connectCommandTextBinding.SourcePath = sourcePath;
				this.connectCommandTextBinding.UpdateTarget();
				return;
			}
			this.ConnectCommandTextBinding = new Binding
			{
				Converter = converter,
				Source = source,
				SourcePath = sourcePath
			};
		}

		public void UpdateIsConnectCommandVisibleBinding(object source, string sourcePath)
		{
			this.UpdateIsConnectCommandVisibleBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Same reuse-or-create rule as UpdateConnectCommandTextBinding, applied to
		/// IsConnectCommandVisible.
		/// </summary>
		public void UpdateIsConnectCommandVisibleBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (this.isConnectCommandVisibleBinding != null)
			{
				this.isConnectCommandVisibleBinding.Converter = converter;
				this.isConnectCommandVisibleBinding.Source = source;
				this.isConnectCommandVisibleBinding.SourcePath = sourcePath;
				this.isConnectCommandVisibleBinding.UpdateTarget();
				return;
			}
			this.IsConnectCommandVisibleBinding = new Binding
			{
				Converter = converter,
				Source = source,
				SourcePath = sourcePath
			};
		}

		public void UpdateIsDeleteCommandVisibleBinding(object source, string sourcePath)
		{
			this.UpdateIsDeleteCommandVisibleBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Same reuse-or-create rule, applied to IsDeleteCommandVisible.
		/// </summary>
		public void UpdateIsDeleteCommandVisibleBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (this.isDeleteCommandVisibleBinding != null)
			{
				this.isDeleteCommandVisibleBinding.Converter = converter;
				this.isDeleteCommandVisibleBinding.Source = source;
				this.isDeleteCommandVisibleBinding.SourcePath = sourcePath;
				this.isDeleteCommandVisibleBinding.UpdateTarget();
				return;
			}
			this.IsDeleteCommandVisibleBinding = new Binding
			{
				Converter = converter,
				Source = source,
				SourcePath = sourcePath
			};
		}

		public void UpdateDescriptionBinding(object source, string sourcePath)
		{
			this.UpdateDescriptionBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Same reuse-or-create rule, applied to Description, whose value lands in the view's
		/// Details.
		/// </summary>
		public void UpdateDescriptionBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (this.descriptionBinding != null)
			{
				this.descriptionBinding.Converter = converter;
				this.descriptionBinding.Source = source;
				this.descriptionBinding.SourcePath = sourcePath;
				this.descriptionBinding.UpdateTarget();
				return;
			}
			this.DescriptionBinding = new Binding
			{
				Converter = converter,
				Source = source,
				SourcePath = sourcePath
			};
		}

		public void UpdateIsDeletingBinding(object source, string sourcePath)
		{
			this.UpdateIsDeletingBinding(source, sourcePath, null);
		}

		/// <summary>
		/// Same reuse-or-create rule, applied to IsDeleting.
		/// </summary>
		public void UpdateIsDeletingBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (this.isDeletingBinding != null)
			{
				this.isDeletingBinding.Converter = converter;
				this.isDeletingBinding.Source = source;
				this.isDeletingBinding.SourcePath = sourcePath;
				this.isDeletingBinding.UpdateTarget();
				return;
			}
			this.IsDeletingBinding = new Binding
			{
				Converter = converter,
				Source = source,
				SourcePath = sourcePath
			};
		}

		protected override void OnDisposed()
		{
			// Each null assignment disposes its binding through the setter. The view events are
			// then unsubscribed, so the view no longer holds this panel through the handlers.
			this.ConnectCommandTextBinding = null;
			this.DescriptionBinding = null;
			this.IsConnectCommandVisibleBinding = null;
			this.IsDeleteCommandVisibleBinding = null;
			this.IsDeletingBinding = null;
			this.View.ConnectCommandTapped -= this.OnConnectCommandTapped;
			this.View.DeleteCommandTapped -= this.OnDeleteCommandTapped;
			base.OnDisposed();
		}

		private void OnConnectCommandTapped(object sender, EventArgs e)
		{
			// The command runs with a null parameter; nothing happens when no command is set.
			ICommand icommand = this.commandConnect;
			if (icommand == null)
			{
				return;
			}
			icommand.Execute(null);
		}

		private void OnDeleteCommandTapped(object sender, EventArgs e)
		{
			// Same relay as the connect tap, using DeleteCommand.
			ICommand icommand = this.commandDelete;
			if (icommand == null)
			{
				return;
			}
			icommand.Execute(null);
		}

		private void InitializeTheme()
		{
			// Paired with the removals in OnDisposed.
			this.View.ConnectCommandTapped += this.OnConnectCommandTapped;
			this.View.DeleteCommandTapped += this.OnDeleteCommandTapped;
		}

		private Binding descriptionBinding;

		private Binding connectCommandTextBinding;

		private Binding isConnectCommandVisibleBinding;

		private Binding isDeleteCommandVisibleBinding;

		private Binding isDeletingBinding;

		/// <summary>
		/// The tap handlers read these fields at tap time, so a later change to a command takes
		/// effect on the next tap.
		/// </summary>
		private ICommand commandConnect;

		private ICommand commandDelete;
	}
}
