namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// One dated version of a fee schedule and the transaction types it bills. A new version can
    /// copy the types of an existing one.
    /// </summary>
    public class FeeScheduleVersionModel
    {
        public int Id { get; set; }

        public string Name { get; set; } = string.Empty;

        public bool IsActive { get; set; }

        public DateOnly DateEffective { get; set; }

        public bool CopyExisting { get; set; }

        public int? ExistingVersionId { get; set; }

        public List<FeeScheduleTransactionTypeModel> FeeScheduleTransactionTypes { get; set; } = new();
    }
}
