using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Dorladex.Controls;
using Dorladex.Models;

namespace Dorladex.Data
{
	/// <summary>
	/// Logo converter for lists: each logo image is built once, off the main thread, and shared by
	/// every row that shows the logo until the converter is disposed.
	/// </summary>
	internal class CachedLogoToImageConverter : IThreadedValueConverter, IDisposable
	{
		#region Constructors

		/// <summary>
		/// The default size is 51 by 32, as for LogoToImageConverter.
		/// </summary>
		public CachedLogoToImageConverter()
			: this(new MBSizeF(51f, 32f))
		{
		}

		public CachedLogoToImageConverter(MBSizeF size)
		{
			this.converter = new LogoToImageConverter(size);
		}

		#endregion
		#region Events

		/// <summary>
		/// Raised on the thread that asked for a conversion once a new image is in the cache, so
		/// bindings convert again and get it.
		/// </summary>
		public event EventHandler ValueConverted;
		public event EventHandler ValueConvertedBack;

		#endregion
		#region IThreadedValueConverter Implementation

		/// <summary>
		/// Gives the cached image at once. An image not built yet gives null until ValueConverted
		/// is raised; without a synchronization context it is built on the spot.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var logo = (Logo) value;
			var key = GetKey(logo);

			MBImage image;
			if (images.TryGetValue(key, out image))
			{
				return image;
			}

			var syncCtx = SynchronizationContext.Current;
			if (syncCtx == null)
			{
				return Store(key, (MBImage) converter.Convert(logo, targetType, parameter, culture));
			}

			// One build per logo, however many rows ask for it meanwhile.
			if (pending.Add(key))
			{
				ThreadPool.QueueUserWorkItem(o => {
					var result = (MBImage) converter.Convert(logo, targetType, parameter, culture);
					syncCtx.Post(() => {
						pending.Remove(key);
						if (disposed)
						{
							if (result != null)
							{
								result.Dispose();
							}
							return;
						}

						Store(key, result);

						var handler = ValueConverted;
						if (handler != null)
						{
							handler(this, EventArgs.Empty);
						}
					});
				});
			}

			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
		#region IDisposable Implementation

		/// <summary>
		/// Frees every cached image; images still being built are freed when they arrive.
		/// </summary>
		public void Dispose()
		{
			disposed = true;
			foreach (var image in images.Values)
			{
				image.DisposeDisabled = false;
				image.Dispose();
			}
			images.Clear();
		}

		#endregion
		#region Private Methods

		/// <summary>
		/// Logos without data all share the empty-logo image; a logo that is updated gets a new
		/// image.
		/// </summary>
		private static string GetKey(Logo logo)
		{
			if (logo == null || logo.Data == null)
			{
				return string.Empty;
			}

			return logo.Id + "/" + logo.Updated.Ticks + "/" + logo.Data.Length;
		}

		/// <summary>
		/// A cached image is shared, so the views showing it must not free it.
		/// </summary>
		private MBImage Store(string key, MBImage image)
		{
			if (image != null)
			{
				image.DisposeDisabled = true;
				images[key] = image;
			}
			return image;
		}

		#endregion
		#region Private Fields

		private LogoToImageConverter converter;
		private Dictionary<string, MBImage> images = new Dictionary<string, MBImage>();
		private HashSet<string> pending = new HashSet<string>();
		private bool disposed;

		#endregion
	}
}
