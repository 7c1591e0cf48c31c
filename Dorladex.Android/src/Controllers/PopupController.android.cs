/*
 * A popup-capable controller base that only forwards an optional view model to DorladexController.
 */
using Dorladex.ViewModels;

namespace Dorladex.Controllers {
	internal abstract class PopupController : DorladexController, IPopupController, IInputController {
		protected PopupController()
			: this(null) {
		}

		protected PopupController(ViewModel viewModel)
			: base(viewModel) {
		}
	}
}
