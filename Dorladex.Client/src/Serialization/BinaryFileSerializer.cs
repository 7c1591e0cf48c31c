namespace Dorladex.Serialization
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Dorladex.Models;
    using Dorladex.Utilities;

    /// <summary>
    /// Implementation of serializtion for cached files.
    /// </summary>
    internal class BinaryFileSerializer : DorladexFileSerializer
    {
        /// <summary>
        /// Class representing a reader for Dorladex data files.
        /// </summary>
        private class BinarySerializerReader : IDisposable
        {
            private readonly BinaryReader reader;

            /// <summary>
            /// Initializes a new instance of BinarySerializerReader.
            /// </summary>
            /// <param name="input">
            /// The underlying data file.
            /// </param>
            public BinarySerializerReader(Stream input)
            {
                this.reader = new BinaryReader(input);
            }

            /// <summary>
            /// Disposes the reader.
            /// </summary>
            public void Dispose()
            {
                this.reader.Dispose();
            }

            /// <summary>
            /// Reads a decimal value from the input data.
            /// </summary>
            /// <returns>
            /// A decimal value.
            /// </returns>
            public decimal ReadDecimal()
            {
                // The first Int32 gives the element count. The decimal constructor requires
                // exactly four elements and throws otherwise.
                int[] bits = new int[this.reader.ReadInt32()];
                for (int i = 0; i < bits.Length; i++)
                {
                    bits[i] = this.reader.ReadInt32();
                }

                return new decimal(bits);
            }

            /// <summary>
            /// Reads a DateTime value from the input data.
            /// </summary>
            /// <returns>
            /// A DateTime value.
            /// </returns>
            public DateTime ReadDateTime()
            {
                // The stored value is DateTime ticks with no kind, so the result has an
                // unspecified kind.
                return new DateTime(this.reader.ReadInt64());
            }

            /// <summary>
            /// Reads a DateTime?
            /// </summary>
            /// <returns>
            /// A DateTime value or null.
            /// </returns>
            public DateTime? ReadDateTimeOptional()
            {
                if (this.ReadBoolean())
                {
                    return this.ReadDateTime();
                }

                return null;
            }

            /// <summary>
            /// Reads a string value from the input data.
            /// </summary>
            /// <returns>
            /// A string value.
            /// </returns>
            public string ReadString()
            {
                string value = null;
                // Strings are stored as a presence flag followed by the value. A false flag yields
                // null.
                if (this.reader.ReadBoolean())
                {
                    value = this.reader.ReadString();
                }

                return value;
            }

            /// <summary>
            /// Reads a boolean value from the input data.
            /// </summary>
            /// <returns>
            /// A boolean value.
            /// </returns>
            public bool ReadBoolean()
            {
                return this.reader.ReadBoolean();
            }

            /// <summary>
            /// Reads an integer value from the input data.
            /// </summary>
            /// <returns>
            /// An integer value.
            /// </returns>
            public int ReadInt32()
            {
                return this.reader.ReadInt32();
            }

            /// <summary>
            /// Reads an unsigned integer value from the input data.
            /// </summary>
            /// <returns>
            /// An unsigned integer value.
            /// </returns>
            public uint ReadUInt32()
            {
                return this.reader.ReadUInt32();
            }

            /// <summary>
            /// Reads a dictionary of string / dates from the input data.
            /// </summary>
            /// <param name="dictionary">
            /// The dictionary to populate.
            /// </param>
            public void ReadInto(IDictionary<string, DateTime> dictionary)
            {
                // A leading string is read and discarded so the dictionary entries start at the
                // right offset.
                this.ReadString();
                int count = this.ReadInt32();

                for (int i = 0; i < count; i++)
                {
                    string key = this.ReadString();
                    DateTime lastRefreshed = this.ReadDateTime();

                    // A repeated key overwrites its earlier date instead of throwing.
                    dictionary[key] = lastRefreshed;
                }
            }

            /// <summary>
            /// Reads a marketing notification from the input data.
            /// </summary>
            /// <param name="notification">
            /// The notification to populate.
            /// </param>
            public void ReadInto(MarketingNotification notification)
            {
                // A leading string is discarded, as in the dictionary reader. The fields below
                // must be read in exactly this order.
                this.ReadString();
                notification.ActionText = this.ReadString();
                notification.ActionUrl = this.ReadString();
                notification.Available = this.ReadBoolean();
                notification.Content = this.ReadString();
                notification.Id = this.ReadUInt32();
                notification.ImageUrl = this.ReadString();
                notification.NoticeIcon = (NoticeIcon)this.ReadInt32();
                notification.Title = this.ReadString();
                notification.Updated = this.ReadDateTime();
            }
        }

        /// <summary>
        /// Initializes a new instance of BinaryFileSerializer.
        /// </summary>
        /// <param name="mismatch">
        /// How to handle version mismatch.
        /// </param>
        public BinaryFileSerializer(DorladexFileSerializerVersionMismatchHandling mismatch)
            : base(mismatch)
        {
        }

        /// <summary>
        /// Deserializes a cached file from the provided input data.
        /// </summary>
        /// <typeparam name="T">
        /// The type to serialize.
        /// </typeparam>
        /// <param name="stream">
        /// The input data.
        /// </param>
        /// <returns>
        /// The deserialized object.
        /// </returns>
        public override T Deserialize<T>(Stream stream)
        {
            // The target type needs a parameterless constructor, so the Read overloads populate an
            // existing object.
            T file = new T();

            // This dispatches by reflection to the private Read overload matching T. The reader is
            // not disposed here, so the stream stays open for the caller.
            ReflectionUtility.Invoke(
                this,
                "Read",
                new BinarySerializerReader(stream),
                file);

            return file;
        }

        /// <summary>
        /// Serializes a cached file to the provided stream.
        /// </summary>
        /// <typeparam name="T">
        /// The type to serialize.
        /// </typeparam>
        /// <param name="stream">
        /// The output stream.
        /// </param>
        /// <param name="obj">
        /// An object to serialize.
        /// </param>
        public override void Serialize<T>(Stream stream, T obj)
        {
            // This serializer only reads older files; writing is not supported.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads the specified session from the input data.
        /// </summary>
        /// <param name="reader">
        /// The reader containing the serialized data.
        /// </param>
        /// <param name="session">
        /// The session to populate.
        /// </param>
        private void Read(BinarySerializerReader reader, Session session)
        {
            // The format number is stored as a string. A null or non-numeric value makes int.Parse
            // throw.
            int format = int.Parse(reader.ReadString());

            // Each format number adds fields after the previous ones. Reads must keep this order,
            // and new fields can only be appended under a higher number.
            if (format >= 1)
            {
                session.UserId = reader.ReadString();
                session.DeviceId = reader.ReadString();
                session.DeviceKey = reader.ReadString();
                session.AccessToken = reader.ReadString();
                session.ChannelUri = reader.ReadString();
            }

            if (format >= 2)
            {
                session.IsTestUser = reader.ReadBoolean();
            }

            if (format >= 3)
            {
                session.ExpiresIn = reader.ReadInt32();
            }
            else
            {
                // Files older than format 3 carry no expiry, so 60 is used as the default.
                session.ExpiresIn = 60;
            }

            if (format >= 4)
            {
                session.DeviceSecurityCodeKey = reader.ReadString();
            }
        }

        /// <summary>
        /// Reads the specified settings from the input data.
        /// </summary>
        /// <param name="reader">
        /// The reader containing the serialized data.
        /// </param>
        /// <param name="settings">
        /// The settings to populate.
        /// </param>
        private void Read(BinarySerializerReader reader, LocalSettings settings)
        {
            int format = int.Parse(reader.ReadString());
            if (format >= 1)
            {
                settings.PasswordResetInitiated = reader.ReadBoolean();
                settings.PasswordResetUsername = reader.ReadString();
                // Format 2 reads RecordsLastRefreshed again, so for format 2 and later the later
                // value replaces this one.
                settings.RecordsLastRefreshed = reader.ReadDateTime();
                settings.VersionLastChecked = reader.ReadDateTime();
                settings.PinToStartProtipDisabled = reader.ReadBoolean();
                settings.EnableNotificationsProtipDisabled = reader.ReadBoolean();
                settings.ReviewAppProtipDisabled = reader.ReadBoolean();
                settings.Pin = reader.ReadString();
                settings.PinFailureCount = reader.ReadInt32();
                settings.Launches = reader.ReadInt32();
            }

            if (format >= 2)
            {
                settings.NotificationsLastRefreshed = reader.ReadDateTime();
                settings.ServicesLastRefreshed = reader.ReadDateTime();
                settings.AccountsLastRefreshed = reader.ReadDateTime();
                settings.RecordsLastRefreshed = reader.ReadDateTime();
                settings.SettingsLastRefreshed = reader.ReadDateTime();
                settings.InvitesLastRefreshed = reader.ReadDateTime();
                settings.DevicesLastRefreshed = reader.ReadDateTime();
                settings.AddAutopayServicesProtipDisabled = reader.ReadBoolean();
            }

            if (format >= 3)
            {
                settings.AppVersion = reader.ReadString();
            }

            if (format >= 4)
            {
                settings.RemindersLastRefreshed = reader.ReadDateTime();
            }

            if (format >= 5)
            {
                reader.ReadInto(settings.ServiceLastRefreshed);
                reader.ReadInto(settings.AccountLastRefreshed);
            }

            if (format >= 6)
            {
                reader.ReadInto(settings.ReminderLastRefreshed);
                settings.InviteProtipDisabled = reader.ReadBoolean();
            }

            if (format >= 7)
            {
                settings.FacebookProtipDisabled = reader.ReadBoolean();
            }

            if (format >= 8)
            {
                settings.TwitterProtipDisabled = reader.ReadBoolean();
            }

            if (format >= 9)
            {
                settings.MessagesLastRefreshed = reader.ReadDateTime();
            }

            if (format >= 10)
            {
                settings.ArticlesLastRefreshed = reader.ReadDateTime();
                reader.ReadInto(settings.ArticleLastRefreshed);
            }

            if (format >= 11)
            {
                settings.LockScreenProtipDisabled = reader.ReadBoolean();
                settings.CrossSellProtipDisabled = reader.ReadBoolean();
            }

            if (format >= 12)
            {
                // This value is read only to advance the stream past a field that is no longer
                // used.
                reader.ReadDateTime();
            }

            if (format >= 13)
            {
                // This value is read only to advance the stream past a field that is no longer
                // used.
                reader.ReadBoolean();
            }

            if (format >= 14)
            {
                settings.SessionLastRefreshed = reader.ReadDateTime();
            }

            if (format >= 15)
            {
                settings.UpdateVersionViewed = reader.ReadString();
            }

            if (format >= 16)
            {
                settings.RemindersProtipDisabled = reader.ReadBoolean();
            }

            if (format >= 17)
            {
                settings.BillersLastRefreshed = reader.ReadDateTime();
                reader.ReadInto(settings.BillerLastRefreshed);
            }

            if (format >= 18)
            {
                settings.SuggestedRecordsLastRefreshed = reader.ReadDateTime();
                settings.Integration = reader.ReadBoolean();
            }

            if (format >= 19)
            {
                settings.BiometricsEnabled = reader.ReadBoolean();
            }

            if (format >= 20)
            {
                settings.PaydaysLastRefreshed = reader.ReadDateTime();
                reader.ReadInto(settings.PaydayLastRefreshed);
            }

            if (format >= 21)
            {
                settings.HomeScreenNoticeDismissed = reader.ReadBoolean();
            }

            if (format >= 22)
            {
                reader.ReadInto(settings.BillShardRangeLastRefreshed);
            }

            if (format >= 23)
            {
                settings.RegisterNoticeLastDismissed = reader.ReadDateTime();
                settings.VerifyNoticeLastDismissed = reader.ReadDateTime();
                settings.BillersNoticeLastDismissed = reader.ReadDateTime();
                settings.MediumNoticeLastDismissed = reader.ReadDateTime();
                settings.LowNoticeLastDismissed = reader.ReadDateTime();
            }

            if (format >= 24)
            {
                settings.SupportMessage = reader.ReadString();
            }

            if (format >= 25)
            {
                settings.AttributedUserId = reader.ReadString();
            }

            if (format >= 26)
            {
                reader.ReadInto(settings.BalanceShardRangeLastRefreshed);
            }

            if (format >= 27)
            {
                settings.SelectedBalancePivot = (BalanceShardRangeType)reader.ReadInt32();
            }

            if (format >= 28)
            {
                settings.HelpTopicsLastRefreshed = reader.ReadDateTime();
                reader.ReadInto(settings.HelpTopicLastRefreshed);
            }

            if (format >= 29)
            {
                settings.PinTimeout = (PinTimeout)reader.ReadInt32();
            }

            if (format >= 30)
            {
                settings.BillersSortOrder = (SortOrder)reader.ReadInt32();
                settings.AccountsSortOrder = (SortOrder)reader.ReadInt32();
            }

            // tombstone items
            if (format >= 31)
            {
                reader.ReadInto(settings.MarketingFullNotification);
                reader.ReadInto(settings.MarketingMiniNotification);
                // These four values follow the same pattern as the fields of a marketing
                // notification and are read only to advance the stream.
                reader.ReadString();
                reader.ReadBoolean();
                reader.ReadUInt32();
                reader.ReadDateTime();
            }

            if (format >= 32)
            {
                settings.FirstBillHighlighted = reader.ReadBoolean();
                settings.PastDueBillHighlighted = reader.ReadDateTime();
                settings.ConnectBillerHighlighted = reader.ReadDateTime();
            }

            if (format >= 33)
            {
                settings.IntegrationHost = reader.ReadString();
            }

            if (format >= 34)
            {
                settings.SupportTreeLastRefreshed = reader.ReadDateTime();
            }

            if (format >= 35)
            {
                reader.ReadInto(settings.RecordCategoryLastRefreshed);
            }
            
            if (format >= 36)
            {
                settings.BiometricsNoticeDismissed = reader.ReadBoolean();
            }

            if (format >= 37)
            {
                // This is the one optional date. It is stored with a presence flag before the
                // ticks.
                settings.LastCrashOccured = reader.ReadDateTimeOptional();
                settings.HomeScreenBillsViewCount = reader.ReadInt32();
                settings.HomeScreenBalancesViewCount = reader.ReadInt32();
                settings.HomeScreenNotificationsViewCount = reader.ReadInt32();
                settings.HomeScreenAccountViewCount = reader.ReadInt32();
            }

            if (format >= 38)
            {
                settings.SupportCasesLastRefreshed = reader.ReadDateTime();
                reader.ReadInto(settings.SupportCaseLastRefreshed);
                settings.ReceiptsLastRefreshed = reader.ReadDateTime();
                settings.BillerIssuesLastRefreshed = reader.ReadDateTime();
                reader.ReadInto(settings.BillerIssueLastRefreshed);
            }

            if (format >= 39)
            {
                settings.HomeScreenLastRefreshed = reader.ReadDateTime();
            }
        }
    }
}
