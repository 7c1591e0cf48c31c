/*
 * Shows home-screen notifications in a dynamic table by binding each notification's Read, Seen,
 * Created, Details and Title to cell properties through converters. The table only creates its
 * source; the source builds the converters once and reuses them for every cell. Unread rows get
 * their own background, border and icon, and a swipe action with the dismiss id runs the item's
 * dismiss command.
 */
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels.Main;

namespace Dorladex.Controls.Specialized
{
    internal sealed class NotificationsTableView : DynamicTableView<HomeScreenNotificationViewModel>
    {
        public NotificationsTableView()
        {
        }

        protected override TableViewSource<HomeScreenNotificationViewModel> CreateSource()
        {
            return new NotificationsTableViewSource(this);
        }

        private class NotificationsTableViewSource : DynamicTableViewSource<HomeScreenNotificationViewModel>
        {
            /// <summary>
            /// Created once in the constructor and shared by every cell this source updates.
            /// </summary>
            BooleanToColorConverter converterReadBackground;
            BooleanToBorderStyleConverter converterReadBorder;
            BooleanToColorConverter converterUnseen;
            BooleanToImageConverter converterImage;

            private const string SwipeActionDismissId = "dismiss";

            public NotificationsTableViewSource(NotificationsTableView table) : base(table)
            {
                converterImage = new BooleanToImageConverter("Images/cell_icon_message_read", "Images/cell_icon_message", true);
                converterReadBackground = new BooleanToColorConverter(Colors.White, Colors.HomeScreenNotificationUnreadBackground);
                // GetItemBorderStyle picks Default for read and Full for unread items directly, so
                // its choice and these converter arguments have to be kept in step.
                converterReadBorder = new BooleanToBorderStyleConverter(MBTableViewCellBorderStyle.Default, MBTableViewCellBorderStyle.Full);
                converterUnseen = new BooleanToColorConverter(Colors.TableViewCellImage, Colors.Theme);
            }

            /// <summary>
            /// The swipe action list is rebuilt on each update with one dismiss action; its id is
            /// what OnCellViewCustomAction matches.
            /// </summary>
            protected override void UpdateCell(TableViewCell cell, HomeScreenNotificationViewModel item)
            {
                cell.BackgroundColorBinding = new Binding(item, "Read", converterReadBackground);
                cell.AnnotationTextFont = Fonts.FontExtraExtraSmall;
                cell.UpdateAnnotationTextBinding(item, "Created");
                cell.UpdateBorderStyleBinding(item, "Read", converterReadBorder);
                cell.UpdateDetailsTextBinding(item, "Details");
                cell.UpdateImageBinding(item, "Read", converterImage);
                cell.UpdateImageColorBinding(item, "Seen", converterUnseen);
                cell.UpdateImagePressColorBinding(item, "Seen", converterUnseen);
                cell.UpdateTextBinding(item, "Title");
                cell.IsAnnotationImageVisible = false;
                cell.IsAdornerBarVisible = false;
                cell.IsAdornerTextVisible = false;
                cell.IsAdornerImageVisible = false;
                ((DynamicTableViewCell)cell).SwipeActions = new[] {
                    new MBDynamicTableViewCellAction { Id = SwipeActionDismissId, Image = new MBImage("Images/action_item_delete") }
                };

                base.UpdateCell(cell, item);

                cell.View.PaletteColor = Colors.PaletteCommonRed;
            }

            /// <summary>
            /// A position of -1 or one with no item falls back to Default.
            /// </summary>
            protected override MBTableViewCellBorderStyle GetItemBorderStyle(int position)
            {
                if (position != -1)
                {
                    var item = GetItem(position);
                    if (item != null)
                        return item.Read ? MBTableViewCellBorderStyle.Default : MBTableViewCellBorderStyle.Full;
                }
                return MBTableViewCellBorderStyle.Default;
            }

            protected override MBTableViewCellStyle GetItemStyle(int position)
            {
                return MBTableViewCellStyle.Default;
            }

            /// <summary>
            /// Other action ids are ignored, as is an item with no dismiss command.
            /// </summary>
            protected override void OnCellViewCustomAction(HomeScreenNotificationViewModel item, string id)
            {
                if (id == SwipeActionDismissId)
                {
                    var command = item.DismissCommand;
                    if(command != null)
                        command.Execute(null);
                }
            }

            /// <summary>
            /// Items count as the same when CompareTo returns zero, not by reference.
            /// </summary>
            protected override bool IsSameItem(HomeScreenNotificationViewModel item1, HomeScreenNotificationViewModel item2)
            {
                return item1.CompareTo(item2) == 0;
            }

            protected override void UpdatePanel(DynamicTableViewCell cell, HomeScreenNotificationViewModel item)
            {
            }

            /// <summary>
            /// Disposes the image converter and clears the field, so a second call skips it.
            /// </summary>
            protected override void OnDisposed()
            {
                if (converterImage != null)
                {
                    converterImage.Dispose();
                    converterImage = null;
                }

                base.OnDisposed();
            }
        }
    }
}
