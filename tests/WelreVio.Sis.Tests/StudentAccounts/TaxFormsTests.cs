/*
 * Drives the student-accounts tax pages through bUnit over the fake API: T2202 and T4A process
 * runs, slip grids and steps, the T2202 slip form and the 1098-T summary. Each test first
 * registers API answers, or refuses chosen requests through RefuseWhere. It then renders, clicks
 * or submits, and checks either the requests recorded by Sent or the markup and the notifier's
 * text. Pages that report step progress get a TaxStudentProcessProgress instance, rendered first
 * and passed in as ProgressRef.
 */
using System.Text.Json;
using AngleSharp.Dom;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.StudentAccounts.Components;
using WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess.Factory.TaxStudentForm;
using WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess.Processing;
using WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess.TaxStudent;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent.ResponseModel;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent.T2202;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Tests.StudentAccounts;

/// <summary>Tax forms: T2202 and T4A slip runs, and the 1098-T forms.</summary>
public class TaxFormsTests : StudentAccountsTestContext
{
    /// <summary>
    /// Path of the tax process endpoint as Sent reports it, and the prefix of every process-scoped
    /// route below.
    /// </summary>
    private const string Processes = "/api/StudentAccountsAPI/TaxStudentProcesses";

    /// <summary>
    /// Resolves a resource key through the registered localizer, so button lookups follow whatever
    /// text the app's localization returns for that key instead of a fixed string.
    /// </summary>
    private string Text(string key) => Services.GetRequiredService<IStringLocalizer<SharedResourceStrings>>()[key];

    /// <summary>
    /// Takes the first button whose text contains the given text; when none matches yet, First
    /// throws, so a caller inside WaitForAssertion is retried until the page renders it.
    /// </summary>
    private static IElement Button<T>(IRenderedComponent<T> cut, string text) where T : Microsoft.AspNetCore.Components.IComponent =>
        cut.FindAll("button").First(b => b.TextContent.Contains(text));

