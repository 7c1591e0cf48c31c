using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Dorladex.Models;
using Dorladex.Models.Requests;

namespace Dorladex
{
    public partial class DorladexClient : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Updates the details for a specific account.
        /// </summary>
        /// <param name="force">Whether to ignore the time since the last refresh when determining whether to refresh.</param>
        /// <param name="accountId">The <see cref="Account.Id">identifier</see> of the account to update.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void RefreshAccount(bool force, string accountId, Action<ServiceError> callback)
        {
            // The cache is loaded first so that the validity check sees persisted data, not an
            // empty store.
            cache.LoadAccounts(() =>
            {
                // When the cached copy is still valid and force is false, no request is made. The
                // callback then gets null, meaning no error.
                if (!force && IsCachedAccountValid(accountId))
                {
                    callback(null);
                    return;
                }

                Execute(onResponse => service.GetAccount(Session, accountId, onResponse), response =>
                {
                    // The response is applied to client state before the callback runs, so callers
                    // see the refreshed data. It is applied even when the response carries an
                    // error.
                    UpdateFromResponse(response);
                    callback(response.Error);
                });
            });
        }

        /// <summary>
        /// Loads the specified article.
        /// </summary>
        /// <param name="articleId">The <see cref="Article.Id">identifier</see> of the article.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void LoadArticle(string articleId, Action<Article> callback)
        {
            cache.LoadArticles(() =>
            {
                // A cached article is returned without checking its age. Use RefreshArticle to get
                // a fresh copy.
                var article = Articles.GetById(articleId);
                if (article != null)
                {
                    callback(article);
                    return;
                }

                // The refresh error is ignored. If the fetch fails, the lookup below returns null
                // and the callback gets null.
                RefreshArticle(articleId, error =>
                {
                    article = Articles.GetById(articleId);
                    callback(article);
                });
            });
        }

        /// <summary>
        /// Refreshes the details of the specified article.
        /// </summary>
        /// <param name="articleId">The <see cref="Article.Id">identifier</see> of the article.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void RefreshArticle(string articleId, Action<ServiceError> callback)
        {
            // Not forced, so a valid cached article is left unrefreshed.
            RefreshArticle(false, articleId, callback);
        }

        /// <summary>
        /// Refreshes the details of the specified article.
        /// </summary>
        /// <param name="force">Whether to ignore the time since the last refresh when determining whether to refresh.</param>
        /// <param name="articleId">The <see cref="Article.Id">identifier</see> of the article.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void RefreshArticle(bool force, string articleId, Action<ServiceError> callback)
        {
            cache.LoadArticles(() =>
            {
                // Same rule as for accounts: a valid cache and no force means a null error and no
                // request.
                if (!force && IsCachedArticleValid(articleId))
                {
                    callback(null);
                    return;
                }

                Execute(
                    onResponse => service.GetArticle(Session, articleId, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    }
                );
            });
        }

