/*
 * Carries the details of an available app update and its terms as an observable model, where each
 * setter stores a differing value and raises a change notification.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    public class Update : Model
    {
        private string appVersion;
        private string details;
        private bool required;
        /// <summary>
        /// Stored as a DateTime; the setter's != compares ticks only, so two values with the same
        /// ticks but a different Kind count as equal and raise nothing.
        /// </summary>
        private DateTime termsVersion;
        private string termsDetails;

        public Update()
        {
        }

        public string AppVersion
        {
            get { return this.appVersion; }
            set
            {
                // String != compares contents, so assigning an equal string from another source
                // raises no notification; null and empty count as different.
                if (this.appVersion != value)
                {
                    this.appVersion = value;
                    base.OnPropertyChanged ("Version");
                }
            }
        }

        public string Details
        {
            get { return this.details; }
            set
            {
                if (this.details != value)
                {
                    this.details = value;
                    base.OnPropertyChanged ("Details");
                }
            }
        }

        public bool Required
        {
            get { return this.required; }
            set
            {
                if (this.required != value)
                {
                    this.required = value;
                    base.OnPropertyChanged ("Required");
                }
            }
        }

        public DateTime TermsVersion
        {
            get { return this.termsVersion; }
            set
            {
                if (this.termsVersion != value)
                {
                    this.termsVersion = value;
                    base.OnPropertyChanged ("TermsVersion");
                }
            }
        }

        public string TermsDetails
        {
            get { return this.termsDetails; }
            set
            {
                if (this.termsDetails != value)
                {
                    this.termsDetails = value;
                    base.OnPropertyChanged ("TermsDetails");
                }
            }
        }
    }
}
