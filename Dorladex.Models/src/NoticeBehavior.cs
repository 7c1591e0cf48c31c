using System;

namespace Dorladex.Models
{
    /// <summary>
    /// Specifies how one notice interacts with others.  This allows us to create rules such as, only show one at a time.
    /// </summary>
    [Flags]
    public enum NoticeBehavior
    {
        /// <summary>
        /// Flags type; further behaviors need new power-of-two values.
        /// </summary>
        None = 0,
        DismissOnAction = 1,
        Dismissible = DismissOnAction,
        Modal = DismissOnAction,
    }
}
