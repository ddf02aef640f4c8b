/*
 * Checks that the enrollment transfer form holds back its PUT until a shift is chosen. On the
 * first submit the shift is unset, so validation shows the range message and nothing is sent.
 * Picking the only shift option then lets the same form send it.
 */
using Bunit;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.SPA.Pages.Students.Academics;

namespace WelreVio.Sis.Tests.Students;

/// <summary>A form that validates its model refuses a save while a field it marks required is empty.</summary>
public class RequiredFieldsTests : StudentRecordPagesTestContext
{
    [Fact]
    public void An_enrollment_transfer_without_a_shift_is_refused_and_sent_once_picked()
    {
        Api.Respond("/api/AcademicsAPI/Students/5/Details", new StudentDetailModel
        {
            Id = 5, PersonId = 50, CatalogId = 2, ProgramId = 7, CampusId = 1, StartTermId = 4, GradeLevelId = 1
        });
        Api.Respond("/api/AcademicsAPI/Catalogs/2/Programs", new[] { new CatalogProgramModel { Id = 11, ProgramId = 7, CatalogId = 2, Name = "Nursing", IsActive = true, DefaultFeeScheduleId = 9 } });
        // The only active shift has Id 6; choosing option index 0 selects it, so the body must
        // carry shiftId 6.
        Api.Respond("/api/AcademicsAPI/Shifts?activeOnly=True&id=0", new[] { new { id = 6, name = "Evening" } });
        var cut = RenderPage<StudentEnrollmentTransfer>(p => p.Add(x => x.id, 5));
        cut.WaitForAssertion(() => Assert.Contains("Evening", cut.Markup));

        cut.Find("form").Submit();
        // Checked at once, without waiting, because a refused submit sends nothing at all.
        Assert.Empty(Sent(HttpMethod.Put));
        Assert.Contains("The field ShiftId must be between", cut.Markup);

        cut.FindAll("select").First(s => s.TextContent.Contains("Evening")).Change("0");
        cut.Find("form").Submit();
        cut.WaitForAssertion(() => Assert.Contains("\"shiftId\":6", Assert.Single(Sent(HttpMethod.Put)).Body));
    }
}
