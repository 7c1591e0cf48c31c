/*
 * Shows a list of string suggestions under a form input field, drawn as a rounded panel with a
 * labelled header and a thin footer. The managed TableView<string> wrapper configures each row as
 * it renders: its background follows OverlayColor, tapping it runs the suggestion command, and its
 * text passes through TextToMaskedPasswordConverter together with IsPassword and IsPasswordMasked.
 * MBFormInputFieldAutoComplete is the native table; it starts hidden, measures to nothing when it
 * has no items, and its nested header and footer paint their rounded corners with the table's
 * overlay colour.
 */
using System;

using Dorladex.Data;
using Dorladex.Resources;

namespace Dorladex.Controls
{
	class FormInputFieldAutoComplete : TableView<string>
	{
		/// <summary>
		/// Read when each row renders and copied onto the cell, so rows rendered before this is set
		/// keep whatever command they were given.
		/// </summary>
		ICommand chooseSuggestioncommand;
		/// <summary>
		/// Plain flags with no native counterpart; each row's text binding takes them as inputs
		/// alongside the item itself.
		/// </summary>
		bool isPassword;
		bool isPasswordMasked;

		Data.Binding isPasswordBinding;
		Data.Binding isPasswordMaskedBinding;
		Data.Binding overlayColorBinding;

		public FormInputFieldAutoComplete()
			: base(new MBFormInputFieldAutoComplete())
		{
			InitializeTheme();
		}

		public MBFormInputFieldAutoComplete View {
			get
			{
				return ((MBFormInputFieldAutoComplete)base.View);
			}
		}

		public ICommand ChooseSuggestioncommand {
			get
			{
				return (chooseSuggestioncommand);
			}
			set
			{
				if (chooseSuggestioncommand != value)
				{
					chooseSuggestioncommand = value;
					OnPropertyChanged("ChooseSuggestioncommand");
				}
			}
		}

		public bool IsPassword {
			get
			{
				return(isPassword);
			}
			set
			{
				if (isPassword != value)
				{
					isPassword = value;
					OnPropertyChanged("IsPassword");
				}
			}
		}

		public Data.Binding IsPasswordBinding {
			get
			{
				return (isPasswordBinding);
			}
			set
			{
				if (isPasswordBinding != value)
				{
					// clean up previous binding.
					if (isPasswordBinding != null)
					{
						isPasswordBinding.Dispose();
					}

					// set new one.
					isPasswordBinding = value;

					if (isPasswordBinding != null)
					{
						isPasswordBinding.Target = this;
						isPasswordBinding.TargetPath = "IsPassword";
						isPasswordBinding.UpdateTarget();
					}

					OnPropertyChanged("IsPasswordBinding");
				}
			}
		}

		public bool IsPasswordMasked {
			get
			{
				return(isPasswordMasked);
			}
			set
			{
				if (isPasswordMasked != value)
				{
					isPasswordMasked = value;
					OnPropertyChanged("IsPasswordMasked");
				}
			}
		}

		public Data.Binding IsPasswordMaskedBinding {
			get
			{
				return (isPasswordMaskedBinding);
			}
			set
			{
				if (isPasswordMaskedBinding != value)
				{
					// clean up previous binding.
					if (isPasswordMaskedBinding != null)
					{
						isPasswordMaskedBinding.Dispose();
					}

					// set new one.
					isPasswordMaskedBinding = value;

					if (isPasswordMaskedBinding != null)
					{
						isPasswordMaskedBinding.Target = this;
						isPasswordMaskedBinding.TargetPath = "IsPasswordMasked";
						isPasswordMaskedBinding.UpdateTarget();
					}

					OnPropertyChanged("IsPasswordMaskedBinding");
				}
			}
		}

		/// <summary>
		/// Stored on the native table, where the header and footer read it too; every rendered row
		/// binds its background to this property.
		/// </summary>
		public MBColor OverlayColor {
			get
			{
				return (View.OverlayColor);
			}
			set
			{
				if (!MBColor.Equals(View.OverlayColor, value))
				{
					View.OverlayColor = value;
					OnPropertyChanged("OverlayColor");
				}
			}
		}

		/// <summary>
		/// Same replace pattern as the other binding setters: dispose the old binding, target the
		/// new one at OverlayColor, then UpdateTarget.
		/// </summary>
		public Data.Binding OverlayColorBinding {
			get
			{
				return (overlayColorBinding);
			}
			set
			{
				if (overlayColorBinding != value)
				{
					// clean up previous binding.
					if (overlayColorBinding != null)
					{
						overlayColorBinding.Dispose();
					}

					// set new one.
					overlayColorBinding = value;

					if (overlayColorBinding != null)
					{
						overlayColorBinding.Target = this;
						overlayColorBinding.TargetPath = "OverlayColor";
						overlayColorBinding.UpdateTarget();
					}

					OnPropertyChanged("OverlayColorBinding");
				}
			}
		}

		/// <summary>
		/// Setting each binding to null disposes it through its setter before the base class is
		/// torn down.
		/// </summary>
		protected override void OnDisposed()
		{
			IsPasswordBinding = null;
			IsPasswordMaskedBinding = null;
			OverlayColorBinding = null;

			base.OnDisposed();
		}

