namespace Dorladex.Controllers {
	/// <summary>
	/// Marks a screen the app may start on and go back to as its root: back from it leaves the app, and
	/// navigating home stops at it.
	/// </summary>
	internal interface IEntryPointController {
	}
}
