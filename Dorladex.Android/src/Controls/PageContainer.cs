/*
 * Control that wraps an MBPageContainer built on the given page's view.
 */
namespace Dorladex.Controls
{
	internal class PageContainer
		: Control<MBPageContainer>
	{
		public PageContainer(Page page)
			: base(new MBPageContainer(page.View))
		{
		}
	}
}
