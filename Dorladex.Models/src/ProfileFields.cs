/*
 * Bit flags naming profile fields that combine with |. NameFirst and NameLast alias FirstName and
 * LastName.
 */
using System;

namespace Dorladex.Models
{
    [Flags]
    public enum ProfileFields
    {
        None = 0,
        BirthYear = 1,
        Name = 2,
        Address = 4,
        FirstName = 8,
        LastName = 16,
        SocialSecurityNumber = 32,
        NameFirst = FirstName,
        NameLast = LastName,
        NameVerification = 64,
    }
}
