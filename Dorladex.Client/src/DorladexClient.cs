/*
 * Loads billers, bills, billstubs, payments, payables, accounts and statements for callers, first
 * from in-memory collections and otherwise from the remote service. Most lookups wait for
 * cache.LoadBillers to call back. They then answer from Billers when the cached biller is usable.
 * Otherwise they call a Refresh method, which sends the request through Execute and passes the
 * response to UpdateFromResponse, and then read the shared collections again. Payable loads first
 * run a fixed chain over accounts, biller, receipts, coupons and biller issues, and that chain
 * stops at the first error. Results and failures reach callers only through callbacks, which
 * usually take a ServiceError that is null on success.
 */
using System;
using System.ComponentModel;

using Dorladex.Models;
using Dorladex.Models.Requests;

namespace Dorladex
{
    public partial class DorladexClient : INotifyPropertyChanged, IDisposable
    {
		/// <summary>
		/// Leaves force off, so a cached bill is returned without a request whenever the biller
		/// passes IsCachedBillerValid.
		/// </summary>
		public void LoadReminderBill(string billerId, string billId, Action<ServiceError, Models.Biller, Models.Bill> callback)
		{
			LoadReminderBill(false, billerId, billId, callback);
		}

		/// <summary>
		/// Tries the cache unless forced, then refreshes the reminder and looks up the biller and
		/// bill again. A missing biller is reported as ReminderNotFound and a missing bill as
		/// BillNotFound. Example: force is false, the biller is valid, and the bill id is only
		/// among paid bills; UnpaidBills returns null, the ?? falls through to PaidBills, and the
		/// callback gets cached data with no request sent.
		/// </summary>
		public void LoadReminderBill(bool force, string billerId, string billId, Action<ServiceError, Models.Biller, Models.Bill> callback)
		{
			// All lookups run inside this callback, so Billers is read only after the biller cache
			// has loaded.
			cache.LoadBillers(() =>
				{
					// The biller is dereferenced below without a null check, so this branch relies
					// on IsCachedBillerValid being true only for a biller present in Billers.
					if (!force && IsCachedBillerValid(billerId))
					{
						var biller = Billers.GetById(billerId);
						// Unpaid bills are searched first, so the paid list is consulted only when
						// the id is absent from the unpaid one.
						var bill = biller.UnpaidBills.GetById(billId) ?? biller.PaidBills.GetById(billId);
						if (bill != null)
						{
							callback(null, biller, bill);
							// Returning here keeps the method from also falling into the refresh
							// below and invoking the callback a second time.
							return;
						}
					}
					
					// The refresh is forced whatever the caller passed, because reaching this
					// point means the cache was unusable or lacked the bill, and a non-forced
					// refresh could pass the validity check again without fetching.
					RefreshReminder(true, billerId, (error) =>
						{
							if (error != null)
							{
								callback(error, null, null);
								return;
							}
							
							// The biller is looked up again because the earlier lookup was scoped
							// to the cache branch, and only the collection as it stands after the
							// refresh counts.
							var biller = Billers.GetById(billerId);
							if (biller == null)
							{
								Logger.LogWarning("DorladexClient", "Service not found. BillerID={0}", billerId);
								// Separate error codes let the caller tell a missing biller from a
								// missing bill within it.
								callback(ServiceError.ReminderNotFound(), null, null);
								return;
							}
							
							var bill = biller.UnpaidBills.GetById(billId) ?? biller.PaidBills.GetById(billId);
							if (bill == null)
							{
								Logger.LogWarning("DorladexClient", "Bill not found. BillID={0}", billId);
								callback(ServiceError.BillNotFound(), null, null);
								return;
							}
							
							callback(null, biller, bill);
						});
				});
		}
		
		/// <summary>
		/// Leaves force off, matching the reminder bill overload.
		/// </summary>
		public void LoadReminderBillstub(string billerId, string billstubId, Action<ServiceError, Models.Biller, Models.Billstub> callback)
		{
			LoadReminderBillstub(false, billerId, billstubId, callback);
		}
		
