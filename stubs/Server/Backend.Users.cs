// Stands in for the backend's users, devices, sessions and settings: sign-up, sign-in, bearer tokens, passwords,
// usernames and verification codes, device records, the settings and profile, subscriptions and the app version.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Dorladex.Server
{
    internal sealed partial class Backend
    {
        private User ByUsername(string username) => username == null ? null
            : users.Values.FirstOrDefault(u => (string)u.Settings["Username"] != null && UsernameKey((string)u.Settings["Username"]) == UsernameKey(username));

        /// <summary>A username as the backend matches it: a phone number by its last ten digits, however it was typed.</summary>
        private static string UsernameKey(string username)
        {
            var name = username.Trim();
            var digits = new string(name.Where(char.IsDigit).ToArray());
            return digits.Length >= 10 && name.All(ch => char.IsDigit(ch) || " ()-+.".IndexOf(ch) >= 0) ? digits.Substring(digits.Length - 10) : name.ToLowerInvariant();
        }

        private IEnumerable<DeviceRecord> DevicesOf(User user) => devices.Values.Where(d => d.User == user);

        private DeviceRecord DeviceOf(Ctx ctx) => devices.TryGetValue(ctx.Id ?? string.Empty, out var d) && d.User == ctx.User ? d
            : throw new ApiException("ResourceNotFound", "Device " + ctx.Id + " was not found.");

        private static void CheckPassword(string password)
        {
            if (password == null || password.Length < 6)
                throw new ApiException("InputInvalid", "The password needs at least 6 characters.");
        }

        private object AddUser(Ctx c)
        {
            var username = c.S("Username");
            var password = c.S("Password");
            if (username != null)
            {
                CheckPassword(password);
                if (ByUsername(username) != null)
                    throw new ApiException("ResourceAlreadyExists", "Someone already uses " + username + ".");
            }

            var user = new User { Id = NewId("u"), Password = password };
            users[user.Id] = user;
            var zip = c.S("ZipCode");
            var place = Place(zip, null, null);
            var groups = new JArray();
            foreach (var name in new[] { "SplitTestGroups", "SplitTestGroups2", "SplitTestGroups3", "SplitTestGroups4", "SplitTestGroups5", "SplitTestGroups6" })
                foreach (var group in GroupNames(name, c.Body[name]))
                    groups.Add(group);
            var newUser = catalog["NewUser"];
            foreach (var group in newUser["SplitTestGroups"])
                groups.Add(group);
            var s = user.Settings;
            s["Username"] = username?.Trim();
            s["IsRegistered"] = username != null;
            s["IsVerified"] = false;
            s["VerificationCodeSent"] = false;
            s["ZipCode"] = zip;
            s["City"] = place?["City"];
            s["State"] = place?["State"];
            s["NotificationsEnabled"] = c.B("NotificationsEnabled");
            s["Created"] = s["Updated"] = s["Accessed"] = D(Now);
            s["HomeScreenAvailable"] = s["HomeScreenEnabled"] = true;
            s["HomeScreenMinimumDate"] = D(Today.AddYears(-1));
            s["HomeScreenMaximumDate"] = D(Today.AddYears(1));
            s["InvitesEnabled"] = s["CardPaymentsAvailable"] = s["PayAnytimeAvailable"] = s["CouponPaymentAvailable"] = s["ThemeAvailable"] = true;
            s["PricingPlan"] = E("PricingPlan." + newUser["PricingPlan"]);
            s["SubscriptionStatus"] = E("SubscriptionStatus." + newUser["SubscriptionStatus"]);
            s["SplitTestGroups"] = groups;
            s["TipMinimum"] = 1;
            s["TipMaximum"] = 20;
            s["TipDefaultLow"] = 2;
            s["TipDefaultMiddle"] = 5;
            s["TipDefaultHigh"] = 10;
            s["AskIntentChoices"] = new JArray(O(new { Id = "ontime", Description = "Pay bills on time" }), O(new { Id = "track", Description = "See what I owe in one place" }), O(new { Id = "fees", Description = "Stop paying late fees" }));
            s["Profile"] = O(new { ZipCode = zip, City = (string)place?["City"], State = (string)place?["State"] });
            foreach (JObject offer in catalog["Coupons"])
                user["Coupons"].Add(O(new { Id = NewId("cp"), Name = (string)offer["Name"], Description = (string)offer["Description"], Amount = (decimal)offer["Amount"], Status = E("CouponStatus.Active"), Expiration = D(Today.AddDays((int)offer["ExpiresInDays"])), LogoId = (string)null, Created = D(Now), Updated = D(Now), _MinimumBill = (decimal)offer["MinimumBill"] }));
            var newFirstRun = groups.Any(g => (string)g == "NewFirstRun");
            foreach (var category in catalog[newFirstRun ? "NewFirstRunCategories" : "InsuranceCategories"])
                user["Billers"].Add(NewBiller(user, newFirstRun ? "BillerType.Suggested" : "BillerType.Insurance", null, null, E("BillerCategory." + category), null));
            // The app shows its welcome card for the welcome notification's topic.
            Notify(user, "System", "Normal", "Welcome to Dorladex", "Add your billers to see every bill in one place.", "/billers/connect")["TopicId"] = "b197b33c21f74ebaa5785f4c42ef79a1";

            if (username != null)
            {
                SendCode(user, "Verify", username);
                s["VerificationCodeSent"] = true;
            }

            var device = NewDevice(user, c.Body);
            return SessionReply(device, true, R("Settings", SettingsOut(user), "Devices", DevicesOf(user).Select(d => d.Model)));
        }

        /// <summary>Settings the backend keeps for itself: a settings update does not change them.</summary>
        private static readonly HashSet<string> OwnSettings = new HashSet<string>
        {
            "Username", "UsernamePending", "IsRegistered", "IsVerified", "VerificationCodeSent", "Deleted", "Profile", "City", "State",
            "SubscriptionStatus", "SubscriptionAccountId", "SubscriptionDueDate", "PaymentsCompleted", "InvitesSent", "InvitesAccepted",
            "FirstRunSteps", "SplitTestGroups", "Created", "Updated", "Accessed", "TermsAccepted",
        };

        private IEnumerable<string> GroupNames(string type, JToken value)
        {
            if (value == null || value.Type == JTokenType.Null)
                yield break;
            if (value.Type == JTokenType.Integer)
            {
                long bits = (long)value;
                foreach (var member in enums[type].Where(m => m.Value != 0 && (bits & m.Value) == m.Value))
                    yield return member.Key;
            }
            else
            {
                foreach (var name in ((string)value).Split(',').Select(n => n.Trim()).Where(n => n.Length > 0 && n != "None"))
                    yield return name;
            }
        }

        private DeviceRecord NewDevice(User user, JObject request)
        {
            var device = new DeviceRecord { Id = NewId("d"), Key = Secret(), SecurityCodeKey = Secret(), User = user };
            device.Model = O(new
            {
                Id = device.Id,
                Name = (string)request["DeviceName"],
                DisplayName = (string)request["DeviceName"] ?? "Android device",
                Type = (string)request["DeviceType"],
                UniqueId = (string)request["DeviceUniqueId"],
                AppVersion = (string)request["AppVersion"],
                TimeZone = (string)request["TimeZone"],
                Development = request["Development"]?.Type == JTokenType.Boolean && (bool)request["Development"],
                AdvertisingId = (string)request["AdvertisingId"],
                NotificationsEnabled = request["NotificationsEnabled"]?.Type == JTokenType.Boolean && (bool)request["NotificationsEnabled"],
                Created = D(Now),
                Updated = D(Now),
                Accessed = D(Now),
            });
            devices[device.Id] = device;
            return device;
        }

        /// <summary>A detailed session (ids, keys and a fresh access token), added to a reply.</summary>
        private JObject SessionReply(DeviceRecord device, bool withKey, JObject reply)
        {
            var token = Secret();
            tokens[token] = (device, Now + TokenLifetime);
            reply["Session"] = O(new
            {
                UserId = device.User.Id,
                DeviceId = device.Id,
                DeviceKey = withKey ? device.Key : null,
                DeviceSecurityCodeKey = device.SecurityCodeKey,
                AccessToken = token,
                ExpiresIn = (int)Math.Ceiling(TokenLifetime.TotalMinutes),
                ChannelUri = (string)device.Model["ChannelUri"],
                IsTestUser = false,
                Detailed = true,
                CurrentDevice = Out(device.Model),
            });
            return reply;
        }

        private object AddDevice(Ctx c)
        {
            var user = ByUsername(c.Need("Username"));
            if (user == null || user.Password != c.S("Password") || (bool?)user.Settings["Deleted"] == true)
                throw new ApiException("ResourceNotAuthorized", "The username or password is not correct.");
            var device = NewDevice(user, c.Body);
            return SessionReply(device, true, R("Settings", SettingsOut(user), "Devices", DevicesOf(user).Select(d => d.Model)));
        }

        private object GetToken(Ctx c)
        {
            if (!devices.TryGetValue(c.S("DeviceId") ?? string.Empty, out var device) || device.User.Id != c.S("UserId") || device.Key != c.S("DeviceKey"))
                throw new ApiException("ResourceNotFound", "This device is no longer signed in.");
            var m = device.Model;
            if (c.S("ChannelUri") != null && c.S("ChannelUri") != (string)m["ChannelUri"])
                Log?.Invoke("channel " + c.S("ChannelUri") + " for " + device.User.Id);
            foreach (var key in new[] { "AppVersion", "TimeZone", "AdvertisingId", "ChannelUri" })
                if (c.S(key) != null) m[key] = c.S(key);
            if (c.S("DeviceName") != null) m["Name"] = c.S("DeviceName");
            m["Accessed"] = D(Now);
            if (c.B("NeedsSecurityCodeKey"))
                device.SecurityCodeKey = Secret();
            return SessionReply(device, false, R("Settings", SettingsOut(device.User)));
        }

        private object UpdateDeviceChannel(Ctx c)
        {
            if (!devices.TryGetValue(c.S("DeviceId") ?? string.Empty, out var device) || device.User.Id != c.S("UserId") || device.Key != c.S("DeviceKey"))
                throw new ApiException("ResourceNotFound", "This device is no longer signed in.");
            return R("DevicesUpdated", new[] { Set(device.Model, "ChannelUri", c.S("ChannelUri")) });
        }

        private object UpdateDevice(Ctx c)
        {
            var m = DeviceOf(c).Model;
            if (c.S("ChannelUri") != null) m["ChannelUri"] = c.S("ChannelUri");
            if (c.T("NotificationsPromptDismissed").HasValue) m["NotificationsPromptDismissed"] = D(c.T("NotificationsPromptDismissed"));
            if (c.T("InlineReviewDismissed").HasValue) m["InlineReviewDismissed"] = D(c.T("InlineReviewDismissed"));
            if (c.S("Properties") != null)
            {
                m["Properties"] = c.S("Properties");
                m["PropertiesLastUpdated"] = D(Now);
            }
            return R("DevicesUpdated", new[] { Set(m, "Updated", D(Now)) });
        }

        private object RemoveDevice(Ctx c)
        {
            var device = DeviceOf(c);
            devices.Remove(device.Id);
            foreach (var token in tokens.Where(t => t.Value.Device == device).Select(t => t.Key).ToList())
                tokens.Remove(token);
            return R("DevicesRemoved", new[] { device.Model });
        }

        private object RemoveUser(Ctx c)
        {
            var user = c.User;
            foreach (var device in DevicesOf(user).ToList())
                devices.Remove(device.Id);
            users.Remove(user.Id);
            user.Settings["Deleted"] = true;
            Log?.Invoke("user " + user.Id + " removed: " + c.S("Reason"));
            return R("Settings", new JObject { ["Deleted"] = true, ["Updated"] = D(Now) }, "CacheInvalidated", true);
        }

        private object RegisterUser(Ctx c)
        {
            var s = c.User.Settings;
            if ((bool)s["IsRegistered"])
                throw new ApiException("OperationNotAllowed", "This account is already registered.");
            CheckSecurityKey(c);
            var username = c.Need("Username").Trim();
            CheckPassword(c.S("Password"));
            if (ByUsername(username) != null)
                throw new ApiException("ResourceAlreadyExists", "Someone already uses " + username + ".");
            c.User.Password = c.S("Password");
            s["Username"] = username;
            s["IsRegistered"] = true;
            if (c.S("EmailAddress") != null) s["EmailAddress"] = c.S("EmailAddress");
            if (!c.B("DontSendVerifyCode"))
            {
                SendCode(c.User, "Verify", username);
                s["VerificationCodeSent"] = true;
            }
            return R("Settings", SettingsOut(c.User), "Messages", c.User["Messages"]);
        }

        private object VerifyCode(Ctx c)
        {
            UseCode(c.User, "Verify", c.S("Code"));
            c.User.Settings["IsVerified"] = true;
            return R("Settings", SettingsOut(c.User));
        }

        private object UpdateUsername(Ctx c)
        {
            var name = c.Need("NewUsername").Trim();
            var other = ByUsername(name);
            if (other != null && other != c.User)
                throw new ApiException("ResourceAlreadyExists", "Someone already uses " + name + ".");
            c.User.Settings["UsernamePending"] = name;
            SendCode(c.User, "Username", name);
            return R("Settings", SettingsOut(c.User), "Messages", c.User["Messages"]);
        }

        private object ConfirmUsername(Ctx c)
        {
            var pending = (string)c.User.Settings["UsernamePending"] ?? throw new ApiException("OperationNotAllowed", "No username change is pending.");
            UseCode(c.User, "Username", c.S("ResetCode"));
            c.User.Settings["Username"] = pending;
            c.User.Settings["UsernamePending"] = null;
            c.User.Settings["IsVerified"] = true;
            return R("Settings", SettingsOut(c.User));
        }

        private object ResetPassword(Ctx c)
        {
            var user = ByUsername(c.Need("Username")) ?? throw new ApiException("ResourceNotFound", "No account uses " + c.S("Username") + ".");
            SendCode(user, "Password", (string)user.Settings["Username"]);
            return R();
        }

        /// <summary>With a token: the old password or a reset code changes it. Without: the username and a reset code.</summary>
        private object UpdatePassword(Ctx c)
        {
            var user = c.User ?? ByUsername(c.Need("Username")) ?? throw new ApiException("ResourceNotFound", "No account uses " + c.S("Username") + ".");
            CheckPassword(c.S("NewPassword"));
            if (c.User != null && c.S("OldPassword") != null)
            {
                CheckSecurityKey(c);
                if (c.S("OldPassword") != user.Password)
                    throw new ApiException("ResourceNotAuthorized", "The current password is not correct.");
            }
            else
            {
                UseCode(user, "Password", c.S("ResetCode"));
            }
            user.Password = c.S("NewPassword");
            return c.User != null ? R("Settings", SettingsOut(user)) : R();
        }

        // ---- settings ----

        /// <summary>The stored settings with the values the backend derives from the rest of the state.</summary>
        private JObject SettingsOut(User user)
        {
            var s = user.Settings;
            bool registered = (bool)s["IsRegistered"];
            s["RegistrationRequired"] = !registered;
            s["PayBillRegistrationRequired"] = s["AddAccountRegistrationRequired"] = !registered;
            s["PaymentsCompleted"] = user["Billers"].SelectMany(b => Items(b, "Payments")).Count(p => (string)p["_By"] == "app" && !Is(p["Status"], "PaymentStatus.Canceled"));
            s["InvitesSent"] = user["Invites"].Count;
            s["InvitesAccepted"] = user["Invites"].Count(i => Is(i["Status"], "InviteStatus.Accepted"));
            s["ShouldShowTipPrompt"] = !Is(s["SubscriptionStatus"], "SubscriptionStatus.Enrolled");
            var steps = new JArray();
            if (!(bool?)s["AskIntentViewed"] ?? true) steps.Add(E("FirstRunStep.AskIntent"));
            if (!(bool?)s["FirstRunPickerViewed"] ?? true) steps.Add(E("FirstRunStep.PickBillers"));
            if (!(bool?)s["FirstRunAddPaydayViewed"] ?? true) steps.Add(E("FirstRunStep.AddPayday"));
            if (!(bool?)s["SyncBillersViewed"] ?? true) steps.Add(E("FirstRunStep.SyncBillers"));
            if (!(bool?)s["FirstRunAddAccountViewed"] ?? true) steps.Add(E("FirstRunStep.AddPaymentAccount"));
            s["FirstRunSteps"] = steps;
            return s;
        }

        private object UpdateSettings(Ctx c)
        {
            var s = c.User.Settings;
            foreach (var field in c.Body.Properties().Where(p => p.Value.Type != JTokenType.Null && !OwnSettings.Contains(p.Name) && !p.Name.StartsWith("_")))
            {
                switch (field.Name)
                {
                    case "EmailAddress":
                        var email = ((string)field.Value).Trim();
                        if (email.Length > 0 && (email.IndexOf('@') < 1 || email.LastIndexOf('.') < email.IndexOf('@')))
                            throw new ApiException("InputInvalid", email + " is not an e-mail address.");
                        s["EmailAddress"] = email;
                        break;
                    case "NotificationsTransactionalEnabled":
                        s["NotificationsTransactionsEnabled"] = field.Value;
                        break;
                    case "SocialSecurityNumber":
                        ((JObject)s["Profile"])["SocialSecurityNumber"] = Mask((string)field.Value);
                        break;
                    case "ZipCode":
                        var place = Place((string)field.Value, null, null) ?? throw new ApiException("InputInvalid", "Zip code " + field.Value + " is not known.");
                        s["ZipCode"] = place["ZipCode"];
                        s["City"] = place["City"];
                        s["State"] = place["State"];
                        break;
                    case "Theme": case "HomeScreenView": case "FirstRunProgress": case "SubscriptionLength": case "Notifications":
                        s[field.Name] = EnumOf(field.Value, field.Name == "Notifications" ? "NotificationPreferences" : field.Name);
                        break;
                    case "ReviewDismissed": case "NotificationsPromptDismissed": case "CouponPaymentPromptDismissed": case "TipUpsellSeen":
                        s[field.Name] = D(ParseDate(field.Value));
                        break;
                    default:
                        s[field.Name] = field.Value;
                        break;
                }
            }
            s["Updated"] = D(Now);
            return R("Settings", SettingsOut(c.User), "ShardsInvalidated", c.Body["HomeScreenView"] != null || c.Body["TimelineEnabled"] != null ? (object)true : null);
        }

        private static string Mask(string number) => string.IsNullOrEmpty(number) ? number : new string('X', Math.Max(0, number.Length - 4)) + number.Substring(Math.Max(0, number.Length - 4));

        private object UpdateProfile(Ctx c)
        {
            var profile = (JObject)c.User.Settings["Profile"];
            var name = c.S("Name") ?? (string)profile["Name"];
            if (c.S("Name") != null && name.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries).Length < 2 && !c.B("OverrideNameVerification"))
                throw new ApiException("NameVerificationNeeded", "Enter your first and last name as your bank knows them.");
            if (c.I("BirthYear") is int year && (year < Today.Year - 120 || year > Today.Year - 13))
                throw new ApiException("InputInvalid", "The birth year is not valid.");
            foreach (var key in new[] { "Name", "PreferredName", "Address1", "Address2", "City", "State", "ZipCode" })
                if (c.S(key) != null) profile[key] = c.S(key).Trim();
            if (c.I("BirthYear").HasValue) profile["BirthYear"] = c.I("BirthYear");
            if (c.S("SocialSecurityNumber") != null) profile["SocialSecurityNumber"] = Mask(c.S("SocialSecurityNumber"));
            profile["DisplayName"] = (string)profile["PreferredName"] ?? (string)profile["Name"];
            return R("Settings", Set(SettingsOut(c.User), "Updated", D(Now)));
        }

        private object Stamp(Ctx c, string key) => R("Settings", Set(SettingsOut(c.User), key, D(Now)));

        // ---- subscription ----

        private object EnrollSubscription(Ctx c)
        {
            CheckSecurityKey(c);
            var account = PaymentAccount(c.User, c.Need("AccountId"));
            var length = EnumOf(c.Body["Length"], "SubscriptionLength") ?? E("SubscriptionLength.OneMonth");
            var s = c.User.Settings;
            s["SubscriptionStatus"] = E("SubscriptionStatus.Enrolled");
            s["SubscriptionLength"] = length;
            s["SubscriptionAccountId"] = account["Id"];
            s["SubscriptionDueDate"] = D(Today.AddMonths(length == E("SubscriptionLength.OneYear") ? 12 : length == E("SubscriptionLength.TwoMonths") ? 2 : 1));
            return R("Settings", SettingsOut(c.User));
        }

        private object CancelSubscription(Ctx c)
        {
            var s = c.User.Settings;
            if (!Is(s["SubscriptionStatus"], "SubscriptionStatus.Enrolled"))
                throw new ApiException("OperationNotAllowed", "There is no subscription to cancel.");
            s["SubscriptionStatus"] = E("SubscriptionStatus.Canceled");
            Notify(c.User, "SubscriptionUnenrolled", "Normal", "Subscription canceled", "Your subscription ends on " + Date(s, "SubscriptionDueDate")?.ToString("MMM d") + ".", "/settings/subscription");
            return R("Settings", SettingsOut(c.User), "Notifications", c.User["Notifications"]);
        }

        private object UpdateSubscriptionAccount(Ctx c)
        {
            if (!Is(c.User.Settings["SubscriptionStatus"], "SubscriptionStatus.Enrolled"))
                throw new ApiException("OperationNotAllowed", "There is no subscription to update.");
            c.User.Settings["SubscriptionAccountId"] = PaymentAccount(c.User, c.Need("AccountId"))["Id"];
            return R("Settings", SettingsOut(c.User));
        }

        // ---- version, location, download link ----

        private object CheckVersion(Ctx c)
        {
            // Read at each check, so the operator's edits of App (a new version, new terms) take effect without a restart.
            var app = (JObject)Load(dataDirectory, "catalog.json")["App"];
            var version = Version.TryParse(c.S("AppVersion") ?? string.Empty, out var v) ? v : new Version(0, 0);
            return R("Update", O(new
            {
                AppVersion = (string)app["LatestVersion"],
                Details = (string)app["Details"],
                Required = version < Version.Parse((string)app["MinimumVersion"]),
                TermsVersion = D(app["TermsVersion"] != null ? (DateTime)app["TermsVersion"] : started.Date.AddDays(-(int)app["TermsVersionDaysAgo"])),
                TermsDetails = (string)app["TermsDetails"],
            }));
        }

        private JObject Place(string zip, double? latitude, double? longitude)
        {
            var places = catalog["Locations"].Cast<JObject>();
            if (zip != null)
                return places.FirstOrDefault(p => (string)p["ZipCode"] == zip.Trim());
            if (latitude.HasValue && longitude.HasValue)
                return places.OrderBy(p => Math.Pow((double)p["Latitude"] - latitude.Value, 2) + Math.Pow((double)p["Longitude"] - longitude.Value, 2)).FirstOrDefault();
            return null;
        }

        private object GetLocation(Ctx c)
        {
            var place = Place(c.S("ZipCode"), (double?)c.M("Latitude"), (double?)c.M("Longitude")) ?? throw new ApiException("ResourceNotFound", "No place matches.");
            return R("Location", O(new { ZipCode = (string)place["ZipCode"], City = (string)place["City"], State = (string)place["State"] }));
        }

        private object SendDownloadLink(Ctx c)
        {
            var digits = new string((c.Need("PhoneNumber")).Where(char.IsDigit).ToArray());
            if (digits.Length != 10 && !(digits.Length == 11 && digits[0] == '1'))
                throw new ApiException("InputInvalid", "The phone number is not valid.");
            Log?.Invoke("download link texted to " + digits);
            return R();
        }
    }
}
