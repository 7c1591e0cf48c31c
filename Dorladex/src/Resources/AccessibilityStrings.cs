/*
 * Exposes accessibility strings through static properties, each reading its key from a
 * ResourceManager created on first use. Culture, when set, selects the language for every lookup;
 * while it is null, GetString uses the current UI culture.
 */
namespace Dorladex.Resources {
    using System.Reflection;
    
    
    public class AccessibilityStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// The private constructor leaves the class usable only through its static members.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private AccessibilityStrings() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Built on first access; concurrent first reads may each create a manager, and the
                // last assignment is the one kept.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The assembly comes from typeof(Strings), so the AccessibilityStrings
                    // resources are read from whichever assembly holds Strings.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Dorladex.Resources.AccessibilityStrings", typeof(Strings).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1811:AvoidUncalledPrivateCode")]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            // Setting Culture changes the result of every property here, since all of them pass
            // resourceCulture.
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// GetString returns null when the key is not found in the resolved resources.
        /// </summary>
        public static string MBButton {
            get {
                return ResourceManager.GetString("MBButton", resourceCulture);
            }
        }
        
        public static string MBFormInputField {
            get {
                return ResourceManager.GetString("MBFormInputField", resourceCulture);
            }
        }
        
        public static string MBFormToggleSwitch {
            get {
                return ResourceManager.GetString("MBFormToggleSwitch", resourceCulture);
            }
        }
        
        public static string MBLabel {
            get {
                return ResourceManager.GetString("MBLabel", resourceCulture);
            }
        }
        
        public static string MBNavigationBarButton {
            get {
                return ResourceManager.GetString("MBNavigationBarButton", resourceCulture);
            }
        }
        
        public static string MBTextButton {
            get {
                return ResourceManager.GetString("MBTextButton", resourceCulture);
            }
        }
    }
}
