namespace Dorladex.Controllers {
	/// <summary>
	/// Marks a popup that stops the unwinding of popups below while it is showing a popup of its own.
	/// </summary>
	internal interface IStickyWithOverlayPopupController : IPopupController {
	}
}
