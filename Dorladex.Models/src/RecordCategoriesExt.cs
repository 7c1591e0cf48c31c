/*
 * Maps a pair of record category flag sets to one biller category. An exact single-flag value of
 * the first set maps directly. A zero first set falls back to a few exact values of the second
 * set. Anything else runs through a fixed, ordered series of bit tests on the first set, where the
 * first match wins. The private counter supports the two rules that look for several kinds at
 * once.
 */
using System;

namespace Dorladex.Models {
  public static class RecordCategoriesExt {
    /// <summary>
    /// The result never depends on the second set unless the first set is exactly zero; Other is
    /// the final fallback.
    /// </summary>
    public static BillerCategory ToBillerCategory(RecordCategories categories, RecordCategories2 categories2) {
      // Cases match the whole value, so a single flag combined with any other bit skips these
      // cases and is decided by the bit tests below.
      switch (categories) {
        case RecordCategories.Cable: 
          return BillerCategory.Cable;
        case RecordCategories.Electric:
          return BillerCategory.Electric;
        case RecordCategories.Gas:
          return BillerCategory.Gas;
        case RecordCategories.Internet:
          return BillerCategory.Internet;
        case RecordCategories.Phone:
          return BillerCategory.Phone;
        case RecordCategories.Security:
          return BillerCategory.Security;
        case RecordCategories.Waste:
          return BillerCategory.Waste;
        case RecordCategories.Water:
          return BillerCategory.Water;
        default:
          // A nonzero first set never reaches the second-set mapping, whatever the second set
          // holds.
          if (categories == 0) {
            switch (categories2) {
              // Gift and Prepaid together map to neither; with a zero first set no bit test below
              // matches, so this pair ends as Other.
              case RecordCategories2.Gift|RecordCategories2.Prepaid: 
                break;
              case RecordCategories2.Gift: 
                return BillerCategory.Gift;
              case RecordCategories2.Prepaid: 
                return BillerCategory.Prepaid;
              case RecordCategories2.PrepaidPhone:
                return BillerCategory.Phone;
              case RecordCategories2.Medical:
                return BillerCategory.Medical;
              case RecordCategories2.Collections:
                return BillerCategory.Collections;
            }
          }
          // Falls out of the switch into the bit tests; unmatched second-set values with a zero
          // first set also end as Other.
          break;
      }

      // Two or more distinct loan or credit kinds together give Bank before any single-kind test
      // can claim the value; a group argument counts once however many of its bits are set.
      if (GetCount(categories, RecordCategories.AutoLoan, RecordCategories.Mortgage, RecordCategories.GroupCredit, RecordCategories.StudentLoan, RecordCategories.HealthLoan) > 1) {
        return BillerCategory.Bank;
      }

      // Mortgage and Rent together give MortgageRent, for example Mortgage|Rent when no first-list
      // argument shares a bit with Rent: the first count is 1, this count is 2.
      if (GetCount(categories, RecordCategories.Mortgage, RecordCategories.Rent) > 1) {
        return BillerCategory.MortgageRent;
      }

      // The tests below run in priority order, so moving one changes the result for any value that
      // has bits from more than one test.
      if ((categories & RecordCategories.Bank) != 0) {
        return BillerCategory.Bank;
      }

      if ((categories & RecordCategories.GroupUtility) != 0) {
        return BillerCategory.Utility;
      }

      if ((categories & RecordCategories.GroupInternetPhoneCable) != 0) {
        return BillerCategory.InternetPhoneCable;
      }

      if ((categories & RecordCategories.AutoLoan) != 0) {
        return BillerCategory.AutoLoan;
      }

      if ((categories & RecordCategories.Club) != 0) {
        return BillerCategory.Club;
      }

      if ((categories & RecordCategories.GroupCredit) != 0) {
        return BillerCategory.Credit;
      }

      if ((categories & RecordCategories.GroupHome) != 0) {
        return BillerCategory.Home;
      }

      if ((categories & RecordCategories.GroupInsurance) != 0) {
        return BillerCategory.Insurance;
      }

      if ((categories & RecordCategories.License) != 0) {
        return BillerCategory.License;
      }

      if ((categories & RecordCategories.Media) != 0) {
        return BillerCategory.Media;
      }

      if ((categories & RecordCategories.Mortgage) != 0) {
        return BillerCategory.Mortgage;
      }

      if ((categories & RecordCategories.GroupParking) != 0) {
        return BillerCategory.Parking;
      }

      if ((categories & RecordCategories.Rent) != 0) {
        return BillerCategory.Rent;
      }

      if ((categories & RecordCategories.Storage) != 0) {
        return BillerCategory.Storage;
      }

      if ((categories & RecordCategories.StudentLoan) != 0) {
        return BillerCategory.StudentLoan;
      }

      // An explicit Other bit is checked before Test, so a value holding both maps to Other.
      if ((categories & RecordCategories.Other) != 0) {
        return BillerCategory.Other;
      }

      if ((categories & RecordCategories.Test) != 0) {
        return BillerCategory.Test;
      }

      return BillerCategory.Other;
    }

    /// <summary>
    /// Counts how many of the given values share at least one bit with the category, not how many
    /// bits are set.
    /// </summary>
    private static int GetCount(RecordCategories category, params RecordCategories[] categories) {
      return Array.FindAll(categories, c => (category & c) != 0).Length;
    }
  }
}
