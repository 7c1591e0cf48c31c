using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Dorladex.Data
{
	/// <summary>
	/// A OneWay binding whose converter may finish later: the target is set with what the
	/// converter gives at once, and set again each time the converter raises ValueConverted.
	/// </summary>
	internal class ThreadedBinding : BindingBase
	{
		#region Public Properties

		/// <summary>
		/// Gets or sets the source object to bind to.
		/// </summary>
		public object Source
		{
			get { return source; }
			set
			{
				if (source != value)
				{
					if (source is INotifyPropertyChanged)
					{
						((INotifyPropertyChanged)source).PropertyChanged -= OnSourcePropertyChanged;
					}

					source = value;

					if (source is INotifyPropertyChanged)
					{
						((INotifyPropertyChanged)source).PropertyChanged += OnSourcePropertyChanged;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the property on the source object to bind to.
		/// </summary>
		public string SourcePath { get; set; }

		/// <summary>
		/// Gets or sets the converter, whose late results are picked up through ValueConverted.
		/// </summary>
		public IThreadedValueConverter Converter
		{
			get { return converter; }
			set
			{
				if (converter != value)
				{
					if (converter != null)
					{
						converter.ValueConverted -= OnValueConverted;
					}

					converter = value;

					if (converter != null)
					{
						converter.ValueConverted += OnValueConverted;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the converter parameter to pass to the converter.
		/// </summary>
		public object ConverterParameter { get; set; }

		#endregion
		#region Public Methods

		/// <summary>
		/// The copy starts with no source, like a cloned Binding.
		/// </summary>
		public override BindingBase Clone()
		{
			return new ThreadedBinding
			{
				Converter = Converter,
				ConverterParameter = ConverterParameter,
				FallbackValue = FallbackValue,
				SourcePath = SourcePath,
				Target = Target,
				TargetPath = TargetPath
			};
		}

		public override void Dispose()
		{
			Source = null;
			Converter = null;
			Target = null;
			ConverterParameter = null;
		}

		public override object GetSourceValue()
		{
			if (Source != null)
			{
				if (SourcePath == ".")
				{
					return Source;
				}

				var property = GetProperty(Source, SourcePath);
				if (property != null)
				{
					return property.GetValue(Source, null);
				}
			}

			return FallbackValue;
		}

		public override object GetTargetValue()
		{
			var property = GetProperty(Target, TargetPath);
			return property == null ? null : property.GetValue(Target, null);
		}

		public override void UpdateSource()
		{
			throw new InvalidOperationException("ThreadedBinding instances are OneWay only.");
		}

		public override void UpdateTarget()
		{
			var property = GetProperty(Target, TargetPath);
			if (property != null && property.CanWrite)
			{
				var value = GetSourceValue() ?? TargetNullValue;
				if (Converter != null)
				{
					value = Converter.Convert(value, property.PropertyType, ConverterParameter, CultureInfo.CurrentUICulture);
				}
				property.SetValue(Target, value, null);
			}
		}

		#endregion
		#region Private Methods

		private static PropertyInfo GetProperty(object obj, string path)
		{
			if (obj != null && !string.IsNullOrEmpty(path))
			{
				return obj.GetType().GetProperty(path, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
			}

			return null;
		}

		private void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == SourcePath || e.PropertyName == string.Empty)
			{
				UpdateTarget();
				OnSourceValueUpdated();
			}
		}

		private void OnValueConverted(object sender, EventArgs e)
		{
			UpdateTarget();
		}

		#endregion
		#region Private Fields

		private object source;
		private IThreadedValueConverter converter;

		#endregion
	}
}
