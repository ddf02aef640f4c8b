/*
 * Carries a terms-of-use text with its scope and an optional expiry; it has the same six fields as
 * TermOfUseListModel.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One terms-of-use text as edited.
/// </summary>
public class TermOfUseDetailModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public string? Description { get; set; }

    public string? Scope { get; set; }

    public DateTimeOffset? ExpirationDate { get; set; }
}
