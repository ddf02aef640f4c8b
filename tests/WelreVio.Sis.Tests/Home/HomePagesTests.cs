/*
 * Drives the top-row pages (global search, my dashboards, user profile) through stubbed API
 * answers and then checks both the rendered markup and the HTTP requests the pages sent. Each test
 * stubs the endpoints it needs with Api.Respond, renders the page, and waits until asynchronous
 * loading shows in the markup before it clicks, changes or submits. Saved data is checked by
 * reading the JSON bodies in Api.Requests or Sent, so the assertions match the camel-case property
 * names the client serializes. The constructor adds the system configuration constant lists, which
 * every page here is rendered with.
 */
using System.Text.Json;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Telerik.Blazor.Components;
using WelreVio.Sis.Tests.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.SPA.Pages;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Tests.Home;

/// <summary>
/// The pages of the top row: global search, my dashboards and the user profile.
/// </summary>
public class HomePagesTests : SystemConfigurationTestContext
{
    /// <summary>
    /// Prefix shared by the system configuration endpoints that the dashboard and profile tests
    /// stub and then look for in the sent requests.
    /// </summary>
    private const string Config = "/api/SystemConfigurationAPI/";

    public HomePagesTests()
    {
        // Registered as transient so each component that injects the constant lists gets its own
        // instance.
        Services.AddTransient<ISystemConfigurationConstantLists, SystemConfigurationConstantLists>();
    }

    [Fact]
    public void Global_search_lists_each_person_once_with_their_enrollments()
    {
        // Person 5 has two enrollments (Ids 1 and 2) and person 9 has one, so the page must group
        // three rows into two people.
        Api.Respond("/api/AcademicsAPI/Students/Search", new[]
        {
            new StudentQueryResponseModel { Id = 1, PersonId = 5, Name = "Smith, Ann", StatusName = "Active", ProgramName = "Nursing" },
            new StudentQueryResponseModel { Id = 2, PersonId = 5, Name = "Smith, Ann", StatusName = "Graduated", ProgramName = "Biology" },
            new StudentQueryResponseModel { Id = 3, PersonId = 9, Name = "Adams, Bob", StatusName = "Applicant", ProgramName = "Nursing" },
        });
        var tenant = new MultiTenantComponent { SearchString = "smith" };

        // The search text reaches the page only through the cascaded MultiTenantComponent, not
        // through a route or parameter.
        var cut = RenderPage<GlobalSearch>(p => p.AddCascadingValue(tenant));

        // The total is 2 because it counts distinct people, not the three rows.
        cut.WaitForAssertion(() => Assert.Contains("SHOWING_A_TOTAL_OF 2", cut.Markup));
        Assert.Single(cut.FindAll("h5.k-card-title"));
        // The later name is stubbed first, so this order shows the page sorts people by name
        // rather than keeping response order.
        Assert.True(cut.Markup.IndexOf("Adams, Bob") < cut.Markup.IndexOf("Smith, Ann"));
        // The search text goes out unchanged as the firstName property of the POST body.
        Assert.Contains("\"firstName\":\"smith\"", Api.Requests.First(r => r.Method == HttpMethod.Post).Body);
        // Clicking the "Graduated" enrollment must navigate by enrollment Id 2, not PersonId 5.
        cut.FindAll("button").First(b => b.TextContent == "Graduated").Click();
        Assert.EndsWith("/students/2/home", Uri);
    }

    [Fact]
    public void Global_search_with_blank_text_sends_nothing()
    {
        // A single space counts as blank, so the page shows its empty-result text without ever
        // posting a search.
        var tenant = new MultiTenantComponent { SearchString = " " };

        var cut = RenderPage<GlobalSearch>(p => p.AddCascadingValue(tenant));

        Assert.Contains("SEARCH_RETURNED_NO_STUDENTS", cut.Markup);
        Assert.DoesNotContain(Api.Requests, r => r.Method == HttpMethod.Post);
    }

    [Fact]
    public void My_dashboards_opens_the_default_dashboard_with_its_reports()
    {
        // The tile state names item "7", which ties the dashboard layout to the report definition
        // with Id 7 stubbed below.
        var state = JsonSerializer.Serialize(new TileLayoutState { ItemStates = [new TileLayoutItemState { Id = "7", Order = 0 }] });
        var board = new MyDashboardModel { Key = "MyDashboard:b1", Name = "Enrollment board", State = state };
        Api.Respond(Config + "CustomReports", new[]
        {
            new ReportDefinitionModel { Id = 7, IsStandard = true, ReportPath = "custom/students/enrollment", ReportTitle = "Enrollment count" },
        });
        // Preference 2 is the pointer: its value "MyDashboard:b1" names preference 1, which holds
        // the serialized board, so the page must resolve the default through this key.
        Api.Respond(Config + "UserProfile/AppPreferences", new[]
        {
            new UserPreferenceItem { Id = 1, AppName = "S1S", Name = "MyDashboard:b1", Value = JsonSerializer.Serialize(board) },
            new UserPreferenceItem { Id = 2, AppName = "S1S", Name = "MyDashboard:Default", Value = "MyDashboard:b1" },
        });

        var cut = RenderPage<MyDashboard>();

        // The report title appears only after the page has followed the default pointer, parsed
        // the board state and matched tile "7" to report 7.
        cut.WaitForAssertion(() => Assert.Contains("Enrollment count", cut.Markup));
        Assert.Contains("Enrollment board", cut.Find("select option[selected]").TextContent);
    }

