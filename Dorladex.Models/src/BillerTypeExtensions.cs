/*
 * Reports whether a biller type is one of the four suggestion kinds; every other value gives
 * false.
 */
namespace Dorladex.Models {
  public static class BillerTypeExtensions {
    public static bool IsSuggestion(this BillerType type) {
      return type == BillerType.CategorySuggestion
        || type == BillerType.ReminderSuggestion
        || type == BillerType.ServiceSuggestion
        || type == BillerType.UserSuggestion;
    }
	}
}
