/*
 * Wraps the remote service's user, account, biller and bill operations for the client. Most
 * methods build a request object from their arguments and from the current Session and Settings,
 * run the service call through Execute, apply the response with UpdateFromResponse, and then pass
 * the response's error to the caller's callback. The Refresh methods first load the local cache
 * and skip the network when the cached data is still valid, unless forced. The statistics methods
 * change a copy of Statistics and write it back through cache.UpdateStatistics. A few calls that
 * take a username go straight to the service without Execute.
 */
using Dorladex.Models;
using Dorladex.Models.Requests;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Dorladex
{
    public partial class DorladexClient : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Each argument is added to its matching counter on a clone of the current Statistics, and
        /// the clone is then handed to the cache. Because every count defaults to zero, callers
        /// name only the counters they want to change. For example,
        /// IncrementStatistics(countTotalHelpViewed: 1) raises LinkBillersHelpViewed by one and
        /// copies the other eight counters unchanged.
        /// </summary>
        public void IncrementStatistics(int countTotalLinkViewed = 0, int countTotalAddBiller = 0, int countTotalAddBillerNoAdd = 0, int countTotalUpdateBiller = 0, int countTotalUpdateBillerNoAdd = 0, int countTotalBillerErrors = 0, int countTotalForgotPassword = 0, int countTotalSuggestedProofs = 0, int countTotalHelpViewed = 0)
        {
            // The current Statistics object is never modified in place. The cache receives the
            // changed copy as a whole.
            var statistics = Statistics.Clone();
            statistics.LinkBillersAddBiller += countTotalAddBiller;
            statistics.LinkBillersAddBillerNoAdd += countTotalAddBillerNoAdd;
            statistics.LinkBillersBillerErrors += countTotalBillerErrors;
            statistics.LinkBillersForgotPassword += countTotalForgotPassword;
            statistics.LinkBillersHelpViewed += countTotalHelpViewed;
            statistics.LinkBillersLinkViewed += countTotalLinkViewed;
            statistics.LinkBillersUpdateBiller += countTotalUpdateBiller;
            statistics.LinkBillersUpdateBillerNoAdd += countTotalUpdateBillerNoAdd;
            statistics.LinkBillersSuggestedProofs += countTotalSuggestedProofs;
            cache.UpdateStatistics(statistics);
        }

        /// <summary>
        /// Unlike IncrementStatistics, this overwrites LinkBillersPicked instead of adding to it.
        /// Calling it with no argument sets that counter to zero, and every other counter is
        /// carried over from the clone.
        /// </summary>
        public void SetStatistics(int countTotalBillersPicked = 0)
        {
            var statistics = Statistics.Clone();
            statistics.LinkBillersPicked = countTotalBillersPicked;
            cache.UpdateStatistics(statistics);
        }

        /// <summary>
        /// All counters are replaced with the defaults of a newly constructed Statistics, not with
        /// values copied from the old one.
        /// </summary>
        public void ClearStatistics()
        {
            var statistics = new Statistics();
            cache.UpdateStatistics(statistics);
        }

        /// <summary>
        /// The decision runs inside the cache-load continuation, so it sees the accounts and
        /// settings that have just been loaded. If AccountsLastRefreshed was ever set, the callback
        /// gets null at once, whatever the age of the data. The age check only happens through
        /// RefreshAccounts, which runs only when no refresh has ever been recorded.
        /// </summary>
        public void LoadAccounts(Action<ServiceError> callback)
        {
            cache.LoadAccounts(() =>
            {
                if (LocalSettings.AccountsLastRefreshed != DateTime.MinValue)
                {
                    callback(null);
                }
                else
                {
                    // RefreshAccounts loads the account cache a second time before it makes its
                    // own validity check. Its error, which is null on a cache hit, is forwarded
                    // unchanged.
                    RefreshAccounts(new Action<ServiceError>(error =>
                    {
                        callback(error);
                    }));
                }
            });
        }

        /// <summary>
        /// This is the non-forcing form, so a cache that IsTransientCacheValid accepts answers
        /// without a network call.
        /// </summary>
        public void RefreshAccounts(Action<ServiceError> callback)
        {
            RefreshAccounts(false, callback);
        }

        /// <summary>
        /// The cache is loaded first, and the choice is made in its continuation. If force is false
        /// and the last-refresh time is still valid, the callback gets null. Otherwise GetAccounts
        /// is called. With force set to true, the validity check is skipped and the service is
        /// always contacted.
        /// </summary>
        public void RefreshAccounts(bool force, Action<ServiceError> callback)
        {
            cache.LoadAccounts(() =>
            {
                if (!force && IsTransientCacheValid(LocalSettings.AccountsLastRefreshed))
                {
                    callback(null);
                }
                else
                {
                    Execute(onResponse => service.GetAccounts(Session, onResponse),
                        response =>
                        {
                            // The response is applied before the callback, so the caller finds the
                            // client state already updated when it is notified.
                            UpdateFromResponse(response);
                            callback(response.Error);
                        });
                }
            });
        }

        /// <summary>
        /// This is the non-forcing form. A suggestion whose cached biller entry is still valid is
        /// not fetched again.
        /// </summary>
        public void RefreshSuggestion(string suggestionId, Action<ServiceError> callback)
        {
            RefreshSuggestion(false, suggestionId, callback);
        }

        /// <summary>
        /// The biller cache must be loaded before IsCachedBillerValid can look up suggestionId.
        /// That is why the check sits inside the LoadBillers continuation. With force set to true,
        /// GetSuggestion is always called.
        /// </summary>
        public void RefreshSuggestion(bool force, string suggestionId, Action<ServiceError> callback)
        {
            cache.LoadBillers(() =>
            {
                if (!force && IsCachedBillerValid(suggestionId))
                {
                    callback(null);
                }
                else
                {
                    Execute(onResponse => service.GetSuggestion(Session, suggestionId, onResponse),
                        response =>
                        {
                            UpdateFromResponse(response);
                            callback(response.Error);
                        });
                }
            });
        }

        /// <summary>
        /// This is the non-forcing form of RefreshReminder.
        /// </summary>
        public void RefreshReminder(string reminderId, Action<ServiceError> callback)
        {
            RefreshReminder(false, reminderId, callback);
        }

        /// <summary>
        /// Reminders use the same biller cache and the same IsCachedBillerValid check as
        /// suggestions. Only the service call, GetReminder, differs.
        /// </summary>
        public void RefreshReminder(bool force, string reminderId, Action<ServiceError> callback)
        {
            cache.LoadBillers(() =>
            {
                if (!force && IsCachedBillerValid(reminderId))
                {
                    callback(null);
                }
                else
                {
                    Execute(onResponse => service.GetReminder(Session, reminderId, onResponse),
                        response =>
                        {
                            UpdateFromResponse(response);
                            callback(response.Error);
                        });
                }
            });
        }

        /// <summary>
        /// The caller's free-text message is sent as the removal Reason. The response is applied
        /// like any other, including any settings it carries.
        /// </summary>
        public void RemoveUser(string message, Action<ServiceError> callback)
        {
            var request = new RemoveUserRequest { Reason = message };
            Execute(onResponse => service.RemoveUser(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// Unlike RemoveUser, this keeps the current theme across the settings that come back from
        /// the service.
        /// </summary>
        public void RemoveUserFromFirstRun(string reason, Action<ServiceError> callback)
        {
            var request = new RemoveUserRequest { Reason = reason };
            Execute(onResponse => service.RemoveUser(Session, request, onResponse),
                    response =>
                    {
                        // RemoveUser resets all of our settings without a theme, so the current theme is carried over into the response settings.
                        var currentTheme = Settings.Theme;
                        // Settings.Theme is read when the response arrives, not when the call
                        // starts. If the response has no settings, a Settings object holding only
                        // the theme is put in their place. As a result, UpdateFromResponse always
                        // receives non-null settings from this method.
                        if (response.Settings != null)
                        {
                            response.Settings.Theme = currentTheme; // Prevent reset of theme
                        }
                        else
                        {
                            response.Settings = new Settings { Theme = currentTheme };
                        }
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// The whole Biller object goes to the service, not just its Id. The local state changes
        /// only through UpdateFromResponse.
        /// </summary>
        public void RemoveSuggestion(Biller biller, Action<ServiceError> callback)
        {
            Execute(onResponse => service.RemoveSuggestion(Session, biller, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                });
        }

        /// <summary>
        /// This mirrors RemoveSuggestion, but calls the reminder endpoint with the whole Biller.
        /// </summary>
        public void RemoveReminder(Biller biller, Action<ServiceError> callback)
        {
            Execute(onResponse => service.RemoveReminder(Session, biller, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                });
        }

        /// <summary>
        /// The username comes from the stored Settings rather than from the caller. The service
        /// method takes no Session, but the call still goes through Execute, unlike the overload
        /// that takes a username.
        /// </summary>
        public void ResendPasswordResetCodeAuthenticated(ResendCodeMode mode, Action<ServiceError> callback)
        {
            var request = new ResendPasswordResetCodeRequest
            {
                Username = Settings.Username,
                Mode = mode,
            };
            Execute(onResponse => service.ResendPasswordResetCode(request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// The caller supplies the username, and the service is called directly without Execute.
        /// Whatever Execute adds around a call does not apply here, but the response is still
        /// applied before the callback.
        /// </summary>
        public void ResendPasswordResetCode(string username, ResendCodeMode mode, Action<ServiceError> callback)
        {
            var request = new ResendPasswordResetCodeRequest
            {
                Username = username,
                Mode = mode,
            };
            service.ResendPasswordResetCode(request,
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// Only the delivery mode is sent. The Session identifies which user receives the code.
        /// </summary>
        public void ResendCode(ResendCodeMode mode, Action<ServiceError> callback)
        {
            var request = new ResendCodeRequest
            {
                Mode = mode,
            };
            Execute(onResponse => service.ResendCode(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// The code is sent as entered. Whether it was accepted is reported only through the
        /// callback's error and the applied response.
        /// </summary>
        public void VerifyCode(string code, Action<ServiceError> callback)
        {
            var request = new VerifyCodeRequest
            {
                Code = code,
            };
            Execute(onResponse => service.VerifyCode(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// The flag is inverted for the request. For example, sendVerificationCode = true becomes
        /// DontSendVerifyCode = false. The device key is taken from the current Session, so a
        /// Session must exist before registering.
        /// </summary>
        public void RegisterUser(string username, string password, string emailAddress, string ssn, bool sendVerificationCode, Action<ServiceError> callback)
        {
            var request = new RegisterUserRequest
            {
                Username = username,
                Password = password,
                EmailAddress = emailAddress,
                SocialSecurityNumber = ssn,
                DeviceSecurityCodeKey = Session.DeviceSecurityCodeKey,
                DontSendVerifyCode = !sendVerificationCode,
            };
            Execute(onResponse => service.RegisterUser(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// The request holds only the new name. Any username the client stores changes only if
        /// UpdateFromResponse applies one from the response.
        /// </summary>
        public void UpdateUsername(string newUsername, Action<ServiceError> callback)
        {
            var request = new UpdateUsernameRequest
            {
                NewUsername = newUsername,
            };
            Execute(onResponse => service.UpdateUsername(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// The request body is empty, and the Session alone identifies whose username is cleared.
        /// </summary>
        public void ClearUsername(Action<ServiceError> callback)
        {
            var request = new ClearUsernameRequest();
            Execute(onResponse => service.ClearUsername(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// The request body is empty, and acceptance is tied to the user identified by the Session.
        /// </summary>
        public void AcceptTerms(Action<ServiceError> callback)
        {
            var request = new AcceptTermsRequest();
            Execute(onResponse => service.AcceptTerms(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// Only account.AccountId is sent, so account must not be null.
        /// </summary>
        public void AcceptAccountTerms(PayableAccount account, Action<ServiceError> callback)
        {
            var request = new AcceptAccountTermsRequest
            {
                AccountId = account.AccountId,
            };
            Execute(onResponse => service.AcceptAccountTerms(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// The request body is empty. The Session identifies the accepting user.
        /// </summary>
        public void AcceptExclusivePaymentOptionsTerms(Action<ServiceError> callback)
        {
            var request = new AcceptExclusivePaymentOptionsTermsRequest();
            Execute(onResponse => service.AcceptExclusivePaymentOptionsTerms(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// The request body is empty, and the Session identifies the accepting user.
        /// </summary>
        public void AcceptCouponPaymentTerms(Action<ServiceError> callback)
        {
            var request = new AcceptCouponPaymentTermsRequest();
            Execute(onResponse => service.AcceptCouponPaymentTerms(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// Only the delivery mode is sent. The reset code goes to the user behind the Session.
        /// </summary>
        public void ResendUsernameResetCode(ResendCodeMode mode, Action<ServiceError> callback)
        {
            var request = new ResendUsernameResetCodeRequest
            {
                Mode = mode,
            };
            Execute(onResponse => service.ResendUsernameResetCode(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// The reset code the user received is sent back unchanged for confirmation.
        /// </summary>
        public void ConfirmUsername(string resetCode, Action<ServiceError> callback)
        {
            var request = new ConfirmUsernameRequest
            {
                ResetCode = resetCode,
            };
            Execute(onResponse => service.ConfirmUsername(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// This proves identity with a reset code instead of the old password. It uses the same
        /// authenticated endpoint as UpdatePassword, and takes its username from Settings and its
        /// device key from the Session.
        /// </summary>
        public void ConfirmPasswordAuthenticated(string resetCode, string newPassword, Action<ServiceError> callback)
        {
            var request = new UpdatePasswordRequest
            {
                Username = Settings.Username,
                ResetCode = resetCode,
                NewPassword = newPassword,
                DeviceSecurityCodeKey = Session.DeviceSecurityCodeKey,
            };
            Execute(onResponse => service.UpdatePasswordAuthenticated(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// This has no Session and no device key, and calls UpdatePassword directly rather than
        /// through Execute. The caller must supply the username that the reset code was issued for.
        /// </summary>
        public void ConfirmPassword(string username, string resetCode, string newPassword, Action<ServiceError> callback)
        {
            var request = new UpdatePasswordRequest
            {
                Username = username,
                ResetCode = resetCode,
                NewPassword = newPassword,
            };
            service.UpdatePassword(request,
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// The old password stands in for a reset code. Otherwise the request matches
        /// ConfirmPasswordAuthenticated.
        /// </summary>
        public void UpdatePassword(string oldPassword, string newPassword, Action<ServiceError> callback)
        {
            var request = new UpdatePasswordRequest
            {
                Username = Settings.Username,
                OldPassword = oldPassword,
                NewPassword = newPassword,
                DeviceSecurityCodeKey = Session.DeviceSecurityCodeKey,
            };
            Execute(onResponse => service.UpdatePasswordAuthenticated(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// The username comes from Settings. The service call takes no Session but still runs
        /// through Execute.
        /// </summary>
        public void ResetPasswordAuthenticated(Action<ServiceError> callback)
        {
            var request = new ResetPasswordRequest
            {
                Username = Settings.Username,
            };
            Execute(onResponse => service.ResetPassword(request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// The caller supplies the username, and the service is called directly without Execute, so
        /// no Session is involved.
        /// </summary>
        public void ResetPassword(string username, Action<ServiceError> callback)
        {
            var request = new ResetPasswordRequest
            {
                Username = username,
            };
            service.ResetPassword(request,
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// The date and amount are sent exactly as given, so a null value is passed through as
        /// null. The account Id, biller Id and bill Id fill the request.
        /// </summary>
        public void PayBill(Biller biller, Bill bill, decimal? amountPaid, Account account, DateTime? date, Action<ServiceError> callback)
        {
            var request = new PayBillRequest
            {
                AccountId = account.Id,
                ServiceId = biller.Id,
                BillId = bill.Id,
                Date = date,
                AmountPaid = amountPaid,
                DeviceSecurityCodeKey = Session.DeviceSecurityCodeKey,
            };
            Execute(onResponse => service.PayBill(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// The Payable model is mapped onto the same PayBillRequest, and two values are normalised
        /// to null first. For example, a date that is today combined with a Minimum amount type
        /// sends both Date and AmountPaid as null. A future date with an Other amount sends both
        /// values as they are.
        /// </summary>
        public void PayBill(Payable payable, PayableAmount amount, PayableAccount account, PayableDate date, bool expectMultiplePayments, bool profileOptionalOverride, bool nameVerificationOverride, Action<ServiceError> callback)
        {
            DateTime? paymentDate = date.Date;
            // The null-conditional check leaves a null date as null. Only a date that IsToday
            // reports as today is cleared.
            if (paymentDate?.IsToday() == true)
            {
                paymentDate = null;
            }
            decimal? amountPaid = amount.Amount;
            // For the Minimum type, any Amount held in PayableAmount is dropped and AmountPaid is
            // sent as null.
            if (amount.Type == PayableAmountType.Minimum)
            {
                amountPaid = null;
            }
            var accountId = account.AccountId;
            // A CouponId is forwarded along with the account, whether or not it is set.
            var couponId = account.CouponId;
            var request = new PayBillRequest
            {
                AccountId = accountId,
                CouponId = couponId,
                ServiceId = payable.BillerId,
                BillId = payable.Id,
                Date = paymentDate,
                AmountPaid = amountPaid,
                AdditionalPaymentsExpected = expectMultiplePayments,
                OverrideProfileOptional = profileOptionalOverride,
                OverrideNameVerification = nameVerificationOverride,
                DeviceSecurityCodeKey = Session.DeviceSecurityCodeKey,
            };
            Execute(onResponse => service.PayBill(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// This is the same request as DismissReminderBill, but marked as skipped.
        /// </summary>
        public void SkipReminderBill(Biller biller, Bill bill, Billstub billstub, Action<ServiceError> callback)
        {
            DismissReminderBill(biller, bill, billstub, true, callback);
        }

        public void DismissReminderBill(Biller biller, Bill bill, Billstub billstub, Action<ServiceError> callback)
        {
            DismissReminderBill(biller, bill, billstub, false, callback);
        }

        /// <summary>
        /// Reminder dismissals fill ReminderId instead of ServiceId. A bill takes precedence over a
        /// billstub. If both are null, the request carries neither id.
        /// </summary>
        private void DismissReminderBill(Biller biller, Bill bill, Billstub billstub, bool skipped, Action<ServiceError> callback)
        {
            var request = new DismissBillRequest
            {
                ReminderId = biller.Id,
                Skipped = skipped,
            };
            if (bill != null)
            {
                request.BillId = bill.Id;
            }
            else if (billstub != null)
            {
                request.BillstubId = billstub.Id;
            }
            Execute(onResponse => service.DismissBill(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// Only the article's Id is sent. The client's article list changes only through the
        /// applied response.
        /// </summary>
        public void DismissArticle(Article article, Action<ServiceError> callback)
        {
            var request = new DismissArticleRequest
            {
                ArticleId = article.Id,
            };
            Execute(onResponse => service.DismissArticle(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// The paid flag is sent with the biller and bill ids of the payable. It can record either
        /// that the bill was paid or that it was not.
        /// </summary>
        public void ConfirmPaidPaymentPendingBill(Payable payable, bool paid, Action<ServiceError> callback)
        {
            var request = new ConfirmPaidPaymentPendingBillRequest
            {
                ServiceId = payable.BillerId,
                BillId = payable.Id,
                Paid = paid,
            };
            Execute(onResponse => service.ConfirmPaidPaymentPendingBill(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// This is the skipped form of the Payable dismissal.
        /// </summary>
        public void SkipBill(Payable payable, Action<ServiceError> callback)
        {
            DismissBill(payable, true, callback);
        }

        public void DismissBill(Payable payable, Action<ServiceError> callback)
        {
            DismissBill(payable, false, callback);
        }

        /// <summary>
        /// Placeholder Biller and Bill objects carry only the ids. That is enough because the
        /// overload they are passed to reads only their Id properties.
        /// </summary>
        private void DismissBill(Payable payable, bool skipped, Action<ServiceError> callback)
        {
            var biller = new Biller
            {
                Id = payable.BillerId,
            };
            var bill = new Bill
            {
                Id = payable.Id,
            };
            DismissBill(biller, bill, skipped, callback);
        }

        /// <summary>
        /// This is the skipped form of the Biller and Bill dismissal.
        /// </summary>
        public void SkipBill(Biller biller, Bill bill, Action<ServiceError> callback)
        {
            DismissBill(biller, bill, true, callback);
        }

        public void DismissBill(Biller biller, Bill bill, Action<ServiceError> callback)
        {
            DismissBill(biller, bill, false, callback);
        }

        /// <summary>
        /// Ordinary bills are addressed by ServiceId and BillId. Both biller and bill must be
        /// non-null.
        /// </summary>
        private void DismissBill(Biller biller, Bill bill, bool skipped, Action<ServiceError> callback)
        {
            var request = new DismissBillRequest
            {
                ServiceId = biller.Id,
                BillId = bill.Id,
                Skipped = skipped,
            };
            Execute(onResponse => service.DismissBill(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// Id-only placeholders are built from the payable, just as in the private DismissBill.
        /// </summary>
        public void UndismissBill(Payable payable, Action<ServiceError> callback)
        {
            var biller = new Biller { Id = payable.BillerId };
            var bill = new Bill { Id = payable.Id };
            UndismissBill(biller, bill, callback);
        }

        /// <summary>
        /// The request has no Skipped flag, so the same request undoes both a skip and a dismissal.
        /// </summary>
        public void UndismissBill(Biller biller, Bill bill, Action<ServiceError> callback)
        {
            var request = new UndismissBillRequest
            {
                ServiceId = biller.Id,
                BillId = bill.Id,
            };
            Execute(onResponse => service.UndismissBill(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// This mirrors DismissReminderBill. ReminderId is filled from the biller, and the bill id
        /// is used when there is one, otherwise the billstub id. If both are null, only the
        /// reminder is named.
        /// </summary>
        public void UndismissReminderBill(Biller biller, Bill bill, Billstub billstub, Action<ServiceError> callback)
        {
            var request = new UndismissBillRequest
            {
                ReminderId = biller.Id,
            };
            if (bill != null)
            {
                request.BillId = bill.Id;
            }
            else if (billstub != null)
            {
                request.BillstubId = billstub.Id;
            }
            Execute(onResponse => service.UndismissBill(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    }
                    );
        }

        /// <summary>
        /// Id-only placeholders let the Biller and Bill overload send the cancellation.
        /// </summary>
        public void CancelBill(Payable payable, Action<ServiceError> callback)
        {
            var biller = new Biller { Id = payable.BillerId };
            var bill = new Bill { Id = payable.Id };
            CancelBill(biller, bill, callback);
        }

        /// <summary>
        /// Only the biller and bill ids are sent. The cancelled state reaches the client through
        /// UpdateFromResponse.
        /// </summary>
        public void CancelBill(Biller biller, Bill bill, Action<ServiceError> callback)
        {
            var request = new CancelBillRequest
            {
                ServiceId = biller.Id,
                BillId = bill.Id,
            };
            Execute(onResponse => service.CancelBill(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// Only the array reference is stored, not a copy. Later changes the caller makes to the
        /// array are therefore visible through the field, and a later call replaces the earlier
        /// screenshot.
        /// </summary>
        public void SaveScreenshot(byte[] screenshot)
        {
            this.screenshot = screenshot;
        }
    }
}
