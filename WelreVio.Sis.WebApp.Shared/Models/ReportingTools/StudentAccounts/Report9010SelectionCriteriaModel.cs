namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.StudentAccounts
{
    /// <summary>
    /// What a new 90/10 batch covers: the institution, the period and the student statuses.
    /// </summary>
    public class Report9010SelectionCriteriaModel
    {
        public int InstitutionId { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public List<int>? StudentStatuses { get; set; }
    }
}
