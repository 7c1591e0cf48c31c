/*
 * Wraps MBTableViewSectionCollapseFooter as a bindable control: each property forwards to the
 * native view and raises PropertyChanged only when the value really changes. Each binding property
 * disposes the binding it replaces, points the new one at this control's matching property and
 * pulls the current source value in at once. The Update…Binding methods either create a binding
 * through that property or retarget the existing one in place. OnDisposed releases the four
 * bindings by setting them to null.
 */
using System;

namespace Dorladex.Controls
{
	class TableViewSectionCollapseFooter : Control<MBTableViewSectionCollapseFooter>
	{
		Data.Binding annotationTextBinding;
		Data.Binding textBinding;
		Data.Binding textColorBinding;
		Data.Binding textFontBinding;

		/// <summary>
		/// Builds the default native footer; the protected constructor lets a subclass pass in its
		/// own footer view instead.
		/// </summary>
		public TableViewSectionCollapseFooter() : this(new MBTableViewSectionCollapseFooter())
		{

		}

		protected TableViewSectionCollapseFooter(MBTableViewSectionCollapseFooter footer) : base(footer)
		{

		}

		/// <summary>
		/// Has no binding counterpart, so it is set directly; the native view stores it unscaled
		/// and scales it when measuring.
		/// </summary>
		public int SectionHeight {
			get
			{
				return (View.SectionHeight);
			}
			set
			{
				if (View.SectionHeight != value)
				{
					View.SectionHeight = value;
					OnPropertyChanged("SectionHeight");
				}
			}
		}
		
		public string AnnotationText {
			get
			{
				return (View.AnnotationText);
			}
			set
			{
				if (View.AnnotationText != value)
				{
					View.AnnotationText = value;
					OnPropertyChanged("AnnotationText");
				}
			}
		}
		
		public Data.Binding AnnotationTextBinding {
			get
			{
				return (annotationTextBinding);
			}
			set
			{
				// Same replace pattern as the other binding setters: dispose the old binding,
				// attach the new one to AnnotationText, then UpdateTarget.
				if (annotationTextBinding != value)
				{
					if (annotationTextBinding != null)
					{
						annotationTextBinding.Dispose();
					}

					annotationTextBinding = value;

					if (annotationTextBinding != null)
					{
						annotationTextBinding.Target = this;
						annotationTextBinding.TargetPath = "AnnotationText";
						annotationTextBinding.UpdateTarget();
					}

					OnPropertyChanged("AnnotationTextBinding");
				}
			}
		}

		public string Text {
			get
			{
				return (View.Text);
			}
			set
			{
				// Comparing against the view's current value keeps repeated assignments of the
				// same text from raising PropertyChanged.
				if (value != View.Text)
				{
					View.Text = value;
					OnPropertyChanged("Text");
				}
			}
		}

		public Data.Binding TextBinding {
			get
			{
				return (textBinding);
			}
			set
			{
				// Setting the same binding again is ignored, so it is not disposed while still in
				// use.
				if (value != textBinding)
				{
					// clean up previous binding.
					if (textBinding != null)
					{
						textBinding.Dispose();
					}

					// set new one.
					textBinding = value;

					if (textBinding != null)
					{
						textBinding.Target = this;
						textBinding.TargetPath = "Text";
						textBinding.UpdateTarget();
					}

					OnPropertyChanged("TextBinding");
				}
			}
		}

		public MBColor TextColor {
			get
			{
				return (View.TextColor);
			}
			set
			{
				if (value != View.TextColor)
				{
					View.TextColor = value;
					OnPropertyChanged("TextColor");
				}
			}
		}

		public Data.Binding TextColorBinding {
			get
			{
				return (textColorBinding);
			}
			set
			{
				if (textColorBinding != value)
				{
					if (textColorBinding != null)
					{
						textColorBinding.Dispose();
					}

					textColorBinding = value;

					if (textColorBinding != null)
					{
						textColorBinding.Target = this;
						textColorBinding.TargetPath = "TextColor";
						textColorBinding.UpdateTarget();
					}

					OnPropertyChanged("TextColorBinding");
				}
			}
		}