    /// <summary>Opens the new T2202 process form and fills its required fields; the caller submits it.</summary>
    private void FillNewT2202Process(IRenderedComponent<T2202Processing> cut)
    {
        // The start button is clicked inside a wait, since it may not be rendered yet.
        cut.WaitForAssertion(() => Button(cut, Text("START_A_NEW_PROCESS")).Click());
        // Two forms are present once the new process form opens; the caller submits the second,
        // index 1.
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("form").Count));
        // Two elements share the id SinDefaultNumber, so they are filled by position, first and
        // then second.
        cut.FindAll("#SinDefaultNumber")[0].Change("000000000");
        cut.FindAll("#SlipReportTypeCode input")[0].Change(true);
        cut.FindAll("#SinDefaultNumber")[1].Change("123456789RZ0001");
        cut.Find("#PostSecondaryEducationalSchoolTypeCode").Change("0");
    }

    [Fact]
    public void Starting_a_T2202_process_posts_it_open_with_its_year_and_cut_off_date()
    {
        // The current T2202 process is answered with null, so there is no open process and the
        // page offers to start one; the POST to Processes is answered so the save completes.
        Api.Respond($"{Processes}/Type/T2202/Current", null!);
        Api.Respond(Processes, new TaxStudentResponse { Message = "Created" });

        var cut = RenderPage<T2202Processing>();
        FillNewT2202Process(cut);
        // The year is typed as text and must come back unchanged as the process's TaxationYear
        // string.
        cut.Find("input#taxationYear").Change("2025");
        cut.FindAll("form")[1].Submit();

        cut.WaitForAssertion(() =>
        {
            var (_, body) = Assert.Single(Sent(HttpMethod.Post), r => r.Path == Processes);
            // The process body is read with web (camelCase) options, but the nested
            // TaxProcessInformationJson is read with default, case-sensitive options, so
            // CuttOffDate only fills if written with its property names as declared.
            var process = JsonSerializer.Deserialize<TaxStudentProcessModel>(body!, JsonSerializerOptions.Web)!;
            Assert.Equal(("T2202", "OPEN", "2025"), (process.TaxProcessType, process.Status, process.TaxationYear));
            var information = JsonSerializer.Deserialize<T2202ProcessInformationJsonModel>(process.TaxProcessInformationJson!)!;
            // Only the time of day is checked: the cut-off must fall on the last second of its
            // day, 23:59:59.
            Assert.Equal(new TimeSpan(23, 59, 59), information.CuttOffDate.TimeOfDay);
        });
    }

    [Fact]
    public void Saving_a_process_first_saves_the_charge_types_marked_for_its_tax_form()
    {
        Api.Respond($"{Processes}/Type/T2202/Current", null!);
        Api.Respond(Processes, new TaxStudentResponse());
        // Only active types are requested. Of these, 3 is a charge marked for T2202, 4 is a charge
        // marked only for T4A, and 5 is marked for T2202 but is a payment ("P"). So the T2202 save
        // sends just [3].
        Api.Respond("/api/StudentAccountsAPI/TransactionTypes?activeOnly=True", new[]
        {
            new TransactionTypeListModel { Id = 3, Name = "Tuition", ChargeOrPayment = "C", IncludeInT2202 = true },
            new TransactionTypeListModel { Id = 4, Name = "Lab fee", ChargeOrPayment = "C", IncludeInT4A = true },
            new TransactionTypeListModel { Id = 5, Name = "Cheque", ChargeOrPayment = "P", IncludeInT2202 = true },
        });

        var cut = RenderPage<T2202Processing>();
        FillNewT2202Process(cut);
        cut.FindAll("form")[1].Submit();

        cut.WaitForAssertion(() =>
        {
            // The marked types go in one PUT to the T2202 tax route, as a JSON array of ids.
            var put = Assert.Single(Sent(HttpMethod.Put), r => r.Path == "/api/StudentAccountsAPI/TransactionTypes/Tax/T2202");
            Assert.Equal("[3]", put.Body);
            // The process itself is still posted exactly once alongside that PUT.
            Assert.Single(Sent(HttpMethod.Post), r => r.Path == Processes);
        });
    }

    [Fact]
    public void The_open_T4A_process_shows_its_year_and_progress()
    {
        // T4A process 5 is open for 2025; its progress answer supplies the figures for the header.
        Api.Respond($"{Processes}/Type/T4A/Current", new TaxStudentProcessModel { Id = 5, TaxProcessType = "T4A", TaxationYear = "2025", Status = "OPEN" });
        Api.Respond($"{Processes}/5/Progress", new[]
        {
            new TaxStudentProcessProgressModel { Status = "TotalSlipCount", Quantity = 4 },
            new TaxStudentProcessProgressModel { Status = "Valid_Data", Quantity = 3 },
        });
        // The students query gets an empty page, so the T4A page's student list loads without
        // rows.
        Api.Respond("/api/AcademicsAPI/Students/Query", new DataEnvelope<StudentQueryResponseModel>());

        var cut = RenderPage<T4AProcessing>();

        cut.WaitForAssertion(() =>
        {
            Assert.Contains("T4A Tax Process - Year 2025", cut.Markup);
            // "3 of 4" is Valid_Data's quantity over TotalSlipCount's.
            Assert.Contains("3 of 4", cut.Markup);
        });
    }

    [Fact]
    public void Validating_a_slip_with_pending_data_puts_it_valid()
    {
        // The grid's query for slips in Pending_Data returns one slip, id 9, which the validate
        // button then acts on.
        Api.Respond($"{Processes}/5/StudentTaxes/Status/Pending_Data/Query", new DataEnvelope<TaxStudentModel>
        {
            CurrentPageData = [new TaxStudentModel { Id = 9, StudentId = 31, FirstName = "Ana", LastName = "Diaz" }],
            TotalItemCount = 1
        });
        // The progress component is rendered first, since the grid takes a live progress instance
        // as its ProgressRef parameter.
        var progress = RenderPage<TaxStudentProcessProgress>(p => p.Add(x => x.TaxStudentProcessId, 5)).Instance;

        var cut = RenderPage<TaxStudentGrid>(p => p
            .Add(x => x.TaxStudentProcessId, 5)
            .Add(x => x.TaxType, "T2202")
            .Add(x => x.StatusType, "Data")
            .Add(x => x.CurrentStatus, "Pending_Data")
            .Add(x => x.ProgressRef, progress));
        cut.WaitForAssertion(() => cut.Find("button.validate-button").Click());

        // Validating moves slip 9 from Pending_Data to Valid_Data: the PUT names both the slip and
        // the target status in its path.
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Put), r => r.Path == $"{Processes}/5/StudentTaxes/9/Status/Valid_Data"));
    }

    [Fact]
    public void A_report_step_slip_is_invalidated_to_the_report_error_status()
    {
        // The same grid on the report step: StatusType is "Report" and the slip is currently
        // Valid_Report.
        Api.Respond($"{Processes}/5/StudentTaxes/Status/Valid_Report/Query", new DataEnvelope<TaxStudentModel>
        {
            CurrentPageData = [new TaxStudentModel { Id = 9, StudentId = 31, FirstName = "Ana" }],
            TotalItemCount = 1
        });
        var progress = RenderPage<TaxStudentProcessProgress>(p => p.Add(x => x.TaxStudentProcessId, 5)).Instance;

        var cut = RenderPage<TaxStudentGrid>(p => p
            .Add(x => x.TaxStudentProcessId, 5)
            .Add(x => x.TaxType, "T4A")
            .Add(x => x.StatusType, "Report")
            .Add(x => x.CurrentStatus, "Valid_Report")
            .Add(x => x.ProgressRef, progress));
        cut.WaitForAssertion(() => cut.Find("button.invalidate-button").Click());

        // Invalidating on the report step targets Error_Report, the error status of that step
        // rather than of the data step.
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Put), r => r.Path == $"{Processes}/5/StudentTaxes/9/Status/Error_Report"));
    }

    [Fact]
    public void A_send_step_refused_with_an_empty_body_is_reported_and_the_step_reloaded()
    {
        // Process 5 is answered for the send step to read; every PUT is refused with an empty 500,
        // so both the save and the send below fail.
        Api.Respond($"{Processes}/5", new TaxStudentProcessModel { Id = 5, TaxationYear = "2025" });
        Api.Respond($"{Processes}/5/StudentTaxes/Status/Sent_Tax_Student/Query", new DataEnvelope<TaxStudentModel>());
        RefuseWhere(r => r.Method == HttpMethod.Put);
        // Renders its own notifier, cascades it to both components and later reads that same
        // instance's text.
        var notifier = Render<NotificationComponent>().Instance;
        var progress = Render<TaxStudentProcessProgress>(p => p.Add(x => x.TaxStudentProcessId, 5).AddCascadingValue(notifier)).Instance;
        var cut = Render<SendTaxStudent>(p => p.Add(x => x.TaxStudentProcessId, 5).Add(x => x.TaxType, "T2202").Add(x => x.ProgressRef, progress).AddCascadingValue(notifier));

        cut.WaitForAssertion(() => cut.Find("form").Submit());
        cut.WaitForAssertion(() => Assert.Equal("FAILED_TO_SAVE_CONFIGURATIONS", notifier.GetNotificationText()));
        // The send button then fails the same way and shows its own message.
        Button(cut, Text("SEND_TAX_SLIPS_TO_STUDENTS")).Click();
        cut.WaitForAssertion(() => Assert.Equal("Failed to send tax slips. Try again or contact support.", notifier.GetNotificationText()));
        // Process 5 is read three times in all; counting these GETs shows the step loading again
        // after the failures, not just once.
        cut.WaitForAssertion(() => Assert.Equal(3, Sent(HttpMethod.Get).Count(r => r.Path == $"{Processes}/5")));
    }

    [Fact]
    public void A_process_save_refused_with_an_empty_body_is_reported()
    {
        Api.Respond($"{Processes}/Type/T2202/Current", null!);
        // Only the POST to the processes route is refused; AbsolutePath ignores any query string,
        // and the page's other requests still go through.
        RefuseWhere(r => r.Method == HttpMethod.Post && r.RequestUri!.AbsolutePath == Processes);
        var notifier = Render<NotificationComponent>().Instance;

        var cut = Render<T2202Processing>(p => p.AddCascadingValue(notifier));
        FillNewT2202Process(cut);
        cut.FindAll("form")[1].Submit();

        cut.WaitForAssertion(() => Assert.Equal("Failed to create/update process.", notifier.GetNotificationText()));
    }

    [Fact]
    public void Generating_slip_data_refused_with_an_empty_body_is_reported()
    {
        Api.Respond("/api/AcademicsAPI/Students/Query", new DataEnvelope<StudentQueryResponseModel>());
        // Every PUT is refused; both actions below end in a failure notice.
        RefuseWhere(r => r.Method == HttpMethod.Put);
        var notifier = Render<NotificationComponent>().Instance;
        // This progress instance gets no cascaded notifier; only the step component's failures are
        // read.
        var progress = Render<TaxStudentProcessProgress>(p => p.Add(x => x.TaxStudentProcessId, 5)).Instance;
        var cut = Render<GenerateTaxStudentData>(p => p.Add(x => x.TaxStudentProcessId, 5).Add(x => x.TaxType, "T2202").Add(x => x.ProgressRef, progress).AddCascadingValue(notifier));

        // Auto select runs first and generate second; each assertion checks the message of the
        // action just taken.
        cut.WaitForAssertion(() => Button(cut, "Auto Select Students").Click());
        cut.WaitForAssertion(() => Assert.Equal("Failed to auto generate the student data.", notifier.GetNotificationText()));
        Button(cut, Text("GENERATE_TAX_SLIPS")).Click();
        cut.WaitForAssertion(() => Assert.Equal("FAILED_TO_GENERATE_THE_STUDENT_DATA", notifier.GetNotificationText()));
    }

    [Fact]
    public void A_T2202_slip_lists_its_sessions_by_start_month_and_sends_them_back_on_update()
    {
        // The sessions are given out of order: Winter starts 202601 and Fall 202509.
        var calculation = new T2202StudentTaxCalculationJsonModel
        {
            StudentSessions =
            [
                new T2202StudentSessionModel { TermName = "Winter", StartYearMonth = "202601", EndYearMonth = "202604" },
                new T2202StudentSessionModel { TermName = "Fall", StartYearMonth = "202509", EndYearMonth = "202512" },
            ]
        };
        var slip = new TaxStudentModel
        {
            Id = 9,
            StudentDemographicJson = JsonSerializer.Serialize(new T2202StudentDemographicJsonModel { GivenName = "Ana" }),
            StudentTaxCalculationJson = JsonSerializer.Serialize(calculation)
        };
        // Process 5 is answered with an empty JSON object as its information, enough for the form
        // to load.
        Api.Respond($"{Processes}/5", new TaxStudentProcessModel { Id = 5, TaxProcessInformationJson = "{}" });
        // Set by the form's update callback to the calculation JSON it sends back.
        string? saved = null;

        var cut = RenderPage<T2202TaxStudentForm>(p => p
            .Add(x => x.TaxStudentProcessId, 5)
            .Add(x => x._entity, slip)
            .Add(x => x.EventCallbackSetStudentTaxCalculation, (string json) => saved = json));
        // Sorting by StartYearMonth as text puts "202509" before "202601", so Fall is numbered
        // Session 1 and Winter Session 2.
        cut.WaitForAssertion(() => Assert.True(cut.Markup.IndexOf("Session 1 : Fall") < cut.Markup.IndexOf("Session 2 : Winter")));
        Button(cut, "Update").Click();

        // Read straight after the click, as the callback has run by then; the sessions come back
        // in the sorted order, Fall and then Winter.
        var sessions = JsonSerializer.Deserialize<T2202StudentTaxCalculationJsonModel>(saved!)!.StudentSessions;
        Assert.Equal(["Fall", "Winter"], sessions.Select(s => s.TermName));
    }

    [Fact]
    public void The_1098T_summary_is_read_for_the_chosen_filer_codes()
    {
        // Two campuses share TCC number T1, with taxpayers 11 and 12; T2 has taxpayer 21.
        Api.Respond("/api/SystemConfigurationAPI/Campuses/ReportingInfo1098T", new[]
        {
            new Campus1098TReportingModel { TccNumber = "T1", TaxpayerId = "11" },
            new Campus1098TReportingModel { TccNumber = "T1", TaxpayerId = "12" },
            new Campus1098TReportingModel { TccNumber = "T2", TaxpayerId = "21" },
        });

        var cut = RenderPage<Ten98TProcessing>();
        // Index 0 of the first select picks T1. The second select then lists T1's taxpayers, 11
        // and 12, and index 1 picks 12, which the summary request carries in its query.
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("select").Count));
        cut.FindAll("select")[0].Change("0");
        cut.FindAll("select")[1].Change("1");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Get),
            r => r.Path == "/api/StudentAccountsAPI/Form1098TProcess/SummaryReport/2023?tccNumber=T1&taxpayerId=12"));
    }

    [Fact]
    public void The_1098T_filer_codes_are_offered_once_each_and_only_when_set()
    {
        // T1 appears twice, and one campus has no TCC number.
        Api.Respond("/api/SystemConfigurationAPI/Campuses/ReportingInfo1098T", new[]
        {
            new Campus1098TReportingModel { TccNumber = "T1", TaxpayerId = "11" },
            new Campus1098TReportingModel { TccNumber = "T1", TaxpayerId = "12" },
            new Campus1098TReportingModel { TccNumber = null, TaxpayerId = "13" },
        });

        var cut = RenderPage<Ten98TProcessing>();

        // The option valued -1 is set aside; the rest must be T1 alone, listed once, with the null
        // code left out.
        cut.WaitForAssertion(() => Assert.Equal(["T1"], cut.FindAll("select")[0].QuerySelectorAll("option[value]")
            .Where(o => o.GetAttribute("value") != "-1").Select(o => o.TextContent.Trim())));
    }
}
