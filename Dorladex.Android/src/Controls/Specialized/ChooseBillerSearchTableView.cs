using Dorladex.ViewModels.Billers;

namespace Dorladex.Controls.Specialized
{
	/// <summary>
	/// The billers found by a search within a category.
	/// </summary>
	internal class ChooseBillerSearchTableView : TableView<RecordViewModel>
	{
	}
}
