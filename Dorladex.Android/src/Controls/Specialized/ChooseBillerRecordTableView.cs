using Dorladex.ViewModels.Billers;

namespace Dorladex.Controls.Specialized
{
	/// <summary>
	/// The billers of one category, listed for the user to choose from.
	/// </summary>
	internal class ChooseBillerRecordTableView : TableView<RecordViewModel>
	{
	}
}
