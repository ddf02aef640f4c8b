/*
 * An SSCR003 record adding an email address, its effective date and a flag.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;

public class SSCR003Model : SSCRModel
{
    public string? EmailAddress { get; set; }

    public DateOnly? EmailEffectiveDate { get; set; }

    public string? GoodEmailAddressFlag { get; set; }
}
