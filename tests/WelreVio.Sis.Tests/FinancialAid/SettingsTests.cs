/*
 * Covers the financial aid settings pages. Each list test answers one endpoint and waits for a
 * row's name. Each details test types a name, sets a select to "0" where there is one, submits,
 * and checks the single POST. The aid-tracking options page is checked for its two settings PUTs
 * and for how it filters awarding statuses. The two mapping tests set a partner for one row and
 * reload the list so that row disappears. They then click another row and expect a POST that maps
 * the row that has gone.
 */
using Bunit;
using WelreVio.Sis.FinancialAid.Components;
using WelreVio.Sis.FinancialAid.Components.AcademicCalendars;
using WelreVio.Sis.FinancialAid.Components.AcademicYearAwardingStatuses;
using WelreVio.Sis.FinancialAid.Components.Budgets;
using WelreVio.Sis.FinancialAid.Components.Funds;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.Tests.FinancialAid;

/// <summary>The aid-tracking settings pages: each list shows what its service returns, each form saves what it holds.</summary>
public class SettingsTests : FinancialAidTestContext
{
    [Fact]
    public void Aid_tracking_settings_save_the_default_awarding_status()
    {
        // Status 2 is active and of type Pending, and the stored DefaultAwardingStatus is "2", so
        // the submit is expected to send "2" back.
        Api.Respond("/api/FinancialAidAPI/AcademicYearAwardingStatuses", new[]
        {
            new AcademicYearAwardingStatusListModel { Id = 2, Name = "Awaiting review", AwardingStatusTypeName = "Pending", IsActive = true },
        });
        Api.Respond("/api/FinancialAidAPI/Institutions/Settings", new[] { new SystemSettingModel { Name = "DefaultAwardingStatus", Value = "2" } });

        var cut = RenderPage<FinancialAidSystemOptions>();
        cut.WaitForAssertion(() => Assert.Contains("Awaiting review", cut.Markup));
        cut.Find("form").Submit();

        // One submit yields two PUTs, the awarding status first and DefaultStudentStatus second;
        // the test relies on that order.
        cut.WaitForAssertion(() => Assert.Equal(2, Sent(HttpMethod.Put).Count));
        var awarding = Sent(HttpMethod.Put)[0];
        Assert.Equal("/api/FinancialAidAPI/Institutions/Settings", awarding.Path);
        // The name and value must appear next to each other, in this order, in the first PUT's
        // JSON.
        Assert.Contains("\"name\":\"DefaultAwardingStatus\",\"value\":\"2\"", awarding.Body);
        Assert.Contains("\"name\":\"DefaultStudentStatus\"", Sent(HttpMethod.Put)[1].Body);
    }

    [Fact]
    public void Aid_tracking_settings_offer_only_active_pending_awarding_statuses()
    {
        // Three rows, one for each case: only the active Pending status may appear; the Accepted
        // one and the inactive Pending one must not.
        Api.Respond("/api/FinancialAidAPI/AcademicYearAwardingStatuses", new[]
        {
            new AcademicYearAwardingStatusListModel { Id = 2, Name = "Awaiting review", AwardingStatusTypeName = "Pending", IsActive = true },
            new AcademicYearAwardingStatusListModel { Id = 3, Name = "Offered", AwardingStatusTypeName = "Accepted", IsActive = true },
            new AcademicYearAwardingStatusListModel { Id = 4, Name = "Old pending", AwardingStatusTypeName = "Pending", IsActive = false },
        });

        var cut = RenderPage<FinancialAidSystemOptions>();

        cut.WaitForAssertion(() => Assert.Contains("Awaiting review", cut.Markup));
        Assert.DoesNotContain("Offered", cut.Markup);
        Assert.DoesNotContain("Old pending", cut.Markup);
    }

    [Fact]
    public void Budgets_list_shows_the_budgets()
    {
        Api.Respond("/api/FinancialAidAPI/Budgets", new[] { new BudgetListModel { Id = 5, Name = "Living at home", IsActive = true } });

        var cut = RenderPage<BudgetList>();

        cut.WaitForAssertion(() => Assert.Contains("Living at home", cut.Markup));
    }

