/*
 * Bit flags naming the platforms a help topic targets. All is Int32.MaxValue, so it holds every
 * platform bit.
 */
using System;

namespace Dorladex.Models
{
    [Flags]
    public enum HelpTopicAudience
    {
        None = 0,
        Website = 1,
        IPhone = 2,
        IPad = 4,
        Windows = 8,
        WindowsPhone = 16,
        Android = 32,
        KindleFire = 64,
        WindowsMobile = 128,

        All = Int32.MaxValue,
    }
}
