/*
 * Where a bill item's action sits: in its default place or inline.
 */
namespace Dorladex.Controls.Specialized {
  internal enum MBBillViewItemActionPosition {
    Default,
    
    Inline
  }
}
