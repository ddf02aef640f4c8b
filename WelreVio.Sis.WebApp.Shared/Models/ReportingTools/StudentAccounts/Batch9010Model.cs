/*
 * Holds one batch row: Id, name, a text status with the date it was set, and who created it.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.StudentAccounts
{
    /// <summary>
    /// A queued or finished 90/10 report batch.
    /// </summary>
    public class Batch9010Model
    {
        public int Id { get; set; }

        public string? BatchName { get; set; }

        /// <summary>
        /// A string, not an enum, so any status text passes.
        /// </summary>
        public string? BatchStatus { get; set; }

        public DateTime BatchStatusDate { get; set; }

        public string? CreatedByPersonName { get; set; }
    }
}