		/// <summary>
		/// Mirrors LoadReminderBill but searches the biller's Billstubs. The same forced
		/// RefreshReminder fallback and the same error codes apply.
		/// </summary>
		public void LoadReminderBillstub(bool force, string billerId, string billstubId, Action<ServiceError, Models.Biller, Models.Billstub> callback)
		{
			cache.LoadBillers(() =>
				{
					if (!force && IsCachedBillerValid(billerId))
					{
						var biller = Billers.GetById(billerId);
						var billstub = biller.Billstubs.GetById(billstubId);
						if (billstub != null)
						{
							callback(null, biller, billstub);
							return;
						}
					}
					
					RefreshReminder(true, billerId, (error) =>
						{
							if (error != null)
							{
								callback(error, null, null);
								return;
							}
							
							var biller = Billers.GetById(billerId);
							if (biller == null)
							{
								Logger.LogWarning("DorladexClient", "Service not found. BillerID={0}", billerId);
								callback(ServiceError.ReminderNotFound(), null, null);
								return;
							}
							
							var billstub = biller.Billstubs.GetById(billstubId);
							if (billstub == null)
							{
								Logger.LogWarning("DorladexClient", "Billstub not found. BillstubID={0}", billstubId);
								// A missing billstub is reported with the same BillNotFound error
								// that is used for bills.
								callback(ServiceError.BillNotFound(), null, null);
								return;
							}
							
							callback(null, biller, billstub);
						});
				});
		}
        
		/// <summary>
		/// Unlike the reminder overloads, this one passes force as true, so it always goes through
		/// RefreshService instead of answering from the cache.
		/// </summary>
		public void LoadServiceBill(string billerId, string billId, Action<ServiceError, Models.Biller, Models.Bill> callback)
		{
			LoadServiceBill(true, billerId, billId, callback);
		}

        /// <summary>
        /// Resolves the bill with biller.GetBillById rather than the unpaid-then-paid search. After
        /// a forced RefreshService, a missing biller is reported as ServiceNotFound rather than
        /// ReminderNotFound.
        /// </summary>
        public void LoadServiceBill(bool force, string billerId, string billId, Action<ServiceError, Models.Biller, Models.Bill> callback)
        {
            cache.LoadBillers(() =>
            {
                if (!force && IsCachedBillerValid(billerId))
                {
                    var biller = Billers.GetById(billerId);
                    var bill = biller.GetBillById(billId);
                    if (bill != null)
                    {
                        callback(null, biller, bill);
                        return;
                    }
                }

                RefreshService(true, billerId, (error) =>
                    {
                        if (error != null)
                        {
                            callback(error, null, null);
                            return;
                        }

                        var biller = Billers.GetById(billerId);
                        if (biller == null)
                        {
                            Logger.LogWarning("DorladexClient", "Service not found. BillerID={0}", billerId);
                            callback(ServiceError.ServiceNotFound(), null, null);
                            return;
                        }

                        var billItem = biller.GetBillById(billId);
                        if (billItem == null)
                        {
                            Logger.LogWarning("DorladexClient", "Bill not found. BillID={0}", billId);
                            callback(ServiceError.BillNotFound(), null, null);
                            return;
                        }

                        callback(null, biller, billItem);
                    });
            });
        }

        /// <summary>
        /// Entry point of the chain that payable loads run before building a payable. Its only
        /// argument is the biller whose details must be present.
        /// </summary>
        private void LoadServicePayableCache(string billerId, Action<ServiceError> callback)
        {
            LoadPayableAccounts(billerId, callback);
        }

        /// <summary>
        /// The chain runs LoadAccounts, then LoadPayableBiller, LoadPayableReceipts,
        /// LoadPayableCoupons and LoadPayableBillerIssues. Each step starts only when the previous
        /// one reported no error, and the first error goes straight to the callback, skipping every
        /// later step.
        /// </summary>
        private void LoadPayableAccounts(string billerId, Action<ServiceError> callback)
        {
            LoadAccounts((error) =>
                {
                    if (error != null)
                    {
                        callback(error);
                        return;
                    }

                    LoadPayableBiller(billerId, callback);
                });
        }

