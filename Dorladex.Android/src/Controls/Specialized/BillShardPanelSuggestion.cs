/*
 * Adapts a suggestion view for a dynamic table cell: description, connect-button text, two
 * button-visibility flags and a deleting flag are exposed as change-notifying properties backed by
 * the view, and the connect or delete command runs when the view reports the matching tap. The
 * panel stores only bindings and commands; every displayed value lives in the view. Assigning a
 * Binding property disposes the previous one, points the new one at this panel's same-named
 * property and pushes the source value immediately. Update*Binding helpers create or retarget a
 * binding, and OnDisposed tears down all five bindings and both tap subscriptions set up by the
 * constructor.
 */
using System;

namespace Dorladex.Controls.Specialized
{
	class BillShardPanelSuggestion : DynamicTableViewPanel
	{
		/// <summary>
		/// One binding per bindable property; the panel owns each and disposes it on replacement or
		/// in OnDisposed.
		/// </summary>
		Dorladex.Data.Binding descriptionBinding;
		Dorladex.Data.Binding connectCommandTextBinding;
		Dorladex.Data.Binding isConnectCommandVisibleBinding;
		Dorladex.Data.Binding isDeleteCommandVisibleBinding;
		Dorladex.Data.Binding isDeletingBinding;
		/// <summary>
		/// Run from the view's connect and delete taps; left null, a tap is ignored.
		/// </summary>
		Dorladex.ICommand commandConnect;
		Dorladex.ICommand commandDelete;

		/// <summary>
		/// Tap handlers are attached once here; their removal in OnDisposed depends on this
		/// pairing.
		/// </summary>
		public BillShardPanelSuggestion (DynamicTableViewCell cell)
			: base (new MBBillShardPanelSuggestion (cell.View))
		{
			InitializeTheme ();
		}


		public new MBBillShardPanelSuggestion View
		{
			get { return ((MBBillShardPanelSuggestion)(base.View)); }
		}

		/// <summary>
		/// Notifies only when a different command reference is assigned; the command is kept here
		/// and never handed to the view.
		/// </summary>
		public Dorladex.ICommand ConnectCommand 
		{
			get
			{
				return (commandConnect);
			}

			set
			{
				if (commandConnect != value)
				{
					commandConnect = value;
					OnPropertyChanged ("ConnectCommand");
				}
			}
		}

		public Dorladex.ICommand DeleteCommand 
		{
			get
			{
				return (commandDelete);
			}

			set
			{
				if (commandDelete != value)
				{
					commandDelete = value;
					OnPropertyChanged ("DeleteCommand");
				}
			}
		}

		public string ConnectCommandText
		{
			get
			{
				return (View.ConnectCommandText);
			}
			
			set
			{
				// Identical text raises nothing; null and empty string are treated as different
				// values.
				if (View.ConnectCommandText != value)
				{
					View.ConnectCommandText = value;
					OnPropertyChanged ("ConnectCommandText");
				}
			}
		}

		public Dorladex.Data.Binding ConnectCommandTextBinding
		{
			get
			{
				return (connectCommandTextBinding);
			}

			set
			{
				// Dispose the old binding before swapping, so a null assignment simply releases
				// it.
				if (connectCommandTextBinding != value)
				{
					if (connectCommandTextBinding != null)
					{
						connectCommandTextBinding.Dispose ();
					}

					connectCommandTextBinding = value;

					if (connectCommandTextBinding != null)
					{
						// TargetPath names this panel's property and must stay in step with its
						// name; UpdateTarget then writes the current source value through that
						// setter into the view.
						connectCommandTextBinding.Target = this;
						connectCommandTextBinding.TargetPath = "ConnectCommandText";
						connectCommandTextBinding.UpdateTarget ();
					}

					OnPropertyChanged ("ConnectCommandTextBinding");
				}
			}
		}
		
		/// <summary>
		/// Same forward-to-view pattern as the text properties; assigning the flag it already has
		/// is a no-op.
		/// </summary>
		public bool IsConnectCommandVisible
		{
			get
			{
				return (View.IsConnectCommandVisible);
			}
			
			set
			{
				if (View.IsConnectCommandVisible != value)
				{
					View.IsConnectCommandVisible = value;
					OnPropertyChanged ("IsConnectCommandVisible");
				}
			}
		}

