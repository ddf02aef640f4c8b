/*
 * Flat row for one student's account, mixing identity fields with balances. The balances are
 * non-nullable decimals that default to 0, while LastPaymentDate may be null.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// A student's account balances as the account balances grid lists them.
/// </summary>
public class AccountBalanceModel
{
    public int StudentId { get; set; }

    /// <summary>
    /// Held beside the separate name parts; nothing in this class builds it from them.
    /// </summary>
    public string? PersonName { get; set; }

    public string? LastName { get; set; }

    public string? FirstName { get; set; }

    public string? PreferredName { get; set; }

    public string? StudentIdentifier { get; set; }

    public string? AccountTypeName { get; set; }

    public decimal OverallAccountBalance { get; set; }

    public decimal DeferredRevenueBalance { get; set; }

    public decimal PaymentPlanBalance { get; set; }

    public DateTime? LastPaymentDate { get; set; }

    public string? ProgramName { get; set; }

    public string? CampusName { get; set; }

    public string? StatusName { get; set; }

    public string? StartTermName { get; set; }
}
