namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    /// <summary>
    /// One row of the employer interactions grid. The DateTime… fields are the sortable copies of
    /// the dates; the dates themselves are in UTC.
    /// </summary>
    public class InteractionEmployerGridQueryResultModel
    {
        public int Id { get; set; }

        public string? Subject { get; set; }

        public int EmployerId { get; set; }

        public string? EmployerName { get; set; }

        public string? PersonStaffName { get; set; }

        public string? EmployerStaffName { get; set; }

        public string? EmployerStaffPhoneNumber { get; set; }

        public string? EmployerStaffEmail { get; set; }

        public string? JobTitle { get; set; }

        public SelectOptionModel Status { get; set; } = new SelectOptionModel();

        public SelectOptionModel InteractionResult { get; set; } = new SelectOptionModel();

        public SelectOptionModel Sequence { get; set; } = new SelectOptionModel();

        public DateTimeOffset DateScheduled { get; set; }

        public DateTimeOffset? DueDate { get; set; }

        public DateTimeOffset? DateCompleted { get; set; }

        public DateTime? DateTimeScheduled { get; set; }

        public DateTime? DueDateTime { get; set; }

        public DateTime? DateTimeCompleted { get; set; }
    }
}
