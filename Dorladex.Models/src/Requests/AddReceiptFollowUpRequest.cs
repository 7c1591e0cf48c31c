/*
 * Request adding a follow-up of the given type to a receipt, with a minimum payment amount.
 */
using System;
using Dorladex.Models;

namespace Dorladex.Models.Requests
{
    public class AddReceiptFollowUpRequest
    {
        public string ReceiptId { get; set; }
        public BillReceiptFollowUpType Type { get; set; }
        public decimal MinPaymentAmount { get; set; }
    }
}