        private void LoadPayableBiller(string billerId, Action<ServiceError> callback)
        {
            // Passing null reminder and suggestion ids makes LoadBiller take its service path for
            // this id.
            LoadBiller(billerId, null, null, (biller) =>
                {
                    if (biller == null)
                    {
                        // A biller that cannot be found even after LoadService's refresh ends the
                        // chain with ServiceNotFound.
                        callback(ServiceError.ServiceNotFound());
                        return;
                    }

                    // A biller that is not Detailed is refetched with a forced RefreshService
                    // before the chain continues. A detailed one goes straight on to receipts.
                    if (!biller.Detailed)
                    {
                        RefreshService(true, billerId, (error) =>
                            {
                                if (error != null)
                                {
                                    callback(error);
                                    return;
                                }

                                LoadPayableReceipts(callback);
                            });
                    }
                    else
                    {
                        LoadPayableReceipts(callback);
                    }
                });
        }

        private void LoadPayableReceipts(Action<ServiceError> callback)
        {
            LoadReceipts((error) =>
                {
                    if (error != null)
                    {
                        callback(error);
                        return;
                    }

                    LoadPayableCoupons(callback);
                });
        }

        private void LoadPayableCoupons(Action<ServiceError> callback)
        {
            LoadCoupons((error) =>
                {
                    if (error != null)
                    {
                        callback(error);
                        return;
                    }

                    LoadPayableBillerIssues(callback);
                });
        }

        private void LoadPayableBillerIssues(Action<ServiceError> callback)
        {
            LoadBillerIssues((error) =>
            {
                // This is the last step, so its error, null or not, becomes the result of the
                // whole chain.
                callback(error);
            });
        }

        /// <summary>
        /// After the cache chain, builds the payable from cache when allowed, else fetches payment
        /// options for the bill and payment. A successful response that still leaves the options,
        /// biller or bill missing is reported as ServerInternalError rather than as a not-found
        /// error.
        /// </summary>
        public void LoadServicePayable(bool force, string billerId, string billId, string paymentId, Action<ServiceError, Models.Payable> callback)
        {
            LoadServicePayableCache(billerId, (error) =>
            {
                if (error != null)
                {
                    callback(error, null);
                    return;
                }

                // All three of option, biller and bill must be cached to skip the request. Any
                // missing one falls through to the fetch even when force is false.
                if (!force)
                {
                    var option = BillPaymentOptions.GetById(billerId, billId);
                    if (option != null)
                    {
                        var biller = Billers.GetById(billerId);
                        if (biller != null)
                        {
                            var bill = biller.GetBillById(billId);
                            if (bill != null)
                            {
                                OnLoadServicePayableCompleted(biller, bill, option, paymentId, callback);
                                return;
                            }
                        }
                    }
                }

                Execute((onResponse) =>
                        service.GetPaymentOptions(Session, new GetPaymentOptionsRequest { BillId = billId, PaymentId = paymentId, ServiceId = billerId }, onResponse),
                        (response) =>
                {
                    // UpdateFromResponse runs before the error check, so failed responses reach it
                    // too, and the lookups below read the collections only after it.
                    UpdateFromResponse(response);

                    if (response.Error != null)
                    {
                        callback(response.Error, null);
                        return;
                    }

                    var paymentOptions = BillPaymentOptions.GetById(billerId, billId);
                    var biller = Billers.GetById(billerId);
                    var bill = biller != null ? biller.GetBillById(billId) : null;
                    if (paymentOptions == null || biller == null || bill == null)
                    {
                        callback(ServiceError.ServerInternalError(), null);
                        return;
                    }

                    OnLoadServicePayableCompleted(biller, bill, paymentOptions, paymentId, callback);
                });
            });
        }

