namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    /// <summary>
    /// One SMS reply phone of the SMS integration, stored as JSON in an "SMSPhone" custom field:
    /// the advisement area it serves, its number and the advisor replies go to.
    /// </summary>
    public class PhoneDataModel
    {
        public string? AdvisementArea { get; set; }

        public string? Phone { get; set; }

        public int? DefaultAdvisor { get; set; }
    }
}
