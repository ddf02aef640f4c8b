using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent.T2202
{
    /// <summary>
    /// The settings of a T2202 run, stored as TaxStudentProcessModel.TaxProcessInformationJson.
    /// </summary>
    public class T2202ProcessInformationJsonModel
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
        /// 5 is a flying school or club, which also needs FlyingSchoolClubCourseTypeCode.
        /// </summary>
        [Required]
        public int? PostSecondaryEducationalSchoolTypeCode { get; set; }

        public int? FlyingSchoolClubCourseTypeCode { get; set; }

        /// <summary>
        /// The last day whose payments and charges count.
        /// </summary>
        public DateTime CuttOffDate { get; set; }

        public List<T2202SessionModel> T2202Sessions { get; set; } = new List<T2202SessionModel>();
    }
}
