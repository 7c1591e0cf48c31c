/*
 * Classifies support step types. IsPicker is true for the seven Pick types listed and false for
 * everything else.
 */
namespace Dorladex.Models
{
    public static class SupportTreeItemTypeExtensions
    {
        #region Public Methods

        public static bool IsPicker(this SupportTreeItemType type)
        {
            switch (type)
            {
                case SupportTreeItemType.PickAccount:
                case SupportTreeItemType.PickBalance:
                case SupportTreeItemType.PickBill:
                case SupportTreeItemType.PickBiller:
                case SupportTreeItemType.PickPayday:
                case SupportTreeItemType.PickService:
                case SupportTreeItemType.PickReceipt:
                return true;
            }

            // Any type not listed above falls through to false, including values outside the
            // enum's named members.
            return false;
        }

        #endregion
    }
}
