/*
 * Turns an account subtype and its funding into the account's broad type, a biller's payment type,
 * a logo id and display names. ToPaymentType picks the card network in its own switch and the
 * funding through ByFunding, and GetLogoId just names that payment type. The display names join
 * GetName's localized subtype name with GetFundingName's funding word through one format string
 * from Strings. The sentence form also lowers whatever IsBrand does not mark as a brand. The
 * methods keep no state, so they can be called in any order.
 */
using Dorladex.Models.Resources;

namespace Dorladex.Models
{
    public static class AccountSubtypeExtensions
    {
        /// <summary>
        /// Four subtypes count as bank accounts and four as unknown; every other subtype, PayPal,
        /// Square and GiftCard included, falls to Card through the default, so a new subtype added
        /// to the enum becomes a card unless it is listed here.
        /// </summary>
        public static AccountType GetAccountType(this AccountSubtype subtype)
        {
            switch (subtype)
            {
                case AccountSubtype.Checking:
                case AccountSubtype.Savings:
                case AccountSubtype.CheckingOrSavings:
                case AccountSubtype.CommercialChecking:
                    return AccountType.Bank;
                // Subtypes that say nothing about the account give Unknown here, never None.
                case AccountSubtype.Unknown:
                case AccountSubtype.None:
                case AccountSubtype.NotDefined:
                case AccountSubtype.Unspecified:
                    return AccountType.Unknown;
                default:
                    return AccountType.Card;
            }
        }

        /// <summary>
        /// The payment type a biller's fees and supported payments are listed under: a card
        /// network's debit and prepaid cards have their own types, its other cards the network's.
        /// </summary>
        public static RecordPaymentType ToPaymentType(this AccountSubtype subtype, AccountFundingType fundingType)
        {
            // Only the checking and savings kinds and the four card networks have a payment type.
            // For example, MasterCard with Prepaid funding gives MasterCardPrepaid, and Savings
            // gives Savings whatever the funding.
            switch (subtype)
            {
                case AccountSubtype.Checking:
                case AccountSubtype.CheckingOrSavings:
                case AccountSubtype.CommercialChecking:
                    return RecordPaymentType.Checking;
                // Savings keeps its own payment type, while the three checking kinds share
                // Checking.
                case AccountSubtype.Savings:
                    return RecordPaymentType.Savings;
                case AccountSubtype.Visa:
                    return ByFunding(fundingType, RecordPaymentType.Visa, RecordPaymentType.VisaDebit, RecordPaymentType.VisaPrepaid);
                case AccountSubtype.MasterCard:
                    return ByFunding(fundingType, RecordPaymentType.MasterCard, RecordPaymentType.MasterCardDebit, RecordPaymentType.MasterCardPrepaid);
                case AccountSubtype.Discover:
                    return ByFunding(fundingType, RecordPaymentType.Discover, RecordPaymentType.DiscoverDebit, RecordPaymentType.DiscoverPrepaid);
                case AccountSubtype.AmericanExpress:
                // CreditCardAmex counts as the American Express network, so its funding still
                // picks the debit or prepaid type.
                case AccountSubtype.CreditCardAmex:
                    return ByFunding(fundingType, RecordPaymentType.AmericanExpress, RecordPaymentType.AmericanExpressDebit, RecordPaymentType.AmericanExpressPrepaid);
                // Generic cards, PayPal, Square and the unknown subtypes end here. PrepaidCard
                // with Prepaid funding gives None, because the funding only matters once a network
                // is matched.
                default:
                    return RecordPaymentType.None;
            }
        }

        /// <summary>
        /// Card logos are stored under the name of the card's payment type, so a Visa debit card
        /// shows the VisaDebit logo.
        /// </summary>
        public static string GetLogoId(this AccountSubtype subtype, AccountFundingType fundingType)
        {
            // Every subtype without a payment type yields the same logo id, the text of
            // RecordPaymentType.None.
            return subtype.ToPaymentType(fundingType).ToString();
        }

        /// <summary>
        /// For example "Visa Debit" or "Checking".
        /// </summary>
        public static string GetDisplayName(this AccountSubtype subtype, AccountFundingType fundingType)
        {
            // Visa with Debit funding joins the Visa name and the debit word through
            // AccountSubtypeFundingFormat; Checking has no funding word, so its name comes back
            // unformatted.
            var name = GetName(subtype);
            var funding = GetFundingName(subtype, fundingType);
            return funding == null ? name : string.Format(Strings.AccountSubtypeFundingFormat, name, funding);
        }

