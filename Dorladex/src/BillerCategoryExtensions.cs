/*
 * Turns a BillerCategory value into a display string from the Strings resource class, at two
 * levels of detail. ToName gives a short label, giving only some categories a label of their own
 * and folding the rest into one shared Other label. ToTitle gives every category it lists its own
 * title. Both switches cover the same 34 categories and keep no state, so each call is a single
 * lookup that returns null for any value its switch does not list.
 */
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex
{
    public static class BillerCategoryExtensions
    {
        /// <summary>
        /// Returns the short label. Several resource keys do not share the enum member's name:
        /// Reload reads BillerCategoryShortGift, Media reads BillerCategoryShortSubscription and
        /// InternetPhoneCable reads BillerCategoryShortProvider, so renaming either side needs both
        /// checked. A category added to the enum must also be added here, otherwise it drops to the
        /// null return below rather than to the Other label.
        /// </summary>
        public static string ToName(this BillerCategory category)
        {
            switch (category)
            {
                case BillerCategory.AutoLoan: return Strings.BillerCategoryShortAutoLoan; 
                case BillerCategory.Bank: return Strings.BillerCategoryShortBank; 
                case BillerCategory.Credit: return Strings.BillerCategoryShortCredit;
                case BillerCategory.Reload: return Strings.BillerCategoryShortGift;
                case BillerCategory.Insurance: return Strings.BillerCategoryShortInsurance;
                case BillerCategory.Media: return Strings.BillerCategoryShortSubscription;
                case BillerCategory.Mortgage: return Strings.BillerCategoryShortMortgage;
                case BillerCategory.Prepaid: return Strings.BillerCategoryShortPrepaid;
                case BillerCategory.Rent: return Strings.BillerCategoryShortRent; 
                case BillerCategory.StudentLoan: return Strings.BillerCategoryShortStudentLoan; 
                case BillerCategory.Electric: return Strings.BillerCategoryShortElectric; 
                case BillerCategory.Gas: return Strings.BillerCategoryShortGas; 
                case BillerCategory.Utility: return Strings.BillerCategoryShortUtility;
                case BillerCategory.Waste: return Strings.BillerCategoryShortWaste;
                case BillerCategory.Water: return Strings.BillerCategoryShortWater; 
                case BillerCategory.Cable: return Strings.BillerCategoryShortCable; 
                case BillerCategory.Internet: return Strings.BillerCategoryShortInternet;
                case BillerCategory.InternetPhoneCable: return Strings.BillerCategoryShortProvider;
                case BillerCategory.Phone: return Strings.BillerCategoryShortPhone;
                // Fifteen categories, including every Balance member, MortgageRent, Medical and
                // Collections, share the short Other label through fall-through. ToTitle still
                // gives each of them a distinct title, so Parking and Storage billers look alike
                // in short form but differ in title form.
                case BillerCategory.Club:
                case BillerCategory.Home:
                case BillerCategory.License:
                case BillerCategory.Parking:
                case BillerCategory.Storage:
                case BillerCategory.Other:
                case BillerCategory.Security:
                case BillerCategory.Test:
                case BillerCategory.MortgageRent:
                case BillerCategory.BalanceCash:
                case BillerCategory.BalanceCredit:
                case BillerCategory.BalanceOther:
                case BillerCategory.BalanceLoan:
                case BillerCategory.Medical:
                case BillerCategory.Collections:
                    return Strings.BillerCategoryShortOther;
            }

            // Reached only for a value no case names, such as an integer cast to BillerCategory;
            // callers get null rather than an exception, unlike
            // ReminderExtensions.ToFriendlyString.
            return null;
        }

        /// <summary>
        /// Returns the full title, one resource per category with no grouping. Reload still reads a
        /// Gift key here (BillerCategoryGift), while Media and InternetPhoneCable use matching key
        /// names.
        /// </summary>
        public static string ToTitle(this BillerCategory category)
        {
            switch (category)
            {
                case BillerCategory.AutoLoan: return Strings.BillerCategoryAutoLoan; 
                case BillerCategory.BalanceCash: return Strings.BillerCategoryBalanceCash;
                case BillerCategory.BalanceCredit: return Strings.BillerCategoryBalanceCredit;
                case BillerCategory.BalanceLoan: return Strings.BillerCategoryBalanceLoan;
                case BillerCategory.BalanceOther: return Strings.BillerCategoryBalanceOther;
                case BillerCategory.Bank: return Strings.BillerCategoryBank;
                case BillerCategory.Cable: return Strings.BillerCategoryCable; 
                case BillerCategory.Club: return Strings.BillerCategoryClub;
                case BillerCategory.Collections: return Strings.BillerCategoryCollections;
                case BillerCategory.Credit: return Strings.BillerCategoryCredit; 
                case BillerCategory.Electric: return Strings.BillerCategoryElectric;
                case BillerCategory.Gas: return Strings.BillerCategoryGas;
                case BillerCategory.Reload: return Strings.BillerCategoryGift;
                case BillerCategory.Home: return Strings.BillerCategoryHome;
                case BillerCategory.Insurance: return Strings.BillerCategoryInsurance; 
                case BillerCategory.Internet: return Strings.BillerCategoryInternet;
                case BillerCategory.InternetPhoneCable: return Strings.BillerCategoryInternetPhoneCable; 
                case BillerCategory.License: return Strings.BillerCategoryLicense;
                case BillerCategory.Media: return Strings.BillerCategoryMedia;
                case BillerCategory.Medical: return Strings.BillerCategoryMedical;
                case BillerCategory.Mortgage: return Strings.BillerCategoryMortgage; 
                case BillerCategory.MortgageRent: return Strings.BillerCategoryMortgageRent;
                case BillerCategory.Other: return Strings.BillerCategoryOther;
                case BillerCategory.Parking: return Strings.BillerCategoryParking;
                case BillerCategory.Phone: return Strings.BillerCategoryPhone;
                case BillerCategory.Prepaid: return Strings.BillerCategoryPrepaid;
                case BillerCategory.Rent: return Strings.BillerCategoryRent;
                case BillerCategory.Security: return Strings.BillerCategorySecurity;
                case BillerCategory.Storage: return Strings.BillerCategoryStorage;
                case BillerCategory.StudentLoan: return Strings.BillerCategoryStudentLoan;
                case BillerCategory.Test: return Strings.BillerCategoryTest;
                case BillerCategory.Utility: return Strings.BillerCategoryUtility; 
                case BillerCategory.Waste: return Strings.BillerCategoryWaste;
                case BillerCategory.Water: return Strings.BillerCategoryWater; 
            }

            // Same null fallback as ToName for a value no case lists.
            return null;
        }
    }
}
