/*
 * Home screen animation kinds, mostly paired as In and Out for each area. Content also has a To
 * variant.
 */
namespace Dorladex.Controls.Specialized {
  internal enum MBHomeScreenAnimationType {
    None,
    
    ContentIn,
    ContentOut,
    ContentTo,
    
    BillsIn,
    BillsOut,
    
    BalancesIn,
    BalancesOut,
    
    NotificationsIn,
    NotificationsOut,
    
    BillsCalendarIn,
    BillsCalendarOut,
    
    NoticeIn,
    NoticeOut,
    
    TimelineIn,
    TimelineOut
  }
}
