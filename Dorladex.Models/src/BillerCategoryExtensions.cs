/*
 * Turns a BillerCategory value into a localized label and into four other category enums. Each
 * method is its own switch over its argument. The methods share no state and can be called in any
 * order. They differ in what happens to a value with no case. GetDisplayName, ToRecordCategories,
 * ToRecordCategories2 and ToBillCategory throw InvalidOperationException from their default
 * branch, while ToBalanceShardRangeType returns BalanceShardRangeType.None. ToRecordCategories and
 * ToRecordCategories2 accept the same set of categories, and for each of them at least one of the
 * two results is something other than None.
 */
using System;
using Dorladex.Models.Resources;

namespace Dorladex.Models
{
    /// <summary>
    /// Maps biller categories to display text and to other category enums. Each switch must be
    /// updated whenever BillerCategory gains a member, or the throwing mappings will fail at
    /// runtime.
    /// </summary>
    public static class BillerCategoryExtensions
    {
        /// <summary>
        /// Returns the localized name. None and any unlisted value throw InvalidOperationException,
        /// so callers must never pass None.
        /// </summary>
        public static string GetDisplayName(this BillerCategory category)
        {
            // Every listed case overwrites name before its break, and the default branch throws,
            // so this starting value never reaches the return statement.
            var name = string.Empty;

            // BankPrepaid and Loan have cases in both record mappings but none here, so asking for
            // their label throws even though they convert without error there.
            switch (category)
            {
                // The cases from AutoLoan to Water match the categories that ToBillCategory copies
                // by name, apart from None. The cases from Utilities onward exist only in this
                // method.
                case BillerCategory.AutoLoan:
                    name = Strings.ReminderCategoryAutoLoan;
                    break;

                // BalanceCash and Bank get separate labels here, although ToRecordCategories sends
                // both to RecordCategories.Bank. A label therefore cannot be recovered from the
                // record category.
                case BillerCategory.BalanceCash:
                    name = Strings.ReminderCategoryBalanceCash;
                    break;

                case BillerCategory.BalanceCredit:
                    name = Strings.ReminderCategoryBalanceCredit;
                    break;

                case BillerCategory.BalanceLoan:
                    name = Strings.ReminderCategoryBalanceLoan;
                    break;

                case BillerCategory.BalanceOther:
                    name = Strings.ReminderCategoryBalanceOther;
                    break;

                case BillerCategory.Bank:
                    name = Strings.ReminderCategoryBank;
                    break;

                case BillerCategory.Cable:
                    name = Strings.ReminderCategoryCable;
                    break;

                case BillerCategory.Club:
                    name = Strings.ReminderCategoryClub;
                    break;

                case BillerCategory.Collections:
                    name = Strings.ReminderCategoryCollections;
                    break;

                case BillerCategory.Credit:
                    name = Strings.ReminderCategoryCredit;
                    break;

                case BillerCategory.Electric:
                    name = Strings.ReminderCategoryElectric;
                    break;

                case BillerCategory.Gas:
                    name = Strings.ReminderCategoryGas;
                    break;

                case BillerCategory.Gift:
                    name = Strings.ReminderCategoryGift;
                    break;

                case BillerCategory.Home:
                    name = Strings.ReminderCategoryHome;
                    break;

                case BillerCategory.Insurance:
                    name = Strings.ReminderCategoryInsurance;
                    break;

                case BillerCategory.Internet:
                    name = Strings.ReminderCategoryInternet;
                    break;

                case BillerCategory.InternetPhoneCable:
                    name = Strings.ReminderCategoryInternetPhoneCable;
                    break;

                case BillerCategory.License:
                    name = Strings.ReminderCategoryLicense;
                    break;

                case BillerCategory.Media:
                    name = Strings.ReminderCategoryMedia;
                    break;

                case BillerCategory.Medical:
                    name = Strings.ReminderCategoryMedical;
                    break;

                case BillerCategory.Mortgage:
                    name = Strings.ReminderCategoryMortgage;
                    break;

                case BillerCategory.MortgageRent:
                    name = Strings.ReminderCategoryMortgageRent;
                    break;

                // Other has its own label here. The record mappings send it to
                // RecordCategories.Other and RecordCategories2.Gift.
                case BillerCategory.Other:
                    name = Strings.ReminderCategoryOther;
                    break;

                case BillerCategory.Parking:
                    name = Strings.ReminderCategoryParking;
                    break;

                case BillerCategory.Phone:
                    name = Strings.ReminderCategoryPhone;
                    break;

                case BillerCategory.Prepaid:
                    name = Strings.ReminderCategoryPrepaid;
                    break;

                case BillerCategory.Rent:
                    name = Strings.ReminderCategoryRent;
                    break;

                case BillerCategory.Security:
                    name = Strings.ReminderCategorySecurity;
                    break;

                case BillerCategory.Storage:
                    name = Strings.ReminderCategoryStorage;
                    break;

                case BillerCategory.StudentLoan:
                    name = Strings.ReminderCategoryStudentLoan;
                    break;

                // Test gets a label like any other category. No case in this file filters it out.
                case BillerCategory.Test:
                    name = Strings.ReminderCategoryTest;
                    break;

                case BillerCategory.Utility:
                    name = Strings.ReminderCategoryUtility;
                    break;

                case BillerCategory.Waste:
                    name = Strings.ReminderCategoryWaste;
                    break;

                case BillerCategory.Water:
                    name = Strings.ReminderCategoryWater;
                    break;

                // Utilities through Cell have a label, but no case in ToRecordCategories,
                // ToRecordCategories2 or ToBillCategory, so those three throw for them.
                // ToBalanceShardRangeType returns None for them.
                case BillerCategory.Utilities:
                    name = Strings.ReminderCategoryUtilities;
                    break;

                case BillerCategory.HOA:
                    name = Strings.ReminderCategoryHOA;
                    break;

                case BillerCategory.ParkingAndToll:
                    name = Strings.ReminderCategoryParkingAndToll;
                    break;

                case BillerCategory.HomeInsurance:
                    name = Strings.ReminderCategoryHomeInsurance;
                    break;

                case BillerCategory.RentersInsurance:
                    name = Strings.ReminderCategoryRentersInsurance;
                    break;

                case BillerCategory.LifeInsurance:
                    name = Strings.ReminderCategoryLifeInsurance;
                    break;

                case BillerCategory.AutoInsurance:
                    name = Strings.ReminderCategoryAutoInsurance;
                    break;

                case BillerCategory.PetInsurance:
                    name = Strings.ReminderCategoryPetInsurance;
                    break;

                case BillerCategory.MedicalFinancing:
                    name = Strings.ReminderCategoryMedicalFinancing;
                    break;

                case BillerCategory.Equipment:
                    name = Strings.ReminderCategoryEquipment;
                    break;

                case BillerCategory.FitnessClub:
                    name = Strings.ReminderCategoryFitnessClub;
                    break;

                case BillerCategory.Solar:
                    name = Strings.ReminderCategorySolar;
                    break;

                case BillerCategory.Sewer:
                    name = Strings.ReminderCategorySewer;
                    break;

                case BillerCategory.BrushTrash:
                    name = Strings.ReminderCategoryBrushTrash;
                    break;

                case BillerCategory.StreetLight:
                    name = Strings.ReminderCategoryStreetLight;
                    break;

                case BillerCategory.Fax:
                    name = Strings.ReminderCategoryFax;
                    break;

                case BillerCategory.Pager:
                    name = Strings.ReminderCategoryPager;
                    break;

                case BillerCategory.LongDistance:
                    name = Strings.ReminderCategoryLongDistance;
                    break;

                case BillerCategory.Cell:
                    name = Strings.ReminderCategoryCell;
                    break;

                // Reached by None, BankPrepaid, Loan, and any integer cast to BillerCategory that
                // names no member. The message does not say which value failed.
                default:
                    throw new InvalidOperationException ("Unsupported category.");
            }

            // Only reached after a case has assigned a resource string.
            return name;
        }

