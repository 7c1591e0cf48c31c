using System;

namespace Dorladex.Controls
{
	/// <summary>
	/// Event arguments carrying a single value.
	/// </summary>
	/// <typeparam name="T">Type of the value.</typeparam>
	class MBGenericEventArgs<T> : EventArgs
	{
		#region Fields

		/// <summary>
		/// Value backstore
		/// </summary>
		private readonly T value;
		#endregion

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="value">The value.</param>
		public MBGenericEventArgs(T value)
		{
			// Stored once; the value cannot change after construction.
			this.value = value;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the value.
		/// </summary>
		public T Value
		{
			get { return value; }
		}
		#endregion
	}
}
