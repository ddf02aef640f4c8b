/*
 * Loads the e-mail integration section through the smtp code and checks its SMTP preference page.
 * Saving puts the whole section back by its id, and the validate button posts the settings to the
 * communications API. An empty host stops that check, and a missing authenticate field still
 * renders the form.
 */
using Bunit;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.SPA.Pages.SystemConfiguration;

namespace WelreVio.Sis.Tests.SystemConfiguration;

/// <summary>
/// The SMTP preference of the e-mail integration: its fields load from the section of the "smtp"
/// provider, a save sends the provider enabled, and a check of the settings needs host, port and
/// sender.
/// </summary>
public class EmailSmtpPreferenceTests : SystemConfigurationTestContext
{
    /// <summary>
    /// Shared prefix of the system configuration API paths.
    /// </summary>
    private const string Api_ = "/api/SystemConfigurationAPI/";

    /// <summary>
    /// Builds the e-mail section with id 14 and one smtp preference of five fields; the host is a
    /// parameter so that a test can leave it empty.
    /// </summary>
    private static IntegrationSectionModel Section(string host) => new()
    {
        Id = 14,
        Code = "email",
        IntegrationPreferences =
        [
            new IntegrationPreferenceModel
            {
                Id = 141, Code = "smtp", Name = "SMTP",
                CustomFields =
                [
                    new() { Id = 1, FieldCode = "host", FieldName = "HOST", FieldValue = host },
                    new() { Id = 2, FieldCode = "port", FieldName = "PORT", FieldValue = "587" },
                    new() { Id = 3, FieldCode = "from", FieldName = "FROM", FieldValue = "office@example.edu" },
                    new() { Id = 4, FieldCode = "ssl", FieldName = "SSL", FieldValue = "ssl" },
                    new() { Id = 5, FieldCode = "authenticate", FieldName = "AUTHENTICATE", FieldValue = "false" },
                ]
            }
        ]
    };

    [Fact]
    public void Smtp_settings_are_saved_with_the_provider_enabled()
    {
        Api.Respond(Api_ + "IntegrationSections/Code/smtp", Section("mail.example.edu"));

        var cut = RenderPage<EmailSmtpPreference>(p => p.Add(x => x.InstitutionId, 1));
        cut.WaitForAssertion(() => Assert.Contains("mail.example.edu", cut.Markup));
        cut.Find("form").Submit();

        var put = Assert.Single(Sent(HttpMethod.Put));
        // The PUT targets the section id 14 from the loaded answer, not the preference id 141.
        Assert.Equal(Api_ + "IntegrationSections/14", put.Path);
        // The loaded preference sets no IsEnabled, so true in the body comes from the page on
        // save.
        Assert.Contains("\"isEnabled\":true", put.Body);
        Assert.Contains("mail.example.edu", put.Body);
    }

    [Fact]
    public void Smtp_check_sends_the_settings_to_the_mail_service()
    {
        Api.Respond(Api_ + "IntegrationSections/Code/smtp", Section("mail.example.edu"));

        var cut = RenderPage<EmailSmtpPreference>(p => p.Add(x => x.InstitutionId, 1));
        cut.WaitForAssertion(() => Assert.Contains("VALIDATE_SETTINGS", cut.Markup));
        cut.FindAll("button").First(b => b.TextContent.Contains("VALIDATE_SETTINGS")).Click();

        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/CommunicationsAPI/EmailSetup/ValidateSmtp", post.Path);
        // The port field is stored as the string 587 but sent as a number.
        Assert.Contains("\"port\":587", post.Body);
    }

    [Fact]
    public void Smtp_check_without_a_host_sends_nothing()
    {
        Api.Respond(Api_ + "IntegrationSections/Code/smtp", Section(""));

        var cut = RenderPage<EmailSmtpPreference>(p => p.Add(x => x.InstitutionId, 1));
        cut.WaitForAssertion(() => Assert.Contains("VALIDATE_SETTINGS", cut.Markup));
        cut.FindAll("button").First(b => b.TextContent.Contains("VALIDATE_SETTINGS")).Click();

        // With an empty host the page sends nothing at all, not even the validation POST.
        Assert.Empty(Sent(HttpMethod.Post));
    }

    [Fact]
    public void Smtp_settings_with_a_username_but_no_authenticate_field_show_the_form()
    {
        var section = Section("mail.example.edu");
        // Dropping the authenticate field and adding a username gives a field set that the page
        // must still render.
        section.IntegrationPreferences[0].CustomFields.RemoveAll(f => f.FieldCode == "authenticate");
        section.IntegrationPreferences[0].CustomFields.Add(new() { Id = 6, FieldCode = "username", FieldName = "USERNAME", FieldValue = "mailer" });
        Api.Respond(Api_ + "IntegrationSections/Code/smtp", section);

        var cut = RenderPage<EmailSmtpPreference>(p => p.Add(x => x.InstitutionId, 1));

        cut.WaitForAssertion(() => Assert.Contains("mail.example.edu", cut.Markup));
    }
}
