using Dorladex.Models.Resources;

namespace Dorladex.Models
{
    /// <summary>
    /// An application error: the service sends it in the Error part of a reply, and the client
    /// makes the same kind for failures it finds itself (no network, an item not in its cache).
    /// Callers branch on Code, one of ServiceErrorCode; Message is shown to the user.
    /// </summary>
    public class ServiceError
    {
        public ServiceError()
        {
        }

        public ServiceError(string code, string message)
        {
            Code = code;
            Message = message;
        }

        public string Code { get; set; }

        public string Message { get; set; }

        public static ServiceError ServerInternalError()
        {
            return new ServiceError(ServiceErrorCode.ServerInternalError, Strings.ServerInternalError);
        }

        public static ServiceError ClientNetworkUnavailable()
        {
            return new ServiceError(ServiceErrorCode.ClientNetworkUnavailable, Strings.ClientNetworkUnavailable);
        }

        public static ServiceError RequestCanceled()
        {
            return new ServiceError(ServiceErrorCode.RequestCanceled, Strings.RequestCanceled);
        }

        public static ServiceError ResourceNotFound()
        {
            return new ServiceError(ServiceErrorCode.ResourceNotFound, Strings.ResourceNotFound);
        }

        public static ServiceError SecureChannelFailure()
        {
            return new ServiceError(ServiceErrorCode.SecureChannelFailure, Strings.SecureChannelFailure);
        }

        public static ServiceError Timeout()
        {
            return new ServiceError(ServiceErrorCode.Timeout, Strings.Timeout);
        }

        /// <summary>
        /// The item factories below share the ResourceNotFound code, so a caller that checks the
        /// code treats a missing bill like any other missing resource; only the message differs.
        /// </summary>
        public static ServiceError AccountNotFound()
        {
            return new ServiceError(ServiceErrorCode.ResourceNotFound, Strings.AccountNotFound);
        }

        public static ServiceError BillNotFound()
        {
            return new ServiceError(ServiceErrorCode.ResourceNotFound, Strings.BillNotFound);
        }

        public static ServiceError PaymentNotFound()
        {
            return new ServiceError(ServiceErrorCode.ResourceNotFound, Strings.PaymentNotFound);
        }

        public static ServiceError ReminderNotFound()
        {
            return new ServiceError(ServiceErrorCode.ResourceNotFound, Strings.ReminderNotFound);
        }

        public static ServiceError ServiceNotFound()
        {
            return new ServiceError(ServiceErrorCode.ResourceNotFound, Strings.ServiceNotFound);
        }
    }
}
