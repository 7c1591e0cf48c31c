using System;
using System.Linq;

namespace Dorladex.Models
{
    /// <summary>
    /// One U.S. state or territory of the fixed list in States. Lookups return the shared
    /// instances of that list, and a state shows as its name.
    /// </summary>
    public class State
    {
        public State(string abbreviation, string name, string key, bool isState)
        {
            Abbreviation = abbreviation;
            Name = name;
            Key = key;
            IsState = isState;
        }

        /// <summary>
        /// The two-letter postal code, such as "WA".
        /// </summary>
        public string Abbreviation { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// The lowercase, hyphenated form of the name, such as "new-york".
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// True for the 50 states, false for DC, the military addresses and the territories.
        /// </summary>
        public bool IsState { get; private set; }

        /// <summary>
        /// Finds the state by its postal code, ignoring case and surrounding spaces; null when the
        /// code is empty or unknown.
        /// </summary>
        public static State FromAbbreviation(string abbreviation)
        {
            if (string.IsNullOrWhiteSpace(abbreviation))
                return null;
            abbreviation = abbreviation.Trim();
            return States.All.FirstOrDefault(s => string.Equals(s.Abbreviation, abbreviation, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The name for a postal code; an unknown code is returned as it is.
        /// </summary>
        public static string GetName(string abbreviation)
        {
            var state = FromAbbreviation(abbreviation);
            return state != null ? state.Name : abbreviation;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
