/*
 * One condition on a fund: a property name, an operator and a value, all held as text.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class AwardingMethodFundCriterionEditModel
{
    public int Id { get; set; }

    public string? PropertyName { get; set; }

    public string? MatchingOperator { get; set; }

    public string? PropertyValue { get; set; }
}
