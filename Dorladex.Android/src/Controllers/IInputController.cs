namespace Dorladex.Controllers {
	/// <summary>
	/// Marks a controller that takes typed input; no notification is shown over it.
	/// </summary>
	internal interface IInputController {
	}
}
