/*
 * Gives SubscriptionViewModel private string constants, including the SubscriptionLength
 * property's name.
 */
namespace Dorladex.ViewModels.Settings
{
    public partial class SubscriptionViewModel
    {
        private const string NoProperty = "";

        private static class PropertyNames
        {
            public const string SubscriptionLength = "SubscriptionLength";
        }
    }
}
