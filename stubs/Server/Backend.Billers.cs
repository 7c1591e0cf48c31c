// Stands in for the backend's billers: linked services and their sync with the biller's website (Data/billers.json),
// sub-services, bills, balances, payments and receipts with their follow-ups, statements, suggestions, coupons and tips.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Dorladex.Server
{
    internal sealed partial class Backend
    {
        private JObject Biller(User user, string id, string type)
        {
            var biller = Find(user["Billers"], id, "Biller");
            if (type != null && !Is(biller["Type"], type))
                throw new ApiException("ResourceNotFound", "Biller " + id + " is not a " + type.Substring(type.IndexOf('.') + 1).ToLowerInvariant() + ".");
            return biller;
        }

        private bool IsSuggestion(JObject biller) => Is(biller["Type"], "BillerType.Suggestion") || Is(biller["Type"], "BillerType.UserSuggestion") || IsCategorySuggestion(biller);

        /// <summary>A category the first run asks the user about (Insurance; Suggested in the new first run): it stays until the first run clears it, marked Released once answered.</summary>
        private bool IsCategorySuggestion(JObject biller) => Is(biller["Type"], "BillerType.Insurance") || Is(biller["Type"], "BillerType.Suggested");

        private JObject Suggestion(User user, string id)
        {
            var biller = Find(user["Billers"], id, "Suggestion");
            return IsSuggestion(biller) ? biller : throw new ApiException("ResourceNotFound", "Biller " + id + " is not a suggestion.");
        }

        /// <summary>The Service form of a linked biller (ServiceType.Biller).</summary>
        private static JObject AsService(JObject biller)
        {
            var service = Out(biller);
            service["Type"] = 1;
            return service;
        }

        private JObject NewBiller(User user, string type, JObject record, string nickname, long? category, string websiteUrl)
        {
            var name = (string)record?["Name"] ?? nickname;
            var site = (string)record?["WebsiteUrl"] ?? websiteUrl;
            var contacts = new JArray();
            if (record?["Phone"] != null)
                contacts.Add(O(new { Type = E("ContactType.CallCustomerSupport"), Value = "tel:" + record["Phone"] }));
            if (site != null)
            {
                contacts.Add(O(new { Type = E("ContactType.ViewWebsite"), Value = site }));
                if (record != null)
                    foreach (var (kind, path) in new[] { ("Login", "/login"), ("ResetPassword", "/forgot"), ("CreateAccount", "/join") })
                        contacts.Add(O(new { Type = E("ContactType." + kind), Value = site + path }));
            }
            var biller = O(new
            {
                Id = NewId("bl"),
                Type = E(type),
                RecordId = (string)record?["Id"],
                LogoId = (string)record?["Id"],
                Name = name,
                Nickname = nickname,
                DisplayName = nickname ?? name,
                Category = category ?? (record != null ? E("BillerCategory." + record["Category"]) : E("BillerCategory.Other")),
                SyncStatus = E("SyncStatus.None"),
                SyncExtendedStatus = 0,
                Archived = false,
                Read = false,
                Detailed = true,
                AutoPayType = E("AutoPayType.None"),
                AutoPayAmountType = E("AutoPayAmountType.Unknown"),
                AutoPayDateType = E("AutoPayDateType.Unknown"),
                ProofsValidCount = 0,
                ProofsValidTotal = 0,
                Settings = new
                {
                    PaperlessEnabled = (bool?)user.Settings["EnrolledInStatements"] ?? false,
                    MinimumPaymentAmount = 1.00m,
                    VirtualCardPaymentAllowed = record != null && (decimal)record["CardFeePercent"] == 0,
                    DocumentsSupported = record != null,
                },
                SupportedPaymentTypes = new[] { "Checking", "Savings", "Visa", "MasterCard", "Discover", "AmericanExpress" }.Select(p => E("RecordPaymentType." + p)),
                Contacts = contacts,
                Created = D(Now),
                Updated = D(Now),
            });
            foreach (var list in new[] { "UnpaidBills", "PaidBills", "EmptyBills", "Payments", "Balances", "SubServices", "Documents", "Billstubs" })
                biller[list] = new JArray();
            return biller;
        }

        private object AddService(Ctx c)
        {
            var record = Record(c.Need("Id")) ?? throw new ApiException("ResourceNotFound", "Biller " + c.S("Id") + " is not in the catalogue.");
            var proofs = (c.Body["Proofs"] as JArray ?? new JArray()).Select(p => (string)p).ToArray();
            if (proofs.Length < 2 || proofs.Any(string.IsNullOrWhiteSpace))
                throw new ApiException("ProofInvalid", "Enter the username and password you use on " + record["Name"] + "'s website.");
            if (c.User["Billers"].Any(b => Is(b["Type"], "BillerType.Service") && (string)b["RecordId"] == (string)record["Id"] && string.Equals((string)b["Username"], proofs[0], StringComparison.OrdinalIgnoreCase)))
                throw new ApiException("ResourceAlreadyExists", record["Name"] + " is already linked with " + proofs[0] + ".");
            var biller = NewBiller(c.User, "BillerType.Service", record, null, null, null);
            biller["Username"] = proofs[0];
            biller["ProofsValidTotal"] = 1;
            c.User.Proofs[(string)biller["Id"]] = proofs;
            c.User["Billers"].Add(biller);
            var replaced = c.User["Billers"].Where(b => IsSuggestion(b) && ((string)b["Id"] == c.S("SuggestionId") || (string)b["RecordId"] == (string)record["Id"])).ToList();
            c.User["Billers"].RemoveAll(replaced.Contains);
            StartSync(c.User, biller);
            return R("BillersAdded", new[] { biller }, "BillersRemoved", replaced.Count > 0 ? replaced : null, "AccountsAdded", AccountsAdded(c.User), "ShardsInvalidated", true);
        }

        private object UpdateService(Ctx c)
        {
            var biller = Biller(c.User, c.Id, "BillerType.Service");
            if (c.Body["Nickname"] != null)
            {
                var nickname = string.IsNullOrWhiteSpace(c.S("Nickname")) ? null : c.S("Nickname").Trim();
                if (nickname != null && nickname.Length > 64)
                    throw new ApiException("InputInvalid", "The nickname is longer than 64 characters.");
                biller["Nickname"] = nickname;
                biller["DisplayName"] = nickname ?? (string)biller["Name"];
            }
            if (c.Body["Proofs"] is JArray given && given.Count > 0)
            {
                var proofs = given.Select(p => (string)p).ToArray();
                if (proofs.Length < 2 || proofs.Any(string.IsNullOrWhiteSpace))
                    throw new ApiException("ProofInvalid", "Enter the username and password for this biller's website.");
                c.User.Proofs[c.Id] = proofs;
                biller["Username"] = proofs[0];
                StartSync(c.User, biller);
            }
            return R("BillersUpdated", new[] { Set(biller, "Updated", D(Now)) }, "AccountsAdded", AccountsAdded(c.User), "ShardsInvalidated", true);
        }

        private object RemoveBiller(Ctx c, string type)
        {
            var biller = type != null ? Biller(c.User, c.Id, type) : Suggestion(c.User, c.Id);
            c.User["Billers"].Remove(biller);
            c.User.Proofs.Remove(c.Id);
            var accounts = c.User["Accounts"].Where(a => (string)a["ServiceId"] == c.Id).ToList();
            c.User["Accounts"].RemoveAll(accounts.Contains);
            return R("BillersRemoved", new[] { biller }, "AccountsRemoved", accounts.Count > 0 ? accounts : null, "ShardsInvalidated", true, "BalanceShardsInvalidated", true);
        }

        // ---- sync ----

        private JObject StartSync(User user, JObject biller)
        {
            if (!user.Proofs.ContainsKey((string)biller["Id"]))
                throw new ApiException("OperationNotAllowed", biller["DisplayName"] + " has no website login to sync with.");
            biller["SyncStatus"] = E("SyncStatus.Syncing");
            biller["SyncStarted"] = D(Now);
            biller["_SyncDue"] = D(Now + SyncDuration);
            if (SyncDuration <= TimeSpan.Zero)
                CompleteSync(user, biller);
            return Set(biller, "Updated", D(Now));
        }

        /// <summary>Signs in to the biller's website (Data/billers.json) with the stored login and takes what it shows.</summary>
        private void CompleteSync(User user, JObject biller)
        {
            biller.Remove("_SyncDue");
            var id = (string)biller["Id"];
            var proofs = user.Proofs[id];
            var site = sites.Cast<JObject>().FirstOrDefault(s => (string)s["RecordId"] == (string)biller["RecordId"] && string.Equals((string)s["Username"], proofs[0], StringComparison.OrdinalIgnoreCase));
            biller["LastSyncAttempted"] = D(Now);
            if (site == null || (string)site["Password"] != proofs[1])
            {
                biller["SyncStatus"] = E("SyncStatus.CredentialsInvalid");
                biller["ProofsValidCount"] = 0;
                Notify(user, "Sync", "Error", "Couldn't sign in to " + biller["DisplayName"], "The username or password was not accepted. Update them to keep your bills current.", "/services/" + id + "/update", biller);
                Touch(user, biller);
                return;
            }
            if ((bool?)site["Locked"] == true)
            {
                biller["SyncStatus"] = E("SyncStatus.Locked");
                Notify(user, "Sync", "Error", biller["DisplayName"] + " locked your account", "Unlock it on the biller's website, then sync again.", "/services/" + id, biller);
                Touch(user, biller);
                return;
            }

            biller["SyncStatus"] = E("SyncStatus.Success");
            biller["LastSynced"] = D(Now);
            biller["ProofsValidCount"] = biller["ProofsValidTotal"] = 1;
            var record = Record((string)biller["RecordId"]);
            foreach (JObject account in site["Accounts"])
            {
                var subId = id + (string)account["Id"];
                var subType = (string)account["Type"];
                var sub = Items(biller, "SubServices").FirstOrDefault(s => (string)s["Id"] == subId);
                if (sub == null)
                {
                    sub = O(new
                    {
                        Id = subId,
                        Type = E("SubServiceType." + subType),
                        ServiceName = (string)account["Name"],
                        BillName = subType != "Balance" ? (string)account["Bills"]?.FirstOrDefault()?["Name"] : null,
                        BalanceName = account["Balance"] != null ? (string)account["Name"] : null,
                        Hidden = false,
                        BalanceHidden = false,
                        ShowAutoPayUpsell = subType != "Balance",
                        PaidBillNotificationsDisabled = false,
                        // An account that the site shows paid automatically by the user's bank.
                        BankAutomaticPaymentEnabled = (bool?)account["BankAutomatic"] ?? false,
                        AutoPayType = E("AutoPayType.None"),
                        AutoPayAmountType = E("AutoPayAmountType.Unknown"),
                        AutoPayDateType = E("AutoPayDateType.Unknown"),
                        BillCategory = record != null ? E("BillCategory." + record["Category"]) : 0,
                        Created = D(Now),
                    });
                    List(biller, "SubServices").Add(sub);
                    sub = Items(biller, "SubServices").Last();
                }
                sub["Synced"] = sub["Updated"] = D(Now);
                sub["_ZipCode"] = account["ZipCode"];
                biller["Number"] = biller["Number"] ?? account["Number"];

                foreach (JObject found in account["Bills"] ?? new JArray())
                {
                    var billId = subId + (string)found["Id"];
                    var due = Today.AddDays((int)found["DueInDays"]);
                    var known = FindBillOrNull(biller, billId);
                    if (known.Bill != null)
                    {
                        if (known.List == "UnpaidBills")
                        {
                            known.Bill["AmountDue"] = found["AmountDue"];
                            known.Bill["MinimumDue"] = found["MinimumDue"];
                        }
                        continue;
                    }
                    var bill = NewBill(billId, subId, (string)found["Name"], (decimal)found["AmountDue"], Money(found["MinimumDue"]), due);
                    bill["BankAutomaticPaymentEnabled"] = sub["BankAutomaticPaymentEnabled"];
                    // A payment the site shows pending, of unknown origin: the user is asked whether it is theirs.
                    bill["_PaymentPending"] = (bool?)found["PaymentPending"] ?? false;
                    List(biller, "Documents").Add(O(new { Id = billId + "d", Name = found["Name"] + " (" + due.ToString("MMM yyyy", CultureInfo.InvariantCulture) + ")", SubServiceId = subId, Date = D(due.AddDays(-21)) }));
                    if (found["PaidInDays"] != null)
                    {
                        var paidDate = Today.AddDays((int)found["PaidInDays"]);
                        List(biller, "Payments").Add(O(new
                        {
                            Id = NewId("py"),
                            Status = E("PaymentStatus.Synced"),
                            AmountPaid = (decimal)found["AmountDue"],
                            AmountPaidIncludingFees = (decimal)found["AmountDue"],
                            FeesPaid = 0m,
                            PaidDate = D(paidDate),
                            BillId = billId,
                            BillName = (string)found["Name"],
                            SubServiceId = subId,
                            ConfirmationNumber = (string)found["ConfirmationNumber"],
                            PaidVia = E("BillPaidVia.None"),
                            Created = D(Now),
                            Updated = D(Now),
                            _By = "site",
                        }));
                        bill["Status"] = E("BillStatus.Paid");
                        bill["PaidDate"] = D(paidDate);
                        List(biller, "PaidBills").Add(bill);
                        continue;
                    }
                    List(biller, "UnpaidBills").Add(bill);
                    Notify(user, "UnpaidBill", "Normal", "New bill from " + biller["DisplayName"],
                        ((decimal)found["AmountDue"]).ToString("C", CultureInfo.GetCultureInfo("en-US")) + " due " + due.ToString("MMM d", CultureInfo.InvariantCulture), "/services/" + id + "/bills/" + billId, biller, bill);
                    if (Is(sub["AutoPayType"], "AutoPayType.Prism"))
                        AutoPay(user, biller, sub, (JObject)List(biller, "UnpaidBills").Last);
                }

                if (subType != "Balance" && !Items(biller, "EmptyBills").Any(b => (string)b["SubServiceId"] == subId))
                    List(biller, "EmptyBills").Add(O(new { Id = subId + "any", SubServiceId = subId, Name = "Pay any amount", DisplayName = "Pay any amount", Status = E("BillStatus.New"), AmountDue = 0m, Dismissed = false, Skipped = false, Created = D(Now), Updated = D(Now), Payments = new JArray() }));

                if (account["Balance"] is JObject shown)
                {
                    var balanceId = subId + "bal";
                    var balance = Items(biller, "Balances").FirstOrDefault(b => (string)b["Id"] == balanceId);
                    if (balance == null)
                    {
                        List(biller, "Balances").Add(O(new { Id = balanceId, Name = (string)account["Name"], DisplayName = (string)account["Name"], SubServiceId = subId, Primary = !Items(biller, "Balances").Any() }));
                        balance = Items(biller, "Balances").Last();
                    }
                    balance["Type"] = E("BalanceType." + (string)shown["Type"]);
                    balance["Outstanding"] = shown["Outstanding"];
                    balance["Available"] = shown["Available"];
                    balance["Credit"] = shown["Credit"];
                    balance["Synced"] = balance["Updated"] = D(Now);
                    sub["BalanceId"] = balanceId;
                    var kind = (string)shown["Type"];
                    if (kind == "Checking" || kind == "Savings")
                        SyncedBankAccount(user, biller, account, balance, kind);
                }
            }
            Touch(user, biller);
        }

        /// <summary>A bank balance found on the website shows as a balance-only account of the user's.</summary>
        private void SyncedBankAccount(User user, JObject biller, JObject found, JObject balance, string kind)
        {
            var id = (string)balance["Id"] + "ac";
            var account = user["Accounts"].FirstOrDefault(a => (string)a["Id"] == id);
            if (account == null)
            {
                account = O(new
                {
                    Id = id,
                    Type = E("AccountType.Bank"),
                    Subtype = E("AccountSubtype." + kind),
                    FundingType = E("AccountFundingType.Debit"),
                    // Only its balance is known: the user completes its numbers to pay from it.
                    Status = E("AccountStatus.Partial"),
                    Name = (string)found["Name"],
                    DisplayName = biller["DisplayName"] + " " + found["Name"],
                    Number = (string)found["Number"],
                    AccountNumber = Mask((string)found["Number"]),
                    ServiceId = (string)biller["Id"],
                    RecordId = (string)biller["RecordId"],
                    LogoId = (string)biller["LogoId"],
                    Hidden = false,
                    Read = false,
                    Detailed = true,
                    Created = D(Now),
                    _BalanceOnly = true,
                    _Added = true,
                });
                // The bank reports its holder: the user, with the user's name and address.
                var holder = (JObject)user.Settings["Profile"];
                foreach (var key in new[] { "Address1", "Address2", "City", "State", "ZipCode" })
                    account[key] = holder[key];
                account["AccountHoldersName"] = holder["Name"];
                user["Accounts"].Add(account);
            }
            account["Available"] = balance["Available"];
            account["BalanceSynced"] = D(Now);
            account["SyncStatus"] = E("SyncStatus.Success");
            account["BalanceSyncStatusCode"] = E("SyncStatusCode.Success");
            account["Updated"] = D(Now);
        }

        /// <summary>The accounts syncs added that no reply has reported yet (as AccountsAdded), marked reported.</summary>
        private static List<JObject> AccountsAdded(User user)
        {
            var added = user["Accounts"].Where(a => a.Remove("_Added")).ToList();
            return added.Count > 0 ? added : null;
        }

        private JObject NewBill(string id, string subServiceId, string name, decimal amountDue, decimal? minimumDue, DateTime due) => O(new
        {
            Id = id,
            SubServiceId = subServiceId,
            Name = name,
            DisplayName = name,
            Status = E(due < Today ? "BillStatus.Past" : "BillStatus.Current"),
            AmountDue = amountDue,
            MinimumDue = minimumDue,
            // What the user plans to pay starts at the amount due (the client falls back the same way).
            PlannedAmount = amountDue,
            DueDate = D(due),
            Dismissed = false,
            Skipped = false,
            Read = false,
            Payments = new JArray(),
            Created = D(Now),
            Updated = D(Now),
        });

        private static (JObject Bill, string List) FindBillOrNull(JObject biller, string billId)
        {
            foreach (var list in new[] { "UnpaidBills", "PaidBills", "EmptyBills" })
            {
                var bill = Items(biller, list).FirstOrDefault(b => (string)b["Id"] == billId);
                if (bill != null)
                    return (bill, list);
            }
            return (null, null);
        }

        private static (JObject Bill, string List) FindBill(JObject biller, string billId)
        {
            var found = FindBillOrNull(biller, billId);
            return found.Bill != null ? found : throw new ApiException("ResourceNotFound", "Bill " + billId + " was not found.");
        }

        private static void MoveBill(JObject biller, JObject bill, string from, string to)
        {
            List(biller, from).Remove(bill);
            List(biller, to).Add(bill);
        }

        /// <summary>Recomputes what follows from a biller's payments: each bill's payments, status and paid amount, and the biller's last and next payment.</summary>
        private void Touch(User user, JObject biller)
        {
            var payments = Items(biller, "Payments").Where(p => !Is(p["Status"], "PaymentStatus.Canceled")).ToList();
            foreach (var bill in Items(biller, "UnpaidBills").Concat(Items(biller, "PaidBills")).Concat(Items(biller, "EmptyBills")).ToList())
                bill["Payments"] = new JArray(payments.Where(p => (string)p["BillId"] == (string)bill["Id"]).Select(p => p.DeepClone()));

            foreach (var bill in Items(biller, "UnpaidBills").ToList())
            {
                var mine = payments.Where(p => (string)p["BillId"] == (string)bill["Id"]).ToList();
                var done = mine.Where(p => Date(p, "PaidDate") <= Today).ToList();
                var coming = mine.Where(p => Date(p, "PaidDate") > Today).OrderBy(p => Date(p, "PaidDate")).ToList();
                decimal paid = done.Sum(p => (decimal)p["AmountPaid"]);
                bill["AmountPaid"] = paid > 0 ? (JToken)paid : JValue.CreateNull();
                bill["ScheduledDate"] = coming.Count > 0 ? p0(coming) : JValue.CreateNull();
                if (coming.Count > 0)
                    bill["PlannedAmount"] = coming.Sum(p => (decimal)p["AmountPaid"]);
                var owed = Money(bill["MinimumDue"]) ?? (decimal)bill["AmountDue"];
                if (paid > 0 && paid >= owed)
                {
                    bill["Status"] = E("BillStatus.Paid");
                    bill["PaidDate"] = D(done.Max(p => Date(p, "PaidDate")));
                    MoveBill(biller, bill, "UnpaidBills", "PaidBills");
                }
                else if (coming.Count > 0)
                    bill["Status"] = E(coming.Any(p => Is(p["PaidVia"], "BillPaidVia.AutoPay")) ? "BillStatus.ScheduledAutomatic" : "BillStatus.Scheduled");
                else if (paid > 0)
                    bill["Status"] = E("BillStatus.Partial");
                else if ((bool?)bill["_PaymentPending"] == true && (bool?)bill["PaidPaymentPendingConfirmed"] != true)
                    bill["Status"] = E("BillStatus.Pending");
                else
                    bill["Status"] = E(Date(bill, "DueDate") < Today ? "BillStatus.Past" : "BillStatus.Current");
            }
            foreach (var bill in Items(biller, "PaidBills").Where(b => !(bool)b["Dismissed"]))
                bill["AmountPaid"] = payments.Where(p => (string)p["BillId"] == (string)bill["Id"]).Sum(p => (decimal)p["AmountPaid"]);

            var last = payments.Where(p => Date(p, "PaidDate") <= Today).OrderByDescending(p => Date(p, "PaidDate")).FirstOrDefault();
            biller["LastPaidDate"] = last?["PaidDate"];
            biller["LastPaidAmount"] = last?["AmountPaid"];
            biller["LastPaidFees"] = last?["FeesPaid"];
            var nextPayment = payments.Where(p => Date(p, "PaidDate") > Today).OrderBy(p => Date(p, "PaidDate")).FirstOrDefault();
            biller["LastScheduledDate"] = nextPayment?["PaidDate"];
            biller["LastScheduledAmount"] = nextPayment?["AmountPaid"];
            if (Is(biller["Type"], "BillerType.Reminder"))
                Reminded(biller);
            biller["Updated"] = D(Now);
        }

        private static JToken p0(List<JObject> payments) => payments[0]["PaidDate"];

        // ---- paying ----

        /// <summary>The fee a card payment to this biller carries (Percent is a fraction), as PaymentOption.Fees lists it.</summary>
        private JObject[] CardFees(JObject record)
        {
            var percent = ((decimal?)record?["CardFeePercent"] ?? 0m) / 100m;
            return percent > 0 ? new[] { O(new { Type = E("FeeType.Card"), Name = "Card fee", Value = 0m, Percent = percent, Ceiling = false }) } : new JObject[0];
        }

        private decimal FeesOf(JObject record, JObject account, decimal amount) =>
            Is(account?["Type"], "AccountType.Card") ? CardFees(record).Sum(f => Math.Round((decimal)f["Value"] + amount * (decimal)f["Percent"], 2)) : 0m;

        /// <summary>How this bill can be paid: one option per kind of bank account and card, and coupons; amounts and dates to offer.</summary>
        private object GetPaymentOptions(Ctx c)
        {
            var biller = Biller(c.User, c.Need("ServiceId"), "BillerType.Service");
            var (bill, _) = FindBill(biller, c.Need("BillId"));
            if (c.S("PaymentId") != null)
                Find(Items(biller, "Payments"), c.S("PaymentId"), "Payment");
            var record = Record((string)biller["RecordId"]);
            var options = new List<JObject>();
            foreach (var bank in new[] { "Checking", "Savings" })
                options.Add(O(new { Type = E("PaymentOptionType.BankOnly"), Subtype = E("AccountSubtype." + bank), FundingType = E("AccountFundingType.Debit"), Fees = new JArray(), MaximumPaymentAmount = 5000m }));
            foreach (var brand in new[] { "Visa", "MasterCard", "Discover", "AmericanExpress" })
                foreach (var funding in new[] { "Credit", "Debit" })
                    options.Add(O(new { Type = E("PaymentOptionType.CardPayment"), Subtype = E("AccountSubtype." + brand), FundingType = E("AccountFundingType." + funding), Fees = CardFees(record), MaximumPaymentAmount = 2500m }));
            var amountDue = (decimal)bill["AmountDue"];
            if (c.User["Coupons"].Any(cp => CouponUsable(cp, amountDue)))
                options.Add(O(new { Type = E("PaymentOptionType.Coupon"), Subtype = E("AccountSubtype.Unknown"), FundingType = E("AccountFundingType.None"), Fees = new JArray(), MaximumPaymentAmount = 5000m }));

            var amounts = new List<JObject>();
            if (amountDue > 0) amounts.Add(O(new { Amount = amountDue, Type = E("PayableAmountType.AmountDue") }));
            if (Money(bill["MinimumDue"]) is decimal minimum && minimum > 0 && minimum < amountDue) amounts.Add(O(new { Amount = minimum, Type = E("PayableAmountType.MinimumDue") }));
            var sub = Items(biller, "SubServices").FirstOrDefault(s => (string)s["Id"] == (string)bill["SubServiceId"]);
            var balance = Items(biller, "Balances").FirstOrDefault(b => (string)b["Id"] == (string)sub?["BalanceId"]);
            if (Money(balance?["Outstanding"]) is decimal outstanding && outstanding > 0 && outstanding != amountDue) amounts.Add(O(new { Amount = outstanding, Type = E("PayableAmountType.Balance") }));
            // Any other amount, typed in the app within the limits (no amount until then).
            amounts.Add(O(new { Amount = 0m, Type = E("PayableAmountType.Other") }));

            var due = Date(bill, "DueDate") ?? Today;
            var dates = new List<JObject> { O(new { Date = D(Today), Type = E("PayableDateType.Today") }), O(new { Date = D(Today.AddDays(1)), Type = E("PayableDateType.Tomorrow") }) };
            foreach (var (days, type) in new[] { (3, "ThreeDaysBefore"), (1, "OneDayBefore") })
                if (due.AddDays(-days) > Today.AddDays(1)) dates.Add(O(new { Date = D(due.AddDays(-days)), Type = E("PayableDateType." + type) }));

            var paymentOptions = O(new
            {
                ServiceId = (string)biller["Id"],
                BillId = (string)bill["Id"],
                PaymentOptions = options,
                AvailableAmounts = amounts,
                AvailableDates = dates,
                HardMaximumPaymentAmount = 5000m,
                HardMaximumPaymentDate = D((due > Today ? due : Today).AddDays(30)),
                AvailableAccountsFilteredExternal = false,
            });
            return R("BillPaymentOptionsAdded", new[] { paymentOptions }, "BillersUpdated", new[] { biller }, "Accounts", c.User["Accounts"], "Coupons", c.User["Coupons"].Select(cp => CouponOut(c.User, cp)));
        }

        /// <summary>A payment account of the user's that can pay: not hidden, not closed, not an expired card.</summary>
        private JObject PaymentAccount(User user, string id)
        {
            var account = Find(user["Accounts"], id, "Account");
            if ((bool?)account["_BalanceOnly"] == true || (bool)account["Hidden"] || Is(account["Status"], "AccountStatus.Closed"))
                throw new ApiException("OperationNotAllowed", account["DisplayName"] + " can't be used for payments.");
            if (Date(account, "ExpirationDate") is DateTime expires && expires < Today)
                throw new ApiException("InputInvalid", account["DisplayName"] + " has expired.");
            return account;
        }

        private JObject NewPayment(User user, JObject biller, JObject bill, JObject account, decimal amount, DateTime date, string via, bool couponUsed)
        {
            var feeTotal = FeesOf(Record((string)biller["RecordId"]), account, amount);
            // A biller whose record takes payments on its website only is paid there by the backend: with a virtual card
            // for a card payment, else from the backend's own bank account; the user's account is charged as usual.
            var paidOnSite = (bool?)Record((string)biller["RecordId"])?["VirtualPayment"] == true && account != null;
            var byCard = paidOnSite && Is(account["Type"], "AccountType.Card");
            var onSite = biller["DisplayName"] + " takes payments on its website only, so Dorladex paid it there "
                + (byCard ? "with a single-use virtual Visa card" : "from its own bank account") + "; your " + account?["DisplayName"] + " is charged as usual.";
            var payment = O(new
            {
                Id = NewId("py"),
                Status = E(date > Today ? "PaymentStatus.Pending" : "PaymentStatus.Processing"),
                AmountPaid = amount,
                AmountPaidIncludingFees = amount + feeTotal,
                FeesPaid = feeTotal,
                PaidDate = D(date),
                BillId = (string)bill["Id"],
                BillName = (string)bill["Name"],
                SubServiceId = (string)bill["SubServiceId"],
                AccountId = (string)account?["Id"],
                ConfirmationNumber = "DX" + (100000 + next).ToString(CultureInfo.InvariantCulture),
                CouponUsed = couponUsed,
                PaidVia = E("BillPaidVia." + via),
                VirtualCardUsed = byCard,
                VirtualCardSubtype = E(byCard ? "AccountSubtype.Visa" : "AccountSubtype.Unknown"),
                VirtualCardText = byCard ? onSite : null,
                VirtualBankUsed = paidOnSite && !byCard,
                VirtualBankText = paidOnSite && !byCard ? onSite : null,
                Deleted = false,
                Created = D(Now),
                Updated = D(Now),
                _By = "app",
            });
            var followUp = Record((string)biller["RecordId"])?["PaymentFollowUp"] as JObject;
            var receipt = O(new
            {
                Id = NewId("rc"),
                ServiceId = (string)biller["Id"],
                BillId = (string)bill["Id"],
                PaymentId = (string)payment["Id"],
                SubServiceId = (string)bill["SubServiceId"],
                AccountId = (string)account?["Id"],
                Status = E(date > Today ? "BillReceiptStatus.Scheduled" : "BillReceiptStatus.Processing"),
                DueDate = bill["DueDate"],
                AmountDue = bill["AmountDue"],
                MinimumDue = bill["MinimumDue"],
                PaidDate = D(date),
                ScheduledDate = date > Today ? (JToken)D(date) : JValue.CreateNull(),
                BillerDisplayName = (string)biller["DisplayName"],
                BillDisplayName = (string)bill["DisplayName"],
                LogoId = (string)biller["LogoId"],
                AmountPaid = amount,
                AmountPaidIncludingFees = amount + feeTotal,
                FeesPaid = feeTotal,
                AccountDisplayName = (string)account?["DisplayName"] ?? (couponUsed ? "Coupon" : null),
                DisplayDate = D(date),
                ConfirmationNumber = (string)payment["ConfirmationNumber"],
                VirtualCardUsed = payment["VirtualCardUsed"],
                VirtualCardSubtype = payment["VirtualCardSubtype"],
                VirtualCardText = payment["VirtualCardText"],
                VirtualBankUsed = payment["VirtualBankUsed"],
                VirtualBankText = payment["VirtualBankText"],
                // The detailed receipt: what was paid, from where, and how it reached the biller.
                Text = "Payment of " + amount.ToString("C", CultureInfo.GetCultureInfo("en-US")) + " to " + biller["DisplayName"] + (date > Today ? " is scheduled for " : " was sent on ") + date.ToString("MMM d, yyyy", CultureInfo.InvariantCulture) + "."
                    + "\n\nBill: " + bill["DisplayName"] + "\nAmount: " + amount.ToString("C", CultureInfo.GetCultureInfo("en-US")) + "\nFees: " + feeTotal.ToString("C", CultureInfo.GetCultureInfo("en-US"))
                    + "\nTotal: " + (amount + feeTotal).ToString("C", CultureInfo.GetCultureInfo("en-US")) + "\nPaid from: " + ((string)account?["DisplayName"] ?? (couponUsed ? "Coupon" : null))
                    + (paidOnSite ? "\nPaid to " + biller["DisplayName"] + ": " + (byCard ? "virtual Visa card" : "Dorladex bank account") : string.Empty)
                    + "\nConfirmation number: " + payment["ConfirmationNumber"],
                Hold = followUp != null,
                Deleted = false,
                Read = false,
                Detailed = true,
                FollowUps = followUp == null ? new JArray() : new JArray(O(new
                {
                    Id = NewId("fu"),
                    Type = E("BillReceiptFollowUpType.None"),
                    Title = "A question about your payment",
                    Message = (string)followUp["Text"],
                    Fields = followUp["Fields"].Select(f => O(new { Name = (string)f["Name"], Text = (string)f["Text"], Type = E("BillReceiptFollowUpFieldType." + f["Type"]) })),
                    Actions = new[] { O(new { Name = "Action", Text = "Send", Value = "submit", Default = true }), O(new { Name = "Action", Text = "Cancel payment", Value = "cancel", Default = false }) },
                })),
                Created = D(Now),
                Updated = D(Now),
            });
            payment["ReceiptId"] = receipt["Id"];
            List(biller, "Payments").Add(payment);
            user["Receipts"].Add(receipt);
            return receipt;
        }

        private object PayBill(Ctx c)
        {
            var user = c.User;
            CheckSecurityKey(c);
            var biller = Biller(user, c.Need("ServiceId"), "BillerType.Service");
            var (bill, list) = FindBill(biller, c.Need("BillId"));
            if (!(bool)user.Settings["IsRegistered"])
                throw new ApiException("OperationNotAllowed", "Sign up before paying bills.");
            var name = (string)user.Settings["Profile"]["Name"];
            if (string.IsNullOrWhiteSpace(name) && !c.B("OverrideProfileOptional"))
                throw new ApiException("ProfileNeeded", "Add your name and address before your first payment.");
            if (!string.IsNullOrWhiteSpace(name) && name.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries).Length < 2 && !c.B("OverrideNameVerification"))
                throw new ApiException("NameVerificationNeeded", "Your full name is needed to send this payment.");
            if (list == "PaidBills" && !c.B("AdditionalPaymentsExpected"))
                throw new ApiException("OperationNotAllowed", "This bill is already paid.");
            var account = c.S("AccountId") != null || c.S("CouponId") == null ? PaymentAccount(user, c.Need("AccountId")) : null;
            var date = (c.T("Date") ?? Today).Date;
            if (date < Today || date > Today.AddDays(90))
                throw new ApiException("InputInvalid", "Payments can be made from today up to 90 days ahead.");
            var amount = c.M("AmountPaid") ?? Money(bill["MinimumDue"]) ?? Money(bill["AmountDue"]) ?? 0m;
            if (amount < (decimal)biller["Settings"]["MinimumPaymentAmount"] || amount > 5000m)
                throw new ApiException("InputInvalid", "The amount must be between $1.00 and $5,000.00.");
            JObject coupon = null;
            if (c.S("CouponId") != null)
            {
                coupon = Find(user["Coupons"], c.S("CouponId"), "Coupon");
                // The app sends the coupon alone, without an account: the coupon pays the payment.
                if (!CouponUsable(coupon, amount))
                    throw new ApiException("OperationNotAllowed", coupon["Name"] + " can't be used for this payment.");
                coupon["Status"] = E("CouponStatus.Redeemed");
                coupon["Updated"] = D(Now);
            }
            var receipt = NewPayment(user, biller, bill, account, amount, date, "OnlinePayment", coupon != null);
            Touch(user, biller);
            var note = Notify(user, date > Today ? "ServiceScheduledBill" : "ServicePaidBillPaymentPending", "Success",
                (date > Today ? "Payment scheduled to " : "Payment sent to ") + biller["DisplayName"], ((string)receipt["Text"]).Split('\n')[0], "/receipts/" + receipt["Id"], biller, bill);
            note["ReceiptId"] = receipt["Id"];
            return R("BillersUpdated", new[] { biller }, "ReceiptsAdded", new[] { receipt }, "NotificationsAdded", new[] { note },
                "CouponsUpdated", coupon != null ? new[] { CouponOut(user, coupon) } : null, "Settings", SettingsOut(user), "ShardsInvalidated", true);
        }

        /// <summary>Cancels a payment that has not been charged yet, with its receipt.</summary>
        private void CancelPayment(User user, JObject biller, JObject payment)
        {
            if (!Is(payment["Status"], "PaymentStatus.Pending") && !Is(payment["Status"], "PaymentStatus.Processing"))
                throw new ApiException("OperationNotAllowed", "This payment was already sent and can't be canceled.");
            Set(payment, "Status", E("PaymentStatus.Canceled"));
            var receipt = user["Receipts"].FirstOrDefault(r => (string)r["Id"] == (string)payment["ReceiptId"]);
            if (receipt != null)
            {
                Set(receipt, "Status", E("BillReceiptStatus.Canceled"));
                receipt["Hold"] = false;
                receipt["FollowUps"] = new JArray();
            }
            var bill = FindBillOrNull(biller, (string)payment["BillId"]);
            if (bill.List == "PaidBills" && !(bool)bill.Bill["Dismissed"])
                MoveBill(biller, bill.Bill, "PaidBills", "UnpaidBills");
        }

        private object CancelBill(Ctx c)
        {
            var biller = Biller(c.User, c.Need("ServiceId"), "BillerType.Service");
            var (bill, _) = FindBill(biller, c.Need("BillId"));
            var pending = Items(biller, "Payments").Where(p => (string)p["BillId"] == (string)bill["Id"] && Is(p["Status"], "PaymentStatus.Pending")).ToList();
            if (pending.Count == 0)
                throw new ApiException("OperationNotAllowed", "No scheduled payment of this bill can be canceled.");
            foreach (var payment in pending)
                CancelPayment(c.User, biller, payment);
            Touch(c.User, biller);
            return R("BillersUpdated", new[] { biller }, "ReceiptsUpdated", c.User["Receipts"].Where(r => pending.Any(p => (string)p["ReceiptId"] == (string)r["Id"])).ToList(), "ShardsInvalidated", true);
        }

        private object CancelReceipt(Ctx c)
        {
            var receipt = Find(c.User["Receipts"], c.Need("ReceiptId"), "Receipt");
            var biller = c.User["Billers"].FirstOrDefault(b => (string)b["Id"] == (string)receipt["ServiceId"]);
            var payment = biller == null ? null : Items(biller, "Payments").FirstOrDefault(p => (string)p["Id"] == (string)receipt["PaymentId"]);
            if (payment == null)
                throw new ApiException("OperationNotAllowed", "This payment can't be canceled.");
            CancelPayment(c.User, biller, payment);
            Touch(c.User, biller);
            return R("ReceiptsUpdated", new[] { receipt }, "BillersUpdated", new[] { biller }, "ShardsInvalidated", true);
        }

        private object AddReceiptFollowUpResponse(Ctx c)
        {
            var receipt = Find(c.User["Receipts"], c.Need("ReceiptId"), "Receipt");
            var followUp = Find(Items(receipt, "FollowUps"), c.Need("FollowUpId"), "Follow-up");
            var answers = (c.Body["Responses"] as JArray ?? new JArray()).Cast<JObject>().ToDictionary(r => (string)r["Name"] ?? string.Empty, r => (string)r["Value"]);
            if (answers.TryGetValue("Action", out var action) && action == "cancel")
                return CancelReceipt(c);
            // A zip code is checked against the one on the biller's account, where the biller's website shows it.
            var biller = c.User["Billers"].FirstOrDefault(b => (string)b["Id"] == (string)receipt["ServiceId"]);
            var accountZip = (string)biller?["SubServices"]?.FirstOrDefault(s => (string)s["Id"] == (string)receipt["SubServiceId"])?["_ZipCode"];
            foreach (JObject field in followUp["Fields"])
            {
                answers.TryGetValue((string)field["Name"], out var value);
                if (string.IsNullOrWhiteSpace(value) || (Is(field["Type"], "BillReceiptFollowUpFieldType.ZipCode") && !System.Text.RegularExpressions.Regex.IsMatch(value, @"^\d{5}$")))
                    throw new ApiException("InputInvalid", field["Text"] + " is not valid.");
                if (Is(field["Type"], "BillReceiptFollowUpFieldType.ZipCode") && accountZip != null && value != accountZip)
                    throw new ApiException("InputInvalid", field["Text"] + " doesn't match the " + biller["DisplayName"] + " account.");
                field["Value"] = value;
            }
            // An answered question leaves the receipt; the payment is held while any is open.
            followUp.Remove();
            receipt["Hold"] = Items(receipt, "FollowUps").Any();
            return R("ReceiptsUpdated", new[] { Set(receipt, "Updated", D(Now)) });
        }

        // ---- bills: dismiss, skip, update ----

        /// <summary>A bill (BillId) or a reminder's billstub (BillstubId) of the biller named by ServiceId or ReminderId.</summary>
        private object BillChange(Ctx c, Action<JObject, JObject> change)
        {
            var biller = Biller(c.User, c.S("ServiceId") ?? c.Need("ReminderId"), null);
            var item = c.S("BillstubId") != null ? Find(Items(biller, "Billstubs"), c.S("BillstubId"), "Billstub") : FindBill(biller, c.Need("BillId")).Bill;
            change(biller, item);
            item["Updated"] = D(Now);
            Touch(c.User, biller);
            return R("BillersUpdated", new[] { biller }, "ShardsInvalidated", true);
        }

        private object DismissBill(Ctx c)
        {
            bool skipped = c.B("Skipped");
            return BillChange(c, (biller, item) =>
            {
                item["Dismissed"] = true;
                item["Skipped"] = skipped;
                item["DismissedDate"] = D(Now);
                if (c.S("BillstubId") != null)
                    item["Status"] = E(skipped ? "BillstubStatus.Skipped" : "BillstubStatus.Paid");
                else if (Items(biller, "UnpaidBills").Contains(item))
                {
                    item["Status"] = E(skipped ? "BillStatus.Dropped" : "BillStatus.Paid");
                    MoveBill(biller, item, "UnpaidBills", "PaidBills");
                }
                else
                    throw new ApiException("OperationNotAllowed", "Only an unpaid bill can be dismissed.");
            });
        }

        private object UndismissBill(Ctx c) => BillChange(c, (biller, item) =>
        {
            if (!(bool)item["Dismissed"])
                throw new ApiException("OperationNotAllowed", "This bill was not dismissed.");
            item["Dismissed"] = item["Skipped"] = false;
            item["DismissedDate"] = null;
            if (c.S("BillstubId") != null)
                item["Status"] = E("BillstubStatus.None");
            else
                MoveBill(biller, item, "PaidBills", "UnpaidBills");
        });

        private object ConfirmPaidPaymentPendingBill(Ctx c) => BillChange(c, (biller, bill) =>
        {
            bill["PaidPaymentPendingConfirmed"] = true;
            if (c.B("Paid") && Items(biller, "UnpaidBills").Contains(bill))
            {
                bill["Dismissed"] = true;
                bill["DismissedDate"] = D(Now);
                bill["Status"] = E("BillStatus.Paid");
                MoveBill(biller, bill, "UnpaidBills", "PaidBills");
            }
        });

        private object UpdateBill(Ctx c) => BillChange(c, (biller, item) =>
        {
            if (c.M("AmountDue") is decimal amount)
            {
                if (amount < 0) throw new ApiException("InputInvalid", "The amount due can't be negative.");
                item["AmountDue"] = amount;
                if (c.NB("UpdateFuture") == true && Is(biller["Type"], "BillerType.Reminder"))
                {
                    biller["ReminderAmountDue"] = amount;
                    foreach (var stub in Items(biller, "Billstubs").Where(s => Is(s["Status"], "BillstubStatus.None")))
                        stub["AmountDue"] = amount;
                }
            }
            if (c.T("DueDate") is DateTime due) item["DueDate"] = D(due.Date);
            if (c.M("PlannedAmount").HasValue) item["PlannedAmount"] = c.M("PlannedAmount");
            if (c.T("PlannedDate") is DateTime planned) item["PlannedDate"] = D(planned.Date);
            if (c.S("PlannedAccountId") != null) item["PlannedAccountId"] = PaymentAccount(c.User, c.S("PlannedAccountId"))["Id"];
            if (c.NB("PaymentConfirmationRequested").HasValue) item["PaymentConfirmationRequested"] = c.NB("PaymentConfirmationRequested");
        });

        private object SubServiceChange(Ctx c, Action<JObject> change)
        {
            var biller = Biller(c.User, c.S("ServiceId") ?? c.Need("ReminderId"), null);
            var sub = Find(Items(biller, "SubServices"), c.Need("SubServiceId"), "Sub-service");
            change(sub);
            sub["Updated"] = D(Now);
            Touch(c.User, biller);
            return R("BillersUpdated", new[] { biller }, "ShardsInvalidated", true, "BalanceShardsInvalidated", true);
        }

        private object MarkBalanceAsPrimary(Ctx c)
        {
            var biller = Biller(c.User, c.Need("ServiceId"), null);
            Find(Items(biller, "Balances"), c.Need("BalanceId"), "Balance");
            foreach (var balance in Items(biller, "Balances"))
                balance["Primary"] = (string)balance["Id"] == c.S("BalanceId");
            return R("BillersUpdated", new[] { Set(biller, "Updated", D(Now)) }, "BalanceShardsInvalidated", true);
        }

        // ---- statements ----

        private object GetStatementLink(Ctx c)
        {
            var biller = Biller(c.User, c.Need("BillerId"), null);
            var document = Find(Items(biller, "Documents"), c.Need("DocumentId"), "Statement");
            var bill = FindBillOrNull(biller, ((string)document["Id"]).TrimEnd('d')).Bill;
            var token = Secret();
            statements[token] = Images.Pdf(biller["DisplayName"] + " - " + document["Name"],
                bill == null ? "Statement" : "Amount due " + ((decimal)bill["AmountDue"]).ToString("C", CultureInfo.GetCultureInfo("en-US")) + " by " + Date(bill, "DueDate")?.ToString("MMM d, yyyy", CultureInfo.InvariantCulture));
            return R("ResourceUrl", c.BaseUrl + "documents/file/" + token);
        }

        private object GetStatement(Ctx c) => statements.TryGetValue(c.Id, out var pdf) ? Reply.Data("application/pdf", pdf) : Reply.NotFound();

        private object EnrollInStatements(Ctx c)
        {
            c.User.Settings["EnrolledInStatements"] = true;
            var services = c.User["Billers"].Where(b => Is(b["Type"], "BillerType.Service")).ToList();
            foreach (var biller in services)
            {
                ((JObject)biller["Settings"])["PaperlessEnabled"] = true;
                biller["Updated"] = D(Now);
            }
            return R("BillersUpdated", services, "Settings", SettingsOut(c.User));
        }

        // ---- suggestions and invites ----

        private object AddSuggestion(Ctx c)
        {
            var record = Record(c.Need("RecordId")) ?? throw new ApiException("ResourceNotFound", "Biller " + c.S("RecordId") + " is not in the catalogue.");
            var existing = c.User["Billers"].FirstOrDefault(b => (string)b["RecordId"] == (string)record["Id"] && !Is(b["Type"], "BillerType.Reminder"));
            if (existing != null)
                return R("BillersUpdated", new[] { existing });
            var suggestion = NewBiller(c.User, "BillerType.Suggestion", record, null, EnumOf(c.Body["Category"], "BillerCategory"), null);
            suggestion["FromSuggested"] = c.B("FromSuggested");
            suggestion["FromSearch"] = c.B("FromSearch");
            c.User["Billers"].Add(suggestion);
            return R("BillersAdded", new[] { suggestion }, "ShardsInvalidated", true);
        }

        private object AddUserSuggestion(Ctx c)
        {
            var nickname = c.Need("Nickname").Trim();
            var url = c.S("WebsiteUrl");
            if (url != null && !Uri.TryCreate(url.Contains("://") ? url : "https://" + url, UriKind.Absolute, out _))
                throw new ApiException("InputInvalid", "The website address is not valid.");
            var suggestion = NewBiller(c.User, "BillerType.UserSuggestion", null, nickname, EnumOf(c.Body["Category"], "BillerCategory"), url);
            suggestion["WebsiteUrl"] = url;
            var replaced = c.S("SuggestionId") != null ? new List<JObject> { Suggestion(c.User, c.S("SuggestionId")) } : new List<JObject>();
            c.User["Billers"].RemoveAll(replaced.Contains);
            c.User["Billers"].Add(suggestion);
            return R("BillersAdded", new[] { suggestion }, "BillersRemoved", replaced.Count > 0 ? replaced : null, "ShardsInvalidated", true);
        }

        private JObject ConfirmSuggestion(Ctx c, bool confirmed)
        {
            var suggestion = Suggestion(c.User, c.Need("SuggestionId"));
            if (confirmed && c.S("RecordId") != null)
            {
                var record = Record(c.S("RecordId")) ?? throw new ApiException("ResourceNotFound", "Biller " + c.S("RecordId") + " is not in the catalogue.");
                suggestion["RecordId"] = suggestion["LogoId"] = record["Id"];
                suggestion["Name"] = record["Name"];
                suggestion["DisplayName"] = (string)suggestion["Nickname"] ?? (string)record["Name"];
            }
            return Set(suggestion, "Confirmed", confirmed);
        }

        private object UpdateSuggestions(Ctx c)
        {
            var changed = new List<JObject>();
            foreach (JObject request in c.Body["Requests"] as JArray ?? new JArray())
            {
                var suggestion = Suggestion(c.User, (string)request["SuggestionId"]);
                int day = (int?)request["DayOfMonth"] ?? 0;
                if (day < 1 || day > 31)
                    throw new ApiException("InputInvalid", "The day of the month must be 1 to 31.");
                var due = new DateTime(Today.Year, Today.Month, Math.Min(day, DateTime.DaysInMonth(Today.Year, Today.Month)));
                if (due < Today) due = due.AddMonths(1);
                suggestion["DayOfMonth"] = day;
                suggestion["NextReminderDueDate"] = D(due);
                changed.Add(Set(suggestion, "Updated", D(Now)));
            }
            return R("BillersUpdated", changed, "ShardsInvalidated", true);
        }

        private object ForwardSuggestion(Ctx c)
        {
            var suggestion = Suggestion(c.User, c.Need("SuggestionId"));
            var type = EnumOf(c.Body["Type"], "InviteType") ?? E("InviteType.Text");
            if (type == E("InviteType.Email") ? string.IsNullOrWhiteSpace(c.S("EmailAddress")) || !c.S("EmailAddress").Contains("@") : type == E("InviteType.Text") && new string((c.S("PhoneNumber") ?? string.Empty).Where(char.IsDigit).ToArray()).Length < 10)
                throw new ApiException("InputInvalid", "Enter where to send the invite.");
            var invite = O(new
            {
                Id = NewId("iv"),
                Name = c.S("Name"),
                FromName = c.S("FromName"),
                PhoneNumber = c.S("PhoneNumber"),
                EmailAddress = c.S("EmailAddress"),
                Type = type,
                Status = E("InviteStatus.Invited"),
                SuggestionId = (string)suggestion["Id"],
                Created = D(Now),
                Updated = D(Now),
            });
            c.User["Invites"].Add(invite);
            Set(suggestion, "Forwarded", D(Now));
            return R("InvitesAdded", new[] { invite }, "BillersUpdated", new[] { suggestion }, "Settings", SettingsOut(c.User));
        }

        // ---- coupons and tips ----

        private bool CouponUsable(JObject coupon, decimal amount) => Is(coupon["Status"], "CouponStatus.Active") && Date(coupon, "Expiration") >= Today && amount >= ((decimal?)coupon["_MinimumBill"] ?? 0m);

        private JObject CouponOut(User user, JObject coupon)
        {
            var copy = Out(coupon);
            copy["Expired"] = Date(coupon, "Expiration") < Today;
            copy["EligibleBills"] = new JArray(user["Billers"].Where(b => Is(b["Type"], "BillerType.Service")).SelectMany(b => Items(b, "UnpaidBills").Where(bill => CouponUsable(coupon, (decimal)bill["AmountDue"]))
                .Select(bill => O(new { ServiceId = (string)b["Id"], BillId = (string)bill["Id"], BillDisplayName = (string)bill["DisplayName"], BillerDisplayName = (string)b["DisplayName"], LogoId = (string)b["LogoId"] }))));
            return copy;
        }

        private object SendUserTip(Ctx c)
        {
            CheckSecurityKey(c);
            var account = PaymentAccount(c.User, c.Need("AccountId"));
            var amount = c.M("Amount") ?? 0m;
            var minimum = (int?)c.User.Settings["TipMinimum"] ?? 1;
            var maximum = (int?)c.User.Settings["TipMaximum"] ?? 20;
            if (amount < minimum || amount > maximum)
                throw new ApiException("InputInvalid", "A tip can be $" + minimum + " to $" + maximum + ".");
            var receipt = O(new
            {
                Id = NewId("rc"),
                Status = E("BillReceiptStatus.Processing"),
                BillerDisplayName = "Dorladex",
                BillDisplayName = "Tip",
                TippingType = EnumOf(c.Body["TippingType"], "TippingType") ?? E("TippingType.Normal"),
                AmountPaid = amount,
                AmountPaidIncludingFees = amount,
                AccountId = (string)account["Id"],
                AccountDisplayName = (string)account["DisplayName"],
                DisplayDate = D(Today),
                Text = "Thank you for your " + amount.ToString("C", CultureInfo.GetCultureInfo("en-US")) + " tip.",
                Hold = false,
                Deleted = false,
                Detailed = true,
                FollowUps = new JArray(),
                Created = D(Now),
                Updated = D(Now),
            });
            c.User["Receipts"].Add(receipt);
            c.User.Settings["TipUpsellSeen"] = D(Now);
            return R("ReceiptsAdded", new[] { receipt }, "Settings", SettingsOut(c.User), "ShardsInvalidated", true);
        }
    }
}
