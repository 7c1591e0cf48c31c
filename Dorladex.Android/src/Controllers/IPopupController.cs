namespace Dorladex.Controllers {
	/// <summary>
	/// Marks a controller shown as a popup over the screen beneath it; closing it also unwinds the
	/// plain popups stacked under it.
	/// </summary>
	internal interface IPopupController {
	}
}