        /// <summary>
        /// Groups only the balance-like categories. Every other category, including None, returns
        /// BalanceShardRangeType.None instead of throwing.
        /// </summary>
        public static BalanceShardRangeType ToBalanceShardRangeType(this BillerCategory category)
        {
            // Each category lands in at most one group. For example, Mortgage gives Loan, Electric
            // gives None, and BankPrepaid gives None even though both record mappings treat it
            // like BalanceCash.
            switch (category)
            {
                // Bank and Prepaid are treated as cash, in the same group as BalanceCash.
                case BillerCategory.Bank:
                case BillerCategory.BalanceCash:
                case BillerCategory.Prepaid:
                    return BalanceShardRangeType.Cash;

                // The same pair, Credit and BalanceCredit, maps to RecordCategories.GroupCredit in
                // ToRecordCategories, so the two groupings agree for credit.
                case BillerCategory.Credit:
                case BillerCategory.BalanceCredit:
                    return BalanceShardRangeType.Credit;

                // AutoLoan, Mortgage and StudentLoan are folded together with BalanceLoan here,
                // while ToRecordCategories keeps them as separate values. Loan has no case here
                // and falls to None.
                case BillerCategory.AutoLoan:
                case BillerCategory.Mortgage:
                case BillerCategory.StudentLoan:
                case BillerCategory.BalanceLoan:
                    return BalanceShardRangeType.Loan;

                // Parking and Gift fall under Other, together with BalanceOther.
                case BillerCategory.Parking:
                // BalanceOther joins Parking and Gift here, but the record mappings send it to
                // Toll and to RecordCategories2.Gift.
                case BillerCategory.BalanceOther:
                case BillerCategory.Gift:
                    return BalanceShardRangeType.Other;

                // Covers None, BankPrepaid, Loan, every ordinary bill category such as Electric or
                // Water, and the Utilities to Cell block. This method therefore never throws for
                // any input.
                default:
                    return BalanceShardRangeType.None;
            }
        }