		public Dorladex.Data.Binding IsConnectCommandVisibleBinding
		{
			get
			{
				return (isConnectCommandVisibleBinding);
			}

			set
			{
				if (isConnectCommandVisibleBinding != value)
				{
					if (isConnectCommandVisibleBinding != null)
					{
						isConnectCommandVisibleBinding.Dispose ();
					}

					isConnectCommandVisibleBinding = value;

					if (isConnectCommandVisibleBinding != null)
					{
						isConnectCommandVisibleBinding.Target = this;
						isConnectCommandVisibleBinding.TargetPath = "IsConnectCommandVisible";
						isConnectCommandVisibleBinding.UpdateTarget ();
					}

					OnPropertyChanged ("IsConnectCommandVisibleBinding");
				}
			}
		}

		public bool IsDeleteCommandVisible
		{
			get
			{
				return (View.IsDeleteCommandVisible);
			}
			
			set
			{
				if (View.IsDeleteCommandVisible != value)
				{
					View.IsDeleteCommandVisible = value;
					OnPropertyChanged ("IsDeleteCommandVisible");
				}
			}
		}

		public Dorladex.Data.Binding IsDeleteCommandVisibleBinding
		{
			get
			{
				return (isDeleteCommandVisibleBinding);
			}

			set
			{
				if (isDeleteCommandVisibleBinding != value)
				{
					if (isDeleteCommandVisibleBinding != null)
					{
						isDeleteCommandVisibleBinding.Dispose ();
					}

					isDeleteCommandVisibleBinding = value;

					if (isDeleteCommandVisibleBinding != null)
					{
						isDeleteCommandVisibleBinding.Target = this;
						isDeleteCommandVisibleBinding.TargetPath = "IsDeleteCommandVisible";
						isDeleteCommandVisibleBinding.UpdateTarget ();
					}

					OnPropertyChanged ("IsDeleteCommandVisibleBinding");
				}
			}
		}

		/// <summary>
		/// Stored in the view's Details, while bindings target the panel name Description, so a
		/// bound source ends up in View.Details.
		/// </summary>
		public string Description
		{
			get
			{
				return (View.Details);
			}
			
			set
			{
				if (View.Details != value)
				{
					View.Details = value;
					OnPropertyChanged ("Description");
				}
			}
		}

		public Dorladex.Data.Binding DescriptionBinding
		{
			get
			{
				return (descriptionBinding);
			}

			set
			{
				if (descriptionBinding != value)
				{
					if (descriptionBinding != null)
					{
						descriptionBinding.Dispose ();
					}

					descriptionBinding = value;

					if (descriptionBinding != null)
					{
						descriptionBinding.Target = this;
						descriptionBinding.TargetPath = "Description";
						descriptionBinding.UpdateTarget ();
					}

					OnPropertyChanged ("DescriptionBinding");
				}
			}
		}

		/// <summary>
		/// Forwarded to View.IsDeleting behind the same unchanged-value guard.
		/// </summary>
		public bool IsDeleting
		{
			get
			{
				return (View.IsDeleting);
			}
			
			set
			{
				if (View.IsDeleting != value)
				{
					View.IsDeleting = value;
					OnPropertyChanged ("IsDeleting");
				}
			}
		}

		public Dorladex.Data.Binding IsDeletingBinding
		{
			get
			{
				return (isDeletingBinding);
			}

			set
			{
				if (isDeletingBinding != value)
				{
					if (isDeletingBinding != null)
					{
						isDeletingBinding.Dispose ();
					}

					isDeletingBinding = value;

					if (isDeletingBinding != null)
					{
						isDeletingBinding.Target = this;
						isDeletingBinding.TargetPath = "IsDeleting";
						isDeletingBinding.UpdateTarget ();
					}

					OnPropertyChanged ("IsDeletingBinding");
				}
			}
		}

		public void UpdateConnectCommandTextBinding (object source, string sourcePath)
		{
			UpdateConnectCommandTextBinding (source, sourcePath, null);
		}

		/// <summary>
		/// The first call builds the binding through ConnectCommandTextBinding, so wiring and the
		/// initial push happen there; later calls change the existing binding, which the setter
		/// would ignore as the same reference, so UpdateTarget is invoked here.
		/// </summary>
		public void UpdateConnectCommandTextBinding (object source, string sourcePath, Dorladex.Data.IValueConverter converter)
		{
			if (connectCommandTextBinding == null)
			{
				ConnectCommandTextBinding = new Dorladex.Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				// The converter is replaced unconditionally; the two-argument overload drops one
				// supplied earlier.
				connectCommandTextBinding.Converter = converter;
				connectCommandTextBinding.Source = source;
				connectCommandTextBinding.SourcePath = sourcePath;
				connectCommandTextBinding.UpdateTarget ();
			}
		}

