/*
 * Control wrapper around a section header view that forwards each display property to the view. It
 * raises a property-changed notification only when the view's value actually changes. Text,
 * annotation, text color, font and border color each also have a Binding property, and most have
 * Update...Binding helpers. Assigning a binding disposes the previous one, points the new one at
 * this control under the matching property name and pulls the current source value at once.
 * OnDisposed clears every binding through these setters, so each one is disposed.
 */
using System;
using Dorladex.Data;

namespace Dorladex.Controls
{
	/// <summary>
	/// Implements the header view for the <see cref="Dorladex.Controls.TableView"/> section.
	/// </summary>
	internal class TableViewSectionHeader : Control<MBTableViewSectionHeader>
	{
		private Binding annotationTextBinding;
		private Binding borderColorBinding;
		private Binding textBinding;
		private Binding textColorBinding;
		private Binding textFontBinding;

		#region Constructors

		public TableViewSectionHeader()
			: this(new MBTableViewSectionHeader())
		{
		}

		protected TableViewSectionHeader(MBTableViewSectionHeader header)
			: base(header)
		{ }

		#endregion

		#region View Properties

		/// <summary>
		/// The height of the section.
		/// </summary>
		public Int32 SectionHeight
		{
			get { return View.SectionHeight; }
			set
			{
				if (View.SectionHeight != value)
				{
					View.SectionHeight = value;
					this.OnPropertyChanged("SectionHeight");
				}
			}
		}

		#endregion

		#region Properties

		public String AnnotationText
		{
			get { return View.AnnotationText; }
			set
			{
				if (View.AnnotationText != value)
				{
					View.AnnotationText = value;
					this.OnPropertyChanged("AnnotationText");
				}
			}
		}

		public Binding AnnotationTextBinding
		{
			get { return annotationTextBinding; }
			set
			{
				if (annotationTextBinding != value)
				{
					// The replaced binding is disposed before the new one is attached and asked to
					// push its current value through UpdateTarget.
					if (annotationTextBinding != null) annotationTextBinding.Dispose();
					annotationTextBinding = value;
					if (annotationTextBinding != null)
					{
						annotationTextBinding.Target = this;
						// The path string names the AnnotationText property of this control, so it
						// must be kept in step if that property is renamed.
						annotationTextBinding.TargetPath = "AnnotationText";
						annotationTextBinding.UpdateTarget();
					}
					this.OnPropertyChanged("AnnotationTextBinding");
				}
			}
		}

		public void UpdateAnnotationTextBinding(object source, string sourcePath)
		{
			// Passing null means that reusing an existing binding also clears any converter it
			// had: a binding created with a converter and refreshed through this overload
			// afterwards converts nothing.
			UpdateAnnotationTextBinding(source, sourcePath, null);
		}

		public void UpdateAnnotationTextBinding(object source, string sourcePath, IValueConverter converter)
		{
			// The first call creates a binding through the property setter, which attaches and
			// updates it. Later calls reconfigure the same binding in place and only need
			// UpdateTarget, with no dispose or re-create.
			if (annotationTextBinding == null)
			{
				AnnotationTextBinding = new Binding { Converter = converter, Source = source, SourcePath = sourcePath };
			}
			else
			{
				annotationTextBinding.Converter = converter;
				annotationTextBinding.Source = source;
				annotationTextBinding.SourcePath = sourcePath;
				annotationTextBinding.UpdateTarget();
			}
		}

		public String Text
		{
			get { return View.Text; }
			set
			{
				// The comparison is against the view's value, so no notification fires when the
				// view already holds it, including when it was set on the view directly.
				if (value != View.Text)
				{
					View.Text = value;
					this.OnPropertyChanged("Text");
				}
			}
		}