        /// <summary>
        /// None is not handled here and throws. Several categories have no counterpart and map to
        /// RecordCategories.None rather than throwing.
        /// </summary>
        public static RecordCategories ToRecordCategories(this BillerCategory category)
        {
            // The cases match ToRecordCategories2 one for one. A category added to one switch
            // without the other will throw in only one of them.
            switch (category)
            {
                // AutoLoan keeps its own value here, while ToBalanceShardRangeType folds it into
                // Loan.
                case BillerCategory.AutoLoan:
                    return RecordCategories.AutoLoan;

                // BalanceCash (the bank or prepaid balance, BankPrepaid) and Bank both map to Bank,
                // so this mapping cannot be reversed one to one.
                case BillerCategory.BalanceCash:
                // BankPrepaid is accepted here and in ToRecordCategories2, but GetDisplayName and
                // ToBillCategory throw for it.
                case BillerCategory.BankPrepaid:
                    return RecordCategories.Bank;

                // BalanceCredit and Credit both give GroupCredit, so the balance form and the
                // plain form cannot be told apart after this conversion.
                case BillerCategory.BalanceCredit:
                    return RecordCategories.GroupCredit;

                // BalanceLoan and Loan go to GroupLoans. AutoLoan, Mortgage and StudentLoan keep
                // specific values instead.
                case BillerCategory.BalanceLoan:
                case BillerCategory.Loan:
                    return RecordCategories.GroupLoans;

                // BalanceOther maps to Toll.
                case BillerCategory.BalanceOther:
                    return RecordCategories.Toll;

                case BillerCategory.Bank:
                    return RecordCategories.Bank;

                case BillerCategory.Cable:
                    return RecordCategories.Cable;

                case BillerCategory.Club:
                    return RecordCategories.Club;

                // Collections, Gift, Medical and Prepaid have no value here. They are carried by
                // ToRecordCategories2 instead.
                case BillerCategory.Collections:
                    // Collections is one of four categories that give None here without throwing.
                    // The others are Gift, Medical and Prepaid, and in all four cases the caller
                    // needs the ToRecordCategories2 result to keep the information.
                    return RecordCategories.None;

                case BillerCategory.Credit:
                    return RecordCategories.GroupCredit;

                case BillerCategory.Electric:
                    return RecordCategories.Electric;

                case BillerCategory.Gas:
                    return RecordCategories.Gas;

                case BillerCategory.Gift:
                    return RecordCategories.None;

                // Home, Insurance, InternetPhoneCable, MortgageRent, Parking and Utility map to
                // Group values, not to members with the same name.
                case BillerCategory.Home:
                    return RecordCategories.GroupHome;

                case BillerCategory.Insurance:
                    return RecordCategories.GroupInsurance;

                case BillerCategory.Internet:
                    return RecordCategories.Internet;

                case BillerCategory.InternetPhoneCable:
                    return RecordCategories.GroupInternetPhoneCable;

                case BillerCategory.License:
                    return RecordCategories.License;

                case BillerCategory.Media:
                    return RecordCategories.Media;

                case BillerCategory.Medical:
                    return RecordCategories.None;

                case BillerCategory.Mortgage:
                    return RecordCategories.Mortgage;

                case BillerCategory.MortgageRent:
                    return RecordCategories.GroupRentMortgage;

                // Other gives Other here and Gift in ToRecordCategories2. It is one of the
                // categories for which both mappings return something other than None.
                case BillerCategory.Other:
                    return RecordCategories.Other;

                // Parking goes to GroupParking, but BalanceOther went to Toll.
                // ToBalanceShardRangeType puts both of them in the Other group.
                case BillerCategory.Parking:
                    return RecordCategories.GroupParking;

                case BillerCategory.Phone:
                    return RecordCategories.Phone;

                case BillerCategory.Prepaid:
                    return RecordCategories.None;

                case BillerCategory.Rent:
                    return RecordCategories.Rent;

                case BillerCategory.Security:
                    return RecordCategories.Security;

                case BillerCategory.Storage:
                    return RecordCategories.Storage;

                case BillerCategory.StudentLoan:
                    return RecordCategories.StudentLoan;

                case BillerCategory.Test:
                    return RecordCategories.Test;

                case BillerCategory.Utility:
                    return RecordCategories.GroupUtility;

                case BillerCategory.Waste:
                    return RecordCategories.Waste;

                case BillerCategory.Water:
                    return RecordCategories.Water;

                // Reached by None and by Utilities through Cell, among other values. Unlike
                // ToBillCategory, the message here does not include the failing value.
                default:
                    throw new InvalidOperationException ("Unsupported category.");
            }
        }