        /// <summary>
        /// Builds the result for a resolved bill and picks up any open issue for the biller's
        /// RecordId, which is passed along even when none is found. A bill whose SubServiceId has
        /// no matching subservice ends in ServerInternalError.
        /// </summary>
        private void OnLoadServicePayableCompleted(Models.Biller biller, Models.Bill bill, Models.BillPaymentOptions options, string paymentId, Action<ServiceError, Models.Payable> callback)
        {
            var openIssue = BillerIssues.GetOpenByRecordId(biller.RecordId);

            // The subservice only has to exist; it is not passed to either payable.
            var subservice = biller.GetSubServiceById(bill.SubServiceId);
            if (subservice == null)
            {
                callback(ServiceError.ServerInternalError(), null);
                return;
            }

            // A New bill always yields an empty payable, and paymentId is ignored for it.
            if (bill.Status == Models.BillStatus.New)
            {
                callback(null, new Models.ServiceEmptyPayable(Accounts, Coupons, Billers, biller, bill, options, Settings, openIssue));
                return;
            }

            Models.Payment payment = null;
            Models.BillReceipt receipt = null;
            // Payment and receipt stay null when paymentId is empty or unmatched, and the receipt
            // is looked up only for a payment that has a ReceiptId. Example: paymentId matches a
            // payment whose ReceiptId is empty, so the payable gets that payment and a null
            // receipt.
            if (!string.IsNullOrEmpty(paymentId))
            {
                payment = biller.GetPaymentById(paymentId);
                if (payment != null && !string.IsNullOrEmpty(payment.ReceiptId))
                {
                    receipt = Receipts.GetById(payment.ReceiptId);
                }
            }

            callback(null, new Models.ServicePayable(Accounts, Coupons, Billers, biller, bill, payment, receipt, options, Settings, openIssue));
        }

        /// <summary>
        /// Note that billId comes before billerId here, unlike LoadServicePayable. After the cache
        /// chain, a bill found by id whose status is Current, Past or Pending is handed to
        /// LoadServicePayable for a full payable. Any other resolved bill gets an empty payable
        /// built from cached or fetched payment options.
        /// </summary>
        public void LoadEmptyServicePayable(bool force, string billId, string billerId, string subServiceId, string paymentId, Action<ServiceError, Models.Payable> callback)
        {
            LoadServicePayableCache(billerId, (error) =>
            {
                if (error != null)
                {
                    callback(error, null);
                    return;
                }
            
                var biller = Billers.GetById(billerId);
                if (biller != null)
                {
                    Models.Bill bill = null;
                    if (!string.IsNullOrEmpty(billId))
                    {
                        bill = biller.GetBillById(billId);
                    }

                    // The else-if applies only to a bill found by id. A bill returned by
                    // GetPayableBill is not checked against these statuses and always takes the
                    // empty-payable path below. Example: billId is empty and GetPayableBill
                    // returns a bill, so its options are loaded and an empty payable is built
                    // whatever its status.
                    if (bill == null)
                    {
                        bill = biller.GetPayableBill(subServiceId);
                    }
                    else if (bill.Status == Models.BillStatus.Current || bill.Status == Models.BillStatus.Past || bill.Status == Models.BillStatus.Pending)
                    {
                        // The same force and paymentId are passed on, so the full path keeps the
                        // caller's choices.
                        LoadServicePayable(force, billerId, billId, paymentId, callback);
                        return;
                    }

                    if (bill != null)
                    {
                        if (!force)
                        {
                            // Cached options are keyed by the resolved bill's id, which may differ
                            // from the billId argument.
                            var option = BillPaymentOptions.GetById(biller.Id, bill.Id);
                            if (option != null)
                            {
                                OnLoadServiceEmptyPayableCompleted(biller, bill, option, callback);
                                return;
                            }
                        }

                        // The request uses bill.Id, so it also covers a bill that came from
                        // GetPayableBill rather than from billId.
                        Execute((onResponse) =>
                                service.GetPaymentOptions(Session, new GetPaymentOptionsRequest { BillId = bill.Id, PaymentId = paymentId, ServiceId = billerId }, onResponse),
                                (response) =>
                        {
                            UpdateFromResponse(response);

                            if (response.Error != null)
                            {
                                callback(response.Error, null);
                                return;
                            }

                            // Options are read again after the response, keyed by the resolved
                            // bill's id.
                            var option = BillPaymentOptions.GetById(billerId, bill.Id);
                            OnLoadServiceEmptyPayableCompleted(biller, bill, option, callback);
                        });
                    }
                    else
                    {
                        // When neither the id nor GetPayableBill gives a bill, an unpaid bill for
                        // the subservice is tried through the full payable path before
                        // BillNotFound is reported.
                        var openBill = biller.UnpaidBills.GetBySubServiceId(subServiceId);
                        if (openBill != null)
                        {
                            LoadServicePayable(force, billerId, openBill.Id, paymentId, callback);
                            return;
                        }

                        callback(ServiceError.BillNotFound(), null);
                    }
                }
            });
        }

