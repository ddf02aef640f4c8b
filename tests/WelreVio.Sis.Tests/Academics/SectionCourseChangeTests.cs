using System.Net.Http;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.Academics.Components.Books;
using WelreVio.Sis.Academics.Components.Scheduling;

namespace WelreVio.Sis.Tests.Academics;

/// <summary>Choosing the course of a course section fills the section's books from the course.</summary>
public class SectionCourseChangeTests : AcademicsTestContext
{
    public SectionCourseChangeTests()
    {
        Services.AddTransient<ISystemConfigurationConstantLists, SystemConfigurationConstantLists>();
        Services.AddTransient<IAcademicsConstantLists, AcademicsConstantLists>();
        Api.AnswersLater = true;
    }

    [Fact]
    public void Choosing_a_course_lists_the_course_books_as_the_section_books()
    {
        Api.Respond("/api/AcademicsAPI/Courses?activeOnly=True", new[] { new { id = 4, code = "MATH101", name = "Algebra", isActive = true } });
        Api.Respond("/api/AcademicsAPI/Courses/4/Books", new[] { new { id = 1, courseId = 4, bookId = 9, name = "Algebra Workbook", price = 80m } });
        Api.Respond("/api/AcademicsAPI/Books", new[] { new { id = 9, name = "Algebra Workbook", isActive = true } });
        var cut = RenderPage<SchedulingSectionDetails>(p => p.Add(x => x.id, 0));
        // The delivery options are listed once the new section is set up.
        cut.WaitForAssertion(() => Assert.Contains("IN_PERSON", cut.Markup));

        cut.Find(".k-multicolumncombobox input").Focus();
        cut.WaitForAssertion(() => Assert.Contains(cut.FindAll(".k-popup tr"), r => r.TextContent.Contains("MATH101")));
        cut.FindAll(".k-popup tr").First(r => r.TextContent.Contains("MATH101")).Click();

        var books = cut.FindComponent<SectionBooks>();
        books.WaitForAssertion(() => Assert.Contains("Algebra Workbook", books.Find("tbody").TextContent));
        Assert.DoesNotContain(Sent(HttpMethod.Get), r => r.Path == "/api/AcademicsAPI/TermCourseSections/4/Books");
    }
}