        /// <summary>
        /// A second enum that holds the categories RecordCategories cannot express. Most categories
        /// map to None here, and the None category itself throws.
        /// </summary>
        public static RecordCategories2 ToRecordCategories2(this BillerCategory category)
        {
            // Worked pair: Phone gives RecordCategories.Phone and RecordCategories2.PrepaidPhone,
            // while Electric gives RecordCategories.Electric and RecordCategories2.None.
            switch (category)
            {
                // None here only means that the category has no second-enum counterpart. AutoLoan
                // still has a real value in ToRecordCategories.
                case BillerCategory.AutoLoan:
                    return RecordCategories2.None;

                // BalanceCash (BankPrepaid), Bank and Prepaid all map to Prepaid.
                case BillerCategory.BalanceCash:
                case BillerCategory.BankPrepaid:
                    return RecordCategories2.Prepaid;

                case BillerCategory.BalanceCredit:
                    return RecordCategories2.None;

                // Both loan categories give None here. Their only meaningful record value is
                // GroupLoans from ToRecordCategories.
                case BillerCategory.BalanceLoan:
                case BillerCategory.Loan:
                    return RecordCategories2.None;

                // BalanceOther, Gift and Other all map to Gift.
                case BillerCategory.BalanceOther:
                    return RecordCategories2.Gift;

                case BillerCategory.Bank:
                    return RecordCategories2.Prepaid;

                case BillerCategory.Cable:
                    return RecordCategories2.None;

                case BillerCategory.Club:
                    return RecordCategories2.None;

                // Collections, Gift, Medical and Prepaid give None in ToRecordCategories and a
                // real value here. This is what keeps every accepted category represented in at
                // least one of the two enums.
                case BillerCategory.Collections:
                    return RecordCategories2.Collections;

                case BillerCategory.Credit:
                    return RecordCategories2.None;

                case BillerCategory.Electric:
                    return RecordCategories2.None;

                case BillerCategory.Gas:
                    return RecordCategories2.None;

                case BillerCategory.Gift:
                    return RecordCategories2.Gift;

                case BillerCategory.Home:
                    return RecordCategories2.None;

                case BillerCategory.Insurance:
                    return RecordCategories2.None;

                case BillerCategory.Internet:
                    return RecordCategories2.None;

                case BillerCategory.InternetPhoneCable:
                    return RecordCategories2.None;

                case BillerCategory.License:
                    return RecordCategories2.None;

                case BillerCategory.Media:
                    return RecordCategories2.None;

                // Medical has a direct counterpart only in this enum.
                case BillerCategory.Medical:
                    return RecordCategories2.Medical;

                case BillerCategory.Mortgage:
                    return RecordCategories2.None;

                case BillerCategory.MortgageRent:
                    return RecordCategories2.None;

                // Other gives Gift here, alongside BalanceOther and Gift, so a
                // RecordCategories2.Gift result cannot be traced back to a single category.
                case BillerCategory.Other:
                    return RecordCategories2.Gift;

                case BillerCategory.Parking:
                    return RecordCategories2.None;

                // Phone maps to PrepaidPhone, not to None.
                case BillerCategory.Phone:
                    return RecordCategories2.PrepaidPhone;

                // Prepaid, Bank, BalanceCash and BankPrepaid all give Prepaid, but
                // ToRecordCategories separates Prepaid, which gives None, from the other three,
                // which give Bank.
                case BillerCategory.Prepaid:
                    return RecordCategories2.Prepaid;

                case BillerCategory.Rent:
                    return RecordCategories2.None;

                case BillerCategory.Security:
                    return RecordCategories2.None;

                case BillerCategory.Storage:
                    return RecordCategories2.None;

                case BillerCategory.StudentLoan:
                    return RecordCategories2.None;

                case BillerCategory.Test:
                    return RecordCategories2.None;

                case BillerCategory.Utility:
                    return RecordCategories2.None;

                case BillerCategory.Waste:
                    return RecordCategories2.None;

                case BillerCategory.Water:
                    return RecordCategories2.None;

                // Reached by None, by Utilities through Cell, and by undefined integer values,
                // with the same message as ToRecordCategories.
                default:
                    throw new InvalidOperationException ("Unsupported category.");
            }
        }