        /// <summary>
        /// Picks the latest bill for the subservice after the cache chain. Current, Past and
        /// Pending bills get a full payable with no payment, and other statuses get an empty
        /// payable from cached or fetched options. No latest bill gives BillNotFound.
        /// </summary>
        public void LoadPayableForLatestBill(bool force, string billerId, string subServiceId, Action<ServiceError, Models.Payable> callback)
        {
            LoadServicePayableCache(billerId, (error) =>
                {
                    if (error != null)
                    {
                        callback(error, null);
                        return;
                    }

                    var biller = Billers.GetById(billerId);
                    if (biller != null)
                    {
                        var bill = biller.GetLatestBill(subServiceId);
                        if (bill != null)
                        {
                            if (bill.Status == Models.BillStatus.Current || bill.Status == Models.BillStatus.Past || bill.Status == Models.BillStatus.Pending)
                            {
                                // A null payment id means the full payable carries no payment or
                                // receipt.
                                LoadServicePayable(force, billerId, bill.Id, null, callback);
                                return;
                            }

                            if (!force)
                            {
                                var option = BillPaymentOptions.GetById(biller.Id, bill.Id);
                                if (option != null)
                                {
                                    OnLoadServiceEmptyPayableCompleted(biller, bill, option, callback);
                                    return;
                                }
                            }

                            // This request carries no PaymentId, matching the null payment id used
                            // for the full path above.
                            Execute((onResponse) =>
                                    service.GetPaymentOptions(Session, new GetPaymentOptionsRequest { BillId = bill.Id, ServiceId = billerId }, onResponse),
                                    (response) =>
                            {
                                UpdateFromResponse(response);

                                if (response.Error != null)
                                {
                                    callback(response.Error, null);
                                    return;
                                }

                                var option = BillPaymentOptions.GetById(billerId, bill.Id);
                                OnLoadServiceEmptyPayableCompleted(biller, bill, option, callback);
                            });
                        }
                        else
                        {
                            callback(ServiceError.BillNotFound(), null);
                        }
                    }
                });
        }

        /// <summary>
        /// Shared finish for the empty paths. It adds the biller's open issue, if any, and never
        /// attaches a payment.
        /// </summary>
        private void OnLoadServiceEmptyPayableCompleted(Models.Biller biller, Models.Bill bill, Models.BillPaymentOptions options, Action<ServiceError, Models.Payable> callback)
        {
            var openIssue = BillerIssues.GetOpenByRecordId(biller.RecordId);
            callback(null, new Models.ServiceEmptyPayable(Accounts, Coupons, Billers, biller, bill, options, Settings, openIssue));
        }