		public MBFont TextFont {
			get
			{
				return (View.TextFont);
			}
			set
			{
				if (value != View.TextFont)
				{
					View.TextFont = value;
					OnPropertyChanged("TextFont");
				}
			}
		}

		public Data.Binding TextFontBinding {
			get
			{
				return (textFontBinding);
			}
			set
			{
				if (value != textFontBinding)
				{
					// clean up previous binding.
					if (textFontBinding != null)
					{
						textFontBinding.Dispose();
					}

					// set new one.
					textFontBinding = value;

					if (textFontBinding != null)
					{
						textFontBinding.Target = this;
						textFontBinding.TargetPath = "TextFont";
						textFontBinding.UpdateTarget();
					}

					OnPropertyChanged("TextFontBinding");
				}
			}
		}

		/// <summary>
		/// Overload with no converter.
		/// </summary>
		public void UpdateAnnotationTextBinding(object source, string sourcePath)
		{
			UpdateAnnotationTextBinding(source, sourcePath, null);
		}

		public void UpdateAnnotationTextBinding(object source, string sourcePath, Data.IValueConverter converter)
		{
			// The first call goes through the AnnotationTextBinding setter so the new binding is
			// targeted and filled; later calls keep the same binding object and swap its
			// converter, source and path.
			if (annotationTextBinding == null)
			{
				AnnotationTextBinding = new Data.Binding {
					Converter = converter,
					Source = source,
					SourcePath = sourcePath,
				};
			}
			else
			{
				annotationTextBinding.Converter = converter;
				annotationTextBinding.Source = source;
				annotationTextBinding.SourcePath = sourcePath;
				// Refreshes the footer from the new source right away.
				annotationTextBinding.UpdateTarget();
			}
		}

		public void UpdateTextBinding(object source, string sourcePath)
		{
			UpdateTextBinding(source, sourcePath, null);
		}

		public void UpdateTextBinding(object source, string sourcePath, Data.IValueConverter converter)
		{
			// Same create-or-retarget logic as UpdateAnnotationTextBinding, applied to Text.
			if (textBinding == null)
			{
				TextBinding = new Data.Binding {
					Converter = converter,
					Source = source,
					SourcePath = sourcePath,
				};
			}
			else
			{
				textBinding.Converter = converter;
				textBinding.Source = source;
				textBinding.SourcePath = sourcePath;
				textBinding.UpdateTarget();
			}
		}

		public void UpdateTextColorBinding(object source, string sourcePath)
		{
			UpdateTextColorBinding(source, sourcePath, null);
		}

		public void UpdateTextColorBinding(object source, string sourcePath, Data.IValueConverter converter)
		{
			// Same create-or-retarget logic, applied to TextColor.
			if (textColorBinding == null)
			{
				TextColorBinding = new Data.Binding {
					Converter = converter,
					Source = source,
					SourcePath = sourcePath,
				};
			}
			else
			{
				textColorBinding.Converter = converter;
				textColorBinding.Source = source;
				textColorBinding.SourcePath = sourcePath;
				textColorBinding.UpdateTarget();
			}
		}

		public void UpdateTextFontBinding(object source, string sourcePath)
		{
			UpdateTextFontBinding(source, sourcePath, null);
		}

		public void UpdateTextFontBinding(object source, string sourcePath, Data.IValueConverter converter)
		{
			// Same create-or-retarget logic, applied to TextFont.
			if (textFontBinding == null)
			{
				TextFontBinding = new Data.Binding {
					Converter = converter,
					Source = source,
					SourcePath = sourcePath,
				};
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
		/// Each null assignment disposes the current binding through its setter before the base
		/// disposal runs.
		/// </summary>
		protected override void OnDisposed()
		{
			AnnotationTextBinding = null;
			TextBinding = null;
			TextColorBinding = null;
			TextFontBinding = null;

			base.OnDisposed();
		}
	}
}