        /// <summary>
        /// A one-to-one copy by name. It is the only mapping here that accepts None, and its error
        /// message includes the unsupported value.
        /// </summary>
        public static BillCategory ToBillCategory(this BillerCategory category)
        {
            // Each case returns the BillCategory member with the same name, so this mapping
            // neither groups nor drops any category it lists.
            switch (category)
            {
                case BillerCategory.AutoLoan:
                    return BillCategory.AutoLoan;

                case BillerCategory.BalanceCash:
                    return BillCategory.BalanceCash;

                case BillerCategory.BalanceCredit:
                    return BillCategory.BalanceCredit;

                case BillerCategory.BalanceLoan:
                    return BillCategory.BalanceLoan;

                case BillerCategory.BalanceOther:
                    return BillCategory.BalanceOther;

                case BillerCategory.Bank:
                    return BillCategory.Bank;

                case BillerCategory.Cable:
                    return BillCategory.Cable;

                case BillerCategory.Club:
                    return BillCategory.Club;

                case BillerCategory.Collections:
                    return BillCategory.Collections;

                case BillerCategory.Credit:
                    return BillCategory.Credit;

                case BillerCategory.Electric:
                    return BillCategory.Electric;

                case BillerCategory.Gas:
                    return BillCategory.Gas;

                case BillerCategory.Gift:
                    return BillCategory.Gift;

                case BillerCategory.Home:
                    return BillCategory.Home;

                case BillerCategory.Insurance:
                    return BillCategory.Insurance;

                case BillerCategory.Internet:
                    return BillCategory.Internet;

                case BillerCategory.InternetPhoneCable:
                    return BillCategory.InternetPhoneCable;

                case BillerCategory.License:
                    return BillCategory.License;

                case BillerCategory.Media:
                    return BillCategory.Media;

                case BillerCategory.Medical:
                    return BillCategory.Medical;

                case BillerCategory.Mortgage:
                    return BillCategory.Mortgage;

                case BillerCategory.MortgageRent:
                    return BillCategory.MortgageRent;

                // None is the one case in this file that lets a None category through one of the
                // throwing mappings.
                case BillerCategory.None:
                    return BillCategory.None;

                case BillerCategory.Other:
                    return BillCategory.Other;

                case BillerCategory.Parking:
                    return BillCategory.Parking;

                case BillerCategory.Phone:
                    return BillCategory.Phone;

                case BillerCategory.Prepaid:
                    return BillCategory.Prepaid;

                case BillerCategory.Rent:
                    return BillCategory.Rent;

                case BillerCategory.Security:
                    return BillCategory.Security;

                case BillerCategory.Storage:
                    return BillCategory.Storage;

                case BillerCategory.StudentLoan:
                    return BillCategory.StudentLoan;

                case BillerCategory.Test:
                    return BillCategory.Test;

                case BillerCategory.Utility:
                    return BillCategory.Utility;

                case BillerCategory.Waste:
                    return BillCategory.Waste;

                // Water is the last name-for-name case. BankPrepaid, Loan and Utilities through
                // Cell have no case here.
                case BillerCategory.Water:
                    return BillCategory.Water;

                default:
                    // Enum.ToString gives the member name, or the number when the value names no
                    // member. For example, an undefined value 999 produces "Unsupported category:
                    // 999.".
                    throw new InvalidOperationException (string.Format ("Unsupported category: {0}.",
                        category.ToString ()));
            }
        }
    }
}
