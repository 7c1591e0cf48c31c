/*
 * Describes one proof item and checks a candidate string against it. Unlike the change-notifying
 * models, Proof is a plain class whose setters just store values. IsValid runs a fixed sequence of
 * checks and stops at the first failure, reporting a message from Strings. Equals, with two
 * private overloads, compares the definition fields and treats null arrays and collections as
 * empty. Value plays no part in equality or cloning.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using Dorladex.Models.Resources;
using Dorladex.Utilities;

namespace Dorladex.Models
{
    public class Proof : IEquatable<Proof>
    {
        private string description;
        private string hint;
        private ProofType type;
        private ProofStatus status;
        private string pattern;
        private string[] choices;
        private ProofTraits traits;
        private ObservableCollection<string> externalIds;
        private string value;

        /// <summary>
        /// Fixed at 128, counted in UTF-16 code units by string.Length, so IsValid accepts a
        /// 128-unit value and rejects one of 129.
        /// </summary>
        public static int MaxProofLength
        {
            get
            {
                return 128;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        public string Hint
        {
            get
            {
                return hint;
            }
            set
            {
                hint = value;
            }
        }

        public ProofType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        public ProofStatus Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
            }
        }

        public string Pattern
        {
            get
            {
                return pattern;
            }
            set
            {
                pattern = value;
            }
        }

        public string[] Choices
        {
            get
            {
                return choices;
            }
            set
            {
                choices = value;
            }
        }

        public ProofTraits Traits
        {
            get
            {
                return traits;
            }
            set
            {
                traits = value;
            }
        }

        /// <summary>
        /// Created lazily on first read, so the getter never returns null. Setting it to null just
        /// makes the next read create a fresh empty collection.
        /// </summary>
        public ObservableCollection<string> ExternalIds
        {
            get
            {
                return externalIds ?? (externalIds = new ObservableCollection<string>());
            }
            set
            {
                externalIds = value;
            }
        }

        /// <summary>
        /// The stored answer. It is separate from the value argument passed to IsValid, which
        /// neither reads nor writes this property.
        /// </summary>
        public string Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }

        /// <summary>
        /// True for the ten ProofType members listed, and false for any other value, including
        /// integers cast to the enum that match no member.
        /// </summary>
        public static bool IsTypeValid(ProofType value)
        {
            switch (value)
            {
                case ProofType.Message:
                case ProofType.PhoneNumber:
                case ProofType.Email:
                case ProofType.SocialSecurityNumber:
                case ProofType.Date:
                case ProofType.QuestionAnswer:
                case ProofType.QuestionAnswerChoice:
                case ProofType.SingleChoice:
                case ProofType.ServiceProvided:
                case ProofType.ClaimNumber:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure wins, setting message and returning
        /// false; message is null only on success. A null argument is replaced with an empty
        /// string, so it fails the first check with ProofEmpty.
        /// </summary>
        public bool IsValid(string value, out string message)
        {
            value = value ?? string.Empty;

            if (value.Length == 0)
            {
                message = Strings.ProofEmpty;
                return false;
            }

            // Anything above MaxProofLength fails here, before any pattern or format check runs.
            if (value.Length > MaxProofLength)
            {
                message = Strings.ProofTooLong;
                return false;
            }

            // Embedded NUL characters are rejected before the regex runs, and this reuses the
            // ProofInvalidPattern message.
            if (value.Contains("\0"))
            {
                message = Strings.ProofInvalidPattern;
                return false;
            }

            // A null or empty pattern skips regex matching entirely.
            if (!string.IsNullOrEmpty(pattern))
            {
                if (!RegexUtility.IsMatch(value, pattern))
                {
                    message = Strings.ProofInvalidPattern;
                    return false;
                }
            }

            // Two layouts are accepted under the invariant culture: two-digit month, day and
            // four-digit year separated by slashes, or four-digit year, month and day separated by
            // hyphens. The second parse runs only if the first fails, and the parsed date is
            // discarded.
            if (type == ProofType.Date)
            {
                DateTime date;
                if (!DateTimeUtility.TryParseExact(value, "MM/dd/yyyy", CultureInfo.InvariantCulture, out date) &&
                    !DateTimeUtility.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, out date))
                {
                    message = Strings.ProofInvalidDatePattern;
                    return false;
                }
            }

            // Membership is checked with StringExtensions.Contains against the choices array as
            // stored.
            if (type == ProofType.Choice)
            {
                var isValidChoice = StringExtensions.Contains(choices, value);
                if (!isValidChoice)
                {
                    message = Strings.ProofInvalidChoicePattern;
                    return false;
                }
            }

            // Tested by exact equality with ProofTraits.Email, not a flag test. On failure,
            // User.IsEmailAddressValid supplies message itself.
            if (traits == ProofTraits.Email)
            {
                if (!User.IsEmailAddressValid(value, out message))
                {
                    return false;
                }
            }

            message = null;
            return true;
        }

        /// <summary>
        /// Copies the definition fields but not Value, so the clone starts with no answer. Choices
        /// and ExternalIds are shared by reference, and reading ExternalIds here also creates the
        /// source's collection if it was null.
        /// </summary>
        public Proof Clone()
        {
            return new Proof
            {
                Choices = this.Choices,
                Description = this.Description,
                ExternalIds = this.ExternalIds,
                Hint = this.Hint,
                Pattern = this.Pattern,
                Status = this.Status,
                Traits = this.Traits,
                Type = this.Type
            };
        }

        /// <summary>
        /// Value is not compared. The Choices and ExternalIds comparisons resolve to the private
        /// static overloads below, not object.Equals, because their parameter types are the better
        /// match.
        /// </summary>
        public bool Equals(Proof other)
        {
            if (other == null)
            {
                return false;
            }

            if ((object.Equals(Type, other.Type)) &&
                (object.Equals(Status, other.Status)) &&
                (object.Equals(Traits, other.Traits)) &&
                (string.Equals(Description, other.Description)) &&
                (string.Equals(Pattern, other.Pattern)) &&
                (string.Equals(Hint, other.Hint)) &&
                (Equals(Choices, other.Choices)) &&
                (Equals(ExternalIds, other.ExternalIds))
            )
            {
                return true;
            }

            return false;
        }

        public bool IsQuestionAnswerLike()
        {
            return Type == ProofType.QuestionAnswer || Type == ProofType.QuestionAnswerChoice;
        }

        /// <summary>
        /// Order-sensitive, element-by-element comparison with null treated as empty. For example,
        /// null and an empty array are equal, while {"a","b"} and {"b","a"} differ at index 0.
        /// </summary>
        private static bool Equals(string[] choices1, string[] choices2)
        {
            choices1 = choices1 ?? new string[0];
            choices2 = choices2 ?? new string[0];

            if (choices1.Length != choices2.Length)
            {
                return false;
            }

            for (int i = 0, n = choices1.Length; i < n; i++)
            {
                var choice1 = choices1[i];
                var choice2 = choices2[i];

                if (!string.Equals(choice1, choice2))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same rules as the array overload: null counts as an empty collection, and elements must
        /// match in the same order.
        /// </summary>
        private static bool Equals(ObservableCollection<string> externalIds1, ObservableCollection<string> externalIds2)
        {
            externalIds1 = externalIds1 ?? new ObservableCollection<string>();
            externalIds2 = externalIds2 ?? new ObservableCollection<string>();

            if (externalIds1.Count != externalIds2.Count)
            {
                return false;
            }

            for (int i = 0, n = externalIds1.Count; i < n; i++)
            {
                var externalId1 = externalIds1[i];
                var externalId2 = externalIds2[i];

                if (!string.Equals(externalId1, externalId2))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
