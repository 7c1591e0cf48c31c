using System;

namespace Dorladex.Models
{
    public enum NoticeType
    {
        Uri,
        Text,
        Progress,
        AmountDue,
        InProgress,
        Ok,
        Other,
        WealthGenerator,
    }
}
