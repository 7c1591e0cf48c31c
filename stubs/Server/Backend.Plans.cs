// Stands in for the backend's payment accounts (bank accounts and cards, linking, addresses), autopay, reminders
// with their billstubs, paydays with their paystubs, and the passing of time (scheduled payments going out,
// syncs finishing, reminders and paydays coming due).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Dorladex.Server
{
    internal sealed partial class Backend
    {
        // ---- time ----

        /// <summary>Brings a user's state up to now before each request.</summary>
        private void Advance(User user)
        {
            bool newDay = (string)user.Settings["_Day"] != Today.ToString("yyyy-MM-dd");
            user.Settings["_Day"] = Today.ToString("yyyy-MM-dd");
            foreach (var biller in user["Billers"].ToList())
            {
                if (Date(biller, "_SyncDue") <= Now)
                    CompleteSync(user, biller);
                bool changed = newDay;
                foreach (var payment in Items(biller, "Payments"))
                {
                    var receipt = user["Receipts"].FirstOrDefault(r => (string)r["Id"] == (string)payment["ReceiptId"]);
                    if (Is(payment["Status"], "PaymentStatus.Pending") && Date(payment, "PaidDate") <= Today)
                    {
                        Set(payment, "Status", E("PaymentStatus.Processing"));
                        if (receipt != null) Set(receipt, "Status", E("BillReceiptStatus.Processing"));
                        changed = true;
                    }
                    if (Is(payment["Status"], "PaymentStatus.Processing") && Reached(biller, payment) && (bool?)receipt?["Hold"] != true)
                    {
                        Set(payment, "Status", E("PaymentStatus.Charged"));
                        if (receipt != null) Set(receipt, "Status", E("BillReceiptStatus.Completed"));
                        changed = true;
                    }
                }
                if (changed)
                    Touch(user, biller);
            }
            if (newDay)
                foreach (var payday in user["Paydays"])
                    Paystubs(payday);
            if (newDay)
                foreach (var card in user["Accounts"].Where(a => a["ExpirationDate"] != null))
                    Expiry(card);
        }

        /// <summary>
        /// Whether a sent payment has reached the biller: the day after its date, or, where the biller's record gives
        /// ProcessingMinutes, that many minutes after it went out (its date, or when it was made if later).
        /// </summary>
        private bool Reached(JObject biller, JObject payment)
        {
            var minutes = (double?)Record((string)biller["RecordId"])?["ProcessingMinutes"];
            if (minutes == null)
                return Date(payment, "PaidDate") < Today;
            var sent = new[] { Date(payment, "PaidDate") ?? Today, Date(payment, "Created") ?? Now }.Max();
            return sent.AddMinutes(minutes.Value) <= Now;
        }

        // ---- payment accounts ----

        private static string Digits(string text) => new string((text ?? string.Empty).Where(char.IsDigit).ToArray());

        private static bool RoutingValid(string routing) => routing.Length == 9
            && (3 * (routing[0] + routing[3] + routing[6] - 3 * '0') + 7 * (routing[1] + routing[4] + routing[7] - 3 * '0') + (routing[2] + routing[5] + routing[8] - 3 * '0')) % 10 == 0;

        private static bool LuhnValid(string number)
        {
            int sum = 0;
            for (int i = 0; i < number.Length; i++)
            {
                int d = number[number.Length - 1 - i] - '0';
                if (i % 2 == 1) d = d * 2 > 9 ? d * 2 - 9 : d * 2;
                sum += d;
            }
            return number.Length >= 13 && number.Length <= 19 && sum % 10 == 0;
        }

        /// <summary>Fills a bank account's or card's numbers from a request; only what the request carries changes.</summary>
        private void FillNumbers(Ctx c, JObject account, bool adding)
        {
            if (Is(account["Type"], "AccountType.Bank"))
            {
                if (adding || c.S("AccountNumber") != null)
                {
                    var number = Digits(c.S("AccountNumber"));
                    if (number.Length < 4 || number.Length > 17)
                        throw new ApiException("InputInvalid", "The account number needs 4 to 17 digits.");
                    account["Number"] = number.Substring(number.Length - 4);
                    account["AccountNumber"] = Mask(number);
                    account["_AccountNumber"] = number;
                }
                if (adding || c.S("RoutingNumber") != null)
                {
                    var routing = Digits(c.S("RoutingNumber"));
                    if (!RoutingValid(routing))
                        throw new ApiException("InputInvalid", "The routing number is not valid.");
                    account["RoutingNumber"] = routing;
                }
                var subtype = EnumOf(c.Body["Subtype"], "AccountSubtype");
                if (adding || subtype.HasValue)
                    account["Subtype"] = subtype == E("AccountSubtype.Savings") ? E("AccountSubtype.Savings") : E("AccountSubtype.Checking");
                account["FundingType"] = E("AccountFundingType.Debit");
                account["Name"] = Is(account["Subtype"], "AccountSubtype.Savings") ? "Savings" : "Checking";
            }
            else
            {
                if (adding || c.S("CardNumber") != null)
                {
                    var number = Digits(c.S("CardNumber"));
                    if (!LuhnValid(number))
                        throw new ApiException("InputInvalid", "The card number is not valid.");
                    var brand = number[0] == '4' ? "Visa" : number[0] == '5' || number[0] == '2' ? "MasterCard" : number[0] == '6' ? "Discover" : number.StartsWith("34") || number.StartsWith("37") ? "AmericanExpress" : null;
                    if (brand == null)
                        throw new ApiException("InputInvalid", "This kind of card is not supported.");
                    account["Subtype"] = E("AccountSubtype." + brand);
                    account["Name"] = brand == "AmericanExpress" ? "American Express" : brand;
                    account["Number"] = number.Substring(number.Length - 4);
                    account["CardNumber"] = Mask(number);
                    account["_AccountNumber"] = number;
                    account["FundingType"] = E("AccountFundingType.Credit");
                }
                if (adding || c.T("ExpirationDate").HasValue)
                {
                    var expires = c.T("ExpirationDate") ?? throw new ApiException("InputInvalid", "The expiration date is required.");
                    var end = new DateTime(expires.Year, expires.Month, DateTime.DaysInMonth(expires.Year, expires.Month));
                    if (end < Today)
                        throw new ApiException("InputInvalid", "The card has expired.");
                    account["ExpirationDate"] = D(end);
                    Expiry(account);
                }
                if (adding || c.S("SecurityCode") != null)
                {
                    var code = Digits(c.S("SecurityCode"));
                    if (code.Length != (Is(account["Subtype"], "AccountSubtype.AmericanExpress") ? 4 : 3))
                        throw new ApiException("InputInvalid", "The security code is not valid.");
                }
                if (c.S("CardholdersName") != null) account["CardholdersName"] = c.S("CardholdersName").Trim();
                if (adding && string.IsNullOrWhiteSpace((string)account["CardholdersName"]))
                    throw new ApiException("InputInvalid", "The cardholder's name is required.");
            }
            account["DisplayName"] = ((string)account["Nickname"] ?? (string)account["Name"]) + " " + account["Number"];
        }

        /// <summary>A card that expires this month is Expiring, and once past its month Expired.</summary>
        private void Expiry(JObject card)
        {
            var end = Date(card, "ExpirationDate").Value;
            if (end < Today)
                card["Status"] = E("AccountStatus.Expired");
            else if (end.Year == Today.Year && end.Month == Today.Month)
                card["Status"] = E("AccountStatus.Expiring");
            else if (Is(card["Status"], "AccountStatus.Expiring") || Is(card["Status"], "AccountStatus.Expired"))
                card["Status"] = E("AccountStatus.None");
            card["Updated"] = D(Now);
        }

        private void FillHolder(Ctx c, JObject account)
        {
            foreach (var key in new[] { "Address1", "Address2", "City", "State", "ZipCode" })
                if (c.S(key) != null) account[key] = c.S(key).Trim();
            if (EnumOf(c.Body["OwnerType"], "AccountOwnerType") is long owner) account["OwnerType"] = owner;
            if (c.S("AccountHoldersName") != null)
            {
                var holder = c.S("AccountHoldersName").Trim();
                var profileName = (string)c.User.Settings["Profile"]["Name"];
                account["AccountHoldersName"] = holder;
                account["AccountHoldersNameSuspicious"] = profileName != null && Is(account["OwnerType"], "AccountOwnerType.Personal")
                    && !holder.Split(' ').Any(w => profileName.Split(' ').Contains(w, StringComparer.OrdinalIgnoreCase)) && c.NB("AccountHoldersNameSuspiciousOverride") != true;
            }
        }

        private object AddAccount(Ctx c)
        {
            CheckSecurityKey(c);
            if (!(bool)c.User.Settings["IsRegistered"])
                throw new ApiException("OperationNotAllowed", "Sign up before adding a payment account.");
            var type = EnumOf(c.Body["Type"], "AccountType");
            if (type != E("AccountType.Bank") && type != E("AccountType.Card"))
                throw new ApiException("InputInvalid", "Choose a bank account or a card.");
            var account = O(new { Id = NewId("ac"), Type = type, Status = E("AccountStatus.None"), OwnerType = E("AccountOwnerType.Personal"), Hidden = false, Read = false, Detailed = true, Created = D(Now) });
            FillHolder(c, account);
            FillNumbers(c, account, true);
            if (c.User["Accounts"].Any(a => (long)a["Type"] == type && (string)a["_AccountNumber"] == (string)account["_AccountNumber"] && (string)a["RoutingNumber"] == (string)account["RoutingNumber"]))
                throw new ApiException("ResourceAlreadyExists", account["DisplayName"] + " is already added.");
            // A bank whose website the backend can read (its routing number in the catalogue) can sync the new account's balance.
            var banks = catalog["Records"].Where(r => r["RoutingNumbers"]?.Any(n => (string)n == (string)account["RoutingNumber"]) == true).Select(r => (string)r["Id"]).ToArray();
            if (banks.Length > 0)
            {
                account["SyncStatus"] = E("SyncStatus.NewAccount");
                account["PossibleRecordIds"] = new JArray(banks);
            }
            account["Balances"] = new JArray();
            account["Contacts"] = new JArray();
            account["Updated"] = D(Now);
            c.User["Accounts"].Add(account);
            return R("AccountsAdded", new[] { account }, "Settings", SettingsOut(c.User));
        }

        private object UpdateAccount(Ctx c)
        {
            var account = Find(c.User["Accounts"], c.Id, "Account");
            // The device key goes with a card's numbers (the client sends none with a bank account's update).
            if (c.S("CardNumber") != null || c.S("SecurityCode") != null)
                CheckSecurityKey(c);
            if (c.Body["Nickname"] != null)
                account["Nickname"] = string.IsNullOrWhiteSpace(c.S("Nickname")) ? null : c.S("Nickname").Trim();
            FillHolder(c, account);
            // A balance found on a bank's website (Partial) becomes a payment account once its numbers are given.
            if ((bool?)account["_BalanceOnly"] == true && c.S("AccountNumber") != null && c.S("RoutingNumber") != null)
            {
                account.Remove("_BalanceOnly");
                account["Status"] = E("AccountStatus.None");
                FillNumbers(c, account, true);
            }
            else if ((bool?)account["_BalanceOnly"] != true)
                FillNumbers(c, account, false);
            else
                account["DisplayName"] = (string)account["Nickname"] ?? (string)account["Name"];
            return R("AccountsUpdated", new[] { Set(account, "Updated", D(Now)) });
        }

        private object RemoveAccount(Ctx c)
        {
            var account = Find(c.User["Accounts"], c.Id, "Account");
            var id = (string)account["Id"];
            if (c.User["Billers"].SelectMany(b => Items(b, "Payments")).Any(p => (string)p["AccountId"] == id && Is(p["Status"], "PaymentStatus.Pending")))
                throw new ApiException("OperationNotAllowed", "Payments are scheduled from " + account["DisplayName"] + ". Cancel them first.");
            var changed = new List<JObject>();
            foreach (var biller in c.User["Billers"])
                foreach (var target in Items(biller, "SubServices").Append(biller).Where(t => (string)t["AutoPayAccountId"] == id))
                {
                    target["AutoPayType"] = E("AutoPayType.None");
                    target["AutoPayAccountId"] = null;
                    if (!changed.Contains(biller)) changed.Add(Set(biller, "Updated", D(Now)));
                }
            if ((string)c.User.Settings["SubscriptionAccountId"] == id)
                c.User.Settings["SubscriptionAccountId"] = null;
            foreach (var other in c.User["Accounts"].Where(a => (string)a["LinkedAccountId"] == id))
                Unlink(other);
            c.User["Accounts"].Remove(account);
            return R("AccountsRemoved", new[] { account }, "AccountsUpdated", c.User["Accounts"].Where(a => (string)a["Updated"] == D(Now)).ToList(), "BillersUpdated", changed.Count > 0 ? changed : null, "Settings", SettingsOut(c.User), "BalanceShardsInvalidated", true);
        }

        private object UpdateAccountAddress(Ctx c)
        {
            if (c.S("ZipCode") != null && !Regex.IsMatch(c.S("ZipCode"), @"^\d{5}(-\d{4})?$"))
                throw new ApiException("InputInvalid", "The zip code is not valid.");
            if (c.S("State") != null && !Regex.IsMatch(c.S("State"), "^[A-Za-z]{2}$"))
                throw new ApiException("InputInvalid", "The state is not valid.");
            var first = Find(c.User["Accounts"], c.Need("AccountId"), "Account");
            var accounts = c.B("UpdateAll") ? c.User["Accounts"].Where(a => (bool?)a["_BalanceOnly"] != true).ToList() : new List<JObject> { first };
            foreach (var account in accounts)
            {
                foreach (var key in new[] { "Address1", "Address2", "City", "State", "ZipCode" })
                    account[key] = c.S(key)?.Trim();
                account["Updated"] = D(Now);
            }
            return R("AccountsUpdated", accounts);
        }

        /// <summary>Links a payment account with an account whose balance a synced bank shows, so the payment account shows that balance.</summary>
        private object LinkAccounts(Ctx c)
        {
            var one = Find(c.User["Accounts"], c.Need("AccountId1"), "Account");
            var two = Find(c.User["Accounts"], c.Need("AccountId2"), "Account");
            var synced = (bool?)one["_BalanceOnly"] == true ? one : two;
            var payment = synced == one ? two : one;
            if ((bool?)synced["_BalanceOnly"] != true || (bool?)payment["_BalanceOnly"] == true || !Is(payment["Type"], "AccountType.Bank"))
                throw new ApiException("OperationNotAllowed", "Only a bank account can be linked with a bank balance.");
            foreach (var key in new[] { "ServiceId", "RecordId", "LogoId", "Available", "BalanceSynced", "SyncStatus", "BalanceSyncStatusCode" })
                payment[key] = synced[key];
            // A link the user made is not one the bank verified: the user may undo it.
            payment["BalanceName"] = synced["Name"];
            payment["BalanceNameUnverified"] = true;
            payment["LinkedAccountId"] = synced["Id"];
            synced["LinkedAccountId"] = payment["Id"];
            synced["Hidden"] = true;
            return R("AccountsUpdated", new[] { Set(payment, "Updated", D(Now)), Set(synced, "Updated", D(Now)) }, "BalanceShardsInvalidated", true);
        }

        private void Unlink(JObject account)
        {
            foreach (var key in (bool?)account["_BalanceOnly"] == true ? new[] { "LinkedAccountId" } : new[] { "LinkedAccountId", "ServiceId", "RecordId", "LogoId", "BalanceName", "Available", "BalanceSynced", "SyncStatus", "BalanceSyncStatusCode" })
                account[key] = null;
            account["BalanceNameUnverified"] = false;
            if ((bool?)account["_BalanceOnly"] == true)
                account["Hidden"] = false;
            account["Updated"] = D(Now);
        }

        private object UnlinkAccounts(Ctx c)
        {
            var account = Find(c.User["Accounts"], c.Need("AccountId"), "Account");
            var other = c.User["Accounts"].FirstOrDefault(a => (string)a["Id"] == (string)account["LinkedAccountId"]) ?? throw new ApiException("OperationNotAllowed", account["DisplayName"] + " is not linked.");
            Unlink(account);
            Unlink(other);
            return R("AccountsUpdated", new[] { account, other }, "BalanceShardsInvalidated", true);
        }

        // ---- autopay ----

        /// <summary>Schedules the autopay payment of one bill from the sub-service's autopay settings.</summary>
        private JObject AutoPay(User user, JObject biller, JObject sub, JObject bill)
        {
            var account = user["Accounts"].FirstOrDefault(a => (string)a["Id"] == (string)sub["AutoPayAccountId"]);
            if (account == null || (bool)account["Hidden"])
            {
                Notify(user, "AutoPayUpdate", "Error", "Autopay couldn't pay " + biller["DisplayName"], "The payment account for autopay is gone. Choose another one.", "/services/" + biller["Id"], biller, bill);
                return null;
            }
            var balance = Items(biller, "Balances").FirstOrDefault(b => (string)b["Id"] == (string)sub["BalanceId"]);
            decimal amount = Is(sub["AutoPayAmountType"], "AutoPayAmountType.Custom") ? (decimal)sub["AutoPayCustomAmount"]
                : Is(sub["AutoPayAmountType"], "AutoPayAmountType.MinimumDue") ? Money(bill["MinimumDue"]) ?? (decimal)bill["AmountDue"]
                : Is(sub["AutoPayAmountType"], "AutoPayAmountType.Balance") ? Money(balance?["Outstanding"]) ?? (decimal)bill["AmountDue"]
                : (decimal)bill["AmountDue"];
            var due = Date(bill, "DueDate") ?? Today;
            var date = due.AddDays(Is(sub["AutoPayDateType"], "AutoPayDateType.ThreeDaysBeforeDueDate") ? -3 : Is(sub["AutoPayDateType"], "AutoPayDateType.OneDayBeforeDueDate") ? -1 : 0);
            if (date < Today) date = Today;
            return NewPayment(user, biller, bill, account, amount, date, "AutoPay", false);
        }

        private object UpdateAutoPaySettings(Ctx c)
        {
            CheckSecurityKey(c);
            var biller = Biller(c.User, c.S("ServiceId") ?? c.Need("ReminderId"), null);
            var sub = c.S("SubServiceId") != null ? Find(Items(biller, "SubServices"), c.S("SubServiceId"), "Sub-service") : null;
            var type = EnumOf(c.Body["AutoPayType"], "AutoPayType") ?? E("AutoPayType.Prism");
            var target = sub ?? biller;
            if (type == E("AutoPayType.Prism"))
            {
                if (!Is(biller["Type"], "BillerType.Service") || sub == null)
                    throw new ApiException("OperationNotAllowed", "Autopay needs a linked biller's bill.");
                target["AutoPayAccountId"] = PaymentAccount(c.User, c.Need("AccountId"))["Id"];
                var amountType = EnumOf(c.Body["AutoPayAmountType"], "AutoPayAmountType") ?? 0;
                var dateType = EnumOf(c.Body["AutoPayDateType"], "AutoPayDateType") ?? 0;
                if (amountType == E("AutoPayAmountType.Unknown") || dateType == E("AutoPayDateType.Unknown"))
                    throw new ApiException("InputInvalid", "Choose how much and when autopay pays.");
                if (amountType == E("AutoPayAmountType.Custom") && !(c.M("AutoPayCustomAmount") >= 1m))
                    throw new ApiException("InputInvalid", "Enter the amount autopay pays.");
                target["AutoPayAmountType"] = amountType;
                target["AutoPayDateType"] = dateType;
                target["AutoPayCustomAmount"] = amountType == E("AutoPayAmountType.Custom") ? c.M("AutoPayCustomAmount") : null;
            }
            target["AutoPayType"] = type;
            if (sub != null)
                foreach (var key in new[] { "AutoPayType", "AutoPayAccountId", "AutoPayAmountType", "AutoPayDateType", "AutoPayCustomAmount" })
                    biller[key] = sub[key];
            var receipts = new List<JObject>();
            if (type == E("AutoPayType.Prism") && c.B("PayCurrentBill"))
                foreach (var bill in Items(biller, "UnpaidBills").Where(b => (string)b["SubServiceId"] == (string)sub["Id"]).ToList())
                    if (!Items(biller, "Payments").Any(p => (string)p["BillId"] == (string)bill["Id"] && Is(p["Status"], "PaymentStatus.Pending")) && AutoPay(c.User, biller, sub, bill) is JObject receipt)
                        receipts.Add(receipt);
            Touch(c.User, biller);
            var note = Notify(c.User, "AutoPayUpdate", "Success", "Autopay is on for " + biller["DisplayName"], receipts.Count > 0 ? "Your current bill is scheduled too." : "Your next bill will be paid automatically.", "/services/" + biller["Id"], biller);
            return R("BillersUpdated", new[] { biller }, "ReceiptsAdded", receipts.Count > 0 ? receipts : null, "NotificationsAdded", new[] { note }, "ShardsInvalidated", true);
        }

        private object CancelAutoPay(Ctx c)
        {
            var biller = Biller(c.User, c.S("ServiceId") ?? c.Need("ReminderId"), null);
            var sub = c.S("SubServiceId") != null ? Find(Items(biller, "SubServices"), c.S("SubServiceId"), "Sub-service") : null;
            var target = sub ?? biller;
            if (Is(target["AutoPayType"], "AutoPayType.None"))
                throw new ApiException("OperationNotAllowed", "Autopay is not on.");
            foreach (var t in sub != null ? new[] { sub, biller } : new[] { biller })
            {
                t["AutoPayType"] = E("AutoPayType.None");
                t["AutoPayAccountId"] = null;
            }
            var canceled = new List<JObject>();
            if (c.B("CancelCurrentBill"))
                foreach (var payment in Items(biller, "Payments").Where(p => Is(p["PaidVia"], "BillPaidVia.AutoPay") && Is(p["Status"], "PaymentStatus.Pending") && (sub == null || (string)p["SubServiceId"] == (string)sub["Id"])).ToList())
                {
                    CancelPayment(c.User, biller, payment);
                    canceled.Add(c.User["Receipts"].First(r => (string)r["Id"] == (string)payment["ReceiptId"]));
                }
            Touch(c.User, biller);
            return R("BillersUpdated", new[] { biller }, "ReceiptsUpdated", canceled.Count > 0 ? canceled : null, "ShardsInvalidated", true);
        }

        // ---- reminders ----

        private DateTime Step(DateTime date, string frequency, int n) => frequency switch
        {
            "Weekly" => date.AddDays(7 * n),
            "Biweekly" => date.AddDays(14 * n),
            "Bimonthly" => date.AddMonths(2 * n),
            "Quarterly" => date.AddMonths(3 * n),
            "Semiyearly" => date.AddMonths(6 * n),
            "Yearly" => date.AddYears(n),
            _ => date.AddMonths(n),
        };

        private string NameOf(string type, JToken value) => enums[type].FirstOrDefault(m => value != null && value.Type == JTokenType.Integer && m.Value == (long)value).Key;

        /// <summary>Keeps three unpaid billstubs ahead and the reminder's next due date, from its first due date and frequency.</summary>
        private void Reminded(JObject reminder)
        {
            var stubs = List(reminder, "Billstubs");
            var frequency = NameOf("ReminderFrequency", reminder["Frequency"]) ?? "Monthly";
            var first = Date(reminder, "_FirstDue") ?? Today;
            int made = (int?)reminder["_Made"] ?? 0, since = (int?)reminder["_Base"] ?? 0;
            while (made - since < 60 && (frequency == "OneTime" ? made - since < 1 : stubs.Cast<JObject>().Count(s => Is(s["Status"], "BillstubStatus.None") && Date(s, "DueDate") >= Today) < 3))
            {
                stubs.Add(O(new { Id = reminder["Id"] + "s" + made, DueDate = D(Step(first, frequency, made - since)), AmountDue = (decimal?)reminder["ReminderAmountDue"] ?? 0m, Status = E("BillstubStatus.None"), Dismissed = false, Skipped = false, Created = D(Now), Updated = D(Now) }));
                made++;
            }
            reminder["_Made"] = made;
            if (Is(reminder["AutoPayType"], "AutoPayType.MarkAsPaid"))
                foreach (var stub in stubs.Cast<JObject>().Where(s => Is(s["Status"], "BillstubStatus.None") && Date(s, "DueDate") <= Today))
                {
                    stub["Status"] = E("BillstubStatus.Paid");
                    stub["DismissedDate"] = D(Now);
                }
            var nextDue = stubs.Cast<JObject>().Where(s => Is(s["Status"], "BillstubStatus.None")).Select(s => Date(s, "DueDate")).Min();
            var weeks = NameOf("ReminderInterval", reminder["Interval"]) switch { "OneWeek" => 1, "TwoWeeks" => 2, "ThreeWeeks" => 3, _ => 0 };
            reminder["NextReminderDueDate"] = D(nextDue);
            reminder["NextReminderDate"] = D(nextDue?.AddDays(-7 * weeks));
        }

        private JObject ReminderOut(JObject reminder) => O(new { Id = (string)reminder["Id"], Detailed = true, Updated = (string)reminder["Updated"] });

        private object AddReminder(Ctx c)
        {
            var record = c.S("RecordId") != null ? Record(c.S("RecordId")) ?? throw new ApiException("ResourceNotFound", "Biller " + c.S("RecordId") + " is not in the catalogue.") : null;
            var nickname = c.S("Nickname")?.Trim();
            if (string.IsNullOrEmpty(nickname) && record == null)
                throw new ApiException("InputInvalid", "Name the reminder.");
            var due = (c.T("DueDate") ?? throw new ApiException("InputInvalid", "The due date is required.")).Date;
            var amount = c.M("AmountDue") ?? 0m;
            if (amount < 0 || amount > 1000000000m)
                throw new ApiException("InputInvalid", "The amount due is not valid.");
            var reminder = NewBiller(c.User, "BillerType.Reminder", record, string.IsNullOrEmpty(nickname) ? null : nickname, EnumOf(c.Body["Category"], "BillerCategory"), c.S("WebsiteUrl"));
            reminder["Frequency"] = EnumOf(c.Body["Frequency"], "ReminderFrequency") ?? E("ReminderFrequency.Monthly");
            reminder["Interval"] = EnumOf(c.Body["Interval"], "ReminderInterval") ?? 0;
            reminder["ReminderAmountDue"] = amount;
            reminder["WebsiteUrl"] = c.S("WebsiteUrl") ?? (string)record?["WebsiteUrl"];
            reminder["_FirstDue"] = D(due);
            var replaced = c.User["Billers"].Where(b => IsSuggestion(b) && (string)b["Id"] == c.S("SuggestionId")).ToList();
            c.User["Billers"].RemoveAll(replaced.Contains);
            c.User["Billers"].Add(reminder);
            Touch(c.User, reminder);
            return R("BillersAdded", new[] { reminder }, "BillersRemoved", replaced.Count > 0 ? replaced : null, "RemindersUpdated", new[] { ReminderOut(reminder) }, "ShardsInvalidated", true);
        }

        private object UpdateReminder(Ctx c)
        {
            var reminder = Biller(c.User, c.Id, "BillerType.Reminder");
            if (c.S("Nickname") != null)
            {
                reminder["Nickname"] = c.S("Nickname").Trim();
                reminder["DisplayName"] = c.S("Nickname").Trim();
            }
            if (c.S("Number") != null) reminder["Number"] = c.S("Number").Trim();
            if (c.S("WebsiteUrl") != null) reminder["WebsiteUrl"] = c.S("WebsiteUrl").Trim();
            if (EnumOf(c.Body["Category"], "BillerCategory") is long category) reminder["Category"] = category;
            if (EnumOf(c.Body["Interval"], "ReminderInterval") is long interval) reminder["Interval"] = interval;
            if (c.M("AmountDue") is decimal amount)
            {
                if (amount < 0 || amount > 1000000000m)
                    throw new ApiException("InputInvalid", "The amount due is not valid.");
                reminder["ReminderAmountDue"] = amount;
                foreach (var stub in Items(reminder, "Billstubs").Where(s => Is(s["Status"], "BillstubStatus.None")))
                    stub["AmountDue"] = amount;
            }
            var frequency = EnumOf(c.Body["Frequency"], "ReminderFrequency");
            var due = c.T("DueDate");
            if (frequency.HasValue || due.HasValue)
            {
                // A new schedule replaces the billstubs still to come.
                if (frequency.HasValue) reminder["Frequency"] = frequency;
                var stubs = List(reminder, "Billstubs");
                foreach (var stub in stubs.Cast<JObject>().Where(s => Is(s["Status"], "BillstubStatus.None")).ToList())
                    stubs.Remove(stub);
                reminder["_FirstDue"] = D((due ?? Date(reminder, "NextReminderDueDate") ?? Today).Date);
                reminder["_Base"] = (int?)reminder["_Made"] ?? 0;
            }
            Touch(c.User, reminder);
            return R("BillersUpdated", new[] { reminder }, "RemindersUpdated", new[] { ReminderOut(reminder) }, "ShardsInvalidated", true);
        }

        // ---- paydays ----

        private IEnumerable<DateTime> PaydayDates(JObject payday)
        {
            var frequency = NameOf("PaydayFrequency", payday["Frequency"]);
            var start = (Date(payday, "StartDate") ?? Date(payday, "Created") ?? Today).Date;
            if (frequency == "OneTime")
            {
                yield return start;
                yield break;
            }
            if (frequency == "Weekly" || frequency == "Biweekly")
            {
                var day = NameOf("PaydayDayOfWeek", payday["DayOfWeek"]);
                var first = start;
                if (day != null && day != "None")
                    while (first.DayOfWeek.ToString() != day) first = first.AddDays(1);
                for (int i = 0; ; i++)
                    yield return first.AddDays((frequency == "Weekly" ? 7 : 14) * i);
            }
            for (var month = new DateTime(start.Year, start.Month, 1); ; month = month.AddMonths(1))
            {
                var days = new List<DateTime>();
                int last = DateTime.DaysInMonth(month.Year, month.Month);
                if (frequency == "Semimonthly")
                {
                    days.Add(month.AddDays(Math.Min((int?)payday["DayOfMonth1"] ?? 1, last) - 1));
                    days.Add(month.AddDays(Math.Min((int?)payday["DayOfMonth2"] ?? 15, last) - 1));
                }
                else
                {
                    var business = Enumerable.Range(0, last).Select(d => month.AddDays(d)).Where(d => d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday).ToList();
                    var fridays = business.Where(d => d.DayOfWeek == DayOfWeek.Friday).ToList();
                    var wednesdays = business.Where(d => d.DayOfWeek == DayOfWeek.Wednesday).ToList();
                    days.Add(NameOf("PaydayDayOfMonth", payday["DayOfMonth"]) switch
                    {
                        "FirstBusinessDay" => business.First(),
                        "LastBusinessDay" => business.Last(),
                        "FirstFriday" => fridays.First(),
                        "LastFriday" => fridays.Last(),
                        "SecondWednesday" => wednesdays[1],
                        "ThirdWednesday" => wednesdays[2],
                        "FourthWednesday" => wednesdays[3],
                        _ => month.AddDays(Math.Min((int?)payday["DayOfMonth1"] ?? 1, last) - 1),
                    });
                }
                foreach (var day in days.Distinct().OrderBy(d => d).Where(d => d >= start))
                    yield return day;
            }
        }

        /// <summary>Keeps three paystubs ahead; paystubs whose day has passed count as paid.</summary>
        private void Paystubs(JObject payday)
        {
            var unpaid = List(payday, "UnpaidPaystubs");
            var paid = List(payday, "PaidPaystubs");
            foreach (var stub in unpaid.Cast<JObject>().Where(s => Date(s, "Date") < Today).ToList())
            {
                unpaid.Remove(stub);
                stub["Status"] = E("PaystubStatus.Paid");
                paid.Add(stub);
            }
            var known = unpaid.Concat(paid).Cast<JObject>().Select(s => Date(s, "InitialDate")).ToHashSet();
            foreach (var date in PaydayDates(payday).Where(d => d >= Today).Take(3).Where(d => !known.Contains(d)))
                unpaid.Add(Paystub(payday, date, "PaystubStatus.Unpaid"));
            var sorted = unpaid.Cast<JObject>().OrderBy(s => Date(s, "Date")).ToList();
            unpaid.Clear();
            foreach (var stub in sorted) unpaid.Add(stub);
            payday["NextPaydayDate"] = sorted.FirstOrDefault(s => !(bool)s["Skipped"])?["Date"];
            payday["Updated"] = D(Now);
        }

        private JObject Paystub(JObject payday, DateTime date, string status) =>
            O(new { Id = payday["Id"] + "p" + date.ToString("yyyyMMdd"), Date = D(date), InitialDate = D(date), Amount = Money(payday["Amount"]), Status = E(status), Skipped = false, Read = false, Created = D(Now), Updated = D(Now) });

        /// <summary>The payday of the period before the payday's first date, as a payroll's history has it (none for one time).</summary>
        private DateTime? PaydayBefore(JObject payday)
        {
            var frequency = NameOf("PaydayFrequency", payday["Frequency"]);
            if (frequency == "OneTime")
                return null;
            var first = PaydayDates(payday).First();
            var earlier = (JObject)payday.DeepClone();
            earlier["StartDate"] = D(frequency == "Weekly" ? first.AddDays(-7) : frequency == "Biweekly" ? first.AddDays(-14) : new DateTime(first.Year, first.Month, 1).AddMonths(-1));
            return PaydayDates(earlier).TakeWhile(d => d < first).Last();
        }

        private void Schedule(Ctx c, JObject payday)
        {
            var frequency = NameOf("PaydayFrequency", payday["Frequency"]);
            if (frequency == null || frequency == "None")
                throw new ApiException("InputInvalid", "Choose how often you are paid.");
            bool Day(string key) => (int?)payday[key] is int d && d >= 1 && d <= 31;
            if (frequency == "Semimonthly" && (!Day("DayOfMonth1") || !Day("DayOfMonth2") || (int)payday["DayOfMonth1"] == (int)payday["DayOfMonth2"]))
                throw new ApiException("InputInvalid", "Choose two different days of the month.");
            if (frequency == "Monthly" && NameOf("PaydayDayOfMonth", payday["DayOfMonth"]) == "SpecificDay" && !Day("DayOfMonth1"))
                throw new ApiException("InputInvalid", "Choose the day of the month.");
            if (Money(payday["Amount"]) < 0)
                throw new ApiException("InputInvalid", "The amount can't be negative.");
        }

        private object AddPayday(Ctx c)
        {
            var payday = O(new
            {
                Id = NewId("pd"),
                Nickname = c.S("Nickname")?.Trim(),
                DisplayName = string.IsNullOrWhiteSpace(c.S("Nickname")) ? "Payday" : c.S("Nickname").Trim(),
                Frequency = EnumOf(c.Body["Frequency"], "PaydayFrequency") ?? 0,
                DayOfWeek = EnumOf(c.Body["DayOfWeek"], "PaydayDayOfWeek") ?? 0,
                DayOfMonth = EnumOf(c.Body["DayOfMonth"], "PaydayDayOfMonth") ?? 0,
                DayOfMonth1 = c.I("DayOfMonth1"),
                DayOfMonth2 = c.I("DayOfMonth2"),
                Amount = c.M("Amount"),
                StartDate = c.T("StartDate") is DateTime start ? D(start.Date) : null,
                Archived = false,
                NotificationsDisabled = false,
                Detailed = true,
                Created = D(Today),
                Updated = D(Now),
            });
            Schedule(c, payday);
            payday["UnpaidPaystubs"] = new JArray();
            payday["PaidPaystubs"] = new JArray();
            if (PaydayBefore(payday) is DateTime before)
                List(payday, "PaidPaystubs").Add(Paystub(payday, before, "PaystubStatus.Paid"));
            Paystubs(payday);
            c.User["Paydays"].Add(payday);
            return R("PaydaysAdded", new[] { payday }, "ShardsInvalidated", true);
        }

        private object UpdatePayday(Ctx c)
        {
            var payday = Find(c.User["Paydays"], c.Id, "Payday");
            if (c.S("Nickname") != null)
            {
                payday["Nickname"] = c.S("Nickname").Trim();
                payday["DisplayName"] = c.S("Nickname").Trim().Length > 0 ? c.S("Nickname").Trim() : "Payday";
            }
            if (c.NB("NotificationsDisabled").HasValue) payday["NotificationsDisabled"] = c.NB("NotificationsDisabled");
            if (c.M("Amount").HasValue)
            {
                payday["Amount"] = c.M("Amount");
                foreach (var stub in Items(payday, "UnpaidPaystubs").Where(s => (bool?)s["_AmountSet"] != true))
                    stub["Amount"] = c.M("Amount");
            }
            bool rescheduled = false;
            foreach (var (key, type) in new[] { ("Frequency", "PaydayFrequency"), ("DayOfWeek", "PaydayDayOfWeek") })
                if (EnumOf(c.Body[key], type) is long value) { payday[key] = value; rescheduled = true; }
            foreach (var key in new[] { "DayOfMonth1", "DayOfMonth2" })
                if (c.I(key).HasValue) { payday[key] = c.I(key); rescheduled = true; }
            Schedule(c, payday);
            if (rescheduled)
            {
                payday["StartDate"] = D(Today);
                List(payday, "UnpaidPaystubs").Clear();
            }
            Paystubs(payday);
            return R("PaydaysUpdated", new[] { payday }, "ShardsInvalidated", true);
        }

        private object PaystubChange(Ctx c, Action<JObject> change)
        {
            var payday = Find(c.User["Paydays"], c.Need("PaydayId"), "Payday");
            var stub = Find(Items(payday, "UnpaidPaystubs").Concat(Items(payday, "PaidPaystubs")), c.Need("PaystubId"), "Paystub");
            change(stub);
            stub["Updated"] = D(Now);
            Paystubs(payday);
            return R("PaydaysUpdated", new[] { payday }, "ShardsInvalidated", true);
        }

        private object UpdatePaystub(Ctx c) => PaystubChange(c, stub =>
        {
            var payday = Find(c.User["Paydays"], c.S("PaydayId"), "Payday");
            if (c.M("Amount") is decimal amount)
            {
                if (amount < 0) throw new ApiException("InputInvalid", "The amount can't be negative.");
                stub["Amount"] = amount;
                stub["_AmountSet"] = true;
                if (c.B("UpdateFuture"))
                {
                    payday["Amount"] = amount;
                    foreach (var later in Items(payday, "UnpaidPaystubs").Where(s => Date(s, "Date") > Date(stub, "Date")))
                        later["Amount"] = amount;
                }
            }
            if (c.T("Date") is DateTime date)
                stub["Date"] = D(date.Date);
        });
    }
}
