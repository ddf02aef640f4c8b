/*
 * Every amount is a non-nullable decimal, so cents are kept exactly and an unset amount reads as
 * 0.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.StudentAccounts
{
    /// <summary>
    /// One student's 90/10 result in a batch: the revenue amounts counted and the student's
    /// percentage.
    /// </summary>
    public class Student9010ResultModel
    {
        public int Id { get; set; }

        public string? StudentName { get; set; }

        public decimal TotalCharges { get; set; }

        public decimal TotalPayments { get; set; }

        public decimal CarryOverBalance { get; set; }

        public decimal Refunds { get; set; }

        public decimal ChargeAdjustments { get; set; }

        public decimal RevenueAdjustments { get; set; }

        public decimal NonFederal { get; set; }

        public decimal TitleIV { get; set; }

        public decimal NonTitleIV { get; set; }

        public decimal OtherReceiptsAmount { get; set; }

        public decimal Denominator { get; set; }

        public decimal Numerator { get; set; }

        /// <summary>
        /// Stored as given; nothing in this class computes it from Numerator and Denominator.
        /// </summary>
        public decimal StudentPercentage { get; set; }
    }
}
