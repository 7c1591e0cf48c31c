/*
 * Holds one crash report as a set of observable properties: app version, device type and
 * properties, message, stack trace, logs, time of occurrence and a non-fatal flag. Each setter
 * compares the new value with the stored one. Only when they differ does it store the value and
 * call OnPropertyChanged with the property's name. Assigning an equal value therefore changes
 * nothing and raises nothing. The class has no behaviour beyond this pattern.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    public class Crash : Model
    {
        private string id;
        private string appVersion;
        private string deviceType;
        private string deviceProperties;
        private string message;
        private string stackTrace;
        private string logs;
        private DateTime occurred;
        private bool nonFatal;

        /// <summary>
        /// Leaves every field at its default, so callers fill the report through the setters: the
        /// strings start null, Occurred starts at DateTime.MinValue and NonFatal starts false.
        /// </summary>
        public Crash()
        {
        }

        public string Id
        {
            get { return id; }
            set
            {
                // String equality is ordinal and value-based, so assigning an identical copy of
                // the text, or null over null, returns before any notification.
                if (id == value)
                {
                    return;
                }
                id = value;
                OnPropertyChanged("Id");
            }
        }

        public string AppVersion
        {
            get { return appVersion; }
            set
            {
                if (appVersion == value)
                {
                    return;
                }
                appVersion = value;
                OnPropertyChanged("AppVersion");
            }
        }

        public string DeviceType
        {
            get { return deviceType; }
            set
            {
                if (deviceType == value)
                {
                    return;
                }
                deviceType = value;
                OnPropertyChanged("DeviceType");
            }
        }

        public string DeviceProperties
        {
            get { return deviceProperties; }
            set
            {
                if (deviceProperties == value)
                {
                    return;
                }
                deviceProperties = value;
                OnPropertyChanged("DeviceProperties");
            }
        }

        public string Message
        {
            get { return message; }
            set
            {
                if (message == value)
                {
                    return;
                }
                message = value;
                OnPropertyChanged("Message");
            }
        }

        public string StackTrace
        {
            get { return stackTrace; }
            set
            {
                if (stackTrace == value)
                {
                    return;
                }
                stackTrace = value;
                OnPropertyChanged("StackTrace");
            }
        }

        public string Logs
        {
            get { return logs; }
            set
            {
                if (logs == value)
                {
                    return;
                }
                logs = value;
                OnPropertyChanged("Logs");
            }
        }

        public DateTime Occurred
        {
            get { return occurred; }
            set
            {
                // DateTime equality compares ticks only. A value that differs just in Kind, with
                // the same ticks, counts as unchanged and is not stored, so the old Kind is kept.
                if (occurred == value)
                {
                    return;
                }
                occurred = value;
                OnPropertyChanged("Occurred");
            }
        }

        public bool NonFatal
        {
            get { return nonFatal; }
            set
            {
                // Defaults to false until something sets it, and setting false again raises
                // nothing.
                if (nonFatal == value)
                {
                    return;
                }
                nonFatal = value;
                OnPropertyChanged("NonFatal");
            }
        }
    }
}
