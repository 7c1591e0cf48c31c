/*
 * Lists the transition styles a controller change can use, None being zero.
 */
namespace Dorladex.Controllers
{
	internal enum DorladexControllerAnimation
	{
		None,
		Forward,
		Backward,
		Fade,
		Popup,
		Popdown
	}
}
