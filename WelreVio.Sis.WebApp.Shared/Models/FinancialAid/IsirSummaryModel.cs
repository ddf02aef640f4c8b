/*
 * A summary of one ISIR record for display, with a link to its servicer.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class IsirSummaryModel
{
    public string? ISIRIdentifier { get; set; }

    public string? StudentLastName { get; set; }

    public string? StudentFirstName { get; set; }

    public string? YearIndicator { get; set; }

    /// <summary>
    /// The only member that is not a string; an unset value reads as DateTime.MinValue.
    /// </summary>
    public DateTime TransactionReceiptDate { get; set; }

    public string? TransactionNumber { get; set; }

    public string? DependencyStatus { get; set; }

    /// <summary>
    /// Held as text here, while IsirResult and Lead hold PrimaryEFC as a nullable decimal, so
    /// moving the value between them needs a parse.
    /// </summary>
    public string? PrimaryEFC { get; set; }

    public string? ProfessionalJudgement { get; set; }

    public string? StudentIsSelectedForVerification { get; set; }

    public string? CommentCodes { get; set; }

    public string? VerificationTrackingFlag { get; set; }

    public string? GradeLevelInCollege { get; set; }

    public string? ServicerUrl { get; set; }
}
