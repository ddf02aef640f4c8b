using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent.T4A
{
    /// <summary>
    /// The settings of a T4A run, stored as TaxStudentProcessModel.TaxProcessInformationJson.
    /// </summary>
    public class T4AProcessInformationJsonModel
    {
        public string? InstitutionName { get; set; }

        public string? AddressLine1Text { get; set; }

        public string? CityName { get; set; }

        public string? ProvinceStateCode { get; set; }

        public string? CountryCode { get; set; }

        public string? PostalZipCode { get; set; }

        public int? StudentIdentificationTypeId { get; set; }

        [Required]
        public string? SinDefaultNumber { get; set; }

        public int? StudentAddressTypeId { get; set; }

        /// <summary>
        /// O original, A amendment.
        /// </summary>
        [Required]
        public string? SlipReportTypeCode { get; set; }

        [Required]
        public string? FilerAccountNumber { get; set; }

        /// <summary>
        /// Only charges of these terms count.
        /// </summary>
        public List<int> TermIds { get; set; } = new List<int>();
    }
}
