namespace Dorladex.Controllers {
	/// <summary>
	/// Marks a popup that stays on the stack when another screen opens from it, and stops the unwinding
	/// of popups below.
	/// </summary>
	internal interface IStickyPopupController : IPopupController {
	}
}
