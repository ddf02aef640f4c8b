/*
 * Holds the FullNameFormat enum plus one bool per optional name or identity field. All bools start
 * false, so an unloaded instance reads as every field disabled.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// Which name and identity fields the organization uses.
/// </summary>
public class PersonalIdentificationConfigurationModel
{
    public FullNameFormat FullNameFormat { get; set; }

    public bool EnablePreferredName { get; set; }

    public bool EnablePreferredGender { get; set; }

    public bool EnableLegalSex { get; set; }

    public bool EnablePronoun { get; set; }

    public bool EnableTitle { get; set; }

    public bool EnableSuffix { get; set; }

    public bool EnableAdditionalLastName { get; set; }

    public bool EnableMiddleName { get; set; }

    public bool EnableMiddleInitial { get; set; }
}