		public Binding TextBinding
		{
			get { return textBinding; }
			set
			{
				if (value != textBinding)
				{
					if (textBinding != null) textBinding.Dispose();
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

		public void UpdateTextBinding(object source, string sourcePath)
		{
			UpdateTextBinding(source, sourcePath, null);
		}

		public void UpdateTextBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (textBinding == null)
			{
				TextBinding = new Binding { Converter = converter, Source = source, SourcePath = sourcePath };
			}
			else
			{
				textBinding.Converter = converter;
				textBinding.Source = source;
				textBinding.SourcePath = sourcePath;
				textBinding.UpdateTarget();
			}
		}

		public MBColor TextColor
		{
			get { return View.TextColor; }
			set
			{
				if (value != View.TextColor)
				{
					View.TextColor = value;
					this.OnPropertyChanged("TextColor");
				}
			}
		}

		public Binding TextColorBinding
		{
			get { return textColorBinding; }
			set
			{
				if (value != textColorBinding)
				{
					if (textColorBinding != null) textColorBinding.Dispose();
					textColorBinding = value;
					if (textColorBinding != null)
					{
						textColorBinding.Target = this;
						textColorBinding.TargetPath = "TextColor";
						textColorBinding.UpdateTarget();
					}
					this.OnPropertyChanged("TextColorBinding");
				}
			}
		}

		public void UpdateTextColorBinding(object source, string sourcePath)
		{
			UpdateTextColorBinding(source, sourcePath, null);
		}

		public void UpdateTextColorBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (textColorBinding == null)
			{
				TextColorBinding = new Binding { Converter = converter, Source = source, SourcePath = sourcePath };
			}
			else
			{
				textColorBinding.Converter = converter;
				textColorBinding.Source = source;
				textColorBinding.SourcePath = sourcePath;
				textColorBinding.UpdateTarget();
			}
		}

		public MBFont TextFont
		{
			get { return View.TextFont; }
			set
			{
				if (value != View.TextFont)
				{
					View.TextFont = value;
					this.OnPropertyChanged("TextFont");
				}
			}
		}

		public Binding TextFontBinding
		{
			get { return textFontBinding; }
			set
			{
				if (value != textFontBinding)
				{
					if (textFontBinding != null) textFontBinding.Dispose();
					textFontBinding = value;
					if (textFontBinding != null)
					{
						textFontBinding.Target = this;
						textFontBinding.TargetPath = "TextFont";
						textFontBinding.UpdateTarget();
					}
					this.OnPropertyChanged("TextFontBinding");
				}
			}
		}

		public void UpdateTextFontBinding(object source, string sourcePath)
		{
			UpdateTextFontBinding(source, sourcePath, null);
		}

		public void UpdateTextFontBinding(object source, string sourcePath, IValueConverter converter)
		{
			if (textFontBinding == null)
			{
				TextFontBinding = new Binding { Converter = converter, Source = source, SourcePath = sourcePath };
			}
			else
			{
				textFontBinding.Converter = converter;
				textFontBinding.Source = source;
				textFontBinding.SourcePath = sourcePath;
				textFontBinding.UpdateTarget();
			}
		}

		/// <summary>
		/// Overrides the base BackgroundColor so values go straight to the view, whose setter
		/// requests a redraw when the color changes.
		/// </summary>
		public override MBColor BackgroundColor
		{
			get { return View.BackgroundColor; }
			set
			{
				if (!MBColor.Equals(View.BackgroundColor, value))
				{
					View.BackgroundColor = value;
					this.OnPropertyChanged("BackgroundColor");
				}
			}
		}

		public MBColor BorderColor
		{
			get { return View.BorderColor; }
			set
			{
				if (!MBColor.Equals(View.BorderColor, value))
				{
					View.BorderColor = value;
					this.OnPropertyChanged("BorderColor");
				}
			}
		}

		public Binding BorderColorBinding
		{
			get { return borderColorBinding; }
			set
			{
				if (borderColorBinding != value)
				{
					if (borderColorBinding != null) borderColorBinding.Dispose();
					borderColorBinding = value;
					if (borderColorBinding != null)
					{
						borderColorBinding.Target = this;
						borderColorBinding.TargetPath = "BorderColor";
						borderColorBinding.UpdateTarget();
					}
					this.OnPropertyChanged("BorderColorBinding");
				}
			}
		}
		#endregion

		#region Methods

		protected override void OnDisposed()
		{
			// Each null assignment runs the matching setter, which disposes the current binding
			// and raises a change notification before the base disposal runs; the inherited
			// BackgroundColorBinding is cleared here as well.
			AnnotationTextBinding = null;
			BackgroundColorBinding = null;
			BorderColorBinding = null;

			TextBinding = null;
			TextColorBinding = null;
			TextFontBinding = null;

			base.OnDisposed();
		}

		#endregion
	}
}
