/*
 * Biometric and payment authentication. Every operation reports through callbacks rather than
 * return values, using separate success and error callbacks. StartAuthentication also takes a
 * cancel callback. CancelAuthentication's userCanceled flag defaults to true. Callers read status
 * from the properties, including ErrorMessage.
 */
using System;
using Dorladex.Models;

namespace Dorladex.Authentication {
    public interface IAuthenticationService {
        bool BiometricsSupported { get; }
        bool BiometricsEnabled { get; }
        BiometricsType BiometricsType { get; }
        string ErrorMessage { get; }

        void AddBiometrics(Action callback);
        void RemoveBiometrics(Action callback);

        void AddPaymentAuthenticationRequired(Action successCallback, Action errorCallback);
        void RemovePaymentAuthenticationRequired(Action successCallback, Action errorCallback);

        void AuthenticateWithBiometrics(Action successCallback, Action errorCallback);
        void AuthenticateForPayBill(Action successCallback, Action errorCallback);

        void StartAuthentication(Action successCallback, Action errorCallback, Action cancelCallback);
        void CancelAuthentication(bool userCanceled = true);
    }
}
