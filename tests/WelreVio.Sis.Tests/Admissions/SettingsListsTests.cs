/*
 * Renders each admissions settings list against a one-row reply on its collection path and checks
 * that the row's name appears in the markup. WaitForAssertion retries the check because the list
 * fills after the page's asynchronous load. A page that reads a different path never shows the
 * name, so its test times out. The replies use the shared list model types, so a renamed model
 * property breaks the build here rather than leaving a page silently empty.
 */
using Bunit;
using WelreVio.Sis.Admissions.Components.Configuration.Exams;
using WelreVio.Sis.Admissions.Components.Configuration.LeadSources;
using WelreVio.Sis.Admissions.Components.ExamTypes;
using WelreVio.Sis.Admissions.Components.HighSchools;
using WelreVio.Sis.Admissions.Components.Sponsors;
using WelreVio.Sis.Admissions.Components.TransferInstitutions;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;

namespace WelreVio.Sis.Tests.Admissions;

/// <summary>Each admissions settings list shows what its service reads from the API.</summary>
public class SettingsListsTests : AdmissionsTestContext
{
    [Fact]
    public void Lead_source_list_shows_the_lead_sources()
    {
        // The reply is a typed LeadSourceListModel array rather than an anonymous object, so only
        // properties the model declares can be set.
        Api.Respond("/api/AdmissionsAPI/LeadSources", new[] { new LeadSourceListModel { Id = 1, Name = "Open house" } });
        var cut = RenderPage<LeadSourceList>();
        cut.WaitForAssertion(() => Assert.Contains("Open house", cut.Markup));
    }

    [Fact]
    public void Sponsor_list_shows_the_sponsors()
    {
        Api.Respond("/api/AdmissionsAPI/Sponsors", new[] { new SponsorListModel { Id = 1, Name = "Acme Works" } });
        var cut = RenderPage<SponsorList>();
        cut.WaitForAssertion(() => Assert.Contains("Acme Works", cut.Markup));
    }

    [Fact]
    public void Transfer_institution_list_shows_the_institutions()
    {
        Api.Respond("/api/AdmissionsAPI/TransferInstitutions", new[] { new TransferInstitutionListModel { Id = 1, Name = "River College" } });
        var cut = RenderPage<TransferInstitutionList>();
        cut.WaitForAssertion(() => Assert.Contains("River College", cut.Markup));
    }

    [Fact]
    public void Exam_list_shows_the_exams_with_their_area()
    {
        // The one row carries both a name and an area, and the exam list must render both.
        Api.Respond("/api/AdmissionsAPI/Exams", new[] { new ExamListModel { Id = 1, Name = "Placement math", ExamArea = "Mathematics" } });
        var cut = RenderPage<ExamList>();
        cut.WaitForAssertion(() => Assert.Contains("Placement math", cut.Markup));
        // This runs after the wait: once the name is in the markup, the row has rendered, so the
        // area check needs no retry.
        Assert.Contains("Mathematics", cut.Markup);
    }

    [Fact]
    public void Exam_type_list_shows_the_exam_types()
    {
        Api.Respond("/api/AdmissionsAPI/ExamTypes", new[] { new ExamTypeListModel { Id = 1, Name = "Entrance" } });
        var cut = RenderPage<ExamTypeList>();
        cut.WaitForAssertion(() => Assert.Contains("Entrance", cut.Markup));
    }

    [Fact]
    public void High_school_list_shows_the_high_schools()
    {
        Api.Respond("/api/AdmissionsAPI/HighSchools", new[] { new HighSchoolListModel { Id = 1, Name = "Lincoln High" } });
        var cut = RenderPage<HighSchoolList>();
        cut.WaitForAssertion(() => Assert.Contains("Lincoln High", cut.Markup));
    }
}
