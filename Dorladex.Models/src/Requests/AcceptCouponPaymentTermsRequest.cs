/*
 * Request with no fields; only its type says what is sent.
 */
using Dorladex.Models;

namespace Dorladex.Models.Requests
{
    public class AcceptCouponPaymentTermsRequest
    {
    }
}
