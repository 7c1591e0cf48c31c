/*
 * Carries the fields for adding an account: type and subtype, postal address, owner type, bank
 * holder name, account and routing numbers, and card details with expiration date, security code
 * and a device security code key.
 */
using System;

namespace Dorladex.Models.Requests
{
    public class AddAccountRequest
    {
        public AccountType Type { get; set; }
        public AccountSubtype Subtype { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public AccountOwnerType OwnerType { get; set; }
        public string AccountHoldersName { get; set; }
        public string AccountNumber { get; set; }
        public string RoutingNumber { get; set; }
        public string CardholdersName { get; set; }
        public string CardNumber { get; set; }
        /// <summary>
        /// ExpirationDate is a non-nullable DateTime, so when unset it holds DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime ExpirationDate { get; set; }
        public string SecurityCode { get; set; }
        public string DeviceSecurityCodeKey { get; set; }
    }
}
