/*
 * Hosts an embedded WebView inside a native browser overlay view and exposes the overlay's state
 * as bindable properties. The constructor builds the MBBrowserOverlay, then InitializeTheme
 * creates the WebView and binds its Url two ways to this overlay's Url. It also binds the web
 * view's back, forward and loading state into private properties whose setters push each value
 * onto the native view. Back, forward and done clicks from the view call into the web view or run
 * DoneCommand. OnDisposed releases the five bindings this class holds by assigning null through
 * their setters, and detaches the three click handlers.
 */
using System;

using Android.Content;
using Android.Content.PM;

namespace Dorladex.Controls
{
	/// <summary>
	/// Overlay page whose native view is an MBBrowserOverlay; apart from Url and DoneCommand, every
	/// piece of state is read from and written to that view rather than kept in fields.
	/// </summary>
	class BrowserOverlay : PageOverlay
	{
		/// <summary>
		/// Run with a null parameter when the view reports a Done click; it may stay null, and then
		/// the click does nothing.
		/// </summary>
		ICommand doneCommand;
		string url;

		Data.Binding urlBinding;
		/// <summary>
		/// Created once in InitializeTheme and added to the overlay; the back and forward handlers
		/// call into it directly.
		/// </summary>
		WebView webView;

		// web view bindings.
		Data.Binding isLoadingBinding;
		Data.Binding isBackEnabledBinding;
		Data.Binding isForwardEnabledBinding;
		Data.Binding titleBinding;

		public BrowserOverlay()
			: base(new MBBrowserOverlay())
		{
			InitializeTheme();
		}

		/// <summary>
		/// Typed access to the view passed to the base constructor; the cast holds because the
		/// constructor always supplies an MBBrowserOverlay.
		/// </summary>
		public MBBrowserOverlay View {
			get
			{
				return ((MBBrowserOverlay)base.View);
			}
		}

		public ICommand DoneCommand {
			get
			{
				return (doneCommand);
			}
			set
			{
				if (doneCommand != value)
				{
					doneCommand = value;
					OnPropertyChanged("DoneCommand");
				}
			}
		}

		/// <summary>
		/// Kept both in the field and on the native view, so values arriving through the web view's
		/// two-way binding are forwarded to the view as well.
		/// </summary>
		public string Url {
			get
			{
				return (url);
			}
			set
			{
				if (url != value)
				{
					url = value;
					View.Url = value;
					OnPropertyChanged("Url");
				}
			}
		}

		/// <summary>
		/// Replacing the binding disposes the old one, attaches the new one to this control's Url
		/// and calls UpdateTarget so the current source value is copied in straight away; assigning
		/// null only detaches.
		/// </summary>
		public Data.Binding UrlBinding {
			get
			{
				return (urlBinding);
			}
			set
			{
				if (urlBinding != value)
				{
					// clean up previous binding.
					if (urlBinding != null)
					{
						urlBinding.Dispose();
					}

					// set new one.
					urlBinding = value;

					if (urlBinding != null)
					{
						urlBinding.Target = this;
						urlBinding.TargetPath = "Url";
						urlBinding.UpdateTarget();
					}

					OnPropertyChanged("UrlBinding");
				}
			}
		}

		/// <summary>
		/// No backing field: the native view holds the flag, and the comparison means re-assigning
		/// the same value raises no PropertyChanged.
		/// </summary>
		public bool IsNavigationVisible {
			get
			{
				return (View.IsNavigationVisible);
			}
			set
			{
				if (View.IsNavigationVisible != value)
				{
					View.IsNavigationVisible = value;
					OnPropertyChanged("IsNavigationVisible");
				}
			}
		}

		// exposed to allow binding of isLoading.
		// naming convention is used so updating code does not clash with base class naming (IsLoading and IsLoadingBinding)
		bool IsLoading {
			get
			{
				return (View.IsLoading);
			}
			set
			{
				if (View.IsLoading != value)
				{
					View.IsLoading = value;
					OnPropertyChanged("IsLoading");
				}
			}
		}

		// exposed to allow binding of isLoading.
		// naming convention is used so updating code does not clash with base class naming (IsLoading and IsLoadingBinding)
		Data.Binding IsLoadingBinding {
			get
			{
				return (isLoadingBinding);
			}
			set
			{
				if (isLoadingBinding != value)
				{
					// clean up previous binding.
					if (isLoadingBinding != null)
					{
						isLoadingBinding.Dispose();
					}

					// set new one.
					isLoadingBinding = value;

					if (isLoadingBinding != null)
					{
						isLoadingBinding.Target = this;
						isLoadingBinding.TargetPath = "IsLoading";
						isLoadingBinding.UpdateTarget();
					}

					OnPropertyChanged("IsLoadingBinding");
				}
			}
		}