        /// <summary>
        /// Fetches payment options for a bill and reports only the error. Callers read the results
        /// from BillPaymentOptions afterwards.
        /// </summary>
        public void RefreshPaymentOptions(string billerId, string billId, Action<ServiceError> callback)
        {
            Execute((onResponse) =>
                    service.GetPaymentOptions(Session, new GetPaymentOptionsRequest { BillId = billId, ServiceId = billerId }, onResponse),
                    (response) =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }

        /// <summary>
        /// Unlike the bill loaders this takes no force flag, so the cache is tried on every call.
        /// On a miss it uses a forced RefreshService and reports ServiceNotFound or
        /// PaymentNotFound.
        /// </summary>
        public void LoadPayment(string billerId, string paymentId, Action<ServiceError, Models.Biller, Models.Payment> callback)
        {
            cache.LoadBillers(() =>
                {
                    if (IsCachedBillerValid(billerId))
                    {
                        var biller = Billers.GetById(billerId);
                        var payment = biller.Payments.GetById(paymentId);
                        if (payment != null)
                        {
                            callback(null, biller, payment);
                            return;
                        }
                    }

                    RefreshService(true, billerId, (error) =>
                        {
                            if (error != null)
                            {
                                callback(error, null, null);
                                return;
                            }

                            var biller = Billers.GetById(billerId);
                            if (biller == null)
                            {
                                Logger.LogWarning("DorladexClient", "Service not found. BillerID={0}", billerId);
                                callback(ServiceError.ServiceNotFound(), null, null);
                                return;
                            }

                            var payment = biller.Payments.GetById(paymentId);
                            if (payment == null)
                            {
                                Logger.LogWarning("DorladexClient", "Payment not found. PaymentId={0}", paymentId);
                                callback(ServiceError.PaymentNotFound(), null, null);
                                return;
                            }

                            callback(null, biller, payment);
                        });
                });
        }

        /// <summary>
        /// Only the first non-empty id is used, in the order service, reminder, suggestion.
        /// Example: an empty serviceId with a reminderId set goes to LoadReminder even if
        /// suggestionId is also set.
        /// </summary>
        public void LoadBiller(string serviceId, string reminderId, string suggestionId, Action<Models.Biller> callback)
        {
            // Load the cache then refresh
            if (!string.IsNullOrEmpty(serviceId))
            {
                LoadService(serviceId, callback);
            }
            else if (!string.IsNullOrEmpty(reminderId))
            {
                LoadReminder(reminderId, callback);
            }
            else if (!string.IsNullOrEmpty(suggestionId))
            {
                LoadSuggestion(suggestionId, callback);
            }
        }

        /// <summary>
        /// Uses the same priority order as LoadBiller and passes force through unchanged.
        /// </summary>
        public void RefreshBiller(bool force, string serviceId, string reminderId, string suggestionId, Action<ServiceError> callback)
        {
            // Refresh a biller
            if (!string.IsNullOrEmpty(serviceId))
            {
                RefreshService(force, serviceId, callback);
            }
            else if (!string.IsNullOrEmpty(reminderId))
            {
                RefreshReminder(force, reminderId, callback);
            }
            else if (!string.IsNullOrEmpty(suggestionId))
            {
                RefreshSuggestion(force, suggestionId, callback);
            }
        }

        /// <summary>
        /// Returns any cached biller without checking IsCachedBillerValid. Only a missing one
        /// triggers a non-forced RefreshService.
        /// </summary>
        public void LoadService(string serviceId, Action<Models.Biller> callback)
        {
            cache.LoadBillers(() =>
                {
                    var biller = Billers.GetById(serviceId);
                    if (biller != null)
                    {
                        callback(biller);
                        return;
                    }

                    // The refresh error is ignored, and the caller learns the outcome only from
                    // whether the biller is now found, receiving null if not.
                    RefreshService(serviceId, (error) =>
                    {
                        biller = Billers.GetById(serviceId);
                        callback(biller);
                    });
                });
        }

        /// <summary>
        /// Same cache-then-refresh pattern as LoadService, using RefreshSuggestion and likewise
        /// ignoring its error.
        /// </summary>
        public void LoadSuggestion(string suggestionId, Action<Models.Biller> callback)
        {
            cache.LoadBillers(() =>
                {
                    var biller = Billers.GetById(suggestionId);
                    if (biller != null)
                    {
                        callback(biller);
                        return;
                    }

                    RefreshSuggestion(suggestionId, (error) =>
                    {
                        biller = Billers.GetById(suggestionId);
                        callback(biller);
                    });
                });
        }

        public void LoadReminder(string reminderId, Action<Models.Biller> callback)
        {
            // Accepts any cached reminder, detailed or not.
            LoadReminder(reminderId, false, callback);
        }

        /// <summary>
        /// When detailed is true, a cached biller counts only if it is Detailed. Example: detailed
        /// is true and the cached biller has Detailed false, so RefreshReminder runs and the biller
        /// is read again.
        /// </summary>
        public void LoadReminder(string reminderId, bool detailed, Action<Models.Biller> callback)
        {
            cache.LoadBillers(() =>
            {
                var biller = Billers.GetById(reminderId);
                if(biller != null && (!detailed || biller.Detailed))
                {
                    callback(biller);
                    return;
                }

                // This is the non-forced refresh overload, and its error is ignored just as in
                // LoadService.
                RefreshReminder(reminderId, (error) =>
                    {
                        biller = Billers.GetById(reminderId);
                        callback(biller);
                    });
            });
        }

        /// <summary>
        /// The whole response is handed back so the caller can read ResourceUrl as well as Error.
        /// </summary>
        public void GetStatementLink(string billerId, string documentId, Action<ServiceResponse> callback)
        {
            var request = new Dorladex.Models.Requests.DocumentLinkRequest { BillerId = billerId, DocumentId = documentId };

            Execute((onResponse) => service.GetStatementLink(Session, request, onResponse),
                    (response) =>
            {
                UpdateFromResponse(response);
                callback(response);
            });
        }

        /// <summary>
        /// On success, each biller in BillersUpdated is handed to MonitorServiceUntilComplete
        /// without a callback of its own. The caller's callback gets the response either way, after
        /// that loop.
        /// </summary>
        public void EnrollInStatements(Action<ServiceResponse> callback)
        {
            Execute((onResponse) => service.EnrollInStatements(Session, onResponse),
                    (response) =>
            {
                UpdateFromResponse(response);

                if (response.Error == null)
                {
                    foreach (var biller in response.BillersUpdated)
                    {
                        activeSyncManager.MonitorServiceUntilComplete(biller, null);
                    }
                }

                callback(response);
            });
        }

        /// <summary>
        /// Returns a local path for the statement, using the cached file when the cache yields a
        /// non-empty path. Otherwise it gets a link, downloads the data, saves it and reads the
        /// path back from the cache. Every failure returns string.Empty together with an error.
        /// </summary>
        public void LoadStatement(string billerId, string documentId, Action<string, ServiceError> callback)
        {
            cache.LoadStatement(documentId, (filePath) =>
                {
                    if (string.IsNullOrEmpty(filePath))
                    {
                        GetStatementLink(billerId, documentId, (response) =>
                            {
                                if (response.Error != null)
                                {
                                    callback(string.Empty, response.Error);
                                    return;
                                }
                                
                                var url = response.ResourceUrl;
                                service.GetStatement(Session, url, (data) =>
                                    {
                                        // Null or zero-length data counts as a failed download and
                                        // gets a new ServiceError, since no error came with it.
                                        if (data == null || data.Length < 1)
                                        {
                                            callback(string.Empty, new ServiceError());
                                            return;
                                        }
                                        
                                        // The path is taken from the cache again after saving, so
                                        // the caller gets whatever location the cache reports for
                                        // the saved file.
                                        cache.SaveStatement(documentId, data, () =>
                                            {
                                                cache.LoadStatement(documentId, (path) =>
                                                    {
                                                        callback(path, null);
                                                    });
                                            });
                                    });
                            });
                        
                        // Without this return the outer callback would also fire at once with the
                        // empty path.
                        return;
                    }
                    
                    callback(filePath, null);
                });
        }

        public void SendDownloadLink(string phoneNumber, Action<ServiceError> callback)
        {
            var request = new SendDownloadLinkRequest { PhoneNumber = phoneNumber };
            Execute((onResponse) => service.SendDownloadLink(Session, request, onResponse),
                    (response) =>
            {
                UpdateFromResponse(response);
                callback(response.Error);
            });
        }

        /// <summary>
        /// SyncAccount, SyncBalance and the public SyncService all pass a biller id to the private
        /// SyncService.
        /// </summary>
        public void SyncAccount(Account account, Action<ServiceError> callback)
        {
            SyncService(account.ServiceId, callback);
        }

        public void SyncBalance(BalanceShard balance, Action<ServiceError> callback)
        {
            SyncService(balance.ServiceId, callback);
        }

        public void SyncService(Biller biller, Action<ServiceError> callback)
        {
            SyncService(biller.Id, callback);
        }

        /// <summary>
        /// Waits for the biller cache, then requests a sync. On success, a biller found in Billers
        /// is handed to MonitorServiceUntilComplete before the caller's callback gets the error, so
        /// the callback does not wait for that monitoring to finish.
        /// </summary>
        private void SyncService(string billerId, Action<ServiceError> callback)
        {
            var request = new SyncServiceRequest() { Id = billerId };

            cache.LoadBillers(() =>
                {
                    Execute((onResponse) => service.SyncService(Session, request, onResponse),
                            (response) =>
                    {
                        UpdateFromResponse(response);

                        if (response.Error == null)
                        {
                            var biller = Billers.GetById(billerId);
                            if (biller != null)
                            {
                                activeSyncManager.MonitorServiceUntilComplete(biller, null);
                            }
                        }

                        callback(response.Error);
                    });
                });
        }

        /// <summary>
        /// Each monitor method waits for the biller cache before handing off. This one uses
        /// MonitorServiceUntilStatusChange, while the MonitorServiceUntilCompleted overloads use
        /// MonitorServiceUntilComplete.
        /// </summary>
        public void MonitorService(Biller biller, Action<ActiveSyncStatus> callback)
        {
            cache.LoadBillers(() =>
                {
                    activeSyncManager.MonitorServiceUntilStatusChange(biller, callback);
                });
        }

        public void MonitorServiceUntilCompleted(Biller biller, Action<ActiveSyncStatus> callback)
        {
            cache.LoadBillers(() =>
                {
                    activeSyncManager.MonitorServiceUntilComplete(biller, callback);
                });
        }

        /// <summary>
        /// Same as the Biller overload but monitors a Shard.
        /// </summary>
        public void MonitorServiceUntilCompleted(Shard shard, Action<ActiveSyncStatus> callback)
        {
            cache.LoadBillers(() =>
                {
                    activeSyncManager.MonitorServiceUntilComplete(shard, callback);
                });
        }
        
        /// <summary>
        /// The non-forced overload, used by LoadService and other callers that accept a valid
        /// cached biller.
        /// </summary>
        public void RefreshService(string billerId, Action<ServiceError> callback)
        {
            RefreshService(false, billerId, callback);
        }
        
        /// <summary>
        /// Without force, a biller that passes IsCachedBillerValid completes with a null error and
        /// no request. Callers that must fetch pass true, as the bill and payment loaders do after
        /// a cache miss.
        /// </summary>
        public void RefreshService(bool force, string billerId, Action<ServiceError> callback)
        {
            cache.LoadBillers(() =>
               {
                    if (!force && IsCachedBillerValid(billerId))
                    {
                        callback(null);
                        return;
                    }

                    Execute((onResponse) => service.GetService(Session, billerId, onResponse),
                            (response) =>
                   {
                       UpdateFromResponse(response);
                       callback(response.Error);
                   });
               });
        }

        /// <summary>
        /// Waits for the account cache and returns a cached account. A miss runs a non-forced
        /// RefreshAccount and re-reads, ignoring its error, so the callback gets null if the
        /// account is still absent.
        /// </summary>
        public void LoadAccount(string accountId, Action<Account> callback)
        {
            cache.LoadAccounts(() =>
                {
                    var account = Accounts.GetById(accountId);
                    if(account != null)
                    {
                        callback(account);
                        return;
                    }

                    RefreshAccount(accountId, (error) =>
                    {
                        account = Accounts.GetById(accountId);
                        callback(account);
                    });
                });
        }
        
        /// <summary>
        /// Delegates with force false, so a cache considered valid may avoid a request.
        /// </summary>
        public void RefreshAccount(string accountId, Action<ServiceError> callback)
        {
            RefreshAccount(false, accountId, callback);
        }
    }
}
