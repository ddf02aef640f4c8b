/*
 * Tests the SMS preference page. Each advising area's reply phone and default advisor are stored
 * as a PhoneDataModel, serialized to JSON inside the FieldValue of an "SMSPhone" custom field. The
 * page reads the section by provider code and loads the advisors for the advisor lists. On submit
 * it sends one PUT to the section by Id, with the provider enabled and the phones rewritten into
 * their stored form. The tests take the nested JSON apart to check that stored form.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Bunit;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.SPA.Pages.SystemConfiguration;

namespace WelreVio.Sis.Tests.SystemConfiguration;

/// <summary>
/// The SMS integration (Azure Communication Services): one reply phone and default advisor per
/// advising area, kept as "SMSPhone" custom fields of the provider's preference.
/// </summary>
public class SmsPreferenceTests : SystemConfigurationTestContext
{
    /// <summary>
    /// Common prefix for the SystemConfigurationAPI paths used below.
    /// </summary>
    private const string Api_ = "/api/SystemConfigurationAPI/";

    [Fact]
    public void Sms_phones_are_saved_in_the_stored_form_with_their_advisor()
    {
        // The section is read by code, but the save goes to its Id (15), as the assertion on the
        // path below shows.
        Api.Respond(Api_ + "IntegrationSections/Code/azurecommunicationservices", new IntegrationSectionModel
        {
            Id = 15,
            IntegrationPreferences =
            [
                new IntegrationPreferenceModel
                {
                    Id = 151, Code = "azurecommunicationservices", Name = "Azure",
                    CustomFields =
                    [
                        new()
                        {
                            // FieldValue is itself a JSON string, so it is serialized twice: once
                            // here and again inside the section reply.
                            Id = 1, FieldId = 11, FieldCode = "SMSPhone", FieldName = "SMSPhone",
                            FieldValue = JsonSerializer.Serialize(new PhoneDataModel { AdvisementArea = "admissions", Phone = "(555) 123-4567", DefaultAdvisor = 7 })
                        }
                    ]
                }
            ]
        });
        // Advisor 7 belongs to the admissions area, so it can appear as that area's default
        // advisor.
        Api.Respond("/api/AcademicsAPI/Advisors", new[] { new AdvisorListModel { Id = 7, AdvisementArea = "admissions", Name = "Grace Hopper" } });

        var cut = RenderPage<AzureSmsPreference>(p => p.Add(x => x.InstitutionId, 1));
        cut.WaitForAssertion(() => Assert.Contains("Azure", cut.Markup));
        cut.Find("form").Submit();

        var put = Assert.Single(Sent(HttpMethod.Put));
        Assert.Equal(Api_ + "IntegrationSections/15", put.Path);
        // The save turns the provider on, whatever the reply said.
        Assert.Contains("\"isEnabled\":true", put.Body);
        // The custom field's value is read as a string and then parsed a second time as a
        // PhoneDataModel.
        var field = JsonNode.Parse(put.Body!)!["preferences"]![0]!["customFields"]![0]!["fieldValue"]!.GetValue<string>();
        var phone = JsonSerializer.Deserialize<PhoneDataModel>(field)!;
        // The displayed phone "(555) 123-4567" is stored as "+15551234567": its digits with a +1
        // prefix. The area and advisor 7 are kept.
        Assert.Equal(("admissions", "+15551234567", 7), (phone.AdvisementArea, phone.Phone, phone.DefaultAdvisor));
    }

    [Fact]
    public void A_new_sms_phone_saved_twice_is_stored_once()
    {
        Api.Respond(Api_ + "IntegrationSections/Code/azurecommunicationservices", new IntegrationSectionModel
        {
            Id = 15,
            IntegrationPreferences = [new IntegrationPreferenceModel { Id = 151, Code = "azurecommunicationservices", Name = "Azure", CustomFields = [] }]
        });
        Api.Respond("/api/AcademicsAPI/Advisors", new[] { new AdvisorListModel { Id = 7, AdvisementArea = "admissions", Name = "Grace Hopper" } });

        var cut = RenderPage<AzureSmsPreference>(p => p.Add(x => x.InstitutionId, 1));
        cut.WaitForAssertion(() => Assert.Contains("Grace Hopper", cut.Markup));
        // The first masked phone box is filled with digits only.
        cut.FindAll("input.k-maskedtextbox")[0].Change("5551234567");
        // Option value "0" is the first advisor listed for the admissions area.
        cut.Find("select#advisorAdmissions").Change("0");
        cut.Find("form").Submit();
        // A second submit must update the field created by the first submit, not add another one.
        cut.Find("form").Submit();

        // The last PUT carries the state after both submits.
        var put = Sent(HttpMethod.Put).Last();
        var fields = JsonNode.Parse(put.Body!)!["preferences"]![0]!["customFields"]!.AsArray();
        Assert.Single(fields, f => f!["fieldName"]!.GetValue<string>() == "SMSPhone");
    }
}
