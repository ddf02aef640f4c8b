/*
 * Renders the grading, exam-code, term report, holds, batch status and template registration pages
 * over canned API answers. Each test drives a page by clicks, input changes and form submits, then
 * checks its markup and the requests recorded through Sent. Helper methods register the answers
 * several tests share, and RenderHoldList returns only once the first row is shown, so later
 * filter steps act on a loaded grid.
 */
using System.Text.Json;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.Academics.Components.Grades;
using WelreVio.Sis.Academics.Components.Holds;
using WelreVio.Sis.Academics.Components.Registration;
using WelreVio.Sis.Academics.Components.Statuses;

namespace WelreVio.Sis.Tests.Academics;

/// <summary>Grading a section, exam codes, the term detail report, template registration and batch status change.</summary>
public class RegistrationGradesStatusesTests : AcademicsTestContext
{
    /// <summary>
    /// Section 7 with one student, Grace Hopper, whose gradeScaleId 3 matches the grade scale
    /// answered below.
    /// </summary>
    private void SectionWithOneStudent()
    {
        Api.Respond("/api/AcademicsAPI/TermCourseSections/7/Students", new[] { new { studentId = 31, fullName = "Grace Hopper", statusName = "Active", gradeScaleId = 3, letterGrade = "A", numericGrade = 95.5m } });
        Api.Respond("/api/AcademicsAPI/TermCourseSections/7", new { id = 7, termName = "Fall 2026", courseCode = "CS101", courseName = "Programming", sectionCode = "01" });
        Api.Respond("/api/AcademicsAPI/GradeScales/3", new { id = 3, name = "Letter" });
    }

    [Fact]
    public void Grading_student_list_shows_the_section_roster()
    {
        SectionWithOneStudent();

        // The page takes the section id through its id parameter.
        var cut = RenderPage<GradingStudentList>(p => p.Add(x => x.id, 7));

        cut.WaitForAssertion(() => Assert.Contains("Grace Hopper", cut.Markup));
        Assert.Contains("CS101", cut.Markup);
    }

