/*
 * Renders a tax-form page as a Blazor component built in code. One card holds a notification form
 * bound to Model, and a second card shows a report viewer for the same form report.
 * OnParametersSet rebuilds reportParameters from the TaxYear, TccNumber and TaxpayerId parameters,
 * and both the viewer and GenerateIndividualReports read that one dictionary. OnInitializedAsync
 * loads the email definitions that feed the template combo box and fetches summary rows from the
 * student accounts API. A valid submit of the form posts the report path and parameters to the
 * reports API.
 */
namespace WelreVio.Sis.StudentAccounts.Components
{

    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Models.Communication;
    using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
    using WelreVio.Sis.WebApp.Shared.Services;
    using WelreVio.Web.Shared.Framework;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.Extensions.Localization;
    using System.Linq.Expressions;
    using System.Net.Http.Json;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;


    public class Ten98TFormsGenerator : ComponentBase
    {

        [Parameter]
        public int TaxYear { get; set; }
        [Parameter]
        public string TaxpayerId { get; set; }
        [Parameter]
        public string TccNumber { get; set; }
        [Inject]
        private NavigationManager _navigationManager { get; set; }
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// Bound to the TelerikForm as its model. Every checkbox, combo box and text item reads its
        /// value from here and writes back through a ValueChanged callback or the form's own
        /// editor.
        /// </summary>
        private Form1098TModel Model { get; set; } = new Form1098TModel();

        [Inject]
        private WelreVio.Sis.WebApp.Shared.Services.Communication.IEmailDefinitionsService _emailDefinitionService { get; set; }

