/*
 * Carries changes to an account: nickname, address, owner and bank details, card details and
 * subtype, plus a device security code key.
 */
using System;
using Newtonsoft.Json;

namespace Dorladex.Models.Requests
{
    public class UpdateAccountRequest
    {
        public string Nickname { get; set; }

        // Address
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string ZipCode { get; set; }
        public string State { get; set; }

        /// <summary>
        /// OwnerType is not nullable, so it always holds an enum value, its default when unset,
        /// unlike Subtype and ExpirationDate, which can be null.
        /// </summary>
        public AccountOwnerType OwnerType { get; set; }
        public string AccountHoldersName { get; set; }
        /// <summary>
        /// A nullable bool, so an unset override stays null rather than false.
        /// </summary>
        public bool? AccountHoldersNameSuspiciousOverride { get; set; }
        public string AccountNumber { get; set; }
        public string RoutingNumber { get; set; }

        public string CardNumber { get; set; }
        public string CardholdersName { get; set; }
        public string SecurityCode { get; set; }
        public DateTime? ExpirationDate { get; set; }

        public AccountSubtype? Subtype { get; set; }

        public string DeviceSecurityCodeKey { get; set; }
    }
}
