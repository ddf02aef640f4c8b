/*
 * Covers saving on the program details page and the financial aid fund source page. Each save test
 * first submits without a required choice and checks that nothing is posted and a validation
 * message shows. It then picks the value from the list the API answered and checks that the posted
 * JSON carries its id. The exam tests load program 5 with exam 3 through RenderProgram5WithExam3,
 * delete that exam and add rows. They check that the DELETE comes before the POST, and that saving
 * again after a failed add repeats only the failed call.
 */
using System.Net;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using NSubstitute;
using WelreVio.Sis.Academics.Components.Programs;
using WelreVio.Sis.FinancialAid.Components.StudentAcademicYears;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.Tests.Academics;

/// <summary>
/// A program's save needs its CIP code, an award's save its aid year, each picked from the list the API answers; a program's
/// exam changes are sent once each, removals first.
/// </summary>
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
        // The degree list must be rendered before the selects are changed; the trailing < matches
        // the end of the option text in the markup.
        cut.WaitForAssertion(() => Assert.Contains("Associate<", cut.Markup));

        cut.Find("#Name").Change("Network Technology");
        cut.Find("#Code").Change("NT");
        // Changing to 0 here and on the school select picks the first option of each list, which
        // is degree 2 and school 3 as answered above.
        cut.Find("#degreeId").Change("0");
        cut.Find("#schoolid").Change("0");
        cut.Find("#clockorcredit input").Change(true);
        foreach (var field in new[] { "#MinimumFullTime", "#MinimumThreeQuarterTime", "#MinimumHalfTime", "#MinimumTime" })
        {
            // All four minimum fields get 6, so the refusal below can be put down to the missing
            // CIP code.
            cut.Find(field).Change("6");
        }

        cut.Find("form").Submit();
        Assert.DoesNotContain(Sent(HttpMethod.Post), s => s.Path == "/api/AcademicsAPI/Programs");
        Assert.Contains("The NcesProgramCodeId field is required.", cut.Markup);

        // Focusing the combobox input shows its table, whose only row is code 11 with Id 5, so the
        // next post must carry ncesProgramCodeId 5.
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
        // The refusal comes from a range check on AidYearId rather than a required rule, so only
        // the start of the message is matched.
        Assert.Contains("The field AidYearId must be between", cut.Markup);

        // Index 1 picks the second aid year, Id 25, which the POST body must then carry.
        cut.Find("#aidYear").Change("1");
        cut.Find("form").Submit();
        cut.WaitForAssertion(() => Assert.Contains("\"aidYearId\":25",
            Assert.Single(Sent(HttpMethod.Post), s => s.Path == "/api/FinancialAidAPI/FundSources").Body));
    }

    /// <summary>Program 5, complete, requires exam 3 (Placement Test) in its row 1.</summary>
    private IRenderedComponent<ProgramDetails> RenderProgram5WithExam3()
    {
        // Every required program field is set, so a submit gets past validation to the exam calls.
        Api.Respond("/api/AcademicsAPI/Programs/5", new ProgramEditModel
        {
            Id = 5, Name = "Network Technology", Code = "NT", DegreeId = 2, SchoolId = 3, NcesProgramCodeId = 5, ClockOrCredit = "C",
            MinimumFullTime = 12, MinimumThreeQuarterTime = 9, MinimumHalfTime = 6, MinimumTime = 3, IsActive = true
        });
        Api.Respond("/api/AdmissionsAPI/Exams", new[] { new { id = 3, name = "Placement Test" } });
        Api.Respond("/api/AdmissionsAPI/Programs/5/Exams", new[] { new ProgramExamModel { Id = 1, ExamId = 3 } });
        var cut = RenderPage<ProgramDetails>(p => p.Add(x => x.id, 5));
        cut.WaitForAssertion(() => Assert.Contains("Placement Test", cut.Markup));
        return cut;
    }

    [Fact]
    public void A_removed_exam_is_removed_before_the_added_exams_are_posted()
    {
        var cut = RenderProgram5WithExam3();

        // Exam 3 taken off and a row added, as to pick exam 3 again: its removal must not come after the addition.
        cut.Find("i[title=Delete]").ParentElement!.Click();
        cut.FindAll("button").Single(b => b.TextContent.Contains("ADD_EXAM")).Click();
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Method == HttpMethod.Post && r.Uri.AbsolutePath == "/api/AdmissionsAPI/Programs/5/Exams"));
        var calls = Api.Requests.Select(r => $"{r.Method} {r.Uri.AbsolutePath}").ToList();
        // The range runs from 0 to one less than the POST's index, so the DELETE must have been
        // sent and must come earlier. If it is missing, IndexOf returns -1 and fails the lower
        // bound.
        Assert.InRange(calls.IndexOf("DELETE /api/AdmissionsAPI/Programs/5/Exams/3"), 0, calls.IndexOf("POST /api/AdmissionsAPI/Programs/5/Exams") - 1);
    }

    [Fact]
    public void Saving_again_after_a_failed_exam_call_repeats_only_that_call()
    {
        // The substitute is registered before the page renders, so the page is given it for
        // loading and saving exams and document definitions.
        var programs = Substitute.For<WelreVio.Sis.WebApp.Shared.Services.Admissions.IProgramsService>();
        programs.GetProgramExamsAsync(5).Returns(new List<ProgramExamModel> { new() { Id = 1, ExamId = 3 } });
        programs.GetProgramDocumentDefinitionsAsync(5).Returns(new List<ProgramDocumentDefinitionModel>());
        programs.RemoveProgramExamAsync(5, 3).Returns(new HttpResponseMessage(HttpStatusCode.OK));
        // The second exam added fails on the first save and goes through on the next.
        programs.AddProgramExamAsync(5, Arg.Any<int>()).Returns(new HttpResponseMessage(HttpStatusCode.OK),
            new HttpResponseMessage(HttpStatusCode.InternalServerError), new HttpResponseMessage(HttpStatusCode.OK));
        programs.SaveProgramDocumentDefinitionsAsync(5, Arg.Any<List<ProgramDocumentDefinitionModel>>()).Returns(new HttpResponseMessage(HttpStatusCode.OK));
        Services.AddSingleton(programs);
        var cut = RenderProgram5WithExam3();

        cut.Find("i[title=Delete]").ParentElement!.Click();
        cut.FindAll("button").Single(b => b.TextContent.Contains("ADD_EXAM")).Click();
        cut.FindAll("button").Single(b => b.TextContent.Contains("ADD_EXAM")).Click();
        // The first save removes exam 3 once and adds the two rows, and the second add answers
        // 500.
        cut.Find("form").Submit();
        // Waiting for two add calls makes sure the failed first save has finished before the
        // second submit.
        cut.WaitForAssertion(() => programs.Received(2).AddProgramExamAsync(5, Arg.Any<int>()));
        cut.Find("form").Submit();

        // After the second save there is one removal and three adds in all, so only the failed add
        // was sent again. The document definitions are saved once, on the save that succeeded.
        cut.WaitForAssertion(() => programs.Received(1).SaveProgramDocumentDefinitionsAsync(5, Arg.Any<List<ProgramDocumentDefinitionModel>>()));
        programs.Received(1).RemoveProgramExamAsync(5, 3);
        programs.Received(3).AddProgramExamAsync(5, Arg.Any<int>());
    }
}
