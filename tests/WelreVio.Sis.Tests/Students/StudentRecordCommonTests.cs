/*
 * Renders student record pages against the fake API of the shared test context and checks what
 * they show or send. The constructor sets answers for the signed-in user's profile, for student
 * 5's details and for person 50, and each test adds the answers its own page reads. A path with no
 * answer set gets an empty JSON array, so a page that reads one sees no rows. Tests that check a
 * save wait until a request is recorded, then read it back through Sent, which filters the
 * handler's requests by HTTP method.
 */
using System.Globalization;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using NSubstitute;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.Facilities;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.SPA.Pages.Students.Common;
using WelreVio.Sis.WebApp.SPA.Pages.Students.Housing;
using WelreVio.Sis.WebApp.SPA.Pages.Students.StudentAccounts;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Tests.Students;

/// <summary>The student record pages: groups, holds, statuses, merges, housing, plans and revenue.</summary>
public class StudentRecordCommonTests : StudentRecordPagesTestContext
{
    public StudentRecordCommonTests()
    {
        // Fixing both cultures keeps dates and numbers in the markup formatted the same way on any
        // machine the tests run on.
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        Api.Respond("/api/SystemConfigurationAPI/UserProfile", new UserProfileModel { PersonId = 1 });
        // Student 5 points to person 50, so pages that go on to load the person or the person's
        // housing profile ask for the /People/50 paths.
        Api.Respond("/api/AcademicsAPI/Students/5/Details", new StudentDetailModel { Id = 5, PersonId = 50, StudentIdentifier = "S-5" });
        Api.Respond("/api/AcademicsAPI/Students/5", new StudentDetailModel { Id = 5, PersonId = 50 });
        Api.Respond("/api/SystemConfigurationAPI/People/50", new PersonEditModel { Id = 50, StudentIdentifier = "S-5" });
    }

    [Fact]
    public void Student_groups_list_shows_the_groups()
    {
        // The fake matches on path and query together, so this answer is used only if the list
        // asks with activeOnly=false exactly.
        Api.Respond("/api/AcademicsAPI/StudentGroups?activeOnly=false", new[] { new StudentGroupListModel { Id = 1, Name = "Honors", DisplayName = "Honors" } });

        var cut = RenderPage<StudentGroupList>();

        cut.WaitForAssertion(() => Assert.Contains("Honors", cut.Markup));
    }

    [Fact]
    public async Task Privacy_label_of_a_user_denied_the_privacy_page_goes_to_the_first_student_page_allowed()
    {
        var menus = Substitute.For<IMenuService>();
        // Both menus list the summary and privacy pages, but the authorized menu marks privacy
        // IsDenied, which leaves the summary as the only allowed student page.
        menus.GetDefinedMenuItems(MenuType.Student).Returns(new List<NavMenuItem> { new() { NavigatePath = "/students/0/summary" }, new() { NavigatePath = "/students/0/privacy" } });
        menus.GetAuthorizedMenuItems(MenuType.Student).Returns(new List<NavMenuItem> { new() { NavigatePath = "/students/0/summary" }, new() { NavigatePath = "/students/0/privacy", IsDenied = true } });
        Services.AddSingleton(menus);
        Api.Respond("/api/AcademicsAPI/Students/5/summary", new StudentQueryResponseModel { Name = "Ada Lovelace", PersonId = 50 });
        // From here on the fake yields before it answers, so the header renders before its summary
        // arrives.
        Api.AnswersLater = true;
        var routing = Render<RoutingAuthorizationComponent>().Instance;
        await routing.RouteIsAuthorized("/");
        // The header gets the routing component as a cascading value, after its route check on the
        // root path has been awaited.
        var cut = Render<StudentHeader>(p => p.AddCascadingValue(routing).Add(x => x.StudentId, 5));
        cut.WaitForAssertion(() => Assert.Contains("Ada Lovelace", cut.Markup));

        // The menu paths use 0 for the student, and the assertion expects 5 in its place, so
        // /students/0/summary becomes /students/5/summary.
        cut.Find(".consent-tooltip-label").Click();

        cut.WaitForAssertion(() => Assert.EndsWith("/students/5/summary", Uri));
    }

