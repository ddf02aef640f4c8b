/*
 * Holds report preference flags and three groups of integer ids, each group kept both as an array
 * and as a list.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class FvtGeReportPreferencesModel
{
    public bool InvalidFlag { get; set; }

    public string? TransitionalOrStandard { get; set; }

    public string? Type { get; set; }

    /// <summary>
    /// Each array starts empty and is separate from its List twin. Nothing in this class copies one
    /// into the other.
    /// </summary>
    public int[] InstitutionalGrantsAndScholarships { get; set; } = [];

    public List<int> InstitutionalGrantsAndScholarshipsList { get; set; } = new();

    public int[] OtherStateTribalOrPrivateGrants { get; set; } = [];

    public List<int> OtherStateTribalOrPrivateGrantsList { get; set; } = new();

    public int[] PrivateLoans { get; set; } = [];

    public List<int> PrivateLoansList { get; set; } = new();
}
