using System;

namespace Dorladex.Data
{
	/// <summary>
	/// Base for single and multi bindings. Subclasses raise the update and validation events
	/// through the protected helpers below.
	/// </summary>
	internal abstract class BindingBase : IDisposable
	{
		#region Constructors

		/// <summary>
		/// The internal constructor keeps subclasses within this assembly.
		/// </summary>
		internal BindingBase()
		{
		}

		#endregion
		#region Events

		/// <summary>
		/// Raised after a source change has been pushed to the target; MultiBinding listens to this
		/// on each child binding.
		/// </summary>
		public event EventHandler SourceValueUpdated;
		public event EventHandler TargetValueUpdated;
		public event EventHandler<ValidationErrorEventArgs> ValidationError; 

		#endregion
		#region Public Properties

		/// <summary>
		/// Gets or sets the fallback value to use if the binding fails to convert the source value, or when the source value is unavailable.
		/// </summary>
		/// <value>The fallback value.</value>
		public virtual object FallbackValue { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance should notify of validation errors.
		/// </summary>
		/// <value><c>true</c> if notify of validation errors; otherwise, <c>false</c>.</value>
		public bool NotifyOnValidationError { get; set; }

		/// <summary>
		/// Gets or sets the target object to bind to.
		/// </summary>
		/// <value>The object to set the value on.</value>
		public virtual object Target { get; set; }

		/// <summary>
		/// Gets or sets the name of the property on the target object to bind to.
		/// </summary>
		/// <value>The name of the property on the target object to bind to.</value> 
		public virtual string TargetPath { get; set; }

		/// <summary>
		/// Gets or sets the target null value which is used when the binding has a null source value.
		/// </summary>
		/// <value>The target null value.</value> 
		public virtual object TargetNullValue { get; set; }

		#endregion
		#region Public Methods

		/// <summary>
		/// Clones the binding.
		/// </summary>
		public abstract BindingBase Clone();

		/// <summary>
		/// Implementations detach their event handlers here, so a disposed binding no longer reacts
		/// to source or target changes.
		/// </summary>
		public abstract void Dispose();

		public abstract object GetSourceValue();

		public abstract object GetTargetValue();

		public abstract void UpdateSource();

		public abstract void UpdateTarget();

		#endregion
		#region Protected Methods

		/// <summary>
		/// Called when [source value updated].
		/// </summary>
		protected virtual void OnSourceValueUpdated()
		{
			// The handler is read twice, so a subscriber removed between the check and the call
			// could give a null reference; OnValidationError copies it to a local first.
			if (SourceValueUpdated != null)
			{
				SourceValueUpdated(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Called when [target value updated].
		/// </summary>
		protected virtual void OnTargetValueUpdated()
		{
			if (TargetValueUpdated != null)
			{
				TargetValueUpdated(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Called when [validation error].
		/// </summary>
		/// <param name="e">Validation error arguments.</param>
		protected virtual void OnValidationError(ValidationErrorEventArgs e)
		{
			// Copying to a local keeps the null check and the call on the same delegate.
			EventHandler<ValidationErrorEventArgs> handler = ValidationError;
			if (handler != null) handler(this, e);
		} 

		#endregion
	}
}
