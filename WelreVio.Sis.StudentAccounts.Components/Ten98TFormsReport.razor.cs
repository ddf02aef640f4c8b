/*
 * Shows the statement report for one tax year in a single card, with no notification options.
 * OnInitializedAsync loads the user's preferences and keeps the default institution id.
 * OnParametersSet then joins that id with TaxYear, TaxpayerId, TccNumber and a tenant of 1 into
 * the dictionary that BuildRenderTree hands to the report viewer.
 */
namespace WelreVio.Sis.StudentAccounts.Components
{

    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Models.Enrollment;
    using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
    using WelreVio.Sis.WebApp.Shared.Services;
    using WelreVio.Web.Shared.Framework;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.Extensions.Localization;
    using System.Net.Http.Json;
    using Telerik.Blazor.Components;


    /// <summary>
    /// Read-only view of the statement report for a tax year, with no notification options.
    /// </summary>
    public class Ten98TFormsReport : ComponentBase
    {

        [Parameter]
        public int TaxYear { get; set; }
        [Parameter]
        public string TaxpayerId { get; set; }
        [Parameter]
        public string TccNumber { get; set; }
        [Inject]
        private IUserProfileService UserProfileService { get; set; }
        [Inject]
        private NavigationManager _navigationManager { get; set; }
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        private Dictionary<string, object> reportParameters { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Held as object so it can go straight into the parameter dictionary. It stays null until
        /// the preferences have loaded.
        /// </summary>
        private object institutionId;

        /// <summary>
        /// The report parameters are built only after the user's preferences load, so the viewer is
        /// given an empty dictionary until this completes.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var userPreferences = await UserProfileService.GetPreferencesAsync();

            // When DefaultInstitutionId has no value, GetValueOrDefault stores its type's default
            // value (0 for a number) rather than null.
            institutionId = userPreferences.DefaultInstitutionId.GetValueOrDefault();
        }

        /// <summary>
        /// Runs again on every parameter change and replaces the whole dictionary, so the viewer
        /// receives a new instance holding the current values.
        /// </summary>
        protected override void OnParametersSet()
        {
            // For example, TaxYear 2023 with default institution 5 gives InstitutionId 5, TenantId
            // 1, TaxYear 2023, and the two numbers as they were passed in.
            reportParameters = new Dictionary<string, object>
            {
                { "InstitutionId", institutionId } ,
                { "TenantId",1 },
                { "TaxpayerId",TaxpayerId },
                { "TccNumber",TccNumber },
                {"TaxYear",TaxYear }
            };
        }

        /// <summary>
        /// A single card headed "&lt;TaxYear&gt; &lt;title&gt;" that hosts the report viewer. The
        /// sequence numbers run 0 to 17 with no region, so each must stay unique in this method.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pt-4");
            builder.OpenComponent<TelerikCard>(2);
            // The card's content is a lambda, so TaxYear and reportParameters are read when the
            // card renders its child content, not when this method runs.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<CardHeader>(4);
                cardBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.OpenElement(6, "span");
                    headerBuilder.AddAttribute(7, "class", "h6");
                    headerBuilder.AddContent(8, TaxYear);
                    headerBuilder.AddContent(9, " ");
                    headerBuilder.AddContent(10, (string)_loc["T_FORMS"]);
                    headerBuilder.CloseElement();
                }));
                cardBuilder.CloseComponent();
                cardBuilder.OpenComponent<CardBody>(11);
                cardBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(bodyBuilder =>
                {
                    bodyBuilder.OpenComponent<StudentFirstReportViewerComponent>(13);
                    bodyBuilder.AddComponentParameter(14, "ReportName", "studentaccounts/Form1098TReport.trdp");
                    bodyBuilder.AddComponentParameter(15, "ApiServiceName", "Reports");
                    bodyBuilder.AddComponentParameter(16, "ReportParameterValue", 0);
                    // Passes the current dictionary reference, the one OnParametersSet last built.
                    bodyBuilder.AddComponentParameter(17, "MultipleParameters", reportParameters);
                    bodyBuilder.CloseComponent();
                }));
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
