/*
 * Display row for a policy list, holding type, name and code as text plus an active flag.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class AcademicStandingPolicyListModel
{
    public string? PolicyType { get; set; }

    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsActive { get; set; }
}
