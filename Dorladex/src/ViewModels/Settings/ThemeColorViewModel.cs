/*
 * Wraps the Theme passed to the constructor and exposes it read-only through the Theme property.
 */
using Android.Support.V4.Content.Res;
using Android.Support.V7.Widget;
using Dorladex.Models;

namespace Dorladex.ViewModels.Settings
{
	public class ThemeColorViewModel : ViewModel
	{
		private Theme theme;
		public ThemeColorViewModel(Theme theme)
		{
			this.theme = theme;
		}

		public Theme Theme
		{
			get
			{
				return this.theme;
			}
		}
	}
}