		/// <summary>
		/// Target of the binding from the web view's CanGoBack, so the view's IsBackEnabled tracks
		/// whether the web view can go back.
		/// </summary>
		bool IsBackEnabled {
			get
			{
				return (View.IsBackEnabled);
			}
			set
			{
				if (View.IsBackEnabled != value)
				{
					View.IsBackEnabled = value;
					OnPropertyChanged("IsBackEnabled");
				}
			}
		}

		Data.Binding IsBackEnabledBinding {
			get
			{
				return (isBackEnabledBinding);
			}
			set
			{
				if (isBackEnabledBinding != value)
				{
					// clean up previous binding.
					if (isBackEnabledBinding != null)
					{
						isBackEnabledBinding.Dispose();
					}

					// set new one.
					isBackEnabledBinding = value;

					if (isBackEnabledBinding != null)
					{
						isBackEnabledBinding.Target = this;
						isBackEnabledBinding.TargetPath = "IsBackEnabled";
						isBackEnabledBinding.UpdateTarget();
					}

					OnPropertyChanged("IsBackEnabledBinding");
				}
			}
		}

		/// <summary>
		/// Target of the binding from the web view's CanGoForward; same forwarding pattern as
		/// IsBackEnabled.
		/// </summary>
		bool IsForwardEnabled {
			get
			{
				return (View.IsForwardEnabled);
			}
			set
			{
				if (View.IsForwardEnabled != value)
				{
					View.IsForwardEnabled = value;
					OnPropertyChanged("IsForwardEnabled");
				}
			}
		}

		Data.Binding IsForwardEnabledBinding {
			get
			{
				return (isForwardEnabledBinding);
			}
			set
			{
				if (isForwardEnabledBinding != value)
				{
					// clean up previous binding.
					if (isForwardEnabledBinding != null)
					{
						isForwardEnabledBinding.Dispose();
					}

					// set new one.
					isForwardEnabledBinding = value;

					if (isForwardEnabledBinding != null)
					{
						isForwardEnabledBinding.Target = this;
						isForwardEnabledBinding.TargetPath = "IsForwardEnabled";
						isForwardEnabledBinding.UpdateTarget();
					}

					OnPropertyChanged("IsForwardEnabledBinding");
				}
			}
		}

		/// <summary>
		/// Private target of TitleBinding; reads and writes go straight to the native view's Title.
		/// </summary>
		string Title {
			get
			{
				return (View.Title);
			}
			set
			{
				if (View.Title != value)
				{
					View.Title = value;
					OnPropertyChanged("Title");
				}
			}
		}

		public Data.Binding TitleBinding {
			get
			{
				return (titleBinding);
			}
			set
			{
				if (titleBinding != value)
				{
					// clean up previous binding.
					if (titleBinding != null)
					{
						titleBinding.Dispose();
					}

					// set new one.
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

		/// <summary>
		/// Assigning null through each binding setter disposes the current binding; the handlers
		/// are then removed so the view keeps no delegates pointing back at this overlay.
		/// </summary>
		protected override void OnDisposed()
		{
			IsBackEnabledBinding = null;
			IsForwardEnabledBinding = null;
			IsLoadingBinding = null;
			UrlBinding = null;
			TitleBinding = null;

			View.BackClicked -= OnBackClicked;
			View.DoneClicked -= OnDoneClicked;
			View.ForwardClicked -= OnForwardClicked;

			base.OnDisposed();
		}

		private void OnForwardClicked(object sender, EventArgs e)
		{
			webView.GoForward();
		}

		private void OnBackClicked(object sender, EventArgs e)
		{
			webView.GoBack();
		}

		/// <summary>
		/// The null-conditional call turns a Done click into a no-op when no command has been set.
		/// </summary>
		private void OnDoneClicked(object sender, EventArgs e)
		{
			doneCommand?.Execute(null);
		}

		/// <summary>
		/// Runs from the constructor after the base has created the view, which the bindings and
		/// handlers below rely on; the web view must exist before the bindings that use it as their
		/// source.
		/// </summary>
		private void InitializeTheme()
		{
			// initialize the web view.
			webView = new WebView() {
				IsNavigationExternal = false,
				UrlBinding = new Data.Binding(this, "Url", Data.BindingMode.TwoWay),
				JavaScriptEnabled = true,
			};

			// The three bindings below read from the web view and write into this overlay's
			// private properties, whose setters forward each value to the native view.
			AddControlView(webView);

			// update bindings.
			IsBackEnabledBinding = new Data.Binding(webView, "CanGoBack");
			IsForwardEnabledBinding = new Data.Binding(webView, "CanGoForward");
			IsLoadingBinding = new Data.Binding(webView, "IsLoading");
			// Sourced from the native view's own Title rather than from the web view.
			TitleBinding = new Data.Binding(View, "Title");

			// handle events.
			View.BackClicked += OnBackClicked;
			// Wired last, once the web view exists for the back and forward handlers to use.
			View.DoneClicked += OnDoneClicked;
			View.ForwardClicked += OnForwardClicked;
		}
	}
}
