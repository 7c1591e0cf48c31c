/*
 * Marks whether a validation error was added or removed.
 */
namespace Dorladex.Data {
    public enum ValidationErrorEventAction {
        Added,
        Removed,
    }
}
