/*
 * All fields are nullable strings, so a value missing from the stored JSON reads back as null. It
 * matches the T2202 model except that it adds MiddleNameInitial and has no ProgramName.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent.T4A
{
    /// <summary>
    /// The student part of a T4A slip, stored as TaxStudentModel.StudentDemographicJson.
    /// </summary>
    public class T4AStudentDemographicJsonModel
    {
        public string? GivenName { get; set; }

        public string? FamilyName { get; set; }

        /// <summary>
        /// Kept as a string, so nothing here limits it to one character.
        /// </summary>
        public string? MiddleNameInitial { get; set; }

        public string? SocialInsuranceNumber { get; set; }

        public string? StudentNumber { get; set; }

        public string? AddressLine1Text { get; set; }

        public string? AddressLine2Text { get; set; }

        public string? PostalZipCode { get; set; }

        public string? CityName { get; set; }

        public string? StateName { get; set; }

        public string? ProvinceStateCode { get; set; }

        public string? CountryName { get; set; }

        public string? CountryCode { get; set; }
    }
}
