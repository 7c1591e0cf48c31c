/*
 * Shows web content in an MBWebView, taken either from a Url or from HTML built locally out of
 * Markup or plain Text. Markup and Text both end in LoadHtml. LoadHtml wraps the body in a full
 * document with embedded font definitions and a stylesheet whose placeholders are filled with
 * theme colors and scaled sizes. Each Binding property disposes its previous binding, points the
 * new one at the matching property and pulls the current value in at once. View events become
 * property change notifications, and navigation requests go to NavigateCommand.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Android.Webkit;

namespace Dorladex.Controls
{
	internal class WebView
		: Control<MBWebView>
	{
		const string HtmlStart = @"<html><head><meta name=""viewport"" content=""target-densitydpi=device-dpi, width=device-width, initial-scale=1"" />";
		/// <summary>
		/// Format string that receives the font-face definitions built by LoadFontHtml.
		/// </summary>
		const string HtmlStyleEmpty = @"<style type=""text/css"">{0}</style>";
		/// <summary>
		/// Not passed to string.Format, because its CSS braces would break formatting. Instead,
		/// LoadHtml swaps each {name} placeholder with a plain string replace.
		/// </summary>
		const string HtmlStyle = @"
<style type=""text/css"">
    html {
        -webkit-text-size-adjust: none;
        -webkit-user-select: none;
    }

    body {
        background-color: {body.background.color};
        color: {text.color.default};
        font-family: 'PT Sans Regular';
        font-size: {text.size.default}pt;
        margin: 0;
        padding: 0;
    }

    a {
        color: {link.color};
        text-decoration: none;
        -webkit-tap-highlight-color: rgba(0,0,0,0);
        -webkit-touch-callout: none !important;
    }

    a:hover, a:active, a:focus {
        color: {link.color.active} !important;
    }

    a.themed-button {
       color: {button.text.color} !important;
       background-color: {button.background.color};
       display: block;
       text-align: center;
       font-size: {button.text.size}px;
       font-weight: bold;
       width: 100%;
       padding-top: {button.padding.top}px;
       padding-bottom: {button.padding.bottom}px;
       margin: auto;
       border-radius: {button.border.radius}px;
    }

    a.themed-button:active {
        background-color: {button.background.color.active} !important;
        color: {button.text.color.active} !important;
    }

    img {
        height: auto;
        width: 80%;
    }

    p {
        text-align: justify;
    }

    p:first-child {
        margin-top: 0px;
        padding-top: 0px;
    }

    p:last-child {
        margin-bottom: 0px;
        padding-bottom: 0px;
    }

    b {
        font-family: 'PT Sans Bold';
    }

    hr {
        background: #000;
        border: 0px;
        height: 1px;
        width: 75%;
    }

    h2 {
        font-family: 'PT Sans Narrow Bold';
        font-weight: bold;
        margin: 0px;
    }

    h3 {
        font-family: 'PT Sans Narrow';
        font-weight: normal;
        margin: 0px;
    }

    h4 {
        font-family: 'PT Sans Bold';
        margin: 0px;
    }

    .container {
        padding: {body.padding};
    }

    .plain-text {
        white-space: pre-wrap;
    }

    .font-size-medium {
        font-size: {text.size.medium}px;
    }
    
    .font-size-medium-large {
        font-size: {text.size.medium-large}px;
    }

    .font-size-normal {
        font-size: {text.size.normal}px;
    }

    .font-size-small {
        font-size: {text.size.small}px;
    }

    .font-size-extra-small {
        font-size: {text.size.extrasmall}px;
    }

    .font-style-narrow-bold {
        font-family: 'PT Sans Narrow Bold';
    }

    .font-style-narrow {
        font-family: 'PT Sans Narrow';
    }
</style>";
		const string HtmlBodyStart = @"</head><body><div class=""container"">";
		const string HtmlEnd = @"</div></body></html>";
		/// <summary>
		/// Plain text is shown with pre-wrap so that its line breaks and runs of spaces are kept.
		/// </summary>
		const string HtmlText = @"<div class=""font-size-extra-small plain-text"">{0}</div>";
		string markup;
		/// <summary>
		/// The raw value last given to Markup, kept so the setter can compare against it rather
		/// than against the rewritten markup field.
		/// </summary>
		string originalMarkup;
		Data.Binding markupBinding;
		string text;
		Data.Binding textBinding;
		Data.Binding urlBinding;
		ICommand navigateCommand;
		Data.Binding isNavigationExternalBinding;
		MBThickness padding;

		public WebView()
			: base(new MBWebView())
		{
			InitializeTheme();
		}

		public bool IsLoading
		{
			get { return View.IsLoading; }
		}

		public bool IsNavigationExternal
		{
			get { return View.IsNavigationExternal; }
			set
			{
				if (View.IsNavigationExternal != value)
				{
					View.IsNavigationExternal = value;
					OnPropertyChanged(nameof(IsNavigationExternal));
				}
			}
		}

		public Data.Binding IsNavigationExternalBinding
		{
			get { return isNavigationExternalBinding; }
			set
			{
				if (isNavigationExternalBinding != value)
				{
					// The old binding is disposed before the new one is wired up. UpdateTarget
					// then pushes the source value into IsNavigationExternal right away.
					isNavigationExternalBinding?.Dispose();
					isNavigationExternalBinding = value;

					if (isNavigationExternalBinding != null)
					{
						isNavigationExternalBinding.Target = this;
						isNavigationExternalBinding.TargetPath = nameof(IsNavigationExternal);
						isNavigationExternalBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(IsNavigationExternalBinding));
				}
			}
		}

		public string Url
		{
			get { return View.Url; }
			set
			{
				if (View.Url != value)
				{
					View.Url = value;
					OnPropertyChanged(nameof(Url));
				}
			}
		}

		public Data.Binding UrlBinding
		{
			get { return urlBinding; }
			set
			{
				if (urlBinding != value)
				{
					urlBinding?.Dispose();
					urlBinding = value;

					if (urlBinding != null)
					{
						urlBinding.Target = this;
						urlBinding.TargetPath = nameof(Url);
						urlBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(UrlBinding));
				}
			}
		}

		public string Markup
		{
			get { return markup; }
			set
			{
				// Compared with the raw value because markup holds the rewritten form. The getter
				// returns that rewritten markup, not what was assigned.
				if (originalMarkup != value)
				{
					originalMarkup = value;
					markup = value == null ? null : UpdateMarkup(value);
					LoadHtml();

					OnPropertyChanged(nameof(Markup));
				}
			}
		}

		public Data.Binding MarkupBinding
		{
			get { return markupBinding; }
			set
			{
				if (markupBinding != value)
				{
					markupBinding?.Dispose();
					markupBinding = value;

					if (markupBinding != null)
					{
						markupBinding.Target = this;
						markupBinding.TargetPath = nameof(Markup);
						markupBinding.UpdateTarget();
					}
				}
			}
		}

		public string Text
		{
			get { return text; }
			set
			{
				if (text != value)
				{
					text = value;
					// Text and Markup both write markup, so whichever was set last decides what
					// LoadHtml shows.
					markup = value == null ? null : UpdateMarkupFromText(value);
					LoadHtml();

					OnPropertyChanged(nameof(Text));
				}
			}
		}

		public Data.Binding TextBinding 
		{
			get { return textBinding; }
			set
			{
				if (textBinding != value)
				{
					textBinding?.Dispose();
					textBinding = value;

					if (textBinding != null)
					{
						textBinding.Target = this;
						textBinding.TargetPath = nameof(Text);
						textBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(TextBinding));
				}
			}
		}

		public bool JavaScriptEnabled 
		{
			get { return View.JavaScriptEnabled; }
			set
			{
				if (View.JavaScriptEnabled != value)
				{
					View.JavaScriptEnabled = value;
					OnPropertyChanged(nameof(JavaScriptEnabled));
				}
			}
		}

		public ICommand NavigateCommand
		{
			get { return navigateCommand; }
			set
			{
				if (navigateCommand != value)
				{
					navigateCommand = value;
					OnPropertyChanged(nameof(NavigateCommand));
				}
			}
		}

		public MBThickness Padding
		{
			get { return padding; }
			set
			{
				// Padding is only read when LoadHtml runs, so a new value shows up on the next
				// Markup or Text change.
				padding = value;
				OnPropertyChanged(nameof(Padding));
			}
		}

		public bool CanGoBack
		{
			get { return View.CanGoBack; }
		}

		public bool CanGoForward
		{
			get { return View.CanGoForward; }
		}

		public void GoBack()
		{
			View.GoBack();
		}

		public void GoForward()
		{
			View.GoForward();
		}

		protected override void OnDisposed()
		{
			// Each binding setter disposes its current binding when given null, so these four
			// lines release all four bindings.
			IsNavigationExternalBinding = null;
			MarkupBinding = null;
			TextBinding = null;
			UrlBinding = null;

			View.Navigate -= OnNavigate;
			View.UrlChanged -= OnUrlChanged;

			base.OnDisposed();
		}

		void LoadHtml()
		{
			// Keys match the braces in HtmlStyle; for example, {link.color} becomes
			// Colors.Theme.ToCss(). A placeholder with no key stays in the CSS as written.
			Dictionary<string, string> dictionary = new Dictionary<string, string>
			{
				{ "body.background.color", BackgroundColor.ToCss() },
				{ "body.padding", padding.ToCss() },
				{ "text.color.default", Colors.BlackText.ToCss() },
				{ "text.size.default", MBMetrics.Scale(11).ToString() },
				{ "text.size.medium", MBFont.SizeMedium.ToString() },
				{ "text.size.medium-large", MBFont.SizeMediumLarge.ToString() },
				{ "text.size.normal", MBFont.SizeNormal.ToString() },
				{ "text.size.small", MBFont.SizeSmall.ToString() },
				{ "text.size.extrasmall", MBFont.SizeExtraSmall.ToString() },
				{ "link.color", Colors.Theme.ToCss() },
				{ "link.color.active", Colors.ThemeDark.ToCss() },
				{ "button.background.color", Colors.Theme.ToCss() },
				{ "button.background.color.active", Colors.ThemeDark.ToCss() },
				{ "button.border.radius", MBMetrics.Scale(5).ToString() },
				{ "button.padding.bottom", MBMetrics.Scale(15).ToString() },
				{ "button.padding.top", MBMetrics.Scale(15).ToString() },
				{ "button.text.color", Colors.WhiteText.ToCss() },
				{ "button.text.color.active", Colors.ThemeExtraLight.ToCss() },
				{ "button.text.size", MBFont.SizeMediumLarge.ToString() }
			};

			string style = HtmlStyle;

			foreach (KeyValuePair<string, string> replacement in dictionary)
			{
				style = style.Replace("{" + replacement.Key + "}", replacement.Value);
			}

			var html = new StringBuilder();
			html.Append(HtmlStart);
			// The order is head start, font definitions, themed style, body start, markup, then
			// closing tags. A null markup appends nothing, leaving an empty container.
			html.AppendFormat(HtmlStyleEmpty, LoadFontHtml());
			html.Append(style);
			html.Append(HtmlBodyStart);
			html.Append(markup);
			html.Append(HtmlEnd);

			View.LoadMarkup(html.ToString());
		}

		string LoadFontHtml()
		{
			var html = new StringBuilder();
			// Each family name here matches a font-family used in HtmlStyle, tying those CSS names
			// to the bundled font files.
			html.Append(MBFont.ToCssDefinition("PT Sans Regular", "PTSans.ttf"));
			html.Append(MBFont.ToCssDefinition("PT Sans Italic", "PTSansItalic.ttf"));
			html.Append(MBFont.ToCssDefinition("PT Sans Bold", "PTSansBold.ttf"));
			html.Append(MBFont.ToCssDefinition("PT Sans Bold Italic", "PTSansBoldItalic.ttf"));
			html.Append(MBFont.ToCssDefinition("PT Sans Narrow", "PTSansNarrow.ttf"));
			html.Append(MBFont.ToCssDefinition("PT Sans Narrow Bold", "PTSansNarrowBold.ttf"));
			return html.ToString();
		}

		string UpdateMarkup(string markup)
		{
			// Scales integer pixel values that begin at a word boundary; for example, "12px"
			// becomes the result of Scale(12) followed by "px". If the conversion throws, the
			// matched text is kept unchanged.
			markup = Regex.Replace(markup, @"\b(\d+)px", match =>
			{
				try
				{
					float value = Convert.ToSingle(match.Groups[1].Value);
					string scaledValue = MBMetrics.Scale(value).ToString() + "px";
					return scaledValue;
				}
				catch
				{
					return match.Groups[0].Value;
				}
			});

			var html = new StringBuilder(markup);
			// Fixed hex colors written in the markup are swapped for the current theme colors. The
			// match is case-sensitive, so the same color written in lowercase is left as it is.
			html.Replace("#386D00", Colors.ThemeExtraDark.ToCss());
			html.Replace("#478900", Colors.ThemeDark.ToCss());
			html.Replace("#55A800", Colors.Theme.ToCss());
			html.Replace("#7BC130", Colors.ThemeLight.ToCss());
			html.Replace("#A8DD6E", Colors.ThemeExtraLight.ToCss());
			html.Replace("#DDE7FF", Colors.ThemeExtraExtraLight.ToCss());
			return html.ToString();
		}

		string UpdateMarkupFromText(string text)
		{
			// Ampersands are escaped first so that the entities added by the later replacements
			// are not escaped again. For example, "a<b" becomes "a&lt;b", not "a&amp;lt;b".
			text = text.Replace("&", "&amp;")
				.Replace("<", "&lt;")
				.Replace(">", "&gt;")
				.Replace("\"", "&quot;")
				.Replace("'", "&apos;");

			return string.Format(HtmlText, text);
		}

		void OnNavigate(object sender, MBGenericEventArgs<string> e)
		{
			// The command is read into a local so the null check and Execute use the same
			// instance. The event's string value is passed as the command parameter.
			ICommand command = navigateCommand;

			if (command != null)
			{
				command.Execute(e.Value);
			}
		}

		void OnLoadingChanged(object sender, EventArgs e)
		{
			// CanGoBack and CanGoForward are read straight from the view, so they are announced
			// again along with IsLoading whenever the loading state changes.
			OnPropertyChanged(nameof(IsLoading));
			OnPropertyChanged(nameof(CanGoBack));
			OnPropertyChanged(nameof(CanGoForward));
		}

		void OnUrlChanged(object sender, EventArgs e)
		{
			OnPropertyChanged(nameof(Url));
		}

		private void InitializeTheme()
		{
			// The padding field is assigned directly, so no Padding change notification is raised.
			// Both values are used in the CSS the next time LoadHtml runs.
			BackgroundColor = Colors.White;
			padding = new MBThickness(20, 0, 20, 0);

			View.LoadingChanged += OnLoadingChanged;
			View.Navigate += OnNavigate;
			View.UrlChanged += OnUrlChanged;
		}
	}
}