    [Fact]
    public void Saving_a_new_budget_posts_the_form_model()
    {
        // Id 0 opens the form empty; the test expects its submit to send a POST.
        var cut = RenderPage<BudgetDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("Off campus");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Single(Sent(HttpMethod.Post)));
        var post = Sent(HttpMethod.Post)[0];
        Assert.Equal("/api/FinancialAidAPI/Budgets", post.Path);
        Assert.Contains("\"name\":\"Off campus\"", post.Body);
    }

    [Fact]
    public void Academic_calendars_list_shows_the_calendars()
    {
        Api.Respond("/api/FinancialAidAPI/AcademicCalendars", new[] { new AcademicCalendarListModel { Id = 1, Name = "Standard term calendar" } });

        var cut = RenderPage<AcademicCalendarList>();

        cut.WaitForAssertion(() => Assert.Contains("Standard term calendar", cut.Markup));
    }

    [Fact]
    public void Academic_calendars_list_adds_the_mapping_tabs_when_the_servicer_integration_is_on()
    {
        // Replaces the context's answer for integration section 3 with one whose studentfirstfa
        // preference is enabled; the list must then show the mapping tab.
        Api.Respond("/api/SystemConfigurationAPI/IntegrationSections/3", new IntegrationSectionModel
        {
            Id = 3,
            IntegrationPreferences = [new IntegrationPreferenceModel { Code = "studentfirstfa", IsEnabled = true }],
        });

        var cut = RenderPage<AcademicCalendarList>();

        cut.WaitForAssertion(() => Assert.Contains("DJA_CALENDARS_MAPPING", cut.Markup));
    }

    [Fact]
    public void Saving_a_new_academic_calendar_posts_the_form_model()
    {
        // The program select is filled from this answer, so the test waits for the program's name
        // before changing it.
        Api.Respond("/api/AcademicsAPI/Programs", new[] { new { id = 7, name = "Nursing" } });
        var cut = RenderPage<AcademicCalendarDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("Clock hour calendar");
        cut.WaitForAssertion(() => Assert.Contains("Nursing", cut.Markup));
        cut.FindAll("select").First(s => s.TextContent.Contains("Nursing")).Change("0");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Single(Sent(HttpMethod.Post)));
        var post = Sent(HttpMethod.Post)[0];
        Assert.Equal("/api/FinancialAidAPI/AcademicCalendars", post.Path);
        Assert.Contains("\"name\":\"Clock hour calendar\"", post.Body);
    }

    [Fact]
    public void A_program_mapping_left_open_is_saved_though_the_reloaded_list_no_longer_holds_its_program()
    {
        // A random id, so the expected POST body can only match if the page took the id from the
        // partner answer.
        var budget = Guid.NewGuid();
        Api.Respond("/api/FinancialAidAPI/FinancialAid/Budgets?campusId=0", new[] { new EcarProgram { Id = budget, ProgramName = "Practical nursing", Cip = "51.3901" } });
        Api.Respond("/api/AcademicsAPI/Programs", new[] { new ProgramListModel { Id = 1, Name = "Nursing" }, new ProgramListModel { Id = 2, Name = "Welding" } });
        var cut = RenderPage<NewLeafBudgetConfiguration>();
        // REFRESH loads the rows. Clicking the first cell of the Nursing row brings up its select,
        // which is then set to "0".
        cut.FindAll("button").First(b => b.TextContent == "REFRESH").Click();
        cut.WaitForAssertion(() => cut.FindAll("tbody tr").First(r => r.TextContent.Contains("Nursing")).QuerySelector("td")!.Click());
        cut.Find("tbody select").Change("0");

        // Another user removes the program; the reload drops its row while its picked mapping is still open.
        Api.Respond("/api/AcademicsAPI/Programs", new[] { new ProgramListModel { Id = 2, Name = "Welding" } });
        cut.FindAll("button").First(b => b.TextContent == "REFRESH").Click();
        cut.WaitForAssertion(() => Assert.DoesNotContain("Nursing", cut.Find("tbody").TextContent));
        // Clicking the Welding row after the reload is the step that should send the mapping still
        // open for program 1.
        cut.FindAll("tbody tr").First(r => r.TextContent.Contains("Welding")).QuerySelector("td")!.Click();

        cut.WaitForAssertion(() => Assert.Single(Sent(HttpMethod.Post)));
        // Compares the whole body string, so field order matters and extra fields would fail the
        // test: programId 1 with the partner id as newLeafId.
        Assert.Equal(("/api/FinancialAidAPI/FinancialAid/ProgramMaps", $"{{\"programId\":1,\"newLeafId\":\"{budget}\"}}"), Sent(HttpMethod.Post)[0]);
    }

    [Fact]
    public void A_calendar_mapping_left_open_is_saved_though_the_reloaded_list_no_longer_holds_its_calendar()
    {
        var partner = Guid.NewGuid();
        // The same sequence for calendars, except that the rows load without REFRESH. Calendar 1
        // takes the partner, then a reload leaves only calendar 2.
        Api.Respond("/api/FinancialAidAPI/FinancialAid/AcademicCalendars?campusId=0", new[] { new NewLeafAcademicCalendar { Id = partner, AcademicCalendarName = "Clock hours" } });
        Api.Respond("/api/FinancialAidAPI/AcademicCalendars", new[] { new AcademicCalendarListModel { Id = 1, Name = "Standard terms" }, new AcademicCalendarListModel { Id = 2, Name = "Modules" } });
        var cut = RenderPage<NewLeafCalendarConfiguration>();
        cut.WaitForAssertion(() => cut.FindAll("tbody tr").First(r => r.TextContent.Contains("Standard terms")).QuerySelector("td")!.Click());
        cut.Find("tbody select").Change("0");

        Api.Respond("/api/FinancialAidAPI/AcademicCalendars", new[] { new AcademicCalendarListModel { Id = 2, Name = "Modules" } });
        cut.FindAll("button").First(b => b.TextContent == "REFRESH").Click();
        cut.WaitForAssertion(() => Assert.DoesNotContain("Standard terms", cut.Find("tbody").TextContent));
        cut.FindAll("tbody tr").First(r => r.TextContent.Contains("Modules")).QuerySelector("td")!.Click();

        cut.WaitForAssertion(() => Assert.Single(Sent(HttpMethod.Post)));
        // The POST names calendar 1 even though its row is gone, paired with the partner id.
        Assert.Equal(("/api/FinancialAidAPI/FinancialAid/AcademicCalendarMaps", $"{{\"academicCalendarId\":1,\"newLeafId\":\"{partner}\"}}"), Sent(HttpMethod.Post)[0]);
    }

    [Fact]
    public void Funds_list_shows_the_funds()
    {
        Api.Respond("/api/FinancialAidAPI/Funds", new[] { new FundListModel { Id = 8, Name = "Pell Grant", IsActive = true } });

        var cut = RenderPage<FundList>();

        cut.WaitForAssertion(() => Assert.Contains("Pell Grant", cut.Markup));
    }

    [Fact]
    public void Saving_a_new_fund_posts_the_form_model()
    {
        Api.Respond("/api/FinancialAidAPI/FundTypes", new[] { new { id = 3, name = "Grant" } });
        var cut = RenderPage<FundDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("State grant");
        // "Grant<" needs the text to end right before a tag, as an option's text does, not just
        // appear somewhere in the markup.
        cut.WaitForAssertion(() => Assert.Contains("Grant<", cut.Markup));
        // Picks "0" in the select whose text holds the fund type name.
        cut.FindAll("select").First(s => s.TextContent.Contains("Grant")).Change("0");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Single(Sent(HttpMethod.Post)));
        var post = Sent(HttpMethod.Post)[0];
        Assert.Equal("/api/FinancialAidAPI/Funds", post.Path);
        Assert.Contains("\"name\":\"State grant\"", post.Body);
    }

    [Fact]
    public void Awarding_statuses_list_shows_the_statuses()
    {
        Api.Respond("/api/FinancialAidAPI/AcademicYearAwardingStatuses", new[] { new AcademicYearAwardingStatusListModel { Id = 2, Name = "Awaiting review", IsActive = true } });

        var cut = RenderPage<AcademicYearAwardingStatusList>();

        cut.WaitForAssertion(() => Assert.Contains("Awaiting review", cut.Markup));
    }

    [Fact]
    public void Saving_a_new_awarding_status_posts_the_form_model()
    {
        Api.Respond("/api/FinancialAidAPI/AwardingStatusTypes", new[] { new { id = 2, name = "Pending" } });
        var cut = RenderPage<AcademicYearAwardingStatusDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("Packaged");
        cut.WaitForAssertion(() => Assert.Contains("Pending", cut.Markup));
        cut.FindAll("select").First(s => s.TextContent.Contains("Pending")).Change("0");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Single(Sent(HttpMethod.Post)));
        var post = Sent(HttpMethod.Post)[0];
        Assert.Equal("/api/FinancialAidAPI/AcademicYearAwardingStatuses", post.Path);
        Assert.Contains("\"name\":\"Packaged\"", post.Body);
        // The posted body is also expected to carry isActive true, although the test never touches
        // that field.
        Assert.Contains("\"isActive\":true", post.Body);
    }
}
