/*
 * Provides a fixed table of 62 U.S. postal codes, plus a default entry. The table holds the 50
 * states, the District of Columbia, three armed-forces codes and eight entries from American Samoa
 * to the Virgin Islands. All exposes the table in its declared order, and Default looks up one
 * code through State.FromAbbreviation.
 */
namespace Dorladex.Models
{
    public static class States
    {
        /// <summary>
        /// Each entry passes a two-letter code, a display name, a lowercase hyphenated key and a
        /// flag. The flag is true for exactly the 50 states and false for the 12 other entries.
        /// States and the District of Columbia run alphabetically by name, followed by the
        /// armed-forces codes and then the remaining entries, again alphabetical. Some keys shorten
        /// the name, such as micronesia, or the armed-forces keys, which drop the U.S. prefix.
        /// </summary>
        private static readonly State[] all = new []
        {
            new State ("AL", "Alabama", "alabama", true),
            new State ("AK", "Alaska", "alaska", true),
            new State ("AZ", "Arizona", "arizona", true),
            new State ("AR", "Arkansas", "arkansas", true),
            new State ("CA", "California", "california", true),
            new State ("CO", "Colorado", "colorado", true),
            new State ("CT", "Connecticut", "connecticut", true),
            new State ("DE", "Delaware", "delaware", true),
            new State ("DC", "District of Columbia", "district-of-columbia", false),
            new State ("FL", "Florida", "florida", true),
            new State ("GA", "Georgia", "georgia", true),
            new State ("HI", "Hawaii", "hawaii", true),
            new State ("ID", "Idaho", "idaho", true),
            new State ("IL", "Illinois", "illinois", true),
            new State ("IN", "Indiana", "indiana", true),
            new State ("IA", "Iowa", "iowa", true),
            new State ("KS", "Kansas", "kansas", true),
            new State ("KY", "Kentucky", "kentucky", true),
            new State ("LA", "Louisiana", "louisiana", true),
            new State ("ME", "Maine", "maine", true),
            new State ("MD", "Maryland", "maryland", true),
            new State ("MA", "Massachusetts", "massachusetts", true),
            new State ("MI", "Michigan", "michigan", true),
            new State ("MN", "Minnesota", "minnesota", true),
            new State ("MS", "Mississippi", "mississippi", true),
            new State ("MO", "Missouri", "missouri", true),
            new State ("MT", "Montana", "montana", true),
            new State ("NE", "Nebraska", "nebraska", true),
            new State ("NV", "Nevada", "nevada", true),
            new State ("NH", "New Hampshire", "new-hampshire", true),
            new State ("NJ", "New Jersey", "new-jersey", true),
            new State ("NM", "New Mexico", "new-mexico", true),
            new State ("NY", "New York", "new-york", true),
            new State ("NC", "North Carolina", "north-carolina", true),
            new State ("ND", "North Dakota", "north-dakota", true),
            new State ("OH", "Ohio", "ohio", true),
            new State ("OK", "Oklahoma", "oklahoma", true),
            new State ("OR", "Oregon", "oregon", true),
            new State ("PA", "Pennsylvania", "pennsylvania", true),
            new State ("RI", "Rhode Island", "rhode-island", true),
            new State ("SC", "South Carolina", "south-carolina", true),
            new State ("SD", "South Dakota", "south-dakota", true),
            new State ("TN", "Tennessee", "tennessee", true),
            new State ("TX", "Texas", "texas", true),
            new State ("UT", "Utah", "utah", true),
            new State ("VT", "Vermont", "vermont", true),
            new State ("VA", "Virginia", "virginia", true),
            new State ("WA", "Washington", "washington", true),
            new State ("WV", "West Virginia", "west-virginia", true),
            new State ("WI", "Wisconsin", "wisconsin", true),
            new State ("WY", "Wyoming", "wyoming", true),
            new State ("AA", "U.S. Armed Forces Americas", "armed-forces-americas", false),
            new State ("AE", "U.S. Armed Forces Europe", "armed-forces-europe", false),
            new State ("AP", "U.S. Armed Forces Pacific", "armed-forces-pacific", false),
            new State ("AS", "American Samoa", "american-samoa", false),
            new State ("FM", "Federated States of Micronesia", "micronesia", false),
            new State ("GU", "Guam", "guam", false),
            new State ("MH", "Marshall Islands", "marshall-islands", false),
            new State ("MP", "Northern Mariana Islands", "northern-mariana-islands", false),
            new State ("PW", "Palau", "palau", false),
            new State ("PR", "Puerto Rico", "puerto-rico", false),
            new State ("VI", "Virgin Islands", "virgin-islands", false),
        };

        public static State[] All
        {
            // Returns the one static array itself, so every caller shares the same instance and
            // sees the entries in declaration order.
            get { return States.all; }
        }

        public static State Default
        {
            // Calls State.FromAbbreviation on every read instead of caching; the code passed is
            // WA, which is also present in the table above.
            get { return State.FromAbbreviation ("WA"); }
        }
    }
}
