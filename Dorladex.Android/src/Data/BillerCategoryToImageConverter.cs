/*
 * Maps a biller category to the path of its category image and wraps that path in an MBImage.
 * Several categories share one picture; for example, CreditCard, DepartmentStore, Gift, GroupCard
 * and RetailCard all use the card image. A category with no case gives a null path, and Convert
 * still passes that null to MBImage rather than returning null itself.
 */
namespace Dorladex.Data
{
    using Dorladex.Controls;
    using Dorladex.Models;
    using System;
    using System.Globalization;

    class BillerCategoryToImageConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // The cast throws if value is null or is not a BillerCategory.
            return new MBImage(ConvertToPath((BillerCategory)value));
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the image path for a category, or null when the switch has no case for it.
        /// </summary>
        private String ConvertToPath(BillerCategory value)
        {
            switch (value)
            {
                case BillerCategory.AutoLoan: return "Images/category_autoloan";
                case BillerCategory.Bank:
                // Savings shares the bank image.
                case BillerCategory.Savings: return "Images/category_bank";
                case BillerCategory.Cable: return "Images/category_cable";
                case BillerCategory.ClubFees: return "Images/category_groupclub";
                case BillerCategory.CreditCard:
                case BillerCategory.DepartmentStore:
                case BillerCategory.Gift:
                case BillerCategory.GroupCard:
                case BillerCategory.RetailCard: return "Images/category_card";
                case BillerCategory.DebtConsolidation: return "Images/category_loan";
                case BillerCategory.Collections: return "Images/category_collections";
                case BillerCategory.Electric: return "Images/category_electric";
                case BillerCategory.Gas: return "Images/category_gas";
                // Entertainment uses the home image; no category maps to an image named after it.
                case BillerCategory.Entertainment: return "Images/category_home";
                case BillerCategory.Insurance: return "Images/category_insurance";
                case BillerCategory.Internet: case BillerCategory.MobileData: return "Images/category_internet";
                case BillerCategory.License: return "Images/category_license";
                case BillerCategory.Media: return "Images/category_media";
                case BillerCategory.Medical: return "Images/category_medical";
                case BillerCategory.HomeEquity: case BillerCategory.Mortgage: return "Images/category_mortgage";
                // Utility and Travel both fall to the "other" image.
                case BillerCategory.Utility: case BillerCategory.Travel: return "Images/category_other";
                case BillerCategory.ParkingFine: return "Images/category_parking";
                case BillerCategory.Phone: return "Images/category_phone";
                case BillerCategory.Rent: return "Images/category_rent";
                case BillerCategory.Security: return "Images/category_security";
                case BillerCategory.Storage: return "Images/category_storage";
                case BillerCategory.StudentLoan: return "Images/category_studentloan";
                // Recreation maps to the utility image, while Utility itself maps to "other"
                // above.
                case BillerCategory.Recreation: return "Images/category_utility";
                case BillerCategory.Waste: return "Images/category_waste";
                case BillerCategory.Water: return "Images/category_water";
            }
            return null;
        }
    }
}
