/*
 * Builds a form page for queuing a 9010 batch run, with an institution combo box, start and end
 * date pickers and a status multi-select inside a card. The render tree is built by hand:
 * BuildRenderTree draws the card and hands the body to RenderForm, which delegates to
 * RenderFormItems and RenderFormButtons. OnInitializedAsync loads the user's institution
 * preference, the institution list and a name-sorted status list, then seeds _entity so the form
 * starts with valid-looking defaults. On a valid submit, HandleSubmit posts _entity to the batch
 * queue service, shows a success or error notification and returns to the 9010 list page.
 */
using System.Net;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Telerik.Blazor.Components;
using Telerik.Blazor;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.SPA.Pages.ReportTools;
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.StudentAccounts.Report9010
{
    /// <summary>
    /// Form page that queues a batch run of the 9010 report. Input lives in separate fields bound
    /// to the pickers, and is copied onto _entity whenever it changes and again on submit.
    /// </summary>
    [Layout(typeof(ReportLayout))]
    [Route("/reportingtools/9010/new")]
    public class Report9010Selection : ComponentBase
    {
        [Inject] private ISA9010ReportService _Sa9010ReportService { get; set; } = default!;
        [Inject] private IJSRuntime JsRuntime { get; set; } = default!;
        [Inject] private IStatusesService _statusService { get; set; } = default!;
        [Inject] IUserProfileService userProfileService { get; set; } = default!;
        [Inject] private IInstitutionsService institutionService { get; set; } = default!;
        [Inject] private NavigationManager _navigationManager { get; set; } = default!;
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
        /// <summary>
        /// Both dates start at the moment the component is constructed, so an untouched form
        /// submits the same value for start and end.
        /// </summary>
        public DateTime startDate { get; set; } = DateTime.Now;
        public DateTime endDate { get; set; } = DateTime.Now;
        /// <summary>
        /// Both date pickers share these bounds, so a date before 1990-01-01 cannot be chosen
        /// through the UI.
        /// </summary>
        public DateTime Min = new DateTime(1990, 1, 1, 8, 15, 0);
        /// <summary>
        /// With DateTime.MaxValue as the upper bound, the pickers impose no practical limit on
        /// future dates.
        /// </summary>
        public DateTime Max = DateTime.MaxValue;
        private List<InstitutionModel> institutions { get; set; } = new List<InstitutionModel>();
        private List<StatusModel> _statusList = new();

        /// <summary>
        /// This is not filled from the route template. It only gates the submit button, which is
        /// enabled while it is 0.
        /// </summary>
        [Parameter]
        public int id { get; set; }
        private TelerikForm FormRef { get; set; } = default!;
        /// <summary>
        /// This is supplied by an ancestor component. When it is true, the submit button is
        /// disabled.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; }
        /// <summary>
        /// This is supplied by an ancestor component, and HandleSubmit uses it for both the success
        /// and the failure message.
        /// </summary>
        [CascadingParameter] NotificationComponent notifier { get; set; } = default!;
        /// <summary>
        /// This is the combo box's bound value, seeded from the user's "Institution" preference in
        /// OnInitializedAsync.
        /// </summary>
        private int selectedInstitutionId { get; set; }
        /// <summary>
        /// The form validates this model, but the pickers bind to the page fields instead.
        /// Each picker change is copied onto this model so data-annotation checks see what is on
        /// screen now.
        /// </summary>
        private Report9010SelectionCriteriaModel _entity { get; set; } = new();
        /// <summary>
        /// This starts as null despite the default! initializer, so _entity.StudentStatuses is also
        /// null until the user picks a status.
        /// </summary>
        public List<int>? _selectedStatuses { get; set; } = default!;

        /// <summary>
        /// Blazor's diffing matches frames by these integer sequence numbers, so each call site
        /// must keep a fixed, distinct number across renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikCard>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(2);
                card.AddAttribute(3, "ChildContent", (RenderFragment)(header =>
                {
                    header.AddContent(4, _loc["9010_SELECTION"].Value);
                }));
                card.CloseComponent();
                card.AddMarkupContent(5, "\n    ");
                card.OpenComponent<CardBody>(6);
                // The method group becomes the body fragment, so the form is re-rendered inside
                // CardBody on each render of the card.
                card.AddAttribute(7, "ChildContent", (RenderFragment)RenderForm);
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikForm>(8);
            // Validation runs against _entity, not against the page fields the pickers display.
            builder.AddComponentParameter(9, "Model", (object)_entity);
            // The form raises this callback only after the DataAnnotationsValidator finds no
            // errors. Otherwise the validation summary lists the problems and nothing is posted.
            builder.AddComponentParameter(10, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            builder.AddAttribute(11, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(12);
                validation.CloseComponent();
                validation.AddMarkupContent(13, "\n                ");
                validation.OpenComponent<TelerikValidationSummary>(14);
                validation.CloseComponent();
            }));
            builder.AddAttribute(15, "FormItems", (RenderFragment)RenderFormItems);
            // The numbers jump from 15 to 80 and then to 94 because 16–79 are used in
            // RenderFormItems and 81–93 in RenderFormButtons, which keeps each literal in the tree
            // distinct.
            builder.AddAttribute(80, "FormButtons", (RenderFragment)RenderFormButtons);
            // This captures the rendered TelerikForm instance into FormRef after each render.
            builder.AddComponentReferenceCapture(94, value => FormRef = (TelerikForm)value);
            builder.CloseComponent();
        }

        private void RenderFormItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(16);
            builder.AddAttribute(17, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(18, "label");
                item.AddAttribute(19, "for", "selectedInst");
                item.AddContent(20, _loc["INSTITUTION"].Value);
                // The red asterisk is markup only. Whether the field is actually required depends
                // on the annotations on _entity's model.
                item.AddMarkupContent(21, "\n                            <i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>");
                item.CloseElement();
                item.AddMarkupContent(22, "\n                        ");
                item.OpenComponent<TelerikComboBox<InstitutionModel, int>>(23);
                item.AddComponentParameter(24, "Id", "selectedInst");
                item.AddComponentParameter(25, "Data", institutions);
                item.AddComponentParameter(26, "TextField", "Name");
                item.AddComponentParameter(27, "ValueField", "Id");
                // Value, ValueChanged and ValueExpression together stand in for @bind-Value. The
                // page field drives what is displayed.
                item.AddComponentParameter(28, "Value", selectedInstitutionId);
                // Picking the institution with Id 7 sets both selectedInstitutionId and
                // _entity.InstitutionId to 7, keeping display and validation in step.
                item.AddComponentParameter(29, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { selectedInstitutionId = value; _entity.InstitutionId = value; }));
                item.AddComponentParameter(30, "ValueExpression", (Expression<Func<int>>)(() => selectedInstitutionId));
                item.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(31, "\n                ");

            builder.OpenComponent<FormItem>(32);
            builder.AddAttribute(33, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(34, "label");
                item.AddAttribute(35, "for", "startDate");
                item.AddContent(36, _loc["REPORT_STARTDATE"].Value);
                item.AddMarkupContent(37, "\n                            <i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>");
                item.CloseElement();
                item.AddMarkupContent(38, "\n                        ");
                item.OpenComponent<TelerikDatePicker<DateTime>>(39);
                item.AddComponentParameter(40, "Id", "startDate");
                item.AddComponentParameter(41, "Format", "MM-dd-yyyy");
                item.AddComponentParameter(42, "Min", Min);
                item.AddComponentParameter(43, "Max", Max);
                item.AddComponentParameter(44, "Value", startDate);
                // Each date change is written to both the page field and _entity, so validation
                // sees the new start date on the next submit.
                item.AddComponentParameter(45, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => { startDate = value; _entity.StartDate = value; }));
                item.AddComponentParameter(46, "ValueExpression", (Expression<Func<DateTime>>)(() => startDate));
                item.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(47, "\n                ");

            builder.OpenComponent<FormItem>(48);
            builder.AddAttribute(49, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(50, "label");
                item.AddAttribute(51, "for", "endDate");
                item.AddContent(52, _loc["REPORT_ENDDATE"].Value);
                item.AddMarkupContent(53, "\n                            <i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>");
                item.CloseElement();
                item.AddMarkupContent(54, "\n                        ");
                item.OpenComponent<TelerikDatePicker<DateTime>>(55);
                item.AddComponentParameter(56, "Id", "endDate");
                item.AddComponentParameter(57, "Format", "MM-dd-yyyy");
                item.AddComponentParameter(58, "Min", Min);
                item.AddComponentParameter(59, "Max", Max);
                item.AddComponentParameter(60, "Value", endDate);
                // This mirrors the start-date handler, updating endDate and _entity.EndDate
                // together.
                item.AddComponentParameter(61, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => { endDate = value; _entity.EndDate = value; }));
                item.AddComponentParameter(62, "ValueExpression", (Expression<Func<DateTime>>)(() => endDate));
                item.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(63, "\n                ");

            builder.OpenComponent<FormItem>(64);
            builder.AddAttribute(65, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(66, "label");
                item.AddAttribute(67, "for", "status");
                item.AddContent(68, _loc["REPORT_STATUS"].Value);
                item.AddMarkupContent(69, "\n                            <i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>");
                item.CloseElement();
                item.AddMarkupContent(70, "\n                        ");
                item.OpenComponent<TelerikMultiSelect<StatusModel, int>>(71);
                item.AddComponentParameter(72, "Id", "status");
                item.AddComponentParameter(73, "TextField", "Name");
                item.AddComponentParameter(74, "ValueField", "Id");
                item.AddComponentParameter(75, "Data", _statusList);
                // Turning off AutoClose keeps the dropdown open, so several statuses can be ticked
                // in one go.
                item.AddComponentParameter(76, "AutoClose", false);
                item.AddComponentParameter(77, "Value", _selectedStatuses);
                // The page field and _entity.StudentStatuses end up referring to the same list
                // instance the multi-select passes in.
                item.AddComponentParameter(78, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, value => { _selectedStatuses = value; _entity.StudentStatuses = value; }));
                item.AddComponentParameter(79, "ValueExpression", (Expression<Func<List<int>>>)(() => _selectedStatuses!));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderFormButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikButton>(81);
            // For example, with id 5 or with a read-only cascade, the submit button renders
            // disabled and the form cannot be posted.
            builder.AddComponentParameter(82, "Enabled", !isReadonly && id == 0);
            builder.AddComponentParameter(83, "ThemeColor", "primary");
            builder.AddComponentParameter(84, "ButtonType", ButtonType.Submit);
            builder.AddAttribute(85, "ChildContent", (RenderFragment)(button =>
            {
                button.AddContent(86, _loc["SUBMIT"].Value);
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(87, "\n                ");
            builder.OpenComponent<TelerikButton>(88);
            builder.AddComponentParameter(89, "ThemeColor", "secondary");
            builder.AddComponentParameter(90, "ButtonType", ButtonType.Button);
            // A plain Button type keeps this from triggering form submission. It only navigates
            // back to the list.
            builder.AddComponentParameter(91, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClosePage));
            builder.AddAttribute(92, "ChildContent", (RenderFragment)(button =>
            {
                button.AddContent(93, _loc["CLOSE"].Value);
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // This asks for the stored "Institution" preference and falls back to "0" when none is
            // stored.
            var institutionPreference = await userProfileService.GetPreferenceAsync("Institution", "0");
            institutions = await institutionService.GetListAsync();
            
            // GetValueOrDefault yields 0 when GetIntValue returns no value, so no institution is
            // preselected in that case.
            selectedInstitutionId = institutionPreference.GetIntValue().GetValueOrDefault();
            // Seeding _entity here means a submit without touching any picker still validates and
            // posts the defaults shown on screen.
            _entity.InstitutionId = selectedInstitutionId;
            _entity.StartDate = startDate;
            _entity.EndDate = endDate;
            _entity.StudentStatuses = _selectedStatuses;

            var statusList = await _statusService.GetListAsync();
            // Sorting by Name orders the multi-select entries alphabetically.
            _statusList = statusList.OrderBy(o => o.Name).ToList();
            // This requests a re-render so the freshly loaded institution and status lists appear
            // in the pickers.
            StateHasChanged();
        }

        public void HandleClosePage()
        {
            _navigationManager.NavigateTo($"/reportingtools/9010", false, false);
        }

        private async Task HandleSubmit()
        {
            // The page fields are copied again right before posting, so _entity matches the
            // pickers even if a value changed without going through a ValueChanged handler.
            _entity.InstitutionId = selectedInstitutionId;
            _entity.StartDate = startDate;
            _entity.EndDate = endDate;
            _entity.StudentStatuses = _selectedStatuses;

            var result = await _Sa9010ReportService.Post9010BatchQueue(_entity);
            // Only HTTP 200 and 201 count as success. Any other status is treated as a failure.
            if (result.StatusCode == System.Net.HttpStatusCode.OK || result.StatusCode == System.Net.HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["9010_BATCH_SAVED"]);
            }
            else
            {
                // On failure, the raw response body becomes the detail text of the error
                // notification.
                var messageString = await result.Content.ReadAsStringAsync();
                notifier.ShowError("SAVE_FAILED", messageString);
            }
            // Navigation happens on both paths, so the user leaves the form after a failed save as
            // well.
            _navigationManager.NavigateTo("/reportingtools/9010", false, false);
            StateHasChanged();
        }
    }
}
