/*
 * Extends USStudentInternationalDetailsJson with exchange visitor fields: residence country,
 * position and category codes, an activity site address, and funding by source, with up to two
 * named US government funders and two international funders.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics.International;

/// <summary>
/// US details of an exchange visitor (DS-2019).
/// </summary>
public class USExchangeVisitorDetailsJson : USStudentInternationalDetailsJson
{
    /// <summary>
    /// Sets the inherited USInternationalType to ExchangeVisitor on construction, so every new
    /// instance reports that type without the caller setting it.
    /// </summary>
    public USExchangeVisitorDetailsJson() => USInternationalType = USInternationalType.ExchangeVisitor;

    public int? PermanentResidenceCountryId { get; set; }
    public string? PositionCode { get; set; }
    public string? CategoryCode { get; set; }
    public string? SubjectFieldRemarks { get; set; }
    public bool HasSiteOfActivity { get; set; }
    public string? SiteName { get; set; }
    public string? Address1 { get; set; }
    public string? City { get; set; }
    public string? StateCode { get; set; }
    public string? PostalCode { get; set; }
    public bool PrimarySite { get; set; }
    public bool ReceivedUSGovtFund { get; set; }
    /// <summary>
    /// Each funder slot is a triple of org, other name and amount. Slots 1 and 2 are independent,
    /// and their amounts are nullable, so an empty slot reads as null.
    /// </summary>
    public string? UsGovFundOrg1 { get; set; }
    public string? UsGovFundOtherName1 { get; set; }
    public decimal? UsGovFundAmount1 { get; set; }
    public string? UsGovFundOrg2 { get; set; }
    public string? UsGovFundOtherName2 { get; set; }
    public decimal? UsGovFundAmount2 { get; set; }
    public string? InternationalFundOrg1 { get; set; }
    public string? InternationalFundOtherName1 { get; set; }
    public decimal? InternationalFundAmount1 { get; set; }
    public string? InternationalFundOrg2 { get; set; }
    public string? InternationalFundOtherName2 { get; set; }
    public decimal? InternationalFundAmount2 { get; set; }
    public decimal? EVGovtFund { get; set; }
    public decimal? BinationalCommissionFund { get; set; }
    public decimal? PersonalFund { get; set; }
    public decimal? ProgramSponsorFund { get; set; }
    public string? OtherFundName { get; set; }
    public decimal? OtherFundAmount { get; set; }
}
