/*
 * Covers three student pages: the unofficial transcript, which posts a batch report request and
 * shows the returned PDF; degree planning, which merges the program's catalog courses with the
 * student's course history; and the dependent form of the international record. Each test answers
 * the paths its page reads, then checks the rendered rows or the JSON body parsed from the sent
 * request.
 */
using System.Text.Json;
using Bunit;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Academics.International;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics;
using WelreVio.Sis.WebApp.SPA.Pages.Students.Academics;

namespace WelreVio.Sis.Tests.Students;

/// <summary>The unofficial transcript, degree planning and dependent pages of the student record.</summary>
public class StudentTranscriptPlanningTests : StudentRecordPagesTestContext
{
    [Fact]
    public void Unofficial_transcript_requests_the_students_transcript_and_shows_it()
    {
        Api.Respond("/api/SystemConfigurationAPI/BatchReport/UnofficialTranscripts", new BatchReportResponse
        {
            IsSuccess = true,
            Data = [new() { IsSuccess = true, FileName = "transcript", DataBase64 = Convert.ToBase64String("%PDF-1.4"u8.ToArray()), MimeType = "application/pdf" }]
        });

        var cut = RenderPage<UnofficialTranscriptReportWrapper>(p => p.Add(x => x.id, 5));

        cut.WaitForAssertion(() => Assert.NotNull(cut.Find(".k-pdf-viewer iframe")));
        var body = Sent(HttpMethod.Post).Single(r => r.Path == "/api/SystemConfigurationAPI/BatchReport/UnofficialTranscripts").Body;
        // The posted studentIds must be exactly the one student shown.
        Assert.Equal(new[] { 5 }, JsonDocument.Parse(body!).RootElement.GetProperty("studentIds").EnumerateArray().Select(e => e.GetInt32()));
    }

    [Fact]
    public void Degree_planning_shows_the_program_courses_of_the_students_categories_with_their_standing()
    {
        // ProgramId 7 and CatalogId 2 choose the program course list answered below.
        Api.Respond("/api/AcademicsAPI/Students/5", new StudentDetailModel { Id = 5, ProgramId = 7, CatalogId = 2, ProgramName = "Nursing" });
        Api.Respond("/api/AcademicsAPI/Students/5/courses?includeChangeLogs=False", new[]
        {
            new StudentCourseModel { CourseId = 1, CourseCode = "BIO101", Status = "CG", TermName = "Fall 2025" }
        });
        // The student belongs to catalog category 10 only, so category 11 courses are left out of
        // the plan.
        Api.Respond("/api/AcademicsAPI/Students/5/ProgramCategories", new[] { new StudentProgramCategoryModel { Id = 4, CatalogProgramCategoryId = 10 } });
        Api.Respond("/api/AcademicsAPI/Programs/7/catalogs/2/courses", new[]
        {
            new ProgramCourseResponseModel { CatalogProgramCategoryId = 10, CategoryName = "Core", CourseId = 1, CourseCode = "BIO101", CreditHours = 3, IsRequired = true },
            new ProgramCourseResponseModel { CatalogProgramCategoryId = 10, CategoryName = "Core", CourseId = 2, CourseCode = "CHM101", CreditHours = 4, IsRequired = true },
            new ProgramCourseResponseModel { CatalogProgramCategoryId = 11, CategoryName = "Other", CourseId = 3, CourseCode = "ART100", CreditHours = 2 }
        });

        var cut = RenderPage<StudentDegreePlanning>(p => p.Add(x => x.id, 5));

        cut.WaitForAssertion(() =>
        {
            var rows = cut.FindAll("tbody tr").Select(r => r.TextContent).ToList();
            // BIO101 and CHM101 are in category 10 and give the two rows; ART100 in category 11
            // gives none.
            Assert.Equal(2, rows.Count);
            Assert.Contains("BIO101", rows[0]);
            Assert.Contains("Fall 2025", rows[0]);
            // BIO101 matches the student's course by CourseId, and its status CG shows as
            // completed along with its term.
            Assert.Contains("COMPLETED", rows[0]);
            Assert.Contains("CHM101", rows[1]);
            Assert.Contains("REMAINING", rows[1]);
            // 3 / 7 follows the credit hours: BIO101's 3 completed out of the category's 3 + 4.
            Assert.Contains("3 / 7", cut.Markup);
        });
    }

    [Fact]
    public void Dependent_page_loads_the_dependent_saves_it_with_its_names_and_returns_to_the_international_page()
    {
        Api.Respond("/api/AcademicsAPI/StudentInternationalInformations/9/Dependents/3", new StudentDependentModel
        {
            Id = 3,
            RelationshipToStudent = "SPOUSE",
            DependentPerson = new PersonEditModel { FirstName = "Dana", LastName = "Doe" }
        });

        var cut = RenderPage<StudentDependent>(p => p
            .Add(x => x.StudentId, 5)
            .Add(x => x.StudentInternationalInformationId, 9)
            .Add(x => x.StudentDependentId, 3));
        // The first name field, filled from the loaded dependent, shows that loading finished
        // before the submit.
        cut.WaitForAssertion(() => Assert.Equal("Dana", cut.Find("#firstName").GetAttribute("value")));

        cut.Find("form").Submit();

        // Saving ends on the international page of student 5, not on a path built from record id
        // 9.
        cut.WaitForAssertion(() => Assert.EndsWith("/students/5/international", Uri));
        var body = JsonDocument.Parse(Sent(HttpMethod.Put).Single(r => r.Path == "/api/AcademicsAPI/StudentInternationalInformations/9/Dependents/3").Body!).RootElement;
        Assert.Equal("Dana", body.GetProperty("dependentPerson").GetProperty("firstName").GetString());
        // The last name must also appear as a top-level property of the body, beside the dependent
        // person's first name.
        Assert.Equal("Doe", body.GetProperty("lastName").GetString());
    }
}