		/// <summary>
		/// The panel is embedded, scrollable and transparent; rows are set up in RenderedCallback,
		/// so every cell the table renders gets its own new bindings to this control.
		/// </summary>
		private void InitializeTheme()
		{
			IsStandalone = false;
			IsScrollEnabled = true;
			IsTransparent = true;
			RenderedCallback = (cell, item) => { 
				cell.BackgroundColorBinding = new Data.Binding(this, "OverlayColor");
				cell.BorderStyle = MBTableViewCellBorderStyle.None;
				cell.Command = chooseSuggestioncommand;
				cell.IsAdornerImageVisible = false;
				// The row item is wrapped in a ValueBinding so it can sit beside the two live
				// bindings; the converter receives the three values in this order: item,
				// IsPassword, IsPasswordMasked.
				cell.TextBinding = new MultiBinding(
					new BindingBase[]{ 
						new ValueBinding(item),
						new Data.Binding(this, "IsPassword"),
						new Data.Binding(this, "IsPasswordMasked")
					}, new TextToMaskedPasswordConverter());
				cell.TextColor = Colors.BlackText;
				cell.TextFont = Fonts.FontSmall;
			};
			RowHeight = 40;
		}
	}

	/// <summary>
	/// Native table that owns the overlay colour and the rounded header and footer drawn around the
	/// rows.
	/// </summary>
	class MBFormInputFieldAutoComplete : MBTableView
	{
		MBColor overlayColor;

		public MBFormInputFieldAutoComplete()
		{
			InitializeTheme();
		}

		/// <summary>
		/// Constructor used by the Android runtime to wrap an existing Java object; it skips
		/// InitializeTheme, so no header, footer or initial hidden state is set up on this path.
		/// </summary>
		public MBFormInputFieldAutoComplete(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership)
		{

		}

		/// <summary>
		/// Only marks the table for redraw, since the colour affects painting and not size.
		/// </summary>
		public MBColor OverlayColor {
			get
			{
				return (overlayColor);
			}
			set
			{
				if (!MBColor.Equals(overlayColor, value))
				{
					overlayColor = value;
					SetNeedsDisplay();
				}
			}
		}

		/// <summary>
		/// With no suggestions the whole panel, header and footer included, takes no space instead
		/// of showing an empty rounded box.
		/// </summary>
		protected override MBSizeF OnMeasure(MBSizeF size, MBMeasureMode modeWidth, MBMeasureMode modeHeight)
		{
			if (IsSourceNullOrEmpty())
			{
				return (MBSizeF.Empty);
			}

			return (base.OnMeasure(size, modeWidth, modeHeight));
		}

		private void InitializeTheme()
		{
			// Custom drawing is switched on and the panel starts hidden.
			SetDrawingEnabled(true);
			SetVisibility(false);

			// Both are handed this table so their OnDraw can read overlayColor directly.
			FooterView = new MBFormInputFieldAutoCompleteFooter(this);
			HeaderView = new MBFormInputFieldAutoCompleteHeader(this);
		}

		private class MBFormInputFieldAutoCompleteFooter : MBTableViewFooter
		{
			MBFormInputFieldAutoComplete table;

			public MBFormInputFieldAutoCompleteFooter(MBFormInputFieldAutoComplete table)
			{
				this.table = table;
				this.SetDrawingEnabled(true);
			}

			public MBFormInputFieldAutoCompleteFooter(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
				: base(ptr, ownership)
			{

			}

			/// <summary>
			/// A full-width strip 5 scaled units tall that closes the panel below the last row.
			/// </summary>
			protected override MBSizeF OnMeasure(MBSizeF size)
			{
				return (new MBSizeF(size.Width, MBMetrics.Scale(5.0f)));
			}

			protected override void OnDraw(MBCanvas canvas)
			{
				MBRectangleF rect = GetRelativeFrame();
				// Radius 2.5 on the bottom corners only, mirroring the header's rounded top.
				Android.Graphics.Path clipPath = canvas.CreateRoundedPath(rect, 2.5f, MBCorners.Bottom, true);

				canvas.SetFillColor(this.table.overlayColor);
				canvas.AddPath(clipPath);
				canvas.FillPath();
			}
		}

		private class MBFormInputFieldAutoCompleteHeader : MBTableViewHeader
		{
			MBFormInputFieldAutoComplete table;

			public MBFormInputFieldAutoCompleteHeader(MBFormInputFieldAutoComplete table)
			{
				this.table = table;
				this.SetDrawingEnabled(true);
			}

			public MBFormInputFieldAutoCompleteHeader(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
				: base(ptr, ownership)
			{

			}

			/// <summary>
			/// Height is the label's text height plus 10 scaled units, so a 14-unit line gives 14 +
			/// Scale(10).
			/// </summary>
			protected override MBSizeF OnMeasure(MBSizeF size)
			{
				var sizeText = MeasureText(Strings.PreviouslyUsed, Fonts.FontExtraSmallBold);
				return (new MBSizeF(size.Width, sizeText.Height + MBMetrics.Scale(10.0f)));
			}

			protected override void OnDraw(MBCanvas canvas)
			{
				MBRectangleF rect = GetRelativeFrame();
				Android.Graphics.Path clipPath = canvas.CreateRoundedPath(rect, 2.5f, MBCorners.Top, true);

				canvas.SetFillColor(this.table.overlayColor);
				canvas.AddPath(clipPath);
				canvas.FillPath();

				// Label inset by 13 scaled units from the left and 8 from the top.
				DrawText(canvas, Strings.PreviouslyUsed, Fonts.FontExtraSmallBold, Colors.BlackText, new MBRectangleF(MBMetrics.Scale(13.0f), MBMetrics.Scale(8.0f), rect.Width, rect.Height));
			}
		}
	}
}