    [Fact]
    public void New_dashboard_is_saved_as_a_preference_under_its_own_key()
    {
        // No preferences are stubbed, so the page starts with no dashboards and still offers the
        // create button.
        var cut = RenderPage<MyDashboard>();
        cut.WaitForAssertion(() => Assert.Contains("CREATE_NEW_DASHBOARD", cut.Markup));
        cut.FindAll("button").First(b => b.TextContent.Contains("CREATE_NEW_DASHBOARD")).Click();

        // The selector accepts either the Telerik textbox class or a plain text input, whichever
        // the dialog renders.
        cut.Find("input.k-textbox, input[type=text]").Change("Advising");
        // Picks option value "2" in the last select, the dashboard kind, because an unset kind
        // fails validation and nothing is saved.
        cut.FindAll("select").Last().Change("2");
        cut.FindAll("button").Last(b => b.TextContent.Contains("SAVE")).Click();

        // The save runs asynchronously after the click, so the wait is extended to five seconds
        // for the POST carrying the new name.
        cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Method == HttpMethod.Post && r.Body!.Contains("Advising")), TimeSpan.FromSeconds(5));
        var saved = Api.Requests.First(r => r.Method == HttpMethod.Post && r.Body!.Contains("Advising")).Body!;
        // The request is found again by its exact body so that its path can be compared with the
        // preferences endpoint.
        Assert.Equal(Config + "UserProfile/AppPreferences", Api.Requests.First(r => r.Body == saved).Uri.PathAndQuery);
        // The preference name is the dashboard's generated key, which always starts with
        // "MyDashboard:".
        Assert.Contains("\"name\":\"MyDashboard:", saved);
    }

    [Fact]
    public void New_dashboard_needs_a_name_and_a_kind()
    {
        var model = new AddMyDashboardModel();

        var results = new List<System.ComponentModel.DataAnnotations.ValidationResult>();
        // The last argument, true, validates every property and not only the required ones, so
        // both missing fields are reported.
        var valid = System.ComponentModel.DataAnnotations.Validator.TryValidateObject(model, new(model), results, true);

        Assert.False(valid);
        // Two results: one for the empty name and one for the unset kind.
        Assert.Equal(2, results.Count);
        Assert.StartsWith("MyDashboard:", model.Key);
        // Each new model gets a fresh key, so two dashboards created one after the other never
        // share a preference name.
        Assert.NotEqual(model.Key, new AddMyDashboardModel().Key);
    }

    [Fact]
    public void User_profile_saves_the_sms_number_in_international_form()
    {
        // A ten-digit number written with brackets, a space and a dash, which the page must
        // normalize before saving.
        Api.Respond(Config + "UserProfile", new UserProfileModel { PersonId = 3, EmailAddress = "ann@example.edu", AllowSms = true, SmsPhoneNumber = "(555) 123-4567" });

        var cut = RenderPage<UserProfile>();
        cut.WaitForAssertion(() => Assert.Contains("ann@example.edu", cut.Markup));
        // First, last and full name are filled in so that the form passes validation and the save
        // actually posts.
        cut.Find("#FirstName").Change("Ann");
        cut.Find("#LastName").Change("Lee");
        cut.Find("#FullName").Change("Ann Lee");
        cut.FindAll("form")[0].Submit();

        var post = Assert.Single(Sent(HttpMethod.Post), r => r.Path == Config + "UserProfile");
        Assert.Contains("\"smsPhoneNumber\":\"+15551234567\"", post.Body!.Replace("\\u002B", "+"));
        // After a successful save the page navigates back to the application root.
        Assert.Equal("http://localhost/", Uri);
    }

    [Fact]
    public void User_profile_refuses_a_short_sms_number()
    {
        // Seven digits are too few for an international number, so validation stops the submit and
        // no profile POST is sent.
        Api.Respond(Config + "UserProfile", new UserProfileModel { PersonId = 3, EmailAddress = "ann@example.edu", AllowSms = true, SmsPhoneNumber = "555-1234" });

        var cut = RenderPage<UserProfile>();
        cut.WaitForAssertion(() => Assert.Contains("ann@example.edu", cut.Markup));
        cut.FindAll("form")[0].Submit();

        Assert.DoesNotContain(Sent(HttpMethod.Post), r => r.Path == Config + "UserProfile");
    }

    [Fact]
    public void User_profile_saves_the_default_institution_campus_term_and_language()
    {
        Api.Respond(Config + "UserProfile", new UserProfileModel { PersonId = 3, EmailAddress = "ann@example.edu" });
        Api.Respond(Config + "Institutions", new[] { new InstitutionModel { Id = 1, Name = "Main College" } });

        var cut = RenderPage<UserProfile>();
        cut.WaitForAssertion(() => Assert.Contains("Main College", cut.Markup));
        // Chooses option "0" so the institution default is changed before the preferences form is
        // submitted.
        cut.Find("#institutionId").Change("0");
        cut.FindAll("form").Last().Submit();

        // Reads the name property of each preference POST, in the order the requests were sent.
        var names = Sent(HttpMethod.Post).Where(r => r.Path == Config + "UserProfile/AppPreferences").Select(r => JsonDocument.Parse(r.Body!).RootElement.GetProperty("name").GetString()).ToList();
        // The four defaults are written as separate preferences, in the order institution, campus,
        // term, language.
        Assert.Equal(new[] { "Institution", "Campus", "Term", "Language" }, names.Take(4));
    }
}
