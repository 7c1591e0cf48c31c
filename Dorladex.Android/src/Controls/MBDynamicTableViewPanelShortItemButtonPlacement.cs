/*
 * Whether a short panel item's button sits inline or on a new line.
 */
namespace Dorladex.Controls {
  internal enum MBDynamicTableViewPanelShortItemButtonPlacement {
    Inline,
    
    Newline
  }
}
