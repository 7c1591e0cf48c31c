/*
 * Names notice kinds; Ok, Other and WealthGenerator all alias Uri, which is 0.
 */
using System;

namespace Dorladex.Models
{
    public enum NoticeType
    {
        Uri,
        Text,
        Progress,
        AmountDue,
        InProgress = Progress,
        Ok = Uri,
        Other = Uri,
        WealthGenerator = Uri,
    }
}
