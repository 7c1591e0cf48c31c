/*
 * Carries profile changes: name, nullable birth year, postal address, preferred name and social
 * security number, plus an OverrideNameVerification flag that is a plain bool defaulting to false.
 */
namespace Dorladex.Models.Requests
{
    public class UpdateProfileRequest
    {
        public string Name { get; set; }
        public int? BirthYear { get; set; }

        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string ZipCode { get; set; }
        public string State { get; set; }

        public bool OverrideNameVerification { get; set; }
        public string PreferredName { get; set; }
        public string SocialSecurityNumber { get; set; }
    }
}
