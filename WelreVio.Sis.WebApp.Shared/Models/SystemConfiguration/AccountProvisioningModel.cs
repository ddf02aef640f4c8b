namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// How school email accounts are provisioned for students.
/// </summary>
public class AccountProvisioningModel
{
    public bool EnableAccountProvisioning { get; set; }

    public int ProviderId { get; set; }

    public string? ClientId { get; set; }

    public string? ClientSecret { get; set; }

    public string? ClientTenantId { get; set; }

    public int AccountNamePolicyId { get; set; }

    public int ProvisionStatusId { get; set; }
}
