/*
 * A status of one status type, with an active flag, an optional obsolete date, and a nullable day
 * limit that goes with EnableDateValidation.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

public class StatusModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public string? DisplayName { get; set; }

    public int StatusTypeId { get; set; }

    public bool IsActive { get; set; }

    public bool EnableDateValidation { get; set; }

    public int? DateValidationDaysLimit { get; set; }

    public DateTimeOffset? DateObsolete { get; set; }
}
