/*
 * Checks how the SSCR value mapping component turns saved rows into its entries and back, and that
 * saving a SEVIS configuration puts its mappings. The RenderMapping helper passes the saved rows
 * as the valueMappings parameter, and GetValueMappings on the component instance returns the rows
 * it would save. The SEVIS test loads configuration 7 with two mappings, waits until the visa
 * picker shows the saved status, saves through the localized SAVE button, and reads the single PUT
 * body.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.Sevis;
using WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SEVIS;
using WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SSCR;

namespace WelreVio.Sis.Tests.ReportTools;

/// <summary>
/// The SSCR value mapping turns the saved rows (one per selected id) into one entry per code and
/// back, which is what the configuration page saves.
/// </summary>
public class ValueMappingTests : ReportToolsTestContext
{
    private IRenderedComponent<SSCRConfigurationValueMapping> RenderMapping(List<SSCRConfigurationValueMappingModelList> saved) =>
        RenderPage<SSCRConfigurationValueMapping>(p => p.Add(x => x.valueMappings, saved));

    [Fact]
    public void Saved_rows_come_back_one_per_selected_id()
    {
        // Two rows share STATUS/G with keys 4 and 9, so the component must fold them into one code
        // entry and still return both keys.
        var saved = new List<SSCRConfigurationValueMappingModelList>
        {
            new() { Name = "STATUS", Value = "G", Key = 4 },
            new() { Name = "STATUS", Value = "G", Key = 9 },
            new() { Name = "SSN", Value = "SSN", Key = 2 },
        };

        var cut = RenderMapping(saved);

        cut.WaitForAssertion(() =>
        {
            var rows = cut.Instance.GetValueMappings();
            // Keys come back in the order they were saved: 4 then 9.
            Assert.Equal(new int?[] { 4, 9 }, rows.Where(r => r.Name == "STATUS" && r.Value == "G").Select(r => r.Key));
            Assert.Contains(rows, r => r.Name == "SSN" && r.Key == 2);
        });
    }

    [Fact]
    public void A_saved_row_for_an_unknown_code_is_dropped()
    {
        // "Z" is not among the STATUS codes the component knows, so its row has no entry to attach
        // to and key 7 disappears.
        var cut = RenderMapping([new() { Name = "STATUS", Value = "Z", Key = 7 }]);

        cut.WaitForAssertion(() => Assert.DoesNotContain(cut.Instance.GetValueMappings(), r => r.Key == 7));
    }

    [Fact]
    public void Saving_a_sevis_configuration_puts_its_mappings_and_address_types()
    {
        Api.Respond("/api/AcademicsAPI/Sevis/Configurations/7", new SevisConfigurationModel
        {
            Id = 7,
            Name = "Main campus",
            SevisConfigurationValueMappings =
            [
                new() { Name = "VISA", Value = "03", Key = 5 },
                new() { Name = "ADDRESS", Value = "US", Key = 2 },
            ]
        });
        Api.Respond("/api/SystemConfigurationAPI/ReferenceTypes/VisaStatuses?activeOnly=false", new[] { new { id = 5, name = "Exchange visitor" } });
        // Set after the two stubs, for the render that follows.
        Api.AnswersLater = true;
        var cut = RenderPage<SevisConfigurationDetails>(p => p.Add(x => x.id, 7));
        // The picker with id J-1 must show the status whose id 5 matches the saved VISA key.
        cut.WaitForAssertion(() => Assert.Equal("Exchange visitor", cut.Find("[id='J-1'] option[selected]").TextContent));

        var save = Services.GetRequiredService<IStringLocalizer<SharedResourceStrings>>()["SAVE"].Value;
        // Found by localized text, since the page may have more than one submit button.
        cut.FindAll("button[type=submit]").First(b => b.TextContent.Contains(save)).Click();

        cut.WaitForAssertion(() =>
        {
            var put = Assert.Single(Sent(HttpMethod.Put));
            Assert.Equal("/api/AcademicsAPI/Sevis/Configurations/7", put.Path);
            // The ADDRESS/US mapping is saved as usAddressTypeId 2, while the VISA mapping keeps
            // key 5 in the mapping list.
            Assert.Contains("\"usAddressTypeId\":2", put.Body);
            Assert.Contains("\"key\":5", put.Body);
        });
    }
}
