// Stands in for the backend's notifications, messages and support cases (answered by the catalogue's support agents, from its help topics),
// the help topics, articles, support tree and biller issues of Data/catalog.json, the biller records users search
// and pick from, and the home screen's month and balance shards computed from the user's state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Dorladex.Server
{
    internal sealed partial class Backend
    {
        // ---- notifications ----

        private JObject Notify(User user, string type, string level, string title, string content, string uri, JObject biller = null, JObject bill = null)
        {
            var notification = O(new
            {
                Id = NewId("n"),
                Type = E("NotificationType." + type),
                Level = E("NotificationLevel." + level),
                Title = title,
                Subtitle = (string)biller?["DisplayName"],
                Content = content,
                Uri = uri,
                ServiceId = (string)biller?["Id"],
                RecordId = (string)biller?["RecordId"],
                LogoId = (string)biller?["LogoId"],
                Category = (long?)biller?["Category"] ?? 0,
                BillId = (string)bill?["Id"],
                BillAmountDue = Money(bill?["AmountDue"]),
                BillMinimumDue = Money(bill?["MinimumDue"]),
                BillDueDate = (string)bill?["DueDate"],
                Read = false,
                Seen = false,
                Dismissed = false,
                InboxDismissed = false,
                Hidden = false,
                ReceivedDeviceIds = new string[0],
                Created = D(Now),
                Updated = D(Now),
            });
            user["Notifications"].Add(notification);
            return notification;
        }

        private object MarkNotificationAsReceived(Ctx c)
        {
            var notification = Find(c.User["Notifications"], c.Need("NotificationId"), "Notification");
            var received = List(notification, "ReceivedDeviceIds");
            if (!received.Any(d => (string)d == c.Device.Id))
                received.Add(c.Device.Id);
            return R("NotificationsUpdated", new[] { Set(notification, "Updated", D(Now)) });
        }

        private object DismissNotifications(Ctx c)
        {
            var ids = (c.Body["NotificationIds"] as JArray ?? new JArray()).Select(i => (string)i).ToList();
            var dismissed = ids.Select(id => Find(c.User["Notifications"], id, "Notification")).ToList();
            foreach (var notification in dismissed)
                Set(notification, c.B("FromInbox") ? "InboxDismissed" : "Dismissed", true);
            return R("NotificationsUpdated", dismissed);
        }

        // ---- messages and support cases ----

        private JObject AddMessage(User user, string content, string type, bool automated, JObject agent = null)
        {
            var mine = type == "User";
            var message = O(new
            {
                Id = NewId("m"),
                Type = E("MessageType." + type),
                Content = content,
                SenderId = mine ? user.Id : (string)agent?["Id"],
                SenderName = mine ? (string)user.Settings["Profile"]["DisplayName"] ?? "You" : (string)agent?["Name"] ?? "Dorladex",
                Automated = automated,
                Read = mine,
                Rating = false,
                ActionIcon = E("MessageActionIcon.None"),
                Created = D(Now),
                Updated = D(Now),
            });
            user["Messages"].Add(message);
            return message;
        }

        /// <summary>The agent who answers a user: the same one each time for the same user.</summary>
        private JObject Agent(User user)
        {
            var agents = catalog["Agents"].Cast<JObject>().ToList();
            return agents[Math.Abs(user.Id.GetHashCode() % agents.Count)];
        }

        private static string Summary(JArray answers) => answers == null ? null
            : string.Join("; ", answers.Cast<JObject>().Select(a => (string)a["Text"] ?? (string)a["Choice"]).Where(t => !string.IsNullOrEmpty(t)));

        /// <summary>The user's message and the agent's acknowledgment of it.</summary>
        private List<JObject> Converse(User user, string content, JArray answers)
        {
            if (content.Length > 2000)
                throw new ApiException("InputInvalid", "The message is longer than 2000 characters.");
            var agent = Agent(user);
            var answered = Summary(answers);
            var mine = AddMessage(user, string.IsNullOrEmpty(answered) ? content : content + "\n(" + answered + ")", "User", false);
            var reply = AddMessage(user, "Thanks for writing, " + ((string)user.Settings["Profile"]["PreferredName"] ?? "there") + ". " + agent["Name"] + " has your message and will answer here.", "Support", true, agent);
            return new List<JObject> { mine, reply };
        }

        private JObject CaseMessage(User user, string content, string type, JObject agent, bool automated)
        {
            var message = AddMessage(user, content, type, automated, agent);
            user["Messages"].Remove(message);
            return message;
        }

        private object AddSupportCase(Ctx c, string screenshot)
        {
            var answers = c.Body["Answers"] as JArray;
            var answered = Summary(answers);
            // A case from the support tree may carry its answers alone: the message is optional there.
            var text = screenshot != null ? c.S("Message") ?? "Screenshot" : string.IsNullOrEmpty(answered) ? c.Need("Message") : c.S("Message") ?? answered;
            var tree = (JObject)catalog["SupportTree"];
            var choice = answers?.Cast<JObject>().Select(a => tree["Items"].SelectMany(i => i["Choices"] ?? new JArray()).FirstOrDefault(ch => (string)ch["Id"] == (string)a["Choice"] || (string)ch["Description"] == (string)a["Choice"])).FirstOrDefault(ch => ch != null);
            var topic = c.S("HelpTopicId") != null ? catalog["HelpTopics"].FirstOrDefault(t => (string)t["Id"] == c.S("HelpTopicId")) : null;
            var agent = Agent(c.User);
            var messages = new JArray(CaseMessage(c.User, text + (text != answered && !string.IsNullOrEmpty(answered) ? "\n(" + answered + ")" : string.Empty), "User", null, false));
            var image = screenshot != null ? Convert.FromBase64String(screenshot) : null;
            if (image != null)
                messages.Add(CaseMessage(c.User, "Screenshot attached", "Screenshot", null, false));
            var answer = Answering(text);
            if (answer == null)
                messages.Add(CaseMessage(c.User, agent["Name"] + " is looking into this and will reply here.", "Support", agent, true));
            var supportCase = O(new
            {
                Id = NewId("sc"),
                Title = (string)choice?["Description"] ?? (string)topic?["Title"] ?? (text.Length > 40 ? text.Substring(0, 40) + "..." : text),
                Status = E("SupportCaseStatus.Open"),
                SupportTreeId = c.S("SupportTreeId"),
                HelpTopicId = c.S("HelpTopicId"),
                AgentId = (string)agent["Id"],
                Unread = true,
                UserLastSent = false,
                Detailed = true,
                Rating = 0,
                Messages = messages,
                Created = D(Now),
                Updated = D(Now),
            });
            c.User["SupportCases"].Add(supportCase);
            if (image != null)
            {
                // The image stays with the case on the server; the app's copy has the message that tells of it.
                c.User["Screenshots"].Add(O(new { SupportCaseId = (string)supportCase["Id"], Data = screenshot }));
                Log?.Invoke("screenshot with case " + supportCase["Id"] + ": " + image.Length + " bytes");
            }
            if (answer != null)
                Resolve(c.User, supportCase, agent, answer);
            var note = Notify(c.User, "SupportCase", "Normal", agent["Name"] + " replied", (string)supportCase["Title"], "/cases/" + supportCase["Id"]);
            note["CaseId"] = supportCase["Id"];
            return R("SupportCasesAdded", new[] { supportCase }, "NotificationsAdded", new[] { note });
        }

        private object AddSupportCaseMessage(Ctx c)
        {
            var supportCase = Find(c.User["SupportCases"], c.Need("SupportCaseId"), "Support case");
            var content = c.Need("Content");
            var agent = catalog["Agents"].Cast<JObject>().First(a => (string)a["Id"] == (string)supportCase["AgentId"]);
            var messages = List(supportCase, "Messages");
            var message = CaseMessage(c.User, content, "User", null, false);
            message["Rating"] = c.B("Rating");
            messages.Add(message);
            if (Is(supportCase["Status"], "SupportCaseStatus.Closed") || Is(supportCase["Status"], "SupportCaseStatus.Resolved"))
            {
                supportCase["Status"] = E("SupportCaseStatus.Open");
                supportCase["Closed"] = null;
            }
            supportCase["UserLastSent"] = true;
            var answer = c.B("Rating") ? null : Answering(content);
            if (answer != null)
                Resolve(c.User, supportCase, agent, answer);
            return R("SupportCasesUpdated", new[] { Set(supportCase, "Updated", D(Now)) });
        }

        /// <summary>The help topic that answers a message: the first whose title's words (those longer than three letters) the message all holds.</summary>
        private JObject Answering(string content)
        {
            var words = content.ToLowerInvariant().Split(content.Where(ch => !char.IsLetterOrDigit(ch)).Distinct().ToArray(), StringSplitOptions.RemoveEmptyEntries);
            return catalog["HelpTopics"].Cast<JObject>().FirstOrDefault(t => ((string)t["Title"]).ToLowerInvariant()
                .Split(((string)t["Title"]).Where(ch => !char.IsLetterOrDigit(ch)).Distinct().ToArray(), StringSplitOptions.RemoveEmptyEntries).Where(w => w.Length > 3).All(words.Contains));
        }

        /// <summary>The agent answers the case with the help topic, resolves it and asks the user to rate the answer.</summary>
        private void Resolve(User user, JObject supportCase, JObject agent, JObject topic)
        {
            var messages = List(supportCase, "Messages");
            var answer = CaseMessage(user, topic["Summary"] + " " + topic["Content"], "Support", agent, false);
            answer["ActionText"] = (string)topic["Title"];
            answer["ActionUrl"] = "/help/" + topic["Id"];
            answer["ActionIcon"] = E("MessageActionIcon.Info");
            messages.Add(answer);
            var rating = CaseMessage(user, "Did this answer your question? Rate " + agent["Name"] + "'s answer.", "Support", agent, true);
            rating["Rating"] = true;
            rating["ActionIcon"] = E("MessageActionIcon.Star");
            messages.Add(rating);
            supportCase["Status"] = E("SupportCaseStatus.Resolved");
            supportCase["Unread"] = true;
            supportCase["UserLastSent"] = false;
            supportCase["Updated"] = D(Now);
        }

        // ---- catalogue: support tree, help, articles, biller issues ----

        private JToken SupportTree()
        {
            var tree = Out((JObject)catalog["SupportTree"]);
            tree["Type"] = E("SupportTreeType." + tree["Type"]);
            tree["Created"] = D(started);
            foreach (JObject item in tree["Items"])
            {
                item["Type"] = E("SupportTreeItemType." + item["Type"]);
                item["Start"] = (bool?)item["Start"] ?? false;
                item["Final"] = (bool?)item["Final"] ?? false;
            }
            return tree;
        }

        private List<JObject> HelpTopics(User user) => catalog["HelpTopics"].Cast<JObject>().Select(t =>
        {
            var topic = Out(t);
            topic["Type"] = E("HelpTopicType." + t["Type"]);
            topic["Audience"] = E("HelpTopicAudience.All");
            topic["Published"] = topic["Detailed"] = true;
            topic["Read"] = user.Marks.Contains("HelpRead:" + t["Id"]);
            topic["Created"] = topic["Updated"] = D(started);
            return topic;
        }).ToList();

        private object SearchHelpTopics(Ctx c)
        {
            var words = c.Need("Query").ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            return R("HelpTopicsUpdated", HelpTopics(c.User).Where(t => words.All(w => ((string)t["Title"] + " " + t["Summary"] + " " + t["Content"]).ToLowerInvariant().Contains(w))).ToList());
        }

        private List<JObject> Articles(User user) => catalog["Articles"].Cast<JObject>().Select(a =>
        {
            var article = Out(a);
            article.Remove("CreatedDaysAgo");
            article["Created"] = article["Updated"] = D(started.Date.AddDays(-(int)a["CreatedDaysAgo"]));
            article["Detailed"] = true;
            foreach (var mark in new[] { "Read", "Shared", "Dismissed" })
                article[mark] = user.Marks.Contains("Article" + mark + ":" + a["Id"]);
            return article;
        }).ToList();

        private object MarkArticle(Ctx c, string mark)
        {
            var id = c.Need("ArticleId");
            Find(Articles(c.User), id, "Article");
            c.User.Marks.Add(mark + ":" + id);
            return R("ArticlesUpdated", new[] { Find(Articles(c.User), id, "Article") });
        }

        private List<JObject> BillerIssues(User user) => catalog["BillerIssues"].Cast<JObject>().Select(i =>
        {
            var issue = Out(i);
            issue["Status"] = E("BillerIssueStatus." + i["Status"]);
            issue["RecordName"] = Record((string)i["RecordId"])?["Name"];
            issue["Subscribed"] = user.Marks.Contains("IssueSubscribed:" + i["Id"]);
            issue["Read"] = user.Marks.Contains("IssueRead:" + i["Id"]);
            issue["Detailed"] = true;
            issue["Created"] = issue["Updated"] = D(started);
            return issue;
        }).ToList();

        private object MarkBillerIssue(Ctx c, string mark, bool on)
        {
            var id = c.Need("BillerIssueId");
            Find(BillerIssues(c.User), id, "Biller issue");
            if (on) c.User.Marks.Add(mark + ":" + id);
            else c.User.Marks.Remove(mark + ":" + id);
            return R("BillerIssuesUpdated", new[] { Find(BillerIssues(c.User), id, "Biller issue") });
        }

        // ---- records ----

        private JObject RecordOut(JObject record) => O(new
        {
            Id = (string)record["Id"],
            Name = (string)record["Name"],
            Type = Flags("RecordType", record["Type"]),
            Categories = Flags("RecordCategories", record["Categories"]),
            Categories2 = 0,
            Category = E("BillerCategory." + record["Category"]),
            Status = 0,
            WebsiteUrl = (string)record["WebsiteUrl"],
            LogoId = (string)record["Id"],
            Proofs = new[]
            {
                O(new { Description = "Username", Hint = "The username you use on " + record["Name"] + "'s website", Type = E("ProofType.Username"), Status = E("ProofStatus.None") }),
                O(new { Description = "Password", Hint = "Your " + record["Name"] + " password", Type = E("ProofType.Password"), Status = E("ProofStatus.None") }),
            },
        });

        private bool InCategory(JObject record, long category) => E("BillerCategory." + record["Category"]) == category
            || record["Categories"].Any(n => enums["BillerCategory"].TryGetValue((string)n, out var v) && v == category)
            || CategoryGroups.Any(g => E("BillerCategory." + g.Key) == category && g.Value.Contains((string)record["Category"]));

        /// <summary>The categories the app asks for that stand for several of the catalogue's (the balance kinds).</summary>
        private static readonly Dictionary<string, string[]> CategoryGroups = new Dictionary<string, string[]>
        {
            ["BankPrepaid"] = new[] { "Bank", "Prepaid" },
            ["BalanceCash"] = new[] { "Bank", "Prepaid" },
            ["Loan"] = new[] { "AutoLoan", "StudentLoan", "Mortgage" },
            ["BalanceLoan"] = new[] { "AutoLoan", "StudentLoan", "Mortgage" },
            ["BalanceCredit"] = new[] { "Credit" },
        };

        private object GetRecordsByCategory(Ctx c)
        {
            var category = EnumOf(c.Body["BillerCategory"], "BillerCategory") ?? throw new ApiException("ParameterInvalid", "BillerCategory is required.");
            var records = catalog["Records"].Cast<JObject>().Where(r => InCategory(r, category)).Select(RecordOut);
            return R("RecordCategories", new[] { O(new { Category = category, LastUpdated = D(started), Records = records }) });
        }

        private object SearchRecords(Ctx c)
        {
            var query = (c.S("Query") ?? string.Empty).Trim().ToLowerInvariant();
            var category = EnumOf(c.Body["Category"], "BillerCategory");
            return R("RecordsUpdated", catalog["Records"].Cast<JObject>()
                .Where(r => ((string)r["Name"]).ToLowerInvariant().Contains(query) && (category == null || InCategory(r, category.Value))).Select(RecordOut).ToList());
        }

        /// <summary>Billers of the user's zip code that the user has not added yet.</summary>
        private object GetSuggestedRecords(Ctx c)
        {
            var zip = (string)c.User.Settings["ZipCode"];
            var added = c.User["Billers"].Select(b => (string)b["RecordId"]).ToHashSet();
            return R("SuggestedRecords", catalog["Records"].Cast<JObject>()
                .Where(r => r["ZipCodes"].Any(z => (string)z == zip) && !added.Contains((string)r["Id"]))
                .Select(r => O(new
                {
                    Id = (string)r["Id"],
                    Name = (string)r["Name"],
                    Type = Flags("RecordType", r["Type"]),
                    WebsiteUrl = (string)r["WebsiteUrl"],
                    LogoId = (string)r["Id"],
                    Priority = (int)r["Priority"],
                    SuggestedCategories = new[] { E("BillerCategory." + r["Category"]) },
                })).ToList());
        }

        // ---- home: month shards and balance shards ----

        private object GetSummary(Ctx c)
        {
            var month = new DateTime(c.I("Year") ?? Today.Year, c.I("Month") ?? Today.Month, 1);
            return R("ShardRanges", new[] { -1, 0, 1 }.Select(i => month.AddMonths(i)).Select(m => ShardRange(c.User, m.Year, m.Month)).ToList(),
                "BalanceShardRanges", new[] { BalanceShardRange(c.User, E("BalanceShardRangeType.All")) }, "Settings", SettingsOut(c.User));
        }

        private JObject Shard(string type, JObject biller, string date, decimal? amount, string uri)
        {
            var shard = O(new
            {
                Type = E("ShardType." + type),
                LogoId = (string)biller?["LogoId"],
                DisplayName = (string)biller?["DisplayName"],
                DisplayDate = date,
                DisplayAmount = amount,
                RecordId = (string)biller?["RecordId"],
                BillerCategory = (long?)biller?["Category"] ?? 0,
                BillerType = (long?)biller?["Type"] ?? 0,
                Uri = uri,
                Hidden = false,
                Created = D(Now),
                Updated = D(Now),
            });
            return shard;
        }

        private JObject ShardRange(User user, int year, int month)
        {
            if (month < 1 || month > 12 || year < 2000 || year > 2100)
                throw new ApiException("InputInvalid", "The month is not valid.");
            var first = new DateTime(year, month, 1);
            var end = first.AddMonths(1);
            bool In(DateTime? d) => d >= first && d < end;
            var shards = new List<JObject>();
            foreach (var biller in user["Billers"].Where(b => !(bool)b["Archived"]))
            {
                var id = (string)biller["Id"];
                if (Is(biller["Type"], "BillerType.Service"))
                {
                    foreach (var (list, bill) in new[] { "UnpaidBills", "PaidBills" }.SelectMany(l => Items(biller, l).Select(b => (l, b))))
                    {
                        var due = Date(bill, "DueDate");
                        if (!In(due)) continue;
                        var type = (bool)bill["Dismissed"] ? ((bool)bill["Skipped"] ? "SkippedBill" : "DismissedBill") : list == "PaidBills" ? "PaidBill"
                            : Is(bill["Status"], "BillStatus.Scheduled") || Is(bill["Status"], "BillStatus.ScheduledAutomatic") ? "ScheduledBill" : "UnpaidBill";
                        var shard = Shard(type, biller, (string)bill["DueDate"], (decimal)bill["AmountDue"], "/services/" + id + "/bills/" + bill["Id"]);
                        shard["Id"] = "sh" + bill["Id"];
                        shard["ServiceId"] = id;
                        shard["SubServiceId"] = bill["SubServiceId"];
                        shard["BillId"] = bill["Id"];
                        foreach (var (to, from) in new[] { ("BillStatus", "Status"), ("BillDueDate", "DueDate"), ("BillAmountDue", "AmountDue"), ("BillMinimumDue", "MinimumDue"), ("BillAmountPaid", "AmountPaid"), ("BillPaidDate", "PaidDate"), ("BillScheduledDate", "ScheduledDate"), ("BillDismissedDate", "DismissedDate"), ("BillPlannedAmount", "PlannedAmount") })
                            shard[to] = bill[from];
                        shard["BillHardMaximumPaymentDate"] = D(due.Value.AddDays(30));
                        shards.Add(shard);
                    }
                }
                else if (Is(biller["Type"], "BillerType.Reminder"))
                {
                    foreach (var stub in Items(biller, "Billstubs").Where(s => In(Date(s, "DueDate"))))
                    {
                        var shard = Shard("Billstub", biller, (string)stub["DueDate"], (decimal?)stub["AmountDue"], "/reminders/" + id + "/billstubs/" + stub["Id"]);
                        shard["Id"] = "sh" + stub["Id"];
                        shard["ReminderId"] = id;
                        shard["BillstubId"] = stub["Id"];
                        foreach (var (to, from) in new[] { ("BillstubStatus", "Status"), ("BillstubDueDate", "DueDate"), ("BillstubAmountDue", "AmountDue"), ("BillstubDismissedDate", "DismissedDate"), ("BillstubPlannedAmount", "PlannedAmount"), ("BillstubPlannedDate", "PlannedDate") })
                            shard[to] = stub[from];
                        shards.Add(shard);
                    }
                }
                else if (In(Date(biller, "NextReminderDueDate")))
                {
                    var shard = Shard("Suggestion", biller, (string)biller["NextReminderDueDate"], null, "/suggestions/" + id);
                    shard["Id"] = "sh" + id;
                    shard["SuggestionId"] = id;
                    shard["SuggestionDate"] = biller["NextReminderDueDate"];
                    shards.Add(shard);
                }
            }
            foreach (var payday in user["Paydays"].Where(p => !(bool)p["Archived"]))
                foreach (var stub in Items(payday, "UnpaidPaystubs").Concat(Items(payday, "PaidPaystubs")).Where(s => In(Date(s, "Date"))))
                {
                    var shard = Shard((bool)stub["Skipped"] ? "SkippedPaystub" : "Paystub", null, (string)stub["Date"], Money(stub["Amount"]), "/paydays/" + payday["Id"] + "/paystubs/" + stub["Id"]);
                    shard["Id"] = "sh" + stub["Id"];
                    shard["DisplayName"] = payday["DisplayName"];
                    shard["PaydayId"] = payday["Id"];
                    shard["PaystubId"] = stub["Id"];
                    shard["PaystubStatus"] = stub["Status"];
                    shard["PaystubDate"] = stub["Date"];
                    shard["PaystubSkippedDate"] = stub["SkippedDate"];
                    shard["PaystubAmount"] = stub["Amount"];
                    shards.Add(shard);
                }
            var thisMonth = new DateTime(Today.Year, Today.Month, 1);
            return O(new
            {
                Year = year,
                Month = month,
                IsPast = first < thisMonth,
                IsCurrent = first == thisMonth,
                IsFuture = first > thisMonth,
                Shards = shards.OrderBy(s => ParseDate(s["DisplayDate"])),
                Updated = D(Now),
            });
        }

        private JObject BalanceShardRange(User user, long type)
        {
            var typeName = NameOf("BalanceShardRangeType", type) ?? throw new ApiException("InputInvalid", "Unknown balance range " + type + ".");
            var shards = new List<JObject>();
            foreach (var biller in user["Billers"].Where(b => Is(b["Type"], "BillerType.Service") && !(bool)b["Archived"]))
                foreach (var balance in Items(biller, "Balances"))
                {
                    var sub = Items(biller, "SubServices").FirstOrDefault(s => (string)s["Id"] == (string)balance["SubServiceId"]);
                    if ((bool?)sub?["BalanceHidden"] == true) continue;
                    var kind = NameOf("BalanceType", balance["Type"]);
                    var loan = BalanceRange(biller) == "Loan";
                    bool fits = typeName switch
                    {
                        "All" => true,
                        "Available" => balance["Available"]?.Type == JTokenType.Float || balance["Available"]?.Type == JTokenType.Integer,
                        "Outstanding" => balance["Outstanding"]?.Type == JTokenType.Float || balance["Outstanding"]?.Type == JTokenType.Integer,
                        "Credit" => kind == "Credit",
                        "Cash" or "BankPrepaid" => kind == "Checking" || kind == "Savings",
                        "Loan" or "Loans" => loan,
                        "Other" => kind == "Other" && !loan,
                        _ => false,
                    };
                    if (!fits) continue;
                    shards.Add(O(new
                    {
                        Id = "bs" + balance["Id"],
                        Type = (long)balance["Type"],
                        RangeType = type,
                        ServiceId = (string)biller["Id"],
                        SubServiceId = (string)balance["SubServiceId"],
                        DisplayName = (string)biller["DisplayName"],
                        BalanceName = (string)balance["Name"],
                        BalanceNickname = (string)sub?["Nickname"],
                        LogoId = (string)biller["LogoId"],
                        RecordId = (string)biller["RecordId"],
                        Outstanding = Money(balance["Outstanding"]),
                        Available = Money(balance["Available"]),
                        Credit = Money(balance["Credit"]),
                        Synced = (string)balance["Synced"],
                        SyncStatus = (long)biller["SyncStatus"],
                        SyncStatusCode = E(Is(biller["SyncStatus"], "SyncStatus.Success") ? "SyncStatusCode.Success" : "SyncStatusCode.Error"),
                        Primary = (bool?)balance["Primary"] ?? false,
                        Uri = "/services/" + biller["Id"] + "/subservices/" + balance["SubServiceId"],
                        Updated = D(Now),
                    }));
                }
            // A suggested biller that has balances on its website, under its category's range, for the user to connect or delete.
            foreach (var biller in user["Billers"].Where(b => Is(b["Type"], "BillerType.Suggestion") && (Record((string)b["RecordId"])?["Type"] as JArray)?.Any(t => (string)t == "Balances") == true))
            {
                var range = BalanceRange(biller);
                if (typeName != "All" && typeName != range && !(typeName == "Cash" && range == "BankPrepaid")) continue;
                shards.Add(O(new
                {
                    Id = "bs" + biller["Id"],
                    Type = E("BalanceType.ServiceSuggestion"),
                    RangeType = type,
                    SuggestionId = (string)biller["Id"],
                    DisplayName = (string)biller["DisplayName"],
                    LogoId = (string)biller["LogoId"],
                    RecordId = (string)biller["RecordId"],
                    Synced = (string)biller["Created"],
                    SyncStatus = (long)biller["SyncStatus"],
                    SyncStatusCode = E("SyncStatusCode.None"),
                    Uri = "/suggestions/" + biller["Id"],
                    Updated = D(Now),
                }));
            }
            return O(new { Type = type, Shards = shards, Updated = D(Now) });
        }

        /// <summary>The Money tab range a biller's balances fall under, by its catalogue category (as the app's ToBalanceShardRangeType groups them).</summary>
        private string BalanceRange(JObject biller)
        {
            var category = (string)Record((string)biller["RecordId"])?["Category"];
            return new[] { "BankPrepaid", "Loan" }.FirstOrDefault(g => CategoryGroups[g].Contains(category)) ?? (category == "Credit" ? "Credit" : "Other");
        }
    }
}
