/*
 * Keeps recent log lines in memory as formatted strings in a concurrent queue capped near 200
 * entries. Each Log* overload builds a LogEntry, which Log turns into one text line at once and
 * appends, dropping the oldest line when over the cap. GetLogs returns all lines joined with CRLF
 * and then empties the buffer, so each line is read out at most once; Clear and Dispose also empty
 * it.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;

namespace Dorladex.Logging {
    public class DorladexLogger : IDisposable {
        private const int MaxEntryCount = 200;

        private ConcurrentQueue<string> entries;

        public DorladexLogger() {
            this.Clear();
        }

        public void Clear() {
            this.entries = new ConcurrentQueue<string>();
        }

        public void Dispose() {
            this.Clear();
        }

        /// <summary>
        /// The appended empty string makes the text end with CRLF: two entries give "a\r\nb\r\n",
        /// while an empty queue gives "".
        /// </summary>
        public string GetLogs() {
            // NOTE adding empty entry so that it will end with a new line
            var value = String.Join("\r\n", this.entries.Concat(new string[] { String.Empty }));

            this.Clear();

            return value;
        }

        public void LogInfo(string context, string message) {
            this.Log(new LogEntry {
                Type = LogEntryType.Info,
                Context = context,
                Message = message
            });
        }

        public void LogInfo(string context, string format, params object[] args) {
            this.Log(new LogEntry {
                Type = LogEntryType.Info,
                Context = context,
                Format = format,
                Parameters = args
            });
        }

        public void LogWarning(string context, string message) {
            this.Log(new LogEntry {
                Type = LogEntryType.Warning,
                Context = context,
                Message = message
            });
        }

        public void LogWarning(string context, string format, params object[] args) {
            this.Log(new LogEntry {
                Type = LogEntryType.Warning,
                Context = context,
                Format = format,
                Parameters = args
            });
        }

        public void LogException(string context, Exception exception) {
            // An empty message means the entry prints no Message field, only the exception.
            this.LogException(context, exception, String.Empty);
        }

        public void LogException(string context, Exception exception, string message) {
            this.Log(new LogEntry {
                Type = LogEntryType.Exception,
                Context = context,
                Exception = exception,
                Message = message
            });
        }

        public void LogException(string context, Exception exception, string format, params object[] args) {
            this.Log(new LogEntry {
                Type = LogEntryType.Exception,
                Context = context,
                Exception = exception,
                Format = format,
                Parameters = args
            });
        }

        /// <summary>
        /// Formatting happens here, so a Format/Parameters mismatch throws FormatException to the
        /// Log* caller, and later changes to argument objects do not alter the stored line.
        /// </summary>
        private void Log(LogEntry entry) {
            var str = entry.ToString();

            // Trims one entry only when over 200, so the queue settles at 201: at 200 nothing is
            // dropped and the enqueue makes 201; at 201 one is dropped and one added.
            if (this.entries.Count > MaxEntryCount) {
                string temp = null;

                this.entries.TryDequeue(out temp);
            }

            this.entries.Enqueue(str);
        }

        private enum LogEntryType {
            Info,
            Warning,
            Exception
        }

        private class LogEntry {
            public LogEntry() {
                this.Timestamp = DateTime.UtcNow;
            }

            public DateTime Timestamp;
            public LogEntryType Type;
            public string Context;
            public string Message;
            public string Format;
            public object[] Parameters;
            public Exception Exception;

            /// <summary>
            /// Writes Type, the UTC time with milliseconds (K prints Z for UTC) and Context, then
            /// Message and Exception only when present.
            /// </summary>
            public override string ToString() {
                var builder = new StringBuilder();

                builder.AppendFormat("Type={0} Time={1} Context={2}",
                    Type.ToString(),
                    Timestamp.ToString(@"yyyy'-'MM'-'dd'T'HH':'mm':'ss.fffK"),
                    Context);

                var message = this.GetMessage();

                if (!String.IsNullOrEmpty(message)) {
                    builder.AppendFormat(" Message={0}", message);
                }

                if (Exception != null) {
                    builder.AppendFormat(" Exception={0}", Exception.ToString());
                }

                return builder.ToString();
            }

            /// <summary>
            /// A non-empty Message wins over Format; with neither, null suppresses the Message
            /// field.
            /// </summary>
            private string GetMessage() {
                if (!string.IsNullOrEmpty(Message)) {
                    return Message;
                } else if (!string.IsNullOrEmpty(Format)) {
                    return String.Format(Format, Parameters);
                } else {
                    return null;
                }
            }
        }
    }
}