        /// <summary>
        /// The display name as it reads inside a sentence: the words that are not a name are in
        /// lower case, "Visa debit" or "checking".
        /// </summary>
        public static string GetDisplayNameForSentence(this AccountSubtype subtype, AccountFundingType fundingType)
        {
            // Brand names keep their capitals and other names are lowered with invariant rules, so
            // the result does not shift with the current culture.
            var name = IsBrand(subtype) ? GetName(subtype) : GetName(subtype).ToLowerInvariant();
            var funding = GetFundingName(subtype, fundingType);
            // The funding word is lowered for brands too, so Visa with Prepaid funding reads as
            // the Visa name followed by a lower-case prepaid word.
            return funding == null ? name : string.Format(Strings.AccountSubtypeFundingFormat, name, funding.ToLowerInvariant());
        }

        /// <summary>
        /// Picks one of a network's three payment types. Only Debit and Prepaid have their own
        /// types; None, Credit and Virtual all fall to the credit one.
        /// </summary>
        private static RecordPaymentType ByFunding(AccountFundingType fundingType, RecordPaymentType credit, RecordPaymentType debit, RecordPaymentType prepaid)
        {
            switch (fundingType)
            {
                case AccountFundingType.Debit:
                    return debit;
                case AccountFundingType.Prepaid:
                    return prepaid;
                default:
                    return credit;
            }
        }

        /// <summary>
        /// Names that keep their capitals inside a sentence: the four networks, CreditCardAmex,
        /// PayPal and Square. Universal is not listed, so its name is lowered.
        /// </summary>
        private static bool IsBrand(AccountSubtype subtype)
        {
            switch (subtype)
            {
                case AccountSubtype.Visa:
                case AccountSubtype.MasterCard:
                case AccountSubtype.Discover:
                case AccountSubtype.AmericanExpress:
                case AccountSubtype.CreditCardAmex:
                case AccountSubtype.PayPal:
                case AccountSubtype.Square:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only a card network's name takes the funding after it; the generic card subtypes
        /// already say what kind of card they are.
        /// </summary>
        private static string GetFundingName(AccountSubtype subtype, AccountFundingType fundingType)
        {
            // Only the four network subtypes pass. CreditCardAmex is not among them, so its
            // display name is the plain American Express name with no funding word.
            if (subtype != AccountSubtype.Visa && subtype != AccountSubtype.MasterCard && subtype != AccountSubtype.Discover && subtype != AccountSubtype.AmericanExpress)
            {
                return null;
            }
            // Virtual gets a funding word here even though ByFunding maps it to the credit type.
            // None and Credit add nothing, so a Visa credit card reads as just the Visa name.
            switch (fundingType)
            {
                case AccountFundingType.Debit:
                    return Strings.AccountFundingDebit;
                case AccountFundingType.Prepaid:
                    return Strings.AccountFundingPrepaid;
                case AccountFundingType.Virtual:
                    return Strings.AccountFundingVirtual;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gives each subtype its localized name from Strings. AmericanExpress and CreditCardAmex
        /// share one name.
        /// </summary>
        private static string GetName(AccountSubtype subtype)
        {
            switch (subtype)
            {
                case AccountSubtype.Visa:
                    return Strings.AccountSubtypeVisa;
                case AccountSubtype.MasterCard:
                    return Strings.AccountSubtypeMasterCard;
                case AccountSubtype.Discover:
                    return Strings.AccountSubtypeDiscover;
                case AccountSubtype.AmericanExpress:
                case AccountSubtype.CreditCardAmex:
                    return Strings.AccountSubtypeAmericanExpress;
                case AccountSubtype.Checking:
                    return Strings.AccountSubtypeChecking;
                case AccountSubtype.Savings:
                    return Strings.AccountSubtypeSavings;
                case AccountSubtype.CheckingOrSavings:
                    return Strings.AccountSubtypeCheckingOrSavings;
                case AccountSubtype.CommercialChecking:
                    return Strings.AccountSubtypeCommercialChecking;
                case AccountSubtype.CreditCard:
                    return Strings.AccountSubtypeCreditCard;
                case AccountSubtype.DebitCard:
                    return Strings.AccountSubtypeDebitCard;
                case AccountSubtype.PrepaidCard:
                    return Strings.AccountSubtypePrepaidCard;
                case AccountSubtype.GiftCard:
                    return Strings.AccountSubtypeGiftCard;
                case AccountSubtype.CurrencyCard:
                    return Strings.AccountSubtypeCurrencyCard;
                case AccountSubtype.PayPal:
                    return Strings.AccountSubtypePayPal;
                case AccountSubtype.Square:
                    return Strings.AccountSubtypeSquare;
                case AccountSubtype.Universal:
                    return Strings.AccountSubtypeUniversal;
                // Reached by Unknown, None, NotDefined and Unspecified, and by any value outside
                // the enum's named members.
                default:
                    return Strings.AccountSubtypeUnknown;
            }
        }
    }
}