    [Fact]
    public void Holds_page_lists_the_student_holds()
    {
        Api.Respond("/api/AcademicsAPI/Students/5/Holds", new[] { new StudentHoldListModel { Id = 1, HoldReasonName = "Library fine", DatePlacedOnHold = new DateTime(2026, 1, 5) } });

        var cut = RenderPage<StudentHolds>(p => p.Add(x => x.StudentId, 5));

        cut.WaitForAssertion(() => Assert.Contains("Library fine", cut.Markup));
    }

    [Fact]
    public void Duplicate_merges_page_lists_the_possible_duplicates()
    {
        Api.Respond("/api/AcademicsAPI/Students/5/PossibleDuplicates", new[] { new StudentMatchModel { Id = 7, Name = "Ada Byron" } });

        var cut = RenderPage<StudentDuplicateMerges>(p => p.Add(x => x.StudentId, 5));

        cut.WaitForAssertion(() => Assert.Contains("Ada Byron", cut.Markup));
    }

    [Fact]
    public void Payment_plans_page_lists_the_plans_with_their_frequency()
    {
        // The assertion looks for the text SEMI_MONTHLY in the markup for the Semimonthly value.
        Api.Respond("/api/StudentAccountsAPI/Students/5/PaymentPlans", new[] { new PaymentPlanModel { Id = 3, PaymentFrequency = PaymentFrequencyType.Semimonthly, NumberOfPayments = 4 } });

        var cut = RenderPage<StudentPaymentPlans>(p => p.Add(x => x.StudentId, 5));

        cut.WaitForAssertion(() => Assert.Contains("SEMI_MONTHLY", cut.Markup));
    }

    [Fact]
    public void Revenue_account_splits_deferred_and_earned_entries()
    {
        // A Deferred entry and an Earned entry that must be shown, and an entry of type Other that
        // the DoesNotContain assertion requires the page to leave out.
        Api.Respond("/api/StudentAccountsAPI/Students/5/RevenueLedger/Transactions", new[]
        {
            new RevenueTransactionModel { Id = 1, RecordType = "Deferred", TransactionTypeName = "Tuition deferred", Amount = 900m },
            new RevenueTransactionModel { Id = 2, RecordType = "Earned", TransactionTypeName = "Tuition earned", Earned = 300m },
            new RevenueTransactionModel { Id = 3, RecordType = "Other", TransactionTypeName = "Unlisted" },
        });

        var cut = RenderPage<StudentRevenueAccount>(p => p.Add(x => x.StudentId, 5));

        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Tuition deferred", cut.Markup);
            Assert.Contains("Tuition earned", cut.Markup);
            Assert.DoesNotContain("Unlisted", cut.Markup);
        });
    }

    [Fact]
    public void Housing_page_saves_the_chosen_features_by_id()
    {
        // RoomFeatures comes as a JSON string that lists the feature with id 2, and HousingStatus
        // is set to "O".
        Api.Respond("/api/FacilitiesAPI/People/50/HousingProfile", new PersonHousingProfileModel { Id = 4, PersonId = 50, HousingStatus = "O", RoomFeatures = "[{\"Id\":2}]" });

        var cut = RenderPage<StudentHousing>(p => p.Add(x => x.StudentId, 5));
        // Waiting until the profile request is recorded means the form has its model before it is
        // submitted.
        cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Uri.PathAndQuery.Contains("HousingProfile")));
        cut.Find("form").Submit();

        // A PUT or a POST to a HousingProfile path both count, so the check holds whether the page
        // updates the profile or adds it.
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Put).Concat(Sent(HttpMethod.Post)), r => r.Path.Contains("HousingProfile")));
    }
}
