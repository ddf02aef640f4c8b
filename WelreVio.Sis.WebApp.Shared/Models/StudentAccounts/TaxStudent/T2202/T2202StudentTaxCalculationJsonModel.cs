namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent.T2202
{
    /// <summary>
    /// The totals and study sessions of a T2202 slip, stored as
    /// TaxStudentModel.StudentTaxCalculationJson.
    /// </summary>
    public class T2202StudentTaxCalculationJsonModel
    {
        public int TotalFullTimeStudentMonthCount { get; set; }

        public int TotalPartTimeStudentMonthCount { get; set; }

        public decimal TotalEligibleTuitionFeeAmount { get; set; }

        public decimal OutstandingBalanceAmount { get; set; }

        public List<T2202StudentSessionModel> StudentSessions { get; set; } = new List<T2202StudentSessionModel>();
    }
}