        /// <summary>
        /// Starts empty and is replaced once OnInitializedAsync gets the list. The email template
        /// combo box uses it as Data, with Id as the value and Name as the shown text.
        /// </summary>
        private List<WelreVio.Sis.WebApp.Shared.Models.Communication.EmailDefinitionListModel> _emailDefinitionList { get; set; } = new List<WelreVio.Sis.WebApp.Shared.Models.Communication.EmailDefinitionListModel>();
        /// <summary>
        /// Read by both the POST in GenerateIndividualReports and the viewer's MultipleParameters,
        /// so the two get the same values. It starts empty until OnParametersSet fills it.
        /// </summary>
        private Dictionary<string, object> reportParameters { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Rebuilt whenever the parameters are set, so both the preview and the generate call read
        /// the same dictionary for the year and numbers currently passed in.
        /// </summary>
        protected override void OnParametersSet()
        {
            // InstitutionId and TenantId are fixed at 1 here, while TaxYear, TccNumber and
            // TaxpayerId come from the component parameters as they currently stand.
            reportParameters = new Dictionary<string, object>
            {
                { "InstitutionId",1 },
                { "TenantId",1 },
                { "TccNumber",TccNumber },
                { "TaxpayerId",TaxpayerId},
                {"TaxYear",TaxYear }
            };
        }
        protected override async Task OnInitializedAsync()
        {

            // Blazor can render once while this await is pending, so the combo box may first show
            // the empty initial list. OnParametersSet, which fills the report dictionary, runs
            // only after this method's task completes.
            _emailDefinitionList = await _emailDefinitionService.GetListAsync();

            using var httpClient = _httpClientFactory.CreateClient("StudentAccountsAPI");

            // TaxYear goes into the path, and TccNumber and TaxpayerId go into the query string as
            // they stand, the same values the report dictionary holds.
            var personResults = await httpClient.GetFromJsonAsync<List<Form1098TStudentModel>>($"Form1098TProcess/SummaryReport/{TaxYear}?tccNumber={TccNumber}&taxpayerId={TaxpayerId}");

            foreach (var item in personResults)
            {


            }

        }

        /// <summary>
        /// Runs as the form's OnValidSubmit handler, so it fires only after the form validates. It
        /// sends the request and does not read the response.
        /// </summary>
        async Task GenerateIndividualReports()
        {
            var httpClient = _httpClientFactory.CreateClient("Reports");

            // The report path equals the viewer's ReportName, and Parameters is the shared
            // dictionary. The stored report therefore comes from the same report and values as the
            // preview, and through the same named Reports service.
            await httpClient.PostAsJsonAsync($"api/PdfReports/StoredReports", new { ReportPath = "studentaccounts/Form1098TReport.trdp", Parameters = reportParameters });

        }

        /// <summary>
        /// Sequence numbers are fixed literals so the diff can match frames between renders. The
        /// second card sits inside the div opened at sequence 3, which is itself inside the outer
        /// pt-4 div.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pt-4");
            RenderCard(builder, 2, _loc["T_FORMS_GENERATION_AND_DISTRIBUTION"], RenderNotificationForm);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "pt-4");
            RenderCard(builder, 5, _loc["T_FORM_PREVIEW"], RenderReportViewer);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Opening a region at sequence lets the inner numbers restart at 0 on each call, so the
        /// two cards built by BuildRenderTree do not clash.
        /// </summary>
        private void RenderCard(RenderTreeBuilder builder, int sequence, string title, RenderFragment body)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikCard>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<CardHeader>(2);
                cardBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.OpenElement(4, "span");
                    headerBuilder.AddAttribute(5, "class", "h6");
                    // The header reads the tax year, a space, then the localized title.
                    headerBuilder.AddContent(6, TaxYear);
                    headerBuilder.AddContent(7, " ");
                    headerBuilder.AddContent(8, title);
                    headerBuilder.CloseElement();
                }));
                cardBuilder.CloseComponent();
                cardBuilder.OpenComponent<CardBody>(9);
                // The caller's fragment becomes the CardBody content, so RenderNotificationForm or
                // RenderReportViewer renders inside the card.
                cardBuilder.AddAttribute(10, "ChildContent", body);
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void RenderNotificationForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikForm>(0);
            builder.AddComponentParameter(1, "Model", (object)Model);
            // The items and the submit button are passed as fragments, so the methods below build
            // them each time the form renders.
            builder.AddAttribute(2, "FormItems", (RenderFragment)RenderFormItems);
            builder.AddAttribute(3, "FormButtons", (RenderFragment)RenderFormButtons);
            // The callback's receiver is this component, so it re-renders once
            // GenerateIndividualReports finishes. The EditContext argument is not passed on to the
            // method.
            builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, GenerateIndividualReports));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds three notification choices. Each is a checkbox followed by a detail item whose
        /// Enabled flag is the same Model value: email with the template picker, web message with
        /// its text, and SMS with its text.
        /// </summary>
        private void RenderFormItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormGroup>(0);
            builder.AddComponentParameter(1, "LabelText", (string)_loc["STUDENT_NOTIFICATION"]);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(groupBuilder =>
            {
                // Each call gets its own region sequence, 3 to 8, so the fixed numbers inside the
                // helpers can repeat without clashing.
                RenderCheckBoxItem(groupBuilder, 3, "NotifyViaEmail", "sendemail", "SEND_EMAIL",
                    "EMAIL_WILL_BE_SENT_TO_THE_STUDENT_S_SCHOOL_EMAIL_ADDRESS",
                    Model.NotifyViaEmail, value => Model.NotifyViaEmail = value, () => Model.NotifyViaEmail);
                RenderEmailTemplateItem(groupBuilder, 4);
                RenderCheckBoxItem(groupBuilder, 5, "NotifyViaWebMessage", "webmsg", "POST_WEB_MESSAGE",
                    "MESSAGE_WILL_SHOW_ON_STUDENT_PORTAL_UNDER_NOTIFICATIONS",
                    Model.NotifyViaWebMessage, value => Model.NotifyViaWebMessage = value, () => Model.NotifyViaWebMessage);
                RenderMessageTextItem(groupBuilder, 6, "WebMessageText", Model.NotifyViaWebMessage);
                RenderCheckBoxItem(groupBuilder, 7, "NotifyViaTextMessage", "smstext", "SEND_SMS_TEXT",
                    "WILL_ONLY_SEND_SMS_TEXT_IF_THE_STUDENT_HAS_SUBSCRIBED",
                    Model.NotifyViaTextMessage, value => Model.NotifyViaTextMessage = value, () => Model.NotifyViaTextMessage);
                RenderMessageTextItem(groupBuilder, 8, "SmsMessageText", Model.NotifyViaTextMessage);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// value is the current Model flag and setValue writes it back. valueExpression names the
        /// same property so the form can tie validation to it.
        /// </summary>
        private void RenderCheckBoxItem(RenderTreeBuilder builder, int sequence, string field, string id, string labelKey, string hintKey,
            bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            builder.AddComponentParameter(1, "Field", field);
            builder.AddComponentParameter(2, "LabelText", (string)_loc[labelKey]);
            builder.AddAttribute(3, "Template", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<TelerikCheckBox<bool>>(4);
                itemBuilder.AddComponentParameter(5, "Id", id);
                itemBuilder.AddComponentParameter(6, "Value", value);
                // Because this component is the receiver, a change re-renders it. RenderFormItems
                // then runs again, and the detail items pick up the new Enabled value.
                itemBuilder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
                itemBuilder.AddComponentParameter(8, "ValueExpression", valueExpression);
                itemBuilder.CloseComponent();
                itemBuilder.OpenElement(9, "label");
                itemBuilder.AddAttribute(10, "for", id);
                itemBuilder.AddContent(11, (string)_loc[labelKey]);
                itemBuilder.CloseElement();
                itemBuilder.AddMarkupContent(12, "<br>");
                itemBuilder.OpenElement(13, "small");
                itemBuilder.AddContent(14, (string)_loc[hintKey]);
                itemBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void RenderEmailTemplateItem(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            // Enabled follows NotifyViaEmail, so the template picker is usable only while the
            // email box is checked.
            builder.AddComponentParameter(1, "Enabled", Model.NotifyViaEmail);
            builder.AddComponentParameter(2, "Field", "EmailTemplateId");
            builder.AddComponentParameter(3, "LabelText", (string)_loc["EMAIL_TEMPLATE"]);
            builder.AddAttribute(4, "Template", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenElement(5, "label");
                itemBuilder.AddAttribute(6, "for", "emailtemplate");
                itemBuilder.AddContent(7, (string)_loc["EMAIL_TEMPLATE"]);
                itemBuilder.CloseElement();
                itemBuilder.OpenComponent<TelerikComboBox<EmailDefinitionListModel, int>>(8);
                itemBuilder.AddComponentParameter(9, "ValueField", "Id");
                itemBuilder.AddComponentParameter(10, "TextField", "Name");
                itemBuilder.AddComponentParameter(11, "Data", _emailDefinitionList);
                itemBuilder.AddComponentParameter(12, "Value", Model.EmailTemplateId);
                // Model.EmailTemplateId holds the Id of the chosen email definition, as the combo
                // box is typed to int values.
                itemBuilder.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Model.EmailTemplateId = value));
                itemBuilder.AddComponentParameter(14, "ValueExpression", (Expression<Func<int>>)(() => Model.EmailTemplateId));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// No Template is given, so the FormItem builds its own text area editor for the Model
        /// member named by field. The enabled value comes from the matching notify flag.
        /// </summary>
        private void RenderMessageTextItem(RenderTreeBuilder builder, int sequence, string field, bool enabled)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            builder.AddComponentParameter(1, "Enabled", enabled);
            builder.AddComponentParameter(2, "EditorType", (FormEditorType?)FormEditorType.TextArea);
            builder.AddComponentParameter(3, "Field", field);
            builder.AddComponentParameter(4, "LabelText", (string)_loc["MESSAGE_TEXT"]);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The only button is a submit labeled with the PREVIEW key. Pressing it validates the form
        /// and, if the form is valid, runs GenerateIndividualReports.
        /// </summary>
        private void RenderFormButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikButton>(0);
            builder.AddComponentParameter(1, "ButtonType", ButtonType.Submit);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(buttonBuilder =>
                buttonBuilder.AddContent(3, (string)_loc["PREVIEW"])));
            builder.CloseComponent();
        }

        private void RenderReportViewer(RenderTreeBuilder builder)
        {
            builder.OpenComponent<StudentFirstReportViewerComponent>(0);
            builder.AddComponentParameter(1, "ReportName", "studentaccounts/Form1098TReport.trdp");
            builder.AddComponentParameter(2, "ApiServiceName", "Reports");
            // ReportParameterValue is passed as 0, while the actual values reach the viewer
            // through MultipleParameters.
            builder.AddComponentParameter(3, "ReportParameterValue", 0);
            builder.AddComponentParameter(4, "MultipleParameters", reportParameters);
            builder.CloseComponent();
        }
    }
}
