/*
 * Every field is a nullable string, so a value absent from the stored JSON reads back as null
 * instead of failing. ProgramName is the one field beyond the name, number and address parts.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent.T2202
{
    /// <summary>
    /// The student part of a T2202 slip, stored as TaxStudentModel.StudentDemographicJson.
    /// </summary>
    public class T2202StudentDemographicJsonModel
    {
        public string? GivenName { get; set; }

        public string? FamilyName { get; set; }

        public string? SocialInsuranceNumber { get; set; }

        public string? StudentNumber { get; set; }

        public string? AddressLine1Text { get; set; }

        public string? AddressLine2Text { get; set; }

        public string? CityName { get; set; }

        public string? PostalZipCode { get; set; }

        /// <summary>
        /// StateName and ProvinceStateCode are separate, so both the name and the code of the
        /// region can be kept.
        /// </summary>
        public string? StateName { get; set; }

        public string? ProvinceStateCode { get; set; }

        public string? CountryName { get; set; }

        public string? CountryCode { get; set; }

        public string? ProgramName { get; set; }
    }
}
