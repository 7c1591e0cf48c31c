/*
 * Bill categories as uint bit flags, one bit per category from Credit (bit 0) to Other (bit 31).
 * Group names OR related categories together, and All sets every bit. Testing (value &
 * GroupUtility) != 0 asks whether a value holds any utility category.
 */
using System;

namespace Dorladex.Models
{
    [Flags]
    public enum RecordCategories : uint
    {
        None = 0,

        Credit = 1,
        Water = 2,
        Waste = 4,
        Internet = 8,
        Cable = 16,
        Phone = 32,
        AutoLoan = 64,
        StudentLoan = 128,
        AutoInsurance = 256,
        HomeInsurance = 512,
        LifeInsurance = 1024,
        Rent = 2048,
        Mortgage = 4096,
        Media = 8192,
        Toll = 16384,
        License = 32768,
        Condominium = 65536,
        Parking = 131072,
        Electric = 262144,
        Gas = 524288,
        Lawncare = 1048576,
        Pool = 2097152,
        Club = 4194304,
        HealthInsurance = 8388608,
        Store = 16777216,
        HealthLoan = 33554432,
        Security = 67108864,
        BusinessInsurance = 134217728,
        Storage = 268435456,
        Bank = 536870912,
        Test = 1073741824,
        Other = 2147483648,

		/// <summary>
		/// A group with one member equals its category, so GroupMortgage and Mortgage are the same
		/// value and ToString may print either name.
		/// </summary>
		GroupAutoLoan = AutoLoan,
        GroupBank = Bank,
        GroupClub = Club,
        GroupCredit = Credit | Store,
        GroupHome = Condominium | Lawncare | Pool | Security,
        GroupInsurance = AutoInsurance | BusinessInsurance | HealthInsurance | HomeInsurance | LifeInsurance,
        /// <summary>
        /// For example, Internet 8 | Phone 32 | Cable 16 gives 56.
        /// </summary>
        GroupInternetPhoneCable = Internet | Phone | Cable,
        GroupMortgage = Mortgage,
        GroupLicense = License,
        GroupLoans = AutoLoan | StudentLoan | Mortgage | HealthLoan,
        GroupMedia = Media,
        GroupParking = Parking | Toll,
        GroupRent = Rent,
        /// <summary>
        /// Groups overlap: Mortgage sits in GroupLoans, GroupMortgage and GroupRentMortgage, so one
        /// category can match several groups.
        /// </summary>
        GroupRentMortgage = Rent | Mortgage,
        GroupStorage = Storage,
        GroupStudentLoan = StudentLoan,
        GroupUtility = Water | Waste | Electric | Gas,
        GroupOther = Other,
        GroupTest = Test,

        All = UInt32.MaxValue
    }
}
