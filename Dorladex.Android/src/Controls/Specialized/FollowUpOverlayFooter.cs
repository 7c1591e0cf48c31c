/*
 * Abstract control base that pairs follow-up overlay footers with their native
 * MBFollowUpOverlayFooter view.
 */
using Dorladex.Data;

namespace Dorladex.Controls.Specialized
{
	internal abstract class FollowUpOverlayFooter : Control<MBFollowUpOverlayFooter>
	{
		protected FollowUpOverlayFooter(MBFollowUpOverlayFooter footer) : base(footer)
		{
		}
	}
}
