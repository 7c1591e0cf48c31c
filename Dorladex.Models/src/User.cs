using System;
using System.Linq;
using Dorladex.Models.Resources;
using Dorladex.Utilities;

namespace Dorladex.Models
{
    /// <summary>
    /// The rules for what a user types about himself: the username (a phone number), password,
    /// email, profile and the codes sent to him. Each IsXValid gives a message to show when it
    /// returns false and null when it returns true.
    /// </summary>
    public static class User
    {
        public static int MinPasswordLength
        {
            get { return 6; }
        }

        public static int MaxPasswordLength
        {
            get { return 64; }
        }

        /// <summary>
        /// Room for a number typed with its country code and separators, +1 (212) 555-1234.
        /// </summary>
        public static int MaxUsernameLength
        {
            get { return 17; }
        }

        public static int MaxEmailAddressLength
        {
            get { return EmailAddress.MaxLength; }
        }

        /// <summary>
        /// Nine digits written with their dashes, 123-45-6789.
        /// </summary>
        public static int MaxSocialSecurityNumberLength
        {
            get { return 11; }
        }

        public static int MaxZipCodeLength
        {
            get { return Account.MaxZipCodeLength; }
        }

        public static int MaxNameLength
        {
            get { return 64; }
        }

        public static int MaxAddress1Length
        {
            get { return Account.MaxAddress1Length; }
        }

        public static int MaxAddress2Length
        {
            get { return Account.MaxAddress2Length; }
        }

        public static int MaxCityLength
        {
            get { return Account.MaxCityLength; }
        }

        /// <summary>
        /// Password reset codes are sent like verification codes, so they share their length.
        /// </summary>
        public static int MaxResetCodeLength
        {
            get { return Settings.MaxVerificationCodeLength; }
        }

        /// <summary>
        /// Youngest age, in years, at which someone can hold the accounts bills are paid from.
        /// </summary>
        private const int MinimumAge = 18;

        /// <summary>
        /// Oldest age, in years, taken as a real birth year rather than a typo.
        /// </summary>
        private const int MaximumAge = 120;

        public static bool IsUsernameValid(string value, out string message)
        {
            message = null;
            if (string.IsNullOrWhiteSpace(value))
            {
                message = Strings.UsernameEmpty;
                return false;
            }

            PhoneNumber number;
            if (!PhoneNumber.TryParse(value, out number))
            {
                message = Strings.UsernameInvalid;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passwords are taken as typed: spaces count, and nothing is trimmed.
        /// </summary>
        public static bool IsPasswordValid(string value, out string message)
        {
            message = null;
            value = value ?? string.Empty;
            if (value.Length == 0)
            {
                message = Strings.PasswordEmpty;
                return false;
            }
            if (value.Length < MinPasswordLength)
            {
                message = string.Format(Strings.PasswordTooShortFormat, MinPasswordLength);
                return false;
            }
            if (value.Length > MaxPasswordLength)
            {
                message = string.Format(Strings.PasswordTooLongFormat, MaxPasswordLength);
                return false;
            }
            return true;
        }

        public static bool IsEmailAddressValid(string value, out string message)
        {
            return EmailAddress.IsEmailAddressValid(value, out message);
        }

        /// <summary>
        /// Nine digits, with or without the dashes; numbers the Social Security Administration
        /// never issues (area 000, 666 or 900 to 999, group 00, serial 0000) are refused.
        /// </summary>
        public static bool IsSocialSecurityNumberValid(string value, out string message)
        {
            message = null;
            value = value.TrimSafe();
            if (value.Length == 0)
            {
                message = Strings.SocialSecurityNumberEmpty;
                return false;
            }

            var digits = new string(value.Where(c => c != '-' && c != ' ').ToArray());
            if (digits.Length != 9 || !digits.All(char.IsDigit))
            {
                message = Strings.SocialSecurityNumberInvalid;
                return false;
            }

            var area = digits.Substring(0, 3).ParseInvariant();
            if (area == 0 || area == 666 || area >= 900 || digits.Substring(3, 2) == "00" || digits.Substring(5) == "0000")
            {
                message = Strings.SocialSecurityNumberInvalid;
                return false;
            }
            return true;
        }

        public static bool IsZipCodeValid(string value, out string message)
        {
            return Account.IsZipCodeValid(value, out message);
        }

        /// <summary>
        /// The year must make the user between the minimum and maximum age this year; zero, the
        /// value of a year not given, is out of range.
        /// </summary>
        public static bool IsBirthYearValid(int value, out string message)
        {
            message = null;
            var year = DateTime.Today.Year;
            if (value > year - MinimumAge || value < year - MaximumAge)
            {
                message = Strings.BirthYearInvalid;
                return false;
            }
            return true;
        }

        public static bool IsNameValid(string value, out string message)
        {
            message = null;
            value = value.TrimSafe();
            if (value.Length == 0)
            {
                message = Strings.NameEmpty;
                return false;
            }
            if (value.Length > MaxNameLength)
            {
                message = Strings.NameTooLong;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The preferred name is optional; only its length is checked.
        /// </summary>
        public static bool IsPreferredNameValid(string value, out string message)
        {
            message = null;
            if (value.TrimSafe().Length > MaxNameLength)
            {
                message = Strings.NameTooLong;
                return false;
            }
            return true;
        }

        public static bool IsResetCodeValid(string value, out string message)
        {
            return Settings.IsVerificationCodeValid(value, out message);
        }
    }
}
