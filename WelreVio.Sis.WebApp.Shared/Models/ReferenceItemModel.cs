namespace WelreVio.Sis.WebApp.Shared.Models
{
    /// <summary>
    /// One entry of a general reference list (an id, a name and a code), as the ReferenceTypes
    /// endpoints of each module serve them.
    /// </summary>
    public class ReferenceItemModel
    {
        public int Id { get; set; }

        public string Name { get; set; } = string.Empty;

        public string? Code { get; set; }

        public bool IsActive { get; set; }

        public string? RefItemType { get; set; }

        public bool IsCustom { get; set; }

        public int? FinancialAidValue { get; set; }

        public bool IncludeIn1098T { get; set; }

        public int? CampusId { get; set; }
    }
}