		public void UpdateIsConnectCommandVisibleBinding (object source, string sourcePath)
		{
			UpdateIsConnectCommandVisibleBinding (source, sourcePath, null);
		}

		public void UpdateIsConnectCommandVisibleBinding (object source, string sourcePath, Dorladex.Data.IValueConverter converter)
		{
			if (isConnectCommandVisibleBinding == null)
			{
				IsConnectCommandVisibleBinding = new Dorladex.Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				isConnectCommandVisibleBinding.Converter = converter;
				isConnectCommandVisibleBinding.Source = source;
				isConnectCommandVisibleBinding.SourcePath = sourcePath;
				isConnectCommandVisibleBinding.UpdateTarget ();
			}
		}

		public void UpdateIsDeleteCommandVisibleBinding (object source, string sourcePath)
		{
			UpdateIsDeleteCommandVisibleBinding (source, sourcePath, null);
		}

		public void UpdateIsDeleteCommandVisibleBinding (object source, string sourcePath, Dorladex.Data.IValueConverter converter)
		{
			if (isDeleteCommandVisibleBinding == null)
			{
				IsDeleteCommandVisibleBinding = new Dorladex.Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				isDeleteCommandVisibleBinding.Converter = converter;
				isDeleteCommandVisibleBinding.Source = source;
				isDeleteCommandVisibleBinding.SourcePath = sourcePath;
				isDeleteCommandVisibleBinding.UpdateTarget ();
			}
		}

		public void UpdateDescriptionBinding (object source, string sourcePath)
		{
			UpdateDescriptionBinding (source, sourcePath, null);
		}

		/// <summary>
		/// Example: UpdateDescriptionBinding(item, "Summary") on a fresh panel creates a binding
		/// whose UpdateTarget reads item's Summary through any converter and assigns Description,
		/// which sets View.Details.
		/// </summary>
		public void UpdateDescriptionBinding (object source, string sourcePath, Dorladex.Data.IValueConverter converter)
		{
			if (descriptionBinding == null)
			{
				DescriptionBinding = new Dorladex.Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				descriptionBinding.Converter = converter;
				descriptionBinding.Source = source;
				descriptionBinding.SourcePath = sourcePath;
				descriptionBinding.UpdateTarget ();
			}
		}

		public void UpdateIsDeletingBinding (object source, string sourcePath)
		{
			UpdateIsDeletingBinding (source, sourcePath, null);
		}

		public void UpdateIsDeletingBinding (object source, string sourcePath, Dorladex.Data.IValueConverter converter)
		{
			if (isDeletingBinding == null)
			{
				IsDeletingBinding = new Dorladex.Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}
			else
			{
				isDeletingBinding.Converter = converter;
				isDeletingBinding.Source = source;
				isDeletingBinding.SourcePath = sourcePath;
				isDeletingBinding.UpdateTarget ();
			}
		}

		/// <summary>
		/// Nulling each binding property disposes it through its setter and raises its notification
		/// before the tap handlers from InitializeTheme are removed; base cleanup runs last.
		/// </summary>
		protected override void OnDisposed ()
		{
			ConnectCommandTextBinding = null;
			DescriptionBinding = null;
			IsConnectCommandVisibleBinding = null;
			IsDeleteCommandVisibleBinding = null;
			IsDeletingBinding = null;
			View.ConnectCommandTapped -= OnConnectCommandTapped;
			View.DeleteCommandTapped -= OnDeleteCommandTapped;

			base.OnDisposed ();
		}

		void OnConnectCommandTapped (object sender, EventArgs e)
		{
			// A local copy keeps the null check and Execute on one instance; no command parameter
			// is passed.
			var command = commandConnect;

			if (command != null)
			{
				command.Execute (null);
			}
		}

		void OnDeleteCommandTapped (object sender, EventArgs e)
		{
			var command = commandDelete;

			if (command != null)
			{
				command.Execute (null);
			}
		}

		/// <summary>
		/// The constructor is the only caller; OnDisposed undoes both subscriptions.
		/// </summary>
		void InitializeTheme ()
		{
			View.ConnectCommandTapped += OnConnectCommandTapped;
			View.DeleteCommandTapped += OnDeleteCommandTapped;
		}
	}
}