        /// <summary>Dismisses the specified visible notifications, removing them from the list of visible notifications.</summary>
        /// <param name="notifications">The visible notifications to dismiss.</param>
        /// <param name="fromInbox">Whether the notifications were dismissed specifically by the user from the inbox.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void DismissNotifications(IEnumerable<Notification> notifications, bool fromInbox, Action<ServiceError> callback)
        {
            // The ids are materialised once. An empty sequence still sends a request, with an
            // empty id list.
            var ids = notifications.Select(n => n.Id).ToArray();
            var request = new DismissNotificationsRequest
            {
                NotificationIds = ids,
                FromInbox = fromInbox
            };

            Execute(
                onResponse => service.DismissNotifications(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>Marks the specified notification as having been read.</summary>
        /// <param name="notification">The notification to mark as read.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void MarkNotificationAsRead(Notification notification, Action<ServiceError> callback)
        {
            // Sets a single NotificationId. MarkNotificationsAsRead below uses the same request
            // type with no id for the "all" case.
            var request = new MarkNotificationsAsReadRequest
            {
                NotificationId = notification.Id
            };

            Execute(
                onResponse => service.MarkNotificationsAsRead(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>Marks the specified notification as having been received.</summary>
        /// <param name="notification">The notification to mark as received.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void MarkNotificationAsReceived(Notification notification, Action<ServiceError> callback)
        {
            var request = new MarkNotificationAsReceivedRequest
            {
                NotificationId = notification.Id
            };

            Execute(
                onResponse => service.MarkNotificationAsReceived(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>Marks all articles as having been read.</summary>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void MarkArticlesAsRead(Action<ServiceError> callback)
        {
            // No ArticleId is set. Per its summary this marks all articles, while
            // MarkArticleAsRead sets one id.
            var request = new MarkArticleAsReadRequest();

            Execute(
                onResponse => service.MarkArticleAsRead(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>Marks all notifications as having been read.</summary>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void MarkNotificationsAsRead(Action<ServiceError> callback)
        {
            // No id is set. Per its summary this marks every notification as read, unlike
            // MarkNotificationAsRead, which sets one id.
            var request = new MarkNotificationsAsReadRequest();

            Execute(
                onResponse => service.MarkNotificationsAsRead(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>Marks all notifications as having been seen.</summary>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void MarkNotificationsAsSeen(Action<ServiceError> callback)
        {
            var request = new MarkNotificationsAsSeenRequest();

            Execute(
                onResponse => service.MarkNotificationsAsSeen(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>
        /// Loads the specified help topic.
        /// </summary>
        /// <param name="topicId">The <see cref="HelpTopic.Id">identifier</see> of the help topic.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void LoadHelpTopic(string topicId, Action<HelpTopic> callback)
        {
            cache.LoadHelpTopics(() =>
            {
                // As with articles, a cached topic is returned regardless of age.
                var topic = HelpTopics.GetById(topicId);
                if (topic != null)
                {
                    callback(topic);
                    return;
                }

                // The error is ignored. A failed fetch yields a null topic in the callback.
                RefreshHelpTopic(topicId, error =>
                {
                    topic = HelpTopics.GetById(topicId);
                    callback(topic);
                });
            });
        }

        /// <summary>
        /// Refreshes the details of the specified help topic.
        /// </summary>
        /// <param name="topicId">The <see cref="HelpTopic.Id">identifier</see> of the help topic.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void RefreshHelpTopic(string topicId, Action<ServiceError> callback)
        {
            // Not forced, so a valid cached topic is left unrefreshed.
            RefreshHelpTopic(false, topicId, callback);
        }

        /// <summary>
        /// Refreshes the details of the specified help topic.
        /// </summary>
        /// <param name="force">Whether to ignore the time since the last refresh when determining whether to refresh.</param>
        /// <param name="topicId">The <see cref="HelpTopic.Id">identifier</see> of the help topic.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void RefreshHelpTopic(bool force, string topicId, Action<ServiceError> callback)
        {
            cache.LoadHelpTopics(() =>
            {
                // A valid cache and no force means a null error and no request.
                if (!force && IsCachedHelpTopicValid(topicId))
                {
                    callback(null);
                    return;
                }

                Execute(
                    onResponse => service.GetHelpTopic(Session, topicId, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    }
                );
            });
        }

        /// <summary>Marks all messages as having been read.</summary>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void MarkMessagesAsRead(Action<ServiceError> callback)
        {
            var request = new MarkMessagesAsReadRequest();

            Execute(
                onResponse => service.MarkMessagesAsRead(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>Marks the specified support case as read.</summary>
        /// <param name="supportCase">The support case to mark as read.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void MarkSupportCaseAsRead(SupportCase supportCase, Action<ServiceError> callback)
        {
            var request = new MarkSupportCaseAsReadRequest
            {
                SupportCaseId = supportCase.Id
            };

            Execute(
                onResponse => service.MarkSupportCaseAsRead(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>
        /// Links the specified account to this one.
        /// </summary>
        /// <param name="account1">One of the <see cref="Account">accounts</see> to be linked.</param>
        /// <param name="account2">The other <see cref="Account">account</see> to be linked.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void LinkAccounts(Account account1, Account account2, Action<ServiceError> callback)
        {
            // Both accounts are sent as a pair. Which one is first is not significant in this
            // code.
            var request = new LinkAccountsRequest
            {
                AccountId1 = account1.Id,
                AccountId2 = account2.Id,
            };

            Execute(
                onResponse => service.LinkAccounts(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>
        /// Unlinks the specified link from this account.
        /// </summary>
        /// <param name="account">The <see cref="Account">account</see> to be unlinked.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void UnlinkAccounts(Account account, Action<ServiceError> callback)
        {
            var request = new UnlinkAccountsRequest
            {
                AccountId = account.Id
            };

            Execute(
                onResponse => service.UnlinkAccounts(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>Sets the specified account as having been read.</summary>
        /// <param name="account">The <see cref="Account">account</see> to mark as being read.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void MarkAccountAsRead(Account account, Action<ServiceError> callback)
        {
            var request = new MarkAccountAsReadRequest
            {
                AccountId = account.Id
            };

            Execute(
                onResponse => service.MarkAccountAsRead(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }
        /// <summary>Sets the specified help topic as having been read.</summary>
        /// <param name="topic">The <see cref="HelpTopic">help topic</see> to mark as being read.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void MarkHelpTopicAsRead(HelpTopic topic, Action<ServiceError> callback)
        {
            var request = new MarkHelpTopicAsReadRequest
            {
                TopicId = topic.Id
            };

            Execute(
                onResponse => service.MarkHelpTopicAsRead(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>
        /// Sets the specified article as having been read.
        /// </summary>
        /// <param name="article">The <see cref="Article">article</see> to mark as being read.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void MarkArticleAsRead(Article article, Action<ServiceError> callback)
        {
            var request = new MarkArticleAsReadRequest
            {
                ArticleId = article.Id
            };

            Execute(
                onResponse => service.MarkArticleAsRead(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>
        /// Sets the specified article as having been shared.
        /// </summary>
        /// <param name="article">The <see cref="Article">article</see> to mark as being shared.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void MarkArticleAsShared(Article article, Action<ServiceError> callback)
        {
            var request = new MarkArticleAsSharedRequest
            {
                ArticleId = article.Id
            };

            Execute(
                onResponse => service.MarkArticleAsShared(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>
        /// Sets the specified bill receipt as having been read.
        /// </summary>
        /// <param name="receipt">The <see cref="BillReceipt">receipt</see> to mark as read.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void MarkReceiptAsRead(BillReceipt receipt, Action<ServiceError> callback)
        {
            var request = new MarkReceiptAsReadRequest
            {
                ReceiptId = receipt.Id
            };

            Execute(
                onResponse => service.MarkReceiptAsRead(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>Clears the active payment account.</summary>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void ClearPrimaryBalance(Action<ServiceError> callback)
        {
            // Both nulls are cast to string so the call binds to the private id overload rather
            // than the Biller and Balance overload. Sending null ids is what clears the primary
            // balance.
            MarkBalanceAsPrimary((string)null, (string)null, callback);
        }

        /// <summary>
        /// Sets the specified balance as the active payment account.
        /// </summary>
        /// <param name="biller">The <see cref="Biller">service</see> of the balance to mark as primary.</param>
        /// <param name="balance">The <see cref="Balance">balance</see> to mark as primary.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void MarkBalanceAsPrimary(Biller biller, Balance balance, Action<ServiceError> callback)
        {
            MarkBalanceAsPrimary(biller.Id, balance.Id, callback);
        }

        /// <summary>
        /// A null service id and balance id are allowed here. ClearPrimaryBalance relies on them to
        /// clear the primary balance.
        /// </summary>
        private void MarkBalanceAsPrimary(string serviceId, string balanceId, Action<ServiceError> callback)
        {
            var request = new MarkBalanceAsPrimaryRequest
            {
                ServiceId = serviceId,
                BalanceId = balanceId
            };

            Execute(
                onResponse => service.MarkBalanceAsPrimary(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>
        /// Sets the specified bill as having been reviewed by the user.
        /// </summary>
        /// <param name="payable">The <see cref="Payable">bill or billstub</see> to mark as read.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void MarkServiceBillAsRead(Payable payable, Action<ServiceError> callback)
        {
            // Service bills are identified by ServiceId, and reminder bills by ReminderId below.
            // Both go through the same endpoint.
            var request = new MarkBillAsReadRequest
            {
                ServiceId = payable.BillerId,
                BillId = payable.Id,
            };

            Execute(
                onResponse => service.MarkBillAsRead(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>
        /// Sets the specified bill as having been reviewed by the user.
        /// </summary>
        /// <param name="biller">The <see cref="Biller">reminder</see> of the bill to mark as read.</param>
        /// <param name="bill">The <see cref="Bill">bill</see> to mark as read.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void MarkReminderBillAsRead(Biller biller, Bill bill, Action<ServiceError> callback)
        {
            // The reminder id is set instead of a service id, and that tells the two bill kinds
            // apart in the shared request.
            var request = new MarkBillAsReadRequest
            {
                ReminderId = biller.Id,
                BillId = bill.Id,
            };

            Execute(
                onResponse => service.MarkBillAsRead(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>
        /// This is the common path for every bill update. The response is applied before the
        /// callback, and the callback gets only the error.
        /// </summary>
        private void UpdateBill(UpdateBillRequest request, Action<ServiceError> callback)
        {
            Execute(
                onResponse => service.UpdateBill(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>
        /// Updates the specified bill.
        /// </summary>
        /// <param name="biller">The <see cref="Biller">reminder</see> of the bill to modify.</param>
        /// <param name="bill">The <see cref="Bill">bill</see> to modify.</param>
        /// <param name="amountDue">The amount due for the bill.</param>
        /// <param name="dueDate">The due date for the bill.</param>
        /// <param name="updateFutureBills">Whether future bills should be updated as well.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void UpdateReminderBill(Biller biller, Bill bill, decimal? amountDue, DateTime? dueDate, bool updateFutureBills, Action<ServiceError> callback)
        {
            // A null amount or date is passed through as null. ToDateString receives the nullable
            // date directly.
            var request = new UpdateBillRequest
            {
                ReminderId = biller.Id,
                BillId = bill.Id,
                AmountDue = amountDue,
                DueDate = ToDateString(dueDate),
                UpdateFuture = updateFutureBills
            };

            UpdateBill(request, callback);
        }

        /// <summary>
        /// Updates the specified billstub.
        /// </summary>
        /// <param name="biller">The <see cref="Biller">reminder</see> of the bill to modify.</param>
        /// <param name="billstub">The <see cref="Billstub">billstub</see> to modify.</param>
        /// <param name="amountDue">The amount due for the bill.</param>
        /// <param name="dueDate">The due date for the bill.</param>
        /// <param name="updateFutureBills">Whether future bills should be updated as well.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void UpdateReminderBillstub(Biller biller, Billstub billstub, decimal? amountDue, DateTime? dueDate, bool updateFutureBills, Action<ServiceError> callback)
        {
            // The billstub id is used instead of a bill id. The request is otherwise the same as
            // for UpdateReminderBill.
            var request = new UpdateBillRequest
            {
                ReminderId = biller.Id,
                BillstubId = billstub.Id,
                AmountDue = amountDue,
                DueDate = ToDateString(dueDate),
                UpdateFuture = updateFutureBills
            };

            UpdateBill(request, callback);
        }

        /// <summary>
        /// Sends the pending planned changes of the specified shard.
        /// </summary>
        /// <param name="range">The shard range</param>
        /// <param name="shard">The shard whose pending changes are sent.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void CommitBillPlannedUpdates(ShardRange range, Shard shard, Action callback)
        {
            // With nothing queued for this shard, the callback runs at once and no request is
            // sent. Committing twice in a row is therefore harmless.
            if (!pendingPlannedUpdates.TryGetValue(shard.Id, out BillPlannedUpdate update))
            {
                callback();
                return;
            }

            // The entry is removed before the request is sent, not after it succeeds. If the send
            // fails, the queued amount and date are put back for a later commit.
            // Edits made while the request is in flight start a fresh entry.
            pendingPlannedUpdates.Remove(shard.Id);

            // Only the planned fields are sent. Amount or date may be null here when only one of
            // them was queued.
            var request = new UpdateBillRequest
            {
                ServiceId = update.ServiceId,
                ReminderId = update.ReminderId,
                BillId = update.BillId,
                BillstubId = update.BillstubId,
                PlannedAmount = update.PlannedAmount,
                PlannedDate = ToDateString(update.PlannedDate)
            };

            // Completion always reaches the caller's callback, but no error is passed on. A failed
            // send skips the cache update and queues the change again for the next commit.
            UpdateBill(request, error =>
            {
                // The cached shard is written back only on success. On failure the cache keeps its
                // previous copy, while the in-memory shard still shows the local edit.
                if (error == null)
                    cache.UpdateShard(range, shard);
                else if (!pendingPlannedUpdates.TryGetValue(shard.Id, out BillPlannedUpdate newer))
                    pendingPlannedUpdates[shard.Id] = update;
                else
                {
                    newer.PlannedAmount = newer.PlannedAmount ?? update.PlannedAmount;
                    newer.PlannedDate = newer.PlannedDate ?? update.PlannedDate;
                }
                callback();
            });
        }

        /// <summary>
        /// Toggles back and forth the request for a payment confirmation on the specified bill.
        /// </summary>
        /// <param name="payable">The <see cref="Payable">bill or billstub</see> to modify.</param>
        /// <param name="requested">Whether to request payment confirmation or not.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void UpdateBillPaymentConfirmationRequested(Payable payable, bool requested, Action<ServiceError> callback)
        {
            // Only the confirmation flag and ids are set. Other fields stay unset, so this does
            // not touch planned values.
            var request = new UpdateBillRequest
            {
                BillId = payable.Id,
                PaymentConfirmationRequested = requested,
                ServiceId = payable.BillerId
            };

            UpdateBill(request, callback);
        }

        /// <summary>
        /// Queues the new amount and applies it to the shard at once, so the screen shows it before
        /// the server has it. Nothing is sent until CommitBillPlannedUpdates runs for this shard.
        /// The range is not used here, because the amount does not affect where the shard sits.
        /// </summary>
        public void UpdateBillPlannedAmount(ShardRange range, Shard shard, decimal plannedAmount)
        {
            // The queue is updated before the shard fields. The queued update reads the shard's
            // ids, not the planned values, so this order does not change what gets sent.
            EnqueueBillPlannedUpdate(shard, plannedAmount: plannedAmount);
            // Active billstub shards keep their planned values in the billstub fields. Every other
            // shard type uses the bill fields.
            if (shard.Type == ShardType.BillstubActive)
            {
                shard.BillstubPlannedAmount = plannedAmount;
            }
            else
            {
                shard.BillPlannedAmount = plannedAmount;
            }
        }

        /// <summary>
        /// Same queuing as for the amount, but a date change can move the shard within the range or
        /// out of it. The range is therefore updated as well.
        /// </summary>
        public void UpdateBillPlannedDate(ShardRange range, Shard shard, DateTime plannedDate)
        {
            EnqueueBillPlannedUpdate(shard, plannedDate: plannedDate);
            if (shard.Type == ShardType.BillstubActive)
            {
                shard.BillstubPlannedDate = plannedDate;
            }
            else
            {
                shard.BillPlannedDate = plannedDate;
            }

            // The range membership test runs after the new date is set, so it uses the updated
            // value.
            if (range.InRange(shard))
            {
                // If the shard is already listed, it is moved rather than added again, which
                // avoids a duplicate entry. Move re-sorts by the new date.
                if (range.Shards.Contains(shard))
                {
                    range.Shards.Move(shard);
                }
                else
                {
                    range.Shards.Add(shard);
                }
            }
            else
            {
                // A date outside the range takes the shard out of the list. The edit stays queued
                // and is still sent on commit.
                range.Shards.Remove(shard);
            }
        }

        /// <summary>
        /// Merges edits into one pending update per shard id, so several amount and date changes
        /// before a commit become a single request. For example, amount 50 and then date 3 June
        /// give one update carrying both. Passing null for a value keeps whatever was queued
        /// earlier instead of clearing it.
        /// </summary>
        private void EnqueueBillPlannedUpdate(Shard shard, decimal? plannedAmount = null, DateTime? plannedDate = null)
        {
            if (!pendingPlannedUpdates.TryGetValue(shard.Id, out BillPlannedUpdate update))
            {
                // ServiceId and ReminderId are taken only when the entry is first created. Later
                // edits to the same shard do not refresh them.
                pendingPlannedUpdates[shard.Id] = update = new BillPlannedUpdate
                {
                    ServiceId = shard.ServiceId,
                    ReminderId = shard.ReminderId
                };
            }

            // Bill and billstub ids only ever overwrite a queued value and never clear one. A
            // shard without an id leaves the earlier id in place.
            if (shard.BillId != null)
            {
                update.BillId = shard.BillId;
            }

            if (shard.BillstubId != null)
            {
                update.BillstubId = shard.BillstubId;
            }

            // A later amount replaces an earlier queued amount. Only the last value before the
            // commit is sent.
            if (plannedAmount != null)
            {
                update.PlannedAmount = plannedAmount;
            }

            if (plannedDate != null)
            {
                update.PlannedDate = plannedDate;
            }
        }

        /// <summary>
        /// Updates the specified bill's planned account.
        /// </summary>
        /// <param name="payable">The <see cref="Payable">bill or billstub</see> to modify.</param>
        /// <param name="plannedAccount">The <see cref="PayableAccount">planned account</see> to update the bill with.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void UpdateBillPlannedAccount(Payable payable, PayableAccount plannedAccount, Action<ServiceError> callback)
        {
            // Sends the planned account immediately, unlike the shard-based planned edits, which
            // wait for a commit.
            var request = new UpdateBillRequest
            {
                ServiceId = payable.BillerId,
                BillId = payable.Id,
                PlannedAccountId = plannedAccount.AccountId
            };

            UpdateBill(request, callback);
        }

        /// <summary>
        /// Updates the specified bill's planned amount.
        /// </summary>
        /// <param name="payable">The <see cref="Payable">bill or billstub</see> to modify.</param>
        /// <param name="plannedAmount">The <see cref="PayableAmount">planned amount</see> to update the bill with.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void UpdateBillPlannedAmount(Payable payable, PayableAmount plannedAmount, Action<ServiceError> callback)
        {
            // Sent immediately. It does not touch the pending shard queue, so a later commit for
            // the same bill can overwrite this amount.
            var request = new UpdateBillRequest
            {
                ServiceId = payable.BillerId,
                BillId = payable.Id,
                PlannedAmount = plannedAmount.Amount
            };

            UpdateBill(request, callback);
        }

        /// <summary>
        /// Updates the specified bill's planned date.
        /// </summary>
        /// <param name="payable">The <see cref="Payable">bill or billstub</see> to modify.</param>
        /// <param name="plannedDate">The <see cref="PayableDate">planned date</see> to update the bill with.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void UpdateBillPlannedDate(Payable payable, PayableDate plannedDate, Action<ServiceError> callback)
        {
            // Sent immediately and independently of the pending shard queue.
            var request = new UpdateBillRequest
            {
                ServiceId = payable.BillerId,
                BillId = payable.Id,
                PlannedDate = ToDateString(plannedDate.Date)
            };

            UpdateBill(request, callback);
        }

        /// <summary>
        /// Updates the planned amount and date of the specified bill.
        /// </summary>
        /// <param name="payable">The <see cref="Payable">bill or billstub</see> to update with the provided amount.</param>
        /// <param name="plannedAmount">The planned amount to update the bill with.</param>
        /// <param name="plannedDate">The planned date to update the bill with.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void UpdateBillAutomaticDetails(Payable payable, decimal plannedAmount, DateTime plannedDate, Action<ServiceError> callback)
        {
            // Amount and date go out in one request, so both are applied together.
            var request = new UpdateBillRequest
            {
                ServiceId = payable.BillerId,
                BillId = payable.Id,
                PlannedAmount = plannedAmount,
                PlannedDate = ToDateString(plannedDate)
            };

            UpdateBill(request, callback);
        }

        /// <summary>Marks the specified reminder as having been read.</summary>
        /// <param name="biller">The reminder to mark as read.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void MarkReminderAsRead(Biller biller, Action<ServiceError> callback)
        {
            var request = new MarkReminderAsReadRequest
            {
                ReminderId = biller.Id
            };

            Execute(
                onResponse => service.MarkReminderAsRead(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>Archives the specified service.</summary>
        /// <param name="biller">The service to archive.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void ArchiveService(Biller biller, Action<ServiceError> callback)
        {
            var request = new ArchiveServiceRequest
            {
                ServiceId = biller.Id
            };

            Execute(
                onResponse => service.ArchiveService(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>Archives the specified reminder.</summary>
        /// <param name="biller">The reminder to archive.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void ArchiveReminder(Biller biller, Action<ServiceError> callback)
        {
            var request = new ArchiveReminderRequest
            {
                ReminderId = biller.Id
            };

            Execute(
                onResponse => service.ArchiveReminder(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>Archives the specified payday.</summary>
        /// <param name="payday">The payday to archive.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void ArchivePayday(Payday payday, Action<ServiceError> callback)
        {
            var request = new ArchivePaydayRequest
            {
                PaydayId = payday.Id
            };

            Execute(
                onResponse => service.ArchivePayday(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>Marks the specified reminder service suggestion as having been read.</summary>
        /// <param name="biller">The suggestion to mark as read.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void MarkSuggestionAsRead(Biller biller, Action<ServiceError> callback)
        {
            // The biller id is sent as the suggestion id.
            var request = new MarkSuggestionAsReadRequest
            {
                SuggestionId = biller.Id
            };

            Execute(
                onResponse => service.MarkSuggestionAsRead(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>Marks the specified biller as having been read.</summary>
        /// <param name="biller">The biller to mark as read.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void MarkServiceAsRead(Biller biller, Action<ServiceError> callback)
        {
            var request = new MarkServiceAsReadRequest
            {
                ServiceId = biller.Id
            };

            Execute(
                onResponse => service.MarkServiceAsRead(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>Marks the specified biller sub-service as having been read.</summary>
        /// <param name="biller">The biller to which the sub-service belongs.</param>
        /// <param name="subService">The sub-service to mark as read.</param>
        /// <param name="callback">The action to perform once this request completes.</param>
        public void MarkSubServiceAsRead(Biller biller, SubService subService, Action<ServiceError> callback)
        {
            // Both ids are needed, because the sub-service is addressed within its biller.
            var request = new MarkSubServiceAsReadRequest
            {
                ServiceId = biller.Id,
                SubServiceId = subService.Id
            };

            Execute(
                onResponse => service.MarkSubServiceAsRead(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }
    }
}