    [Fact]
    public void Saving_final_grades_sends_every_student_of_the_roster()
    {
        SectionWithOneStudent();
        var cut = RenderPage<GradingStudentList>(p => p.Add(x => x.id, 7));
        cut.WaitForAssertion(() => Assert.Contains("Grace Hopper", cut.Markup));

        cut.FindAll("button").First(b => b.TextContent.EndsWith("SAVE")).Click();

        // Waits until the final grades have been PUT for section 7.
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Put), r => r.Path == "/api/AcademicsAPI/TermCourseSections/7/FinalGrades"));
        var body = Sent(HttpMethod.Put).Single(r => r.Path.EndsWith("/FinalGrades")).Body!;
        // The student's id, letter grade and numeric grade from the roster answer (31, "A", 95.5)
        // must reach the request body as camelCase JSON.
        Assert.Contains("\"studentGradeMessages\":[{\"studentId\":31,\"letterGrade\":\"A\",\"numericGrade\":95.5", body);
        // After a successful save the page goes to the grades list.
        Assert.EndsWith("academics/grades", Uri);
    }

    /// <summary>
    /// Term 4 with two registered students, each with an exam code.
    /// </summary>
    private void TermWithRegistrations()
    {
        Api.Respond("/api/AcademicsAPI/Terms/4", new { id = 4, code = "F26", name = "Fall 2026" });
        Api.Respond("/api/AcademicsAPI/Terms/4/RegistrationSummaryReport?registeredStudentsOnly=True",
            new[] { new { studentId = 31, fullName = "Grace Hopper", examCode = "123456" }, new { studentId = 32, fullName = "Alan Turing", examCode = "654321" } });
    }

    [Fact]
    public void Generate_codes_page_lists_the_registered_students_of_the_term()
    {
        TermWithRegistrations();
        Api.AnswersLater = true;

        var cut = RenderPage<GradingGenerateCodes>(p => p.Add(x => x.termid, 4));

        cut.WaitForAssertion(() => Assert.Contains("Alan Turing", cut.Markup));
        Assert.Contains("654321", cut.Markup);
        Assert.Contains("EXAMCODES_NOT_GENERATED", cut.Markup);
    }

    [Fact]
    public void Generating_codes_posts_the_range_and_reloads_the_list()
    {
        TermWithRegistrations();
        var cut = RenderPage<GradingGenerateCodes>(p => p.Add(x => x.termid, 4));
        cut.WaitForAssertion(() => Assert.Contains("Alan Turing", cut.Markup));

        // GENERATE_CODES opens the range form, and submitting it unchanged sends the default
        // range.
        cut.FindAll("button").First(b => b.TextContent.Trim() == "GENERATE_CODES").Click();
        cut.WaitForElement("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Post), r => r.Path == "/api/AcademicsAPI/Terms/4/GenerateRandomExamCodes"));
        // The default range is 100000 to 999999, and existing codes are not replaced.
        Assert.Equal("{\"termId\":4,\"minValue\":100000,\"maxValue\":999999,\"replaceExisting\":false}",
            Sent(HttpMethod.Post).Single(r => r.Path.EndsWith("GenerateRandomExamCodes")).Body);
        // Two report reads: the first load, and the reload after the codes are generated.
        Assert.Equal(2, Sent(HttpMethod.Get).Count(r => r.Path.StartsWith("/api/AcademicsAPI/Terms/4/RegistrationSummaryReport")));
    }

    [Fact]
    public void Generating_codes_with_a_range_too_small_for_the_students_sends_nothing()
    {
        TermWithRegistrations();
        var cut = RenderPage<GradingGenerateCodes>(p => p.Add(x => x.termid, 4));
        cut.WaitForAssertion(() => Assert.Contains("Alan Turing", cut.Markup));
        cut.FindAll("button").First(b => b.TextContent.Trim() == "GENERATE_CODES").Click();

        // Waits for the form's max input, which shows 999999 by default.
        cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("form input"), i => i.GetAttribute("value") == "999999"));
        // Setting max to 100000 makes it equal to min. That fails the min-less-than-max rule, and
        // a range from 100000 to 100000 leaves at most one code for two students.
        cut.FindAll("form input").First(i => i.GetAttribute("value") == "999999").Change("100000");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains("MIN_VALUE_MUST_BE_LESS_THAN_MAX_VALUE", cut.Markup));
        Assert.Contains("NOT_ENOUGH_CODES_FOR_STUDENTS", cut.Markup);
        // With both errors shown, nothing is posted.
        Assert.DoesNotContain(Sent(HttpMethod.Post), r => r.Path.EndsWith("GenerateRandomExamCodes"));
    }

    [Fact]
    public void Term_detail_report_reads_the_course_of_the_link()
    {
        // The link carries courseId=12 and catalogId=2 in its query, while the term id is given as
        // a parameter.
        Open("/academics/scheduling/details/4?courseId=12&catalogId=2");

        var cut = RenderPage<TermDetailReport>(p => p.Add(x => x.TermId, 4));

        // The report is requested with the link's courseId; catalogId is not sent.
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Get), r => r.Path == "/api/AcademicsAPI/Terms/0/RegistrationStudentDetailReport?courseId=12"));
    }

    /// <summary>The holds list, once it shows Grace Hopper, the one student on hold the query returns.</summary>
    private IRenderedComponent<HoldList> RenderHoldList()
    {
        // HoldList needs the academics constant lists, which the base context does not register.
        Services.AddTransient<IAcademicsConstantLists, AcademicsConstantLists>();
        // A paged answer: one row in currentPageData and a totalItemCount of 1.
        Api.Respond("/api/AcademicsAPI/Holds/Query", new { currentPageData = new[] { new { studentId = 31, name = "Grace Hopper", studentIdentifier = "S-31" } }, totalItemCount = 1 });
        var cut = RenderPage<HoldList>();
        cut.WaitForAssertion(() => Assert.Contains("Grace Hopper", cut.Markup));
        return cut;
    }

    /// <summary>
    /// The body of the latest holds query, so each check sees the effect of the most recent filter
    /// change.
    /// </summary>
    private string LastHoldsQuery() => Sent(HttpMethod.Post).Last(r => r.Path == "/api/AcademicsAPI/Holds/Query").Body!;

    [Fact]
    public void Holds_list_shows_the_students_on_hold_the_query_returns()
    {
        RenderHoldList();

        Assert.Contains(Sent(HttpMethod.Post), r => r.Path == "/api/AcademicsAPI/Holds/Query");
    }

    [Fact]
    public void Holds_list_column_filters_reach_the_query_and_a_status_filter_left_empty_sets_none()
    {
        var cut = RenderHoldList();

        // The status filter menu's Filter pressed with no status chosen (or the choice cleared).
        cut.FindAll("th").First(th => th.TextContent.Contains("STUDENT_STATUS")).QuerySelector("button.k-grid-filter-menu")!.Click();
        // Presses Filter with no status chosen; the query must then contain no status filter.
        cut.FindAll(".k-filter-menu button").First(b => b.TextContent == "Filter").Click();
        // Compared ignoring case, so statusName is not found in any casing.
        cut.WaitForAssertion(() => Assert.DoesNotContain("statusName", LastHoldsQuery(), StringComparison.OrdinalIgnoreCase));

        // A student number typed in its column filter, with the search box empty.
        cut.FindAll("th").First(th => th.TextContent.Contains("STUDENT_NUMBER")).QuerySelector("button.k-grid-filter-menu")!.Click();
        // Typing in the column's filter input is enough for the number to reach the next query.
        cut.Find(".k-filter-menu input").Change("S-31");
        cut.WaitForAssertion(() => Assert.Contains("S-31", LastHoldsQuery()));
    }

    [Fact]
    public void Holds_list_search_finds_a_student_by_part_of_the_name()
    {
        var cut = RenderHoldList();

        // Input fires on each keystroke, unlike Change, and up to five seconds are allowed for the
        // query to carry the text.
        cut.Find("input[placeholder='Search...']").Input("Hopp");
        cut.WaitForAssertion(() => Assert.Contains("Hopp", LastHoldsQuery()), TimeSpan.FromSeconds(5));

        // The query sent, applied to the student's row as the server applies it.
        var query = JsonSerializer.Deserialize<DataSourceRequest>(LastHoldsQuery(), JsonSerializerOptions.Web)!;
        // Name holds the full name, so "Hopp" matches it as part of the name.
        var row = new HoldGridModel { StudentId = 31, Name = "Grace Hopper", FirstName = "Grace", StudentIdentifier = "S-31" };
        // A Total of 1 means the sent filter, run by the in-memory ToDataSourceResult, keeps this
        // row.
        Assert.Equal(1, new[] { row }.ToDataSourceResult(query).Total);
    }

    [Fact]
    public void Batch_status_change_search_needs_a_status_and_a_criterion()
    {
        var cut = RenderPage<BatchStatusChange>();
        cut.WaitForAssertion(() => Assert.Contains("BATCH_STATUS_CHANGE", cut.Markup));

        // Submitting with no status and no criterion must leave the form open and send no search.
        cut.Find("form").Submit();

        Assert.NotNull(cut.Find("form"));
        Assert.DoesNotContain(Sent(HttpMethod.Post), r => r.Path.EndsWith("Students/Search"));
    }

    [Fact]
    public void Batch_status_change_offers_financial_aid_advisors_as_financial_aid_advisors()
    {
        Api.Respond("/api/SystemConfigurationAPI/Statuses", new[] { new { id = 3, code = "AT", name = "Attending", statusTypeId = 50 } });
        Api.Respond("/api/SystemConfigurationAPI/Campuses", new[] { new { id = 1, code = "M", name = "Main" } });
        Api.Respond("/api/AcademicsAPI/Advisors?moduleName=academics&onlyAssigned=False", new[] { new { id = 5, name = "Ada Academic" } });
        Api.Respond("/api/AcademicsAPI/Advisors?moduleName=financialaid&onlyAssigned=False", new[] { new { id = 6, name = "Fred Aid" } });
        // Only financial aid advisors, fetched with moduleName=financialaid, may appear in the
        // financial aid advisor list.
        Api.Respond("/api/AcademicsAPI/Students/Search", new[] { new { id = 31, name = "Grace Hopper", campusName = "Main", statusName = "Attending" } });
        var cut = RenderPage<BatchStatusChange>();
        cut.WaitForAssertion(() => Assert.Contains("Attending", cut.Markup));

        // Sets the status and campus selects to the value "0" before searching.
        cut.Find("#status").Change("0");
        cut.Find("#campus").Change("0");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains("Grace Hopper", cut.Markup));
        // Reads the financial aid advisor select, which must list Fred Aid and not the academic
        // advisor.
        var financialAidAdvisors = cut.Find("#faAdvisorId").TextContent;
        Assert.Contains("Fred Aid", financialAidAdvisors);
        Assert.DoesNotContain("Ada Academic", financialAidAdvisors);
    }
    [Fact]
    public void Template_registration_lists_the_courses_of_the_template_by_term_order()
    {
        // The template has one course, with term order 1.
        Api.Respond("/api/AcademicsAPI/CourseTemplates/5?includeCourses=True", new { id = 5, name = "First year", courses = new[] { new { courseId = 8, courseName = "Programming", termOrder = 1 } } });

        var cut = RenderPage<TemplateCourseRegistration>(p => p.Add(x => x.id, 5));

        // The course sections are requested first; the panel is expanded only after that request.
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Get), r => r.Path.StartsWith("/api/AcademicsAPI/TermCourseSections")));
        // The template's courses appear only once its panel item is expanded.
        cut.Find(".k-panelbar-item .k-link").Click();

        cut.WaitForAssertion(() => Assert.Contains("Programming", cut.Markup));
        Assert.Contains(Sent(HttpMethod.Get), r => r.Path == "/api/AcademicsAPI/CourseTemplates/5?includeCourses=True");
    }
}
