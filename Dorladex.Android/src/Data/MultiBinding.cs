using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Dorladex.Data
{
	/// <summary>
	/// Combines several child bindings into one target value. It is OneWay only: values flow from
	/// the children's sources to the target, never back.
	/// </summary>
	internal class MultiBinding : BindingBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Data.MultiBinding";/> class.
		/// </summary>
		public MultiBinding()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Data.MultiBinding";/> class.
		/// </summary>
		public MultiBinding(IEnumerable<BindingBase> bindings)
		{
			Bindings = bindings;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Data.MultiBinding";/> class.
		/// </summary>
		public MultiBinding(IEnumerable<BindingBase> bindings, IMultiValueConverter converter)
		{
			Bindings = bindings;
			Converter = converter;
		}

		#endregion
		#region Public Properties

		/// <summary>
		/// Gets or sets the bindings to use to produce the one source value.
		/// <remarks>All bindings must have the same target and target path</remarks>
		/// </summary>
		/// <value>The bindings.</value>
		public IEnumerable<BindingBase> Bindings
		{
			// Replacing the collection disposes every old child binding, so children must not be
			// shared with another MultiBinding that still uses them.
			get { return bindings; }
			set
			{
				if (bindings != value)
				{
					if (bindings != null)
					{
						// Handlers are removed before Dispose so a disposed child cannot call back
						// into this instance.
						foreach (var binding in bindings)
						{
							binding.SourceValueUpdated -= OnBindingSourceValueUpdated;
							binding.ValidationError -= OnBindingSourceValidationError;
							binding.Dispose();
						}
					}

					bindings = value;

					if (bindings != null)
					{
						foreach (var binding in bindings)
						{
							binding.SourceValueUpdated += OnBindingSourceValueUpdated;
							binding.ValidationError += OnBindingSourceValidationError;
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the converter responsible for converting source values to the target value.
		/// </summary>
		public IMultiValueConverter Converter { get; set; }

		/// <summary>
		/// Gets or sets the converter parameter to pass to the converter.
		/// </summary>
		/// <value>The converter parameter to pass to the converter.</value>
		public object ConverterParameter { get; set; }

		#endregion
		#region Public Methods

		/// <summary>
		/// Clones the binding.
		/// </summary>
		public override BindingBase Clone()
		{
			// The clone gets its own copy of each child binding, so the copies share no children.
			return new MultiBinding
			{
				Bindings = Bindings == null ? null : Bindings.Select(b => b.Clone()).ToList(),
				Converter = Converter,
				ConverterParameter = ConverterParameter,
				FallbackValue = FallbackValue,
				Target = Target,
				TargetPath = TargetPath,
			};
		}

		public override void Dispose()
		{
			Bindings = null;
			Converter = null;
			ConverterParameter = null;
		}

		/// <summary>
		/// Each child value is run through that child's own converter before the combined converter
		/// sees them, so the order of the array follows the order of Bindings.
		/// </summary>
		public override object GetSourceValue()
		{
			var sourceValues = new List<object>();

			// Throws if Bindings is null.
			foreach (var binding in Bindings)
			{
				var value = binding.GetSourceValue();

				var convertableBinding = binding as Binding;
				if (convertableBinding != null)
				{
					var converter = convertableBinding.Converter;
					if (converter != null)
					{
						// Child converters are asked for typeof(object) because a child has no
						// target property of its own here.
						value = converter.Convert(value, typeof(object), convertableBinding.ConverterParameter, CultureInfo.CurrentUICulture);
					}
				}
				else
				{
					var valueBinding = binding as ValueBinding;
					if (valueBinding != null)
					{
						var converter = valueBinding.Converter;
						if (converter != null)
						{
							value = converter.Convert(value, typeof(object), valueBinding.ConverterParameter, CultureInfo.CurrentUICulture);
						}
					}
				}

				sourceValues.Add(value);
			}

			return ConvertValue(sourceValues.ToArray());
		}

		/// <summary>
		/// Reading the target value is unsupported because values never flow back to the children.
		/// </summary>
		public override object GetTargetValue()
		{
			throw new InvalidOperationException("MultiBinding instances are OneWay only.");
		}

		public override void UpdateSource()
		{
			throw new InvalidOperationException("MultiBinding instances are OneWay only.");
		}

		/// <summary>
		/// Updates from any child recompute the whole target from all children.
		/// </summary>
		public override void UpdateTarget()
		{
			var property = GetTargetProperty();
			if (property != null && property.CanWrite)
			{
				try
				{
					var value = GetSourceValue();

					// Only primitive-like results (numbers, strings, booleans, dates) are coerced
					// with ChangeType; objects are assigned as returned.
					if (Convert.GetTypeCode(value) != TypeCode.Object)
					{
						value = Convert.ChangeType(value, property.PropertyType);
					}

					property.SetValue(Target, value, null);
				}
				catch (InvalidCastException ex)
				{ }
				catch (NotImplementedException ex)
				{ }
			}
		}

		#endregion
		#region Private Methods

		/// <summary>
		/// Unlike Binding, an empty path is treated like a null path and no cache is used.
		/// </summary>
		private static PropertyInfo GetProperty(object obj, string path)
		{
			if (obj != null && !string.IsNullOrEmpty(path))
			{
				return obj.GetType().GetProperty(path, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
			}

			return null;
		}

		/// <summary>
		/// Cached for the instance lifetime; this cache is not cleared when Target or TargetPath
		/// changes.
		/// </summary>
		private PropertyInfo GetTargetProperty()
		{
			if (targetProperty == null)
			{
				targetProperty = GetProperty(Target, TargetPath);
			}
			return targetProperty;
		}

		private object ConvertValue(object[] values)
		{
			// With no converter the target receives the raw object array.
			object result = values;

			if (Converter != null)
			{
				var property = GetTargetProperty();
				var parameter = ConverterParameter;

				result = Converter.Convert(values, property.PropertyType, parameter, CultureInfo.CurrentUICulture);
			}

			return result;
		}

		private void OnBindingSourceValueUpdated(object sender, EventArgs e)
		{
			UpdateTarget();
		}

		private void OnBindingSourceValidationError(object sender, ValidationErrorEventArgs e)
		{
			OnValidationError(e);
		}

		#endregion
		#region Private Fields

		private IEnumerable<BindingBase> bindings;
		private PropertyInfo targetProperty;

		#endregion
	}
}
