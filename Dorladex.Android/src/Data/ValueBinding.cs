using System;
using System.Globalization;
using System.Reflection;

namespace Dorladex.Data
{
	/// <summary>
	/// A binding to a fixed value instead of a source property, e.g. one part of a MultiBinding
	/// that never changes. It is OneWay only.
	/// </summary>
	internal class ValueBinding : BindingBase
	{
		#region Constructors

		public ValueBinding(object value)
		{
			Value = value;
		}

		#endregion
		#region Public Properties

		/// <summary>
		/// Gets or sets the value handed to the target.
		/// </summary>
		public object Value { get; set; }

		/// <summary>
		/// Gets or sets the converter applied to the value.
		/// </summary>
		public IValueConverter Converter { get; set; }

		/// <summary>
		/// Gets or sets the converter parameter to pass to the converter.
		/// </summary>
		public object ConverterParameter { get; set; }

		#endregion
		#region Public Methods

		public override BindingBase Clone()
		{
			return new ValueBinding(Value)
			{
				Converter = Converter,
				ConverterParameter = ConverterParameter,
				FallbackValue = FallbackValue,
				Target = Target,
				TargetPath = TargetPath
			};
		}

		public override void Dispose()
		{
			Value = null;
			Target = null;
			Converter = null;
			ConverterParameter = null;
		}

		/// <summary>
		/// The raw value; a MultiBinding applies the converter itself.
		/// </summary>
		public override object GetSourceValue()
		{
			return Value;
		}

		public override object GetTargetValue()
		{
			var property = GetTargetProperty();
			return property == null ? null : property.GetValue(Target, null);
		}

		public override void UpdateSource()
		{
			throw new InvalidOperationException("ValueBinding instances are OneWay only.");
		}

		public override void UpdateTarget()
		{
			var property = GetTargetProperty();
			if (property != null && property.CanWrite)
			{
				var value = Value ?? TargetNullValue;
				if (Converter != null)
				{
					value = Converter.Convert(value, property.PropertyType, ConverterParameter, CultureInfo.CurrentUICulture);
				}
				property.SetValue(Target, value, null);
			}
		}

		#endregion
		#region Private Methods

		private PropertyInfo GetTargetProperty()
		{
			if (Target != null && !string.IsNullOrEmpty(TargetPath))
			{
				return Target.GetType().GetProperty(TargetPath, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
			}

			return null;
		}

		#endregion
	}
}
