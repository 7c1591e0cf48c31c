// Stands in for the backend's application logic: in-memory state (users, devices, tokens and each user's lists of
// billers, accounts, paydays, notifications, ...), the catalogue and biller-website data read from Data/, and a
// routing table of handlers over generic JSON state. JSON keys are the app's C# model property names, dates are
// /Date(ms)/ and enums are numbers (Data/enums.json), as the client's JsonUtility reads them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dorladex.Server
{
    /// <summary>An application error, sent as {"Error":{"Code":..,"Message":..}} in a 200 reply.</summary>
    internal sealed class ApiException : Exception
    {
        public readonly string Code;

        public ApiException(string code, string message) : base(message)
        {
            Code = code;
        }
    }

    internal sealed class User
    {
        public string Id;
        public string Password;
        public JObject Settings = new JObject();
        /// <summary>The user's entities by list name: Billers, Accounts, Paydays, Notifications, Messages, SupportCases, Receipts, Coupons, Invites, Logs (uploaded by the app), Screenshots (the images sent with support cases).</summary>
        public readonly Dictionary<string, List<JObject>> Lists = new Dictionary<string, List<JObject>>();
        /// <summary>The website login (proofs) given for each biller.</summary>
        public readonly Dictionary<string, string[]> Proofs = new Dictionary<string, string[]>();
        /// <summary>Per-user marks on catalogue items, as "kind:id" (e.g. "ArticleRead:ar1").</summary>
        public readonly HashSet<string> Marks = new HashSet<string>();
        /// <summary>Codes sent by text or e-mail, by purpose (Verify, Username, Password), and when each went out.</summary>
        public readonly Dictionary<string, string> Codes = new Dictionary<string, string>();
        public readonly List<(string Purpose, DateTime At)> CodesSent = new List<(string, DateTime)>();
        public int Crashes, Feedback;

        public List<JObject> this[string list]
        {
            get
            {
                if (!Lists.TryGetValue(list, out var items))
                    Lists[list] = items = new List<JObject>();
                return items;
            }
        }
    }

    internal sealed class DeviceRecord
    {
        public string Id, Key, SecurityCodeKey;
        public User User;
        public JObject Model;
    }

    /// <summary>One request: its JSON body, the {id} of its path, and the signed-in user and device.</summary>
    internal sealed class Ctx
    {
        public JObject Body;
        public string Id;
        public User User;
        public DeviceRecord Device;
        public string BaseUrl;

        public string S(string key) => Body[key]?.Type == JTokenType.Null ? null : (string)Body[key];

        public bool B(string key) => Body[key] != null && Body[key].Type == JTokenType.Boolean && (bool)Body[key];

        public bool? NB(string key) => Body[key] == null || Body[key].Type == JTokenType.Null ? (bool?)null : (bool)Body[key];

        public decimal? M(string key) => Body[key] == null || Body[key].Type == JTokenType.Null ? (decimal?)null : (decimal)Body[key];

        public int? I(string key) => Body[key] == null || Body[key].Type == JTokenType.Null ? (int?)null : (int)Body[key];

        public DateTime? T(string key) => Backend.ParseDate(Body[key]);

        public string Need(string key)
        {
            var value = S(key);
            if (string.IsNullOrWhiteSpace(value))
                throw new ApiException("ParameterInvalid", key + " is required.");
            return value;
        }
    }

    internal sealed partial class Backend
    {
        private readonly object gate = new object();
        private readonly Dictionary<string, User> users = new Dictionary<string, User>();
        private readonly Dictionary<string, DeviceRecord> devices = new Dictionary<string, DeviceRecord>();
        private readonly Dictionary<string, (DeviceRecord Device, DateTime Expires)> tokens = new Dictionary<string, (DeviceRecord, DateTime)>();
        private readonly Dictionary<string, byte[]> statements = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, Dictionary<string, long>> enums = new Dictionary<string, Dictionary<string, long>>();
        private readonly JObject catalog;
        private readonly string dataDirectory;
        private readonly JArray sites;
        private readonly DateTime started = DateTime.UtcNow;
        private readonly List<(string Method, string[] Parts, int Auth, Func<Ctx, object> Handler)> routes = new List<(string, string[], int, Func<Ctx, object>)>();
        private int next;

        public TimeSpan TokenLifetime = TimeSpan.FromHours(1);
        public TimeSpan SyncDuration = TimeSpan.FromSeconds(1);
        public Action<string> Log;

        public Backend(string dataDirectory)
        {
            foreach (var e in Load(dataDirectory, "enums.json").Properties().Where(p => p.Name != "_"))
            {
                var members = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);
                if (e.Value is JArray list)
                    for (int i = 0; i < list.Count; i++) members[(string)list[i]] = i;
                else
                    foreach (var m in ((JObject)e.Value).Properties()) members[m.Name] = (long)m.Value;
                enums[e.Name] = members;
            }
            this.dataDirectory = dataDirectory;
            catalog = Load(dataDirectory, "catalog.json");
            sites = (JArray)Load(dataDirectory, "billers.json")["Sites"];
            MapRoutes();
            // Literal paths are tried before {id} paths.
            routes.Sort((a, b) => a.Parts.Count(p => p == "{id}").CompareTo(b.Parts.Count(p => p == "{id}")));
        }

        private static JObject Load(string directory, string file)
        {
            using (var reader = new JsonTextReader(File.OpenText(Path.Combine(directory, file))) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal })
                return JObject.Load(reader);
        }

        private DateTime Now => DateTime.UtcNow;

        private DateTime Today => DateTime.UtcNow.Date;

        // ---- routing ----

        /// <summary>auth: 0 none, 1 bearer token required, 2 token used when sent.</summary>
        private void Map(string route, Func<Ctx, object> handler, int auth = 1)
        {
            var space = route.IndexOf(' ');
            routes.Add((route.Substring(0, space), route.Substring(space + 1).Trim('/').Split('/'), auth, handler));
        }

        public Reply Handle(string method, string path, string body, string authorization, string baseUrl)
        {
            var parts = path.Trim('/').Split('/');
            lock (gate)
            {
                foreach (var route in routes)
                {
                    if (route.Method != method || route.Parts.Length != parts.Length)
                        continue;
                    string id = null;
                    bool match = true;
                    for (int i = 0; i < parts.Length && match; i++)
                    {
                        if (route.Parts[i] == "{id}") id = parts[i];
                        else match = route.Parts[i] == parts[i];
                    }
                    if (match)
                        return Run(route.Handler, route.Auth, id, body, authorization, baseUrl);
                }
                return Reply.NotFound();
            }
        }

        private Reply Run(Func<Ctx, object> handler, int auth, string id, string body, string authorization, string baseUrl)
        {
            var ctx = new Ctx { Id = id, BaseUrl = baseUrl };
            object result;
            string code = null;
            try
            {
                ctx.Body = ParseBody(body);
                if (auth != 0)
                    Authenticate(ctx, authorization, auth == 1);
                if (ctx.User != null)
                    Advance(ctx.User);
                result = handler(ctx) ?? new JObject();
            }
            catch (Exception e) when (e is ApiException || e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                // A value of the wrong kind in the request (text for a number, bad Base64, ...) is the caller's error.
                code = (e as ApiException)?.Code ?? "ParameterInvalid";
                result = new JObject { ["Error"] = new JObject { ["Code"] = code, ["Message"] = e.Message } };
            }
            if (result is Reply reply)
                return reply;
            return new Reply { Body = Encoding.UTF8.GetBytes(((JObject)result).ToString(Formatting.None)), Code = code };
        }

        private static JObject ParseBody(string body)
        {
            if (string.IsNullOrWhiteSpace(body))
                return new JObject();
            try
            {
                using (var reader = new JsonTextReader(new StringReader(body)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal })
                {
                    var token = JToken.ReadFrom(reader);
                    return token.Type == JTokenType.Null ? new JObject() : token as JObject ?? throw new ApiException("RequestContentInvalid", "The request body is not a JSON object.");
                }
            }
            catch (JsonException)
            {
                throw new ApiException("RequestContentInvalid", "The request body is not valid JSON.");
            }
        }

        private void Authenticate(Ctx ctx, string authorization, bool required)
        {
            var token = authorization != null && authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? authorization.Substring(7).Trim() : null;
            if (string.IsNullOrEmpty(token))
            {
                if (required)
                    throw new ApiException("TokenMissing", "An access token is required.");
                return;
            }
            if (!tokens.TryGetValue(token, out var entry) || !devices.ContainsKey(entry.Device.Id))
                throw new ApiException("TokenInvalid", "The access token is not valid.");
            if (entry.Expires <= Now)
                throw new ApiException("TokenExpired", "The access token has expired.");
            ctx.Device = entry.Device;
            ctx.User = entry.Device.User;
            ctx.Device.Model["Accessed"] = D(Now);
        }

        // ---- helpers over JSON state ----

        private string NewId(string prefix) => prefix + (++next).ToString(CultureInfo.InvariantCulture);

        private static string Secret() => Guid.NewGuid().ToString("N");

        public static string D(DateTime time) => "/Date(" + (long)(time.ToUniversalTime() - DateTime.UnixEpoch).TotalMilliseconds + ")/";

        private static JToken D(DateTime? time) => time.HasValue ? (JToken)D(time.Value) : JValue.CreateNull();

        /// <summary>Reads /Date(ms)/, ISO 8601, M/d/yyyy (the client's ToDateString) or milliseconds.</summary>
        public static DateTime? ParseDate(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
                return null;
            if (token.Type == JTokenType.Integer)
                return DateTime.UnixEpoch.AddMilliseconds((long)token);
            var text = ((string)token).Trim();
            if (text.Length == 0)
                return null;
            if (text.StartsWith("/Date(") && text.EndsWith(")/"))
            {
                var inner = text.Substring(6, text.Length - 8);
                int zone = inner.IndexOfAny(new[] { '+', '-' }, 1);
                if (zone > 0) inner = inner.Substring(0, zone);
                if (long.TryParse(inner, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var ms))
                    return DateTime.UnixEpoch.AddMilliseconds(ms);
            }
            if (DateTime.TryParseExact(text, new[] { "M/d/yyyy", "M/d/yyyy H:mm:ss", "M/d/yyyy h:mm:ss tt" }, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var date))
                return date;
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out date))
                return date.ToUniversalTime();
            throw new ApiException("InputInvalid", "Date format not supported: " + text);
        }

        private static DateTime? Date(JObject item, string key) => ParseDate(item[key]);

        /// <summary>The number of an enum member, e.g. E("BillStatus.Paid").</summary>
        private long E(string member)
        {
            var dot = member.IndexOf('.');
            return enums[member.Substring(0, dot)][member.Substring(dot + 1)];
        }

        private bool Is(JToken value, string member) => value != null && value.Type == JTokenType.Integer && (long)value == E(member);

        /// <summary>A request's enum value, sent as a number or a member name.</summary>
        private long? EnumOf(JToken token, string type)
        {
            if (token == null || token.Type == JTokenType.Null)
                return null;
            if (token.Type == JTokenType.Integer)
                return (long)token;
            var text = (string)token;
            if (long.TryParse(text, out var number))
                return number;
            long value = 0;
            foreach (var name in text.Split(',').Select(n => n.Trim()))
            {
                if (!enums[type].TryGetValue(name, out number))
                    throw new ApiException("InputInvalid", type + " has no member " + name + ".");
                value |= number;
            }
            return value;
        }

        /// <summary>A flags value from a list of member names (the data files name members).</summary>
        private long Flags(string type, JToken names) => names is JArray list ? list.Aggregate(0L, (v, n) => v | enums[type][(string)n]) : enums[type][(string)names];

        /// <summary>A copy for a reply, without the "_" keys the stand-in keeps for itself.</summary>
        private static JObject Out(JObject item)
        {
            var copy = (JObject)item.DeepClone();
            foreach (var hidden in copy.DescendantsAndSelf().OfType<JProperty>().Where(p => p.Name.StartsWith("_")).ToList())
                hidden.Remove();
            return copy;
        }

        private static JArray Arr(IEnumerable<JObject> items) => new JArray(items.Select(Out));

        /// <summary>A ServiceResponse from name/value pairs; null values are left out.</summary>
        private static JObject R(params object[] pairs)
        {
            var reply = new JObject();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                var value = pairs[i + 1];
                if (value == null) continue;
                reply[(string)pairs[i]] = value is JObject o ? Out(o) : value is IEnumerable<JObject> list ? Arr(list) : JToken.FromObject(value);
            }
            return reply;
        }

        private static JObject O(object value) => JObject.FromObject(value);

        private static JObject Find(IEnumerable<JObject> items, string id, string what)
        {
            return items.FirstOrDefault(i => (string)i["Id"] == id) ?? throw new ApiException("ResourceNotFound", what + " " + id + " was not found.");
        }

        private static decimal? Money(JToken token) => token == null || token.Type == JTokenType.Null ? (decimal?)null : (decimal)token;

        private static JArray List(JObject item, string key) => item[key] as JArray ?? (JArray)(item[key] = new JArray());

        private static IEnumerable<JObject> Items(JObject item, string key) => List(item, key).Cast<JObject>();

        private void CheckSecurityKey(Ctx ctx, string key = "DeviceSecurityCodeKey")
        {
            if (ctx.S(key) != ctx.Device.SecurityCodeKey)
                throw new ApiException("SecurityCodeNeeded", "This device's security code is needed.");
        }

        private JObject Record(string id) => catalog["Records"].Cast<JObject>().FirstOrDefault(r => (string)r["Id"] == id);

        /// <summary>Sends a code "by text or e-mail": the stand-in logs it and leaves it in the user's messages.</summary>
        private void SendCode(User user, string purpose, string to)
        {
            user.CodesSent.RemoveAll(sent => sent.At < Now.AddMinutes(-10));
            if (user.CodesSent.Count(sent => sent.Purpose == purpose) >= 3)
                throw new ApiException("RequestTooMany", "Too many codes were sent. Try again in a few minutes.");
            user.CodesSent.Add((purpose, Now));
            var code = new Random().Next(10000, 100000).ToString(CultureInfo.InvariantCulture);
            user.Codes[purpose] = code;
            Log?.Invoke("code " + purpose + " for " + (to ?? user.Id) + ": " + code);
            AddMessage(user, "Your Dorladex " + purpose.ToLowerInvariant() + " code is " + code + ".", "System", true);
        }

        private void UseCode(User user, string purpose, string code)
        {
            if (code == null || !user.Codes.TryGetValue(purpose, out var sent) || sent != code.Trim())
                throw new ApiException("ResourceNotAuthorized", "The code is not correct.");
            user.Codes.Remove(purpose);
        }

        // ---- the routing table ----

        private void MapRoutes()
        {
            // users, devices, sessions, settings (Backend.Users.cs)
            Map("POST /users/create", AddUser, 0);
            Map("POST /users/remove", RemoveUser);
            Map("POST /users/register", RegisterUser);
            Map("POST /users/resend", c => { SendCode(c.User, "Verify", (string)c.User.Settings["EmailAddress"]); return R("Settings", SettingsOut(c.User)); });
            Map("POST /users/verify", VerifyCode);
            Map("POST /username/update", UpdateUsername);
            Map("POST /username/confirm", ConfirmUsername);
            Map("POST /username/clear", c => { c.User.Settings["UsernamePending"] = null; c.User.Codes.Remove("Username"); return R("Settings", SettingsOut(c.User)); });
            Map("POST /username/resend", c => { SendCode(c.User, "Username", (string)c.User.Settings["UsernamePending"] ?? throw new ApiException("OperationNotAllowed", "No username change is pending.")); return R("Settings", SettingsOut(c.User)); });
            Map("POST /password", UpdatePassword, 2);
            Map("POST /password/reset", ResetPassword, 0);
            Map("POST /password/resend", ResetPassword, 0);
            Map("POST /devices/create", AddDevice, 0);
            Map("POST /devices/token", GetToken, 0);
            Map("POST /devices/channel", UpdateDeviceChannel, 0);
            Map("GET /devices", c => R("Devices", DevicesOf(c.User).Select(d => d.Model)));
            Map("GET /devices/{id}", c => R("DevicesUpdated", new[] { DeviceOf(c).Model }));
            Map("POST /devices/{id}", UpdateDevice);
            Map("DELETE /devices/{id}", RemoveDevice);
            Map("GET /settings", c => R("Settings", SettingsOut(c.User)));
            Map("POST /settings", UpdateSettings);
            Map("POST /settings/profile", UpdateProfile);
            Map("POST /settings/terms", c => Stamp(c, "TermsAccepted"));
            Map("POST /settings/exclusivepaymentoptionterms", c => Stamp(c, "ExclusivePaymentOptionsTermsAccepted"));
            Map("POST /settings/couponpaymentterms", c => Stamp(c, "CouponPaymentTermsAccepted"));
            Map("POST /subscriptions/enroll", EnrollSubscription);
            Map("POST /subscriptions/cancel", CancelSubscription);
            Map("POST /subscriptions/update", UpdateSubscriptionAccount);
            Map("POST /version", CheckVersion, 0);
            Map("POST /location", GetLocation, 0);
            Map("POST /app/download", SendDownloadLink);
            Map("POST /diagnostics/crashes", c => { c.User.Crashes += (c.Body["Crashes"] as JArray)?.Count ?? 0; return R(); });
            Map("POST /diagnostics/logs", c => { c.User["Logs"].Add(c.Body); Log?.Invoke("logs from " + c.User.Id + ": " + (c.S("Logs") ?? string.Empty).Length + " characters"); return R(); });
            Map("POST /feedback/create", c => { c.Need("Description"); c.User.Feedback++; return R(); });
            Map("GET /diagnostics/test-notifications", c => R("NotificationsAdded", new[] { Notify(c.User, "DevelopmentTest", "Normal", "Test notification", "Notifications reach this device.", "/home") }));

            // billers: services, suggestions, sub-services, bills, payments, receipts, statements (Backend.Billers.cs)
            Map("GET /billers", c => R("Billers", c.User["Billers"]));
            Map("GET /services", c => R("Services", c.User["Billers"].Where(b => Is(b["Type"], "BillerType.Service")).Select(AsService)));
            Map("GET /services/{id}", c => R("BillersUpdated", new[] { Biller(c.User, c.Id, "BillerType.Service") }, "AccountsAdded", AccountsAdded(c.User)));
            Map("POST /services/create", AddService);
            Map("POST /services/sync", c => R("BillersUpdated", new[] { StartSync(c.User, Biller(c.User, c.Need("Id"), "BillerType.Service")) }, "AccountsAdded", AccountsAdded(c.User)));
            Map("POST /services/read", c => { var b = Biller(c.User, c.Need("ServiceId"), null); b["Read"] = true; if (c.B("SummaryRead")) b["SummaryRead"] = true; return R("BillersUpdated", new[] { b }); });
            Map("POST /services/archive", c => R("BillersUpdated", new[] { Set(Biller(c.User, c.Need("ServiceId"), "BillerType.Service"), "Archived", true) }));
            Map("POST /services/{id}", UpdateService);
            Map("DELETE /services/{id}", c => RemoveBiller(c, "BillerType.Service"));
            Map("POST /subservices/nickname", c => SubServiceChange(c, s => s["Nickname"] = c.S("Nickname")));
            Map("POST /subservices/visibility", c => SubServiceChange(c, s => { if (c.NB("Hidden").HasValue) s["Hidden"] = c.NB("Hidden"); if (c.NB("BalanceHidden").HasValue) s["BalanceHidden"] = c.NB("BalanceHidden"); }));
            Map("POST /subservices/settings", c => SubServiceChange(c, s => { if (c.NB("PaidBillNotificationsDisabled").HasValue) s["PaidBillNotificationsDisabled"] = c.NB("PaidBillNotificationsDisabled"); if (c.NB("BankAutomaticPaymentEnabled").HasValue) s["BankAutomaticPaymentEnabled"] = c.NB("BankAutomaticPaymentEnabled"); }));
            Map("POST /subservices/read", c => SubServiceChange(c, s => s["Read"] = true));
            Map("POST /balances/primary", MarkBalanceAsPrimary);
            Map("POST /bills/paymentoptions", GetPaymentOptions);
            Map("POST /bills/pay", PayBill);
            Map("POST /bills/cancel", CancelBill);
            Map("POST /bills/dismiss", DismissBill);
            Map("POST /bills/undismiss", UndismissBill);
            Map("POST /bills/confirmpaidpaymentpending", ConfirmPaidPaymentPendingBill);
            Map("POST /bills/update", UpdateBill);
            Map("POST /bills/read", c => BillChange(c, (b, bill) => bill["Read"] = true));
            Map("GET /receipts/recent", c => R("Receipts", c.User["Receipts"].Where(r => Date(r, "Created") > Now.AddDays(-90))));
            Map("GET /receipts/{id}", c => R("ReceiptsUpdated", new[] { Find(c.User["Receipts"], c.Id, "Receipt") }));
            Map("POST /receipts/cancel", CancelReceipt);
            Map("POST /receipts/add-followup-response", AddReceiptFollowUpResponse);
            Map("POST /receipts/read", c => R("ReceiptsUpdated", new[] { Set(Find(c.User["Receipts"], c.Need("ReceiptId"), "Receipt"), "Read", true) }));
            Map("POST /documents/link", GetStatementLink);
            Map("GET /documents/file/{id}", GetStatement, 0);
            Map("POST /documents/enroll", EnrollInStatements);
            Map("POST /suggestions/create", AddSuggestion);
            Map("POST /suggestions/user", AddUserSuggestion);
            Map("GET /suggestions/{id}", c => R("BillersUpdated", new[] { Suggestion(c.User, c.Id) }));
            Map("DELETE /suggestions/{id}", c => RemoveBiller(c, null));
            Map("POST /suggestions/read", c => R("BillersUpdated", new[] { Set(Suggestion(c.User, c.Need("SuggestionId")), "Read", true) }));
            Map("POST /suggestions/confirm", c => R("BillersUpdated", new[] { ConfirmSuggestion(c, true) }));
            Map("POST /suggestions/unconfirm", c => R("BillersUpdated", new[] { ConfirmSuggestion(c, false) }));
            Map("POST /suggestions/dismiss", c => { var s = Suggestion(c.User, c.Need("SuggestionId")); if (IsCategorySuggestion(s)) return R("BillersUpdated", new[] { Set(s, "SyncStatus", E("SyncStatus.Released")) }); c.User["Billers"].Remove(s); return R("BillersRemoved", new[] { s }, "ShardsInvalidated", true); });
            Map("POST /suggestions/clear", c => { var gone = c.User["Billers"].Where(IsCategorySuggestion).ToList(); c.User["Billers"].RemoveAll(gone.Contains); return R("BillersRemoved", gone, "ShardsInvalidated", true); });
            Map("POST /suggestions/update", UpdateSuggestions);
            Map("POST /suggestions/forward", ForwardSuggestion);
            Map("POST /suggestions/syncbillers", c => R("BillersUpdated", c.User["Billers"].Where(b => !Is(b["Type"], "BillerType.Service") && (Record((string)b["RecordId"])?["Type"] as JArray)?.Any(t => (string)t == "Bills") == true)));
            Map("GET /coupons", c => R("Coupons", c.User["Coupons"].Select(cp => CouponOut(c.User, cp))));
            Map("POST /usertips/send", SendUserTip);
            Map("GET /usertips/dismissshard", c => { c.User.Settings["TipUpsellSeen"] = D(Now); return R("Settings", SettingsOut(c.User), "ShardsInvalidated", true); });

            // accounts, autopay, reminders, paydays (Backend.Plans.cs)
            Map("GET /accounts", c => R("Accounts", c.User["Accounts"]));
            Map("GET /accounts/{id}", c => R("AccountsUpdated", new[] { Find(c.User["Accounts"], c.Id, "Account") }));
            Map("POST /accounts/create", AddAccount);
            Map("POST /accounts/{id}", UpdateAccount);
            Map("DELETE /accounts/{id}", RemoveAccount);
            Map("POST /accounts/address", UpdateAccountAddress);
            Map("POST /accounts/visibility", c => R("AccountsUpdated", new[] { Set(Find(c.User["Accounts"], c.Need("AccountId"), "Account"), "Hidden", c.B("Hidden")) }));
            Map("POST /accounts/read", c => R("AccountsUpdated", new[] { Set(Find(c.User["Accounts"], c.Need("AccountId"), "Account"), "Read", true) }));
            Map("POST /accounts/terms", c => R("AccountsUpdated", new[] { Set(Find(c.User["Accounts"], c.Need("AccountId"), "Account"), "TermsAccepted", D(Now)) }));
            Map("POST /accounts/link", LinkAccounts);
            Map("POST /accounts/unlink", UnlinkAccounts);
            Map("POST /autopay/update", UpdateAutoPaySettings);
            Map("POST /autopay/cancel", CancelAutoPay);
            Map("POST /autopay/upsell", c => SubServiceChange(c, s => s["ShowAutoPayUpsell"] = false));
            Map("GET /reminders", c => { var list = c.User["Billers"].Where(b => Is(b["Type"], "BillerType.Reminder")).ToList(); return R("BillersUpdated", list, "RemindersUpdated", list.Select(ReminderOut)); });
            Map("GET /reminders/{id}", c => { var r = Biller(c.User, c.Id, "BillerType.Reminder"); return R("BillersUpdated", new[] { r }, "RemindersUpdated", new[] { ReminderOut(r) }); });
            Map("POST /reminders/create", AddReminder);
            Map("POST /reminders/{id}", UpdateReminder);
            Map("DELETE /reminders/{id}", c => RemoveBiller(c, "BillerType.Reminder"));
            Map("POST /reminders/read", c => R("BillersUpdated", new[] { Set(Biller(c.User, c.Need("ReminderId"), "BillerType.Reminder"), "Read", true) }));
            Map("POST /reminders/archive", c => R("BillersUpdated", new[] { Set(Biller(c.User, c.Need("ReminderId"), "BillerType.Reminder"), "Archived", true) }, "ShardsInvalidated", true));
            Map("GET /paydays", c => R("Paydays", c.User["Paydays"]));
            Map("GET /paydays/{id}", c => R("PaydaysUpdated", new[] { Find(c.User["Paydays"], c.Id, "Payday") }));
            Map("POST /paydays/create", AddPayday);
            Map("POST /paydays/{id}", UpdatePayday);
            Map("DELETE /paydays/{id}", c => { var p = Find(c.User["Paydays"], c.Id, "Payday"); c.User["Paydays"].Remove(p); return R("PaydaysRemoved", new[] { p }, "ShardsInvalidated", true); });
            Map("POST /paydays/archive", c => R("PaydaysUpdated", new[] { Set(Find(c.User["Paydays"], c.Need("PaydayId"), "Payday"), "Archived", true) }, "ShardsInvalidated", true));
            Map("POST /paystubs/update", UpdatePaystub);
            Map("POST /paystubs/read", c => PaystubChange(c, s => s["Read"] = true));
            Map("POST /paystubs/skip", c => PaystubChange(c, s => { s["Skipped"] = true; s["SkippedDate"] = D(Now); }));
            Map("POST /paystubs/unskip", c => PaystubChange(c, s => { s["Skipped"] = false; s["SkippedDate"] = null; }));

            // notifications, messages, help, support, articles, biller issues, records, home (Backend.Support.cs)
            Map("GET /notifications", c => R("Notifications", c.User["Notifications"]));
            Map("GET /notifications/{id}", c => R("NotificationsUpdated", new[] { Find(c.User["Notifications"], c.Id, "Notification") }));
            Map("DELETE /notifications/{id}", c => { var n = Find(c.User["Notifications"], c.Id, "Notification"); c.User["Notifications"].Remove(n); return R("NotificationsRemoved", new[] { n }); });
            Map("POST /notifications/read", c => R("NotificationsUpdated", c.User["Notifications"].Where(n => c.S("NotificationId") == null || (string)n["Id"] == c.S("NotificationId")).Select(n => Set(Set(n, "Read", true), "Seen", true)).ToList()));
            Map("POST /notifications/seen", c => R("NotificationsUpdated", c.User["Notifications"].Where(n => !(bool)n["Seen"]).Select(n => Set(n, "Seen", true)).ToList()));
            Map("POST /notifications/received", MarkNotificationAsReceived);
            Map("POST /notifications/dismiss", DismissNotifications);
            Map("GET /messages", c => R("Messages", c.User["Messages"]));
            Map("GET /messages/{id}", c => R("MessagesUpdated", new[] { Find(c.User["Messages"], c.Id, "Message") }));
            Map("POST /messages/create", c => R("MessagesAdded", Converse(c.User, c.Need("Content"), null)));
            Map("POST /messages/create-with-answers", c => R("MessagesAdded", Converse(c.User, c.Need("Message"), c.Body["Answers"] as JArray)));
            Map("POST /messages/read", c => R("MessagesUpdated", c.User["Messages"].Where(m => !(bool)m["Read"]).Select(m => Set(m, "Read", true)).ToList()));
            Map("POST /messages/clear", c => { var gone = c.User["Messages"].ToList(); c.User["Messages"].Clear(); return R("MessagesRemoved", gone); });
            Map("GET /cases", c => R("SupportCases", c.User["SupportCases"]));
            Map("GET /cases/{id}", c => R("SupportCasesUpdated", new[] { Find(c.User["SupportCases"], c.Id, "Support case") }));
            Map("POST /cases/create", c => AddSupportCase(c, null));
            Map("POST /cases/create-with-screenshot", c => AddSupportCase(c, c.Need("Data")));
            Map("POST /cases/add-message", AddSupportCaseMessage);
            Map("POST /cases/rate", c => R("SupportCasesUpdated", new[] { Set(Find(c.User["SupportCases"], c.Need("CaseId"), "Support case"), "Rating", c.I("Rating") ?? 0) }));
            Map("POST /cases/read", c => R("SupportCasesUpdated", new[] { Set(Find(c.User["SupportCases"], c.Need("SupportCaseId"), "Support case"), "Unread", false) }));
            Map("GET /agents/image/{id}", c => { Find(catalog["Agents"].Cast<JObject>(), c.Id, "Agent"); return Reply.Data("image/jpeg", Images.Jpeg()); });
            Map("GET /support/tree", c => R("SupportTree", (JObject)SupportTree()));
            Map("GET /help", c => R("HelpTopics", HelpTopics(c.User), "SupportCases", c.User["SupportCases"], "BillerIssues", BillerIssues(c.User)));
            Map("GET /help/topics", c => R("HelpTopics", HelpTopics(c.User)));
            Map("GET /help/{id}", c => R("HelpTopicsUpdated", new[] { Find(HelpTopics(c.User), c.Id, "Help topic") }));
            Map("POST /help/read", c => { c.User.Marks.Add("HelpRead:" + c.Need("TopicId")); return R("HelpTopicsUpdated", new[] { Find(HelpTopics(c.User), c.S("TopicId"), "Help topic") }); });
            Map("POST /help/search", SearchHelpTopics);
            Map("GET /articles", c => R("Articles", Articles(c.User)));
            Map("GET /articles/{id}", c => R("ArticlesUpdated", new[] { Find(Articles(c.User), c.Id, "Article") }));
            Map("POST /articles/read", c => MarkArticle(c, "ArticleRead"));
            Map("POST /articles/shared", c => MarkArticle(c, "ArticleShared"));
            Map("POST /articles/dismiss", c => MarkArticle(c, "ArticleDismissed"));
            Map("GET /billerissues", c => R("BillerIssues", BillerIssues(c.User)));
            Map("POST /billerissues/issue", c => R("BillerIssuesUpdated", new[] { Find(BillerIssues(c.User), c.Need("BillerIssueId"), "Biller issue") }));
            Map("POST /billerissues/current", c => R("BillerIssuesUpdated", BillerIssues(c.User).Where(i => (string)i["RecordId"] == c.Need("RecordId") && Is(i["Status"], "BillerIssueStatus.Open"))));
            Map("POST /billerissues/subscribe", c => MarkBillerIssue(c, "IssueSubscribed", true));
            Map("POST /billerissues/unsubscribe", c => MarkBillerIssue(c, "IssueSubscribed", false));
            Map("POST /billerissues/read", c => MarkBillerIssue(c, "IssueRead", true));
            Map("GET /records/{id}", c => R("RecordsUpdated", new[] { RecordOut(Record(c.Id) ?? throw new ApiException("ResourceNotFound", "Record " + c.Id + " was not found.")) }));
            Map("POST /records/batch", c => R("RecordsUpdated", (c.Body["RecordIds"] as JArray ?? new JArray()).Select(i => Record((string)i)).Where(r => r != null).Select(RecordOut)));
            Map("POST /records/category", GetRecordsByCategory);
            Map("POST /records/search", SearchRecords);
            Map("POST /records/suggested", GetSuggestedRecords);
            Map("GET /records/logo/{id}", c => Record(c.Id) != null ? Reply.Data("image/png", Images.Png(c.Id, 64)) : throw new ApiException("ResourceNotFound", "No logo " + c.Id + "."));
            Map("GET /records/large-logo/{id}", c => Record(c.Id) != null ? Reply.Data("image/png", Images.Png(c.Id, 192)) : throw new ApiException("ResourceNotFound", "No logo " + c.Id + "."));
            Map("POST /home", GetSummary);
            Map("POST /home/month", c => R("ShardRanges", new[] { ShardRange(c.User, c.I("Year") ?? Today.Year, c.I("Month") ?? Today.Month) }));
            Map("POST /home/balances", c => R("BalanceShardRanges", new[] { BalanceShardRange(c.User, EnumOf(c.Body["Type"], "BalanceShardRangeType") ?? E("BalanceShardRangeType.All")) }));
        }

        private static JObject Set(JObject item, string key, JToken value)
        {
            item[key] = value;
            item["Updated"] = D(DateTime.UtcNow);
            return item;
        }
    }
}
