using Bunit;
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Sis.Academics.Components.Programs;
using WelreVio.Sis.FinancialAid.Components.StudentAcademicYears;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.Tests.Academics;

/// <summary>A program's save needs its CIP code, an award's save its aid year, each picked from the list the API answers.</summary>
public class ProgramAndAwardSaveTests : AcademicsTestContext
{
    public ProgramAndAwardSaveTests()
    {
        Services.AddTransient<IAcademicsConstantLists, AcademicsConstantLists>();
    }

    [Fact]
    public void A_program_without_its_cip_code_is_refused_and_posted_with_the_code_picked()
    {
        Api.Respond("/api/AcademicsAPI/ReferenceTypes/NcesProgramCodes", new[] { new ReferenceItemModel { Id = 5, Code = "11", Name = "Computer and Information Sciences and Support Services" } });
        Api.Respond("/api/AcademicsAPI/ReferenceTypes/Degrees", new[] { new ReferenceItemModel { Id = 2, Name = "Associate" } });
        Api.Respond("/api/AcademicsAPI/ReferenceTypes/Schools", new[] { new ReferenceItemModel { Id = 3, Name = "Technology" } });
        var cut = RenderPage<ProgramDetails>(p => p.Add(x => x.id, 0));
        cut.WaitForAssertion(() => Assert.Contains("Associate<", cut.Markup));

        cut.Find("#Name").Change("Network Technology");
        cut.Find("#Code").Change("NT");
        cut.Find("#degreeId").Change("0");
        cut.Find("#schoolid").Change("0");
        cut.Find("#clockorcredit input").Change(true);
        foreach (var field in new[] { "#MinimumFullTime", "#MinimumThreeQuarterTime", "#MinimumHalfTime", "#MinimumTime" })
        {
            cut.Find(field).Change("6");
        }

        cut.Find("form").Submit();
        Assert.DoesNotContain(Sent(HttpMethod.Post), s => s.Path == "/api/AcademicsAPI/Programs");
        Assert.Contains("The NcesProgramCodeId field is required.", cut.Markup);

        cut.Find(".k-multicolumncombobox input").Focus();
        cut.Find(".k-multicolumncombobox tbody tr").Click();
        cut.Find("form").Submit();
        cut.WaitForAssertion(() => Assert.Contains("\"ncesProgramCodeId\":5",
            Assert.Single(Sent(HttpMethod.Post), s => s.Path == "/api/AcademicsAPI/Programs").Body));
    }

    [Fact]
    public void An_award_without_its_aid_year_is_refused_and_posted_with_the_aid_year_picked()
    {
        Api.Respond("/api/SystemConfigurationAPI/IntegrationSections/3", new IntegrationSectionModel { Id = 3 });
        Api.Respond("/api/FinancialAidAPI/AidYears", new[] { new AidYearListModel { Id = 24, Name = "2024-2025" }, new AidYearListModel { Id = 25, Name = "2025-2026" } });
        Api.Respond("/api/FinancialAidAPI/Funds?activeOnly=True", new[] { new { Id = 4, Name = "Pell Grant", FundTypeId = 1 } });
        Api.Respond("/api/FinancialAidAPI/Students/7", new StudentEditModel { Id = 7, StudentAcademicYears = [new() { Id = 9, StudentAcademicYearSequence = 1 }] });
        var cut = RenderPage<FundSourceDetails>(p => p.Add(x => x.StudentId, 7));
        cut.WaitForAssertion(() => cut.FindAll("button").First(b => b.TextContent.Contains("ADD")).Click());
        cut.Find("#fund").Change("0");

        cut.Find("form").Submit();
        Assert.DoesNotContain(Sent(HttpMethod.Post), s => s.Path == "/api/FinancialAidAPI/FundSources");
        Assert.Contains("The field AidYearId must be between", cut.Markup);

        cut.Find("#aidYear").Change("1");
        cut.Find("form").Submit();
        cut.WaitForAssertion(() => Assert.Contains("\"aidYearId\":25",
            Assert.Single(Sent(HttpMethod.Post), s => s.Path == "/api/FinancialAidAPI/FundSources").Body));
    }
}
