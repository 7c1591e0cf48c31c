/*
 * Share targets, with the two picker values pinned at 254 and 255.
 */
namespace Dorladex.Apps {
    public enum AppType {
        None,
        Url,
        Text,
        Email,
        Facebook,
        Twitter,
        Picker = 254,
        FilePicker = 255,
    }
}
