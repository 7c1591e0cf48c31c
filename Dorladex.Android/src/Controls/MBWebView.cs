namespace Dorladex.Controls
{
	using System;
	using Android;
	using Android.App;
	using Android.Content;
	using Android.Content.Res;
	using Android.Graphics;
	using Android.OS;
	using Android.Runtime;
	using Android.Util;
	using Android.Views;
	using Android.Webkit;


	internal class MBWebView : Android.Webkit.WebView
	{
		/// <summary>
		/// Set in Invalidate the first time content has height. OnPageFinished does nothing until
		/// it is true.
		/// </summary>
		private Boolean loaded;
		private Boolean isNavigationExternal;
		/// <summary>
		/// Last progress from the chrome client, from 0 to 100. It starts at 0, so IsLoading is
		/// true before any progress is reported.
		/// </summary>
		private Int32 loading;
		private String url;
		private Boolean javaScriptEnabled;


		public MBWebView() : base(Android.App.Application.Context)
		{
			InitializeTheme();
		}
		public MBWebView
		(
			IntPtr ptr,
			JniHandleOwnership ownership
		) : base(ptr, ownership) { }


		public event EventHandler<MBGenericEventArgs<String>> Navigate;
		public event EventHandler LoadingChanged;
		public event EventHandler UrlChanged;


		#region Properties
		/// <summary>
		/// Only exactly 100 counts as finished; for example, 99 still reports loading.
		/// </summary>
		public Boolean IsLoading
			=> (100 != loading);
        public Boolean IsNavigationExternal
        {
			get
			{
				return this.isNavigationExternal;
			}
			set
			{
				this.isNavigationExternal = value;
			}
		}
		public String Url
		{
			get
			{
				return this.url;
			}
			set
			{
				// Setting a different value loads it. OnUrlChanged writes the field directly, so
				// URLs reported by the client never trigger a reload.
				if(url != value)
				{
					this.url = value;
					this.LoadUrl(url);
				}
			}
		}
		public Boolean JavaScriptEnabled
		{
			get
			{
				return this.javaScriptEnabled;
			}
			set
			{
				if(javaScriptEnabled != value)
				{
					this.javaScriptEnabled = value;
					this.SetJavaScriptEnabled(value);
				}
			}
		}
		public Boolean CanGoBack
			=> base.CanGoBack();
		public Boolean CanGoForward
			=> base.CanGoForward();
		#endregion


		#region Methods
		/// <summary>
		/// Empty or null markup shows about:blank. Other markup uses the asset folder as its base
		/// URL, so relative links and images resolve to app assets.
		/// </summary>
		public void LoadMarkup(String markup)
		{
			// Check empty
			if(String.IsNullOrEmpty(markup))
			{
				LoadUrl("about:blank");
				return;
			}
			// Load base markup url
			LoadDataWithBaseURL("file:///android_asset/", markup, "text/html", "utf-8", null);
		}
		#endregion


		#region Overrides
		/// <summary>
		/// Invalidate stands in for a load-finished signal: the first redraw after the content has
		/// height marks the page as loaded and resizes the view.
		/// </summary>
		public override void Invalidate()
		{
			// Check base
			base.Invalidate();
			// Check if the load is finished
			if(!this.loaded && ContentHeight > 0)
			{
				this.loaded = true;
				OnPageFinished();
			}
		}
		protected override void Dispose(Boolean disposing)
		{
			if(disposing)
			{
				// The clients are detached before the base dispose so they no longer call back
				// into this view.
				SetWebViewClient(null);
				SetWebChromeClient(null);
			}
			base.Dispose(disposing);
		}
		#endregion


		/// <summary>
		/// The view is measured at its current width exactly and at most 65535 high, so its
		/// measured height follows the content height. The superviews are then asked to lay out
		/// again.
		/// </summary>
		private void OnPageFinished()
		{
			if(this.loaded)
			{
				// Resize web page to content
				// Use large number so WebView's height will always exceed total content height
				Int32 height = 65535;
				Int32 width = this.Width;
				// Re-measure to content
				Measure(width.WrapExactSize(), height.WrapAtMostSize());
				// Set needs layout to cascade bounds
				this.SetNeedsLayoutOnSuperviews();
			}
		}
		private void OnLoading(Int32 loading)
		{
			// Stores the progress before raising LoadingChanged, so handlers can read IsLoading.
			this.loading = loading;
			EventHandler evt = this.LoadingChanged;
			evt?.Invoke(this, EventArgs.Empty);
		}
		private void OnNavigate(String path)
		{
			var evt = Navigate;
			evt?.Invoke(this, new MBGenericEventArgs<String>(path));
		}
		private void OnUrlChanged(String url)
		{
			this.url = url;
			EventHandler evt = this.UrlChanged;
			evt?.Invoke(this, EventArgs.Empty);
		}
		/// <summary>
		/// All four settings change together, so turning on JavaScript also turns on built-in zoom
		/// controls, zoom support and DOM storage.
		/// </summary>
		private void SetJavaScriptEnabled(Boolean enabled)
		{
			// Get settings
			WebSettings settings = Settings;
			settings.BuiltInZoomControls = enabled;
			settings.SetSupportZoom(enabled);
			settings.DomStorageEnabled = enabled;
			settings.JavaScriptEnabled = enabled;
		}
		private void InitializeTheme()
		{
			// Disable horizontal scrolling
			this.HorizontalScrollBarEnabled = false;
			this.VerticalScrollBarEnabled = true;
			// Disalbe zoom controls
			WebSettings settings = this.Settings;
			settings.BuiltInZoomControls = false;
			// The on-screen zoom buttons stay off here. SetJavaScriptEnabled sets built-in zoom
			// again later but never touches DisplayZoomControls.
			settings.DisplayZoomControls = false;
			// Set background
			this.SetBackground(Colors.Transparent);
			this.SetPadding(0, 0, 0, 0);
			// Starts at 100 percent scale.
			this.SetInitialScale(100);
			// Disable overscroll
			this.OverScrollMode = OverScrollMode.Never;
			// Add events
			SetWebViewClient(new MBWebViewClient(this));
			SetWebChromeClient(new MBWebChromeClient(this));
		}

		private class MBWebViewClient : WebViewClient
		{
			private MBWebView view;


			public MBWebViewClient(MBWebView view)
			{
				this.view = view;
            }
            public override void OnPageStarted(Android.Webkit.WebView? view, string? url, Bitmap? favicon)
            {
				// Every page start reports its URL through OnUrlChanged, which updates Url and
				// raises UrlChanged.
				this.view.OnUrlChanged(url!);
            }
            public override void OnPageFinished(Android.Webkit.WebView? view, string? url)
				=> this.view.OnPageFinished();
			/// <summary>
			/// Both ShouldOverrideUrlLoading overloads send the URL string to the same private
			/// check.
			/// </summary>
			public override Boolean ShouldOverrideUrlLoading(Android.Webkit.WebView? view, string? url)
				=> this.ShouldOverrideUrlLoading(url!);
			public override Boolean ShouldOverrideUrlLoading(Android.Webkit.WebView? view, IWebResourceRequest request)
				=> ShouldOverrideUrlLoading(request.Url.ToString());
			private Boolean ShouldOverrideUrlLoading(String url)
			{
				// Check schemes
				if(url.StartsWith("file://"))
				{
					url = url.Substring("file://".Length);
					view.OnNavigate(url);
					return true;
				}
				else if (url.StartsWith("mailto:"))
				{
					// Mail safe to open natively
					DorladexApplication.Current.Navigator.Launch(url.Replace("mailto://", "mailto:"));
					return true;
				}
				else if(view.isNavigationExternal)
				{
					// Launch URL externally
					DorladexApplication.Current.Navigator.Launch(url);
					return true;
				}
				// WebView handle
				return false;
			}
		}

		private class MBWebChromeClient : WebChromeClient
		{
			private MBWebView view;


			public MBWebChromeClient(MBWebView view)
			{
				this.view = view;
			}
            public override void OnProgressChanged(Android.Webkit.WebView? view, int newProgress)
            {
				// OnPageFinished runs before OnLoading stores 100, so IsLoading is still true
				// while the resize happens.
				if(newProgress == 100)
					this.view.OnPageFinished();
				this.view.OnLoading(newProgress);
				base.OnProgressChanged(view, newProgress);
			}
        }
	}
}
