using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Dorladex.Data
{
	/// <summary>
	/// Represents a binding between a property on a source and a property on a target.
	/// The source, source path, and target are required when constructing the binding object.
	/// If you want to change the default mode from OneWay, you should pass it in to the constructor.
	/// </summary>
	/// <example>
	///    <para>To set up a binding between a source, source path, and target; use the most basic constructor.</para>
	///    <para><code>
	///		Binding binding = new Binding(source, sourcePath, target);
	///    </code></para>
	///    <para>If you want to change the binding mode, pass a mode in to the second parameter.</para>
	///    <para><code>
	///		Binding binding = new Binding(source, sourcePath, BindingMode.TwoWay, target);
	///    </code></para>
	/// </example>
	internal class Binding : BindingBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Data.Binding";/> class.
		/// </summary>
		public Binding()
			: this(null, (string) null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Data.Binding";/> class.
		/// </summary>
		/// <param name="sourcePath">The name of the property on the source object to bind to.</param>
		public Binding(string sourcePath)
			: this(sourcePath, (string)null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Data.Binding";/> class.
		/// </summary>
		/// <param name="sourcePath">The name of the property on the source object to bind to.</param>
		/// <param name="converter">The converter to use to, well, convert the value from the source to the target and vice versa.</param>
		public Binding(string sourcePath, IValueConverter converter)
			: this(null, sourcePath, converter)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Data.Binding";/> class.
		/// </summary>
		/// <param name="sourcePath">The name of the property on the source object to bind to.</param>
		/// <param name="targetPath">The name of the property on the target object to bind to.</param>
		public Binding(string sourcePath, string targetPath)
		{
			SourcePath = sourcePath;
			TargetPath = targetPath;
			Mode = BindingMode.OneWay;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Data.Binding";/> class.
		/// </summary>
		/// <param name="source">The source of the binding.</param>
		/// <param name="sourcePath">The name of the property on the source object to bind to.</param>
		public Binding(object source, string sourcePath)
			: this(source, sourcePath, (IValueConverter) null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Data.Binding";/> class.
		/// </summary>
		/// <param name="source">The source of the binding.</param>
		/// <param name="sourcePath">The name of the property on the source object to bind to.</param>
		/// <param name="mode">The binding mode.</param>
		public Binding(object source, string sourcePath, BindingMode mode)
			: this(source, sourcePath, mode, (IValueConverter) null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Data.Binding";/> class.
		/// </summary>
		/// <param name="source">The source of the binding.</param>
		/// <param name="sourcePath">The name of the property on the source object to bind to.</param>
		/// <param name="converter">The converter to use to, well, convert the value from the source to the target and vice versa.</param>
		public Binding(object source, string sourcePath, IValueConverter converter)
			: this(source, sourcePath, BindingMode.OneWay, converter)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Data.Binding";/> class.
		/// </summary>
		/// <param name="source">The source of the binding.</param>
		/// <param name="sourcePath">The name of the property on the source object to bind to.</param>
		/// <param name="converter">The converter to use to, well, convert the value from the source to the target and vice versa.</param>
		/// <param name="converterParameter">The converter parameter to pass to the converter.</param>
		public Binding(object source, string sourcePath, IValueConverter converter, object converterParameter)
			: this(source, sourcePath, BindingMode.OneWay, converter, converterParameter)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Data.Binding";/> class.
		/// </summary>
		/// <param name="source">The source of the binding.</param>
		/// <param name="sourcePath">The name of the property on the source object to bind to.</param>
		/// <param name="mode">The binding mode.</param>
		/// <param name="converter">The converter to use to, well, convert the value from the source to the target and vice versa.</param>
		public Binding(object source, string sourcePath, BindingMode mode, IValueConverter converter)
			: this(source, sourcePath, mode, converter, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Data.Binding";/> class.
		/// </summary>
		/// <param name="source">The source of the binding.</param>
		/// <param name="sourcePath">The name of the property on the source object to bind to.</param>
		/// <param name="mode">The binding mode.</param>
		/// <param name="converter">The converter to use to, well, convert the value from the source to the target and vice versa.</param>
		/// <param name="converterParameter">The converter parameter to pass to the converter.</param>
		public Binding(object source, string sourcePath, BindingMode mode, IValueConverter converter, object converterParameter)
		{
			Converter = converter;
			ConverterParameter = converterParameter;
			Mode = mode;
			Source = source;
			SourcePath = sourcePath;
		}

		#endregion
		#region Public Properties

		/// <summary>
		/// Gets or sets the binding mode.
		/// </summary>
		/// <value>The mode.</value>
		public BindingMode Mode { get; set; }

		/// <summary>
		/// Gets or sets the source object to bind to.
		/// </summary>
		/// <value>The source object to bind to.</value>
		public object Source
		{
			// The cached source property is cleared on every change, so the next read looks it up
			// again on the new object's type.
			get { return source; }
			set
			{
				// Same-instance assignments return early, so handlers are never attached twice to
				// one source.
				if (source != value)
				{
					// Handlers are detached from the old source before it is replaced; otherwise
					// the old object would keep this binding alive and still drive the target.
					if (source != null)
					{
						if (source is INotifyPropertyChanged)
						{
							((INotifyPropertyChanged)source).PropertyChanged -= OnSourcePropertyChanged;
						}

						if (source is INotifyDataErrorInfo)
						{
							((INotifyDataErrorInfo)source).ErrorsChanged -= OnSourceErrorsChanged;
						}
					}

					source = value;
					// The cached PropertyInfo belongs to the old object's type and cannot be
					// reused for a different source.
					sourceProperty = null;

					if (source != null)
					{
						if (source is INotifyPropertyChanged)
						{
							((INotifyPropertyChanged)source).PropertyChanged += OnSourcePropertyChanged;
						}

						// Error notifications are only wired when the source implements
						// INotifyDataErrorInfo; other sources never raise ValidationError through
						// this binding.
						if (source is INotifyDataErrorInfo)
						{
						  ((INotifyDataErrorInfo)source).ErrorsChanged += OnSourceErrorsChanged;
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the property on the source object to bind to.
		/// </summary>
		/// <value>The name of the property on the source object to bind to.</value>
		public string SourcePath
		{
			get { return sourcePath; }
			set
			{
				// Only a real change of path drops the cached property, so setting the same path
				// keeps the lookup.
				if (sourcePath != value)
				{
					sourcePath = value;
					sourceProperty = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the property on the source object to bind to; the same as
		/// SourcePath.
		/// </summary>
		public string Path
		{
			get { return SourcePath; }
			set { SourcePath = value; }
		}

		/// <summary>
		/// Gets or sets the target object to bind to.
		/// </summary>
		/// <value>The object to set the value on.</value>
		public override object Target
		{
			get { return target; }
			set
			{
				// The target gets the same treatment as the source: unsubscribe from the old
				// object, clear the cached property, subscribe to the new one.
				if (target != value)
				{
					if (target != null)
					{
						if (target is INotifyPropertyChanged)
						{
							((INotifyPropertyChanged)target).PropertyChanged -= OnTargetPropertyChanged;
						}
					}

					target = value;
					targetProperty = null;

					if (target != null)
					{
						if (target is INotifyPropertyChanged)
						{
							((INotifyPropertyChanged)target).PropertyChanged += OnTargetPropertyChanged;
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the property on the target object to bind to.
		/// </summary>
		/// <value>The name of the property on the target object to bind to.</value>
		public override string TargetPath
		{
			get { return targetPath; }
			set
			{
				// A new target path makes the cached PropertyInfo stale, so it is cleared and
				// looked up again on next use.
				if (targetPath != value)
				{
					targetPath = value;
					targetProperty = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the converter responsible for converting source values to target values and target values to source values.
		/// </summary>
		public IValueConverter Converter { get; set; }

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
			// The copy keeps the target, path, converter and mode but starts with no source, so it
			// stays inert until a source is assigned.
			return new Binding
			{
				Converter = Converter,
				ConverterParameter = ConverterParameter,
				FallbackValue = FallbackValue,
				Mode = Mode,
				SourcePath = SourcePath,
				Target = Target,
				TargetPath = TargetPath
			};
		}

		/// <summary>
		/// Setting Source and Target to null goes through their setters, which removes the event
		/// handlers from both objects.
		/// </summary>
		public override void Dispose()
		{
			Source = null;
			Target = null;
			Converter = null;
			ConverterParameter = null;
		}

		public override void UpdateSource()
		{
			UpdateSource(GetTargetValue());
		}

		/// <summary>
		/// Writes back only in TwoWay mode and only to a writable source property; any other mode
		/// makes this a no-op.
		/// </summary>
		public void UpdateSource(object targetValue)
		{
			PropertyInfo property = GetSourceProperty();
			if (property != null && property.CanWrite)
			{
				// A converter whose ConvertBack throws NotImplementedException leaves the source
				// unchanged instead of failing.
				if (Mode == BindingMode.TwoWay)
				{
					try
					{
						object value = ConvertValueBack(targetValue);
						AssignToProperty(Source, property, value);
					}
					catch (NotImplementedException ex)
					{ }
				}
			}
		}

		public override void UpdateTarget()
		{
			UpdateTarget(GetSourceValue());
		}

		/// <summary>
		/// A null source value is replaced by TargetNullValue before conversion, so the converter
		/// sees that value instead of null.
		/// </summary>
		public void UpdateTarget(object sourceValue)
		{
			PropertyInfo property = GetTargetProperty();
			if (property != null && property.CanWrite)
			{
				sourceValue = sourceValue ?? TargetNullValue;
				// If the converter throws InvalidCastException or NotImplementedException, the
				// target keeps its previous value.
				try
				{
					object value = ConvertValue(sourceValue);
					AssignToProperty(Target, property, value);
				}
				catch (InvalidCastException ex)
				{ }
				catch (NotImplementedException ex)
				{ }
			}
		}

		public override object GetSourceValue()
		{
			if (Source != null)
			{
				// A path of "." binds to the source object itself rather than to one of its
				// properties.
				if (sourcePath == ".")
				{
					return Source;
				}

				var property = GetSourceProperty();
				if (property != null)
				{
					return property.GetValue(Source);
				}
			}

			// FallbackValue is returned when there is no source or the path names no property on
			// it.
			return FallbackValue;
		}

		public override object GetTargetValue()
		{
			if (Target != null)
			{
				var property = GetTargetProperty();
				if (property != null)
				{
					return property.GetValue(Target, null);
				}
			}

			// Returns null when there is no target or the target path names no property.
			return null;
		}

		#endregion
		#region Private Methods

		/// <summary>
		/// The converter is given the target property's type as the requested type; with no
		/// converter the value passes through unchanged.
		/// </summary>
		private object ConvertValue(object value)
		{
			if (Converter != null)
			{
				var property = GetTargetProperty();
				var parameter = ConverterParameter;

				return Converter.Convert(value, property.PropertyType, parameter, CultureInfo.CurrentUICulture);
			}

			return value;
		}

		/// <summary>
		/// The converter is given the source property's type, since the result is written back to
		/// the source.
		/// </summary>
		private object ConvertValueBack(object value)
		{
			object result = value;

			if (Converter != null)
			{
				PropertyInfo targetProperty = GetSourceProperty();
				var parameter = ConverterParameter;

				result = Converter.ConvertBack(value, targetProperty.PropertyType, parameter, CultureInfo.CurrentUICulture);
			}

			return result;
		}

		/// <summary>
		/// The lookup is cached per instance until Source or SourcePath changes; a failed lookup
		/// stays null and is retried on each call.
		/// </summary>
		private PropertyInfo GetSourceProperty()
		{
			if (sourceProperty == null)
			{
				sourceProperty = GetProperty(Source, SourcePath);
			}
			return sourceProperty;
		}

		private PropertyInfo GetTargetProperty()
		{
			if (targetProperty == null)
			{
				targetProperty = GetProperty(Target, TargetPath);
			}
			return targetProperty;
		}

		/// <summary>
		/// An empty property name means all properties changed, so it also triggers an update.
		/// </summary>
		private void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == SourcePath || e.PropertyName == string.Empty)
			{
				// OneTime bindings ignore source changes after the first value is set.
				if (Mode != BindingMode.OneTime)
				{
					UpdateTarget();
					OnSourceValueUpdated();
				}
			}
		}

		/// <summary>
		/// Only the errors for this binding's SourcePath are reported, and each error object is
		/// cast to string, so non-string errors throw here.
		/// </summary>
		private void OnSourceErrorsChanged(object sender, DataErrorsChangedEventArgs e)
		{
			INotifyDataErrorInfo errorNotifier = source as INotifyDataErrorInfo;
			if (errorNotifier != null && NotifyOnValidationError)
			{
				var errors = (errorNotifier.GetErrors(SourcePath) ?? Enumerable.Empty<string>()).Cast<string>().ToArray();
				OnValidationError(new ValidationErrorEventArgs(errors));
			}
		}

		/// <summary>
		/// Target changes are always forwarded; UpdateSource itself drops them unless the mode is
		/// TwoWay.
		/// </summary>
		private void OnTargetPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == TargetPath || e.PropertyName == string.Empty)
			{
				UpdateSource();
				OnTargetValueUpdated();
			}
		}

		/// <summary>
		/// Converts the value to the property type only when it is not already assignable, for
		/// example an int 2 assigned to an enum property becomes that enum member with value 2.
		/// </summary>
		private static void AssignToProperty(object target, PropertyInfo property, object value)
		{
			// Null is written as-is with no conversion attempt.
			if (value == null)
			{
				property.SetValue(target, null);
			}
			else
			{
				var type = property.PropertyType;
				if (type.IsGenericType)
				{
					if (type.GetGenericTypeDefinition() == typeof(Nullable<>))
					{
						type = type.GenericTypeArguments[0];
					}
				}

				if (!type.IsAssignableFrom(value.GetType()))
				{
					if (type.IsEnum)
					{
						value = Enum.ToObject(type, value);
					}
					else
					{
						// Convert.ChangeType throws for values that are not IConvertible or cannot
						// be converted, such as a string "abc" for an int property; the callers
						// catch only some exception types.
						value = Convert.ChangeType(value, type);
					}
				}

				property.SetValue(target, value);
			}
		}

		/// <summary>
		/// Properties are cached per type and path in a static dictionary shared by all bindings,
		/// including paths that resolve to null.
		/// </summary>
		private static PropertyInfo GetProperty(object obj, string path)
		{
			if (obj != null && path != null)
			{
				var type = obj.GetType();

				Dictionary<string, PropertyInfo> properties;
				if (!propertyCache.TryGetValue(type, out properties))
				{
					// The dictionary is not synchronized, so lookups assume a single thread.
					propertyCache[type] = properties = new Dictionary<string, PropertyInfo>();
				}

				PropertyInfo property;
				if (!properties.TryGetValue(path, out property))
				{
					// Non-public and static properties are found as well as public instance ones; a base class's
					// private ones are looked up on the base class itself.
					for (var declaring = type; property == null && declaring != null; declaring = declaring.BaseType)
					{
						properties[path] = property = declaring.GetProperty(path, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
					}
				}

				return property;
			}

			return null;
		}

		#endregion
		#region Private Fields

		private object source;
		private string sourcePath;
		private object target;
		private string targetPath;

		private PropertyInfo sourceProperty;
		private PropertyInfo targetProperty;

		/// <summary>
		/// Cached entries are never removed and grow with every distinct type and path bound.
		/// </summary>
		private static Dictionary<Type, Dictionary<string, PropertyInfo>> propertyCache = new Dictionary<Type, Dictionary<string, PropertyInfo>>();

		#endregion
	}
}
