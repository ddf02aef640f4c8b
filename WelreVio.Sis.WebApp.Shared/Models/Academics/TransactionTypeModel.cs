namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>A fee (transaction type) charged for a course or a course section, with its amount.</summary>
public class TransactionTypeModel
{
    public int Id { get; set; }

    public int TransactionTypeId { get; set; }

    public string? TransactionTypeName { get; set; }

    public decimal? Amount { get; set; }
}
