/*
 * Uses reflection to check that every public static string property on Strings and
 * AccessibilityStrings returns a value.
 */
using System.Linq;
using System.Reflection;
using Dorladex.Resources;
using Xunit;

namespace Dorladex.Tests
{
    public class StringsTests
    {
        [Fact]
        public void EveryDeclaredKeyHasAValueInTheEmbeddedTables()
        {
            foreach (var type in new[] { typeof(Strings), typeof(AccessibilityStrings) })
            {
                // Collecting all null-valued names first means one failure reports every missing
                // key.
                var missing = type.GetProperties(BindingFlags.Public | BindingFlags.Static)
                    .Where(p => p.PropertyType == typeof(string) && p.GetValue(null) == null)
                    .Select(p => p.Name)
                    .ToList();
                Assert.Empty(missing);
            }
        }
    }
}
