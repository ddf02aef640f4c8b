/*
 * Blazor page that starts a new academic standing evaluation batch, with its form built by hand
 * through RenderTreeBuilder instead of Razor markup. On init it loads the student group and
 * program lists and sets up the two evaluate-type options. The radio choice in
 * batchModel.EvaluateType decides whether the term picker or the program picker is drawn, and the
 * student group picker is always shown. A valid submit passes the four batchModel values to the
 * evaluation service, reads the created batch id from the JSON reply and navigates to that batch's
 * page. The _newBatchClicked flag swaps the buttons for a loader while the request runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Academics;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Academics.Components.AcademicStandingPolicies
{
    [Route("/academics/academicstanding/new")]
    public class AcademicStandingEvaluationNewBatch : ComponentBase
    {
        [Inject] private IProgramsService _programService { get; set; } = default!;
        [Inject] private IStudentGroupsService _studentGroupService { get; set; } = default!;
        [Inject] private IAcademicStandingEvaluationsService _AcademicStandingEvaluationService { get; set; } = default!;
        [Inject] private IUserProfileService _userProfileService { get; set; } = default!;
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
        [Inject] private NavigationManager _navigationManager { get; set; } = default!;
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = default!;

        /// <summary>
        /// Sequence numbers are fixed literals so the renderer's diff can match the same frames
        /// between renders. Each RenderFragment below restarts at 0 because it builds its own frame
        /// sequence.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");

            builder.OpenElement(2, "h4");
            builder.AddContent(3, _loc["ACADEMIC_STANDING_EVALUATION_SELECTION"].Value);
            builder.CloseElement();

            builder.OpenComponent<TelerikForm>(4);
            builder.AddComponentParameter(5, "Model", batchModel);
            // TelerikForm invokes this only after EditContext validation of batchModel succeeds,
            // so HandleSaveNewBatchClick never sees a submit the form rejected.
            builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSaveNewBatchClick));
            builder.AddComponentParameter(7, "FormItems", new RenderFragment(BuildFormItems));
            builder.AddComponentParameter(8, "FormButtons", new RenderFragment(BuildFormButtons));
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void BuildFormItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(0);
            builder.AddComponentParameter(1, "Template", new RenderFragment(BuildEvaluateTypeTemplate));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(2);
            builder.AddComponentParameter(3, "Template", new RenderFragment(BuildTermOrProgramTemplate));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(4);
            builder.AddComponentParameter(5, "Template", new RenderFragment(BuildStudentGroupTemplate));
            builder.CloseComponent();
        }

        private void BuildEvaluateTypeTemplate(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "p");
            builder.AddContent(1, _loc["ACADEMIC_STANDING_BATCH_MESSAGE"].Value);
            builder.CloseElement();

            builder.OpenComponent<SetupLabel>(2);
            builder.AddComponentParameter(3, "Route", "/settings/config/{instid}/academics/academicstandingpolicies");
            builder.AddComponentParameter(4, "Name", _loc["EVALUATE_ACADEMIC_STANDING_BY"].Value);
            builder.CloseComponent();

            // Value, ValueChanged and ValueExpression together stand in for @bind-Value. The
            // expression tells the EditContext which model field the input belongs to.
            Expression<Func<string>> evaluateTypeExpression = () => batchModel.EvaluateType;

            builder.OpenComponent<TelerikRadioGroup<SelectOptionModel, string>>(5);
            builder.AddComponentParameter(6, "Data", _evaluateTypes);
            builder.AddComponentParameter(7, "Layout", RadioGroupLayout.Horizontal);
            builder.AddComponentParameter(8, "TextField", "Name");
            builder.AddComponentParameter(9, "ValueField", "Code");
            builder.AddComponentParameter(10, "Value", batchModel.EvaluateType);
            builder.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<string>(this, value => batchModel.EvaluateType = value));
            builder.AddComponentParameter(12, "ValueExpression", evaluateTypeExpression);
            builder.CloseComponent();
        }

        private void BuildTermOrProgramTemplate(RenderTreeBuilder builder)
        {
            // While EvaluateType is still the initial empty string, neither branch matches and
            // this form item renders nothing until a type is picked.
            if (batchModel.EvaluateType == "T")
            {
                builder.OpenComponent<SetupLabel>(0);
                builder.AddComponentParameter(1, "Route", "/settings/config/{instid}/academics/terms");
                builder.AddComponentParameter(2, "Name", $"{_loc["TERM"]} *");
                builder.CloseComponent();

                // The term picker sends changes through HandleTermDropDownChange instead of
                // assigning TermId directly, so a selected value of 0 can be ignored there.
                builder.OpenComponent<TermOptionalComboBox>(3);
                builder.AddComponentParameter(4, "SelectedValueChanged", EventCallback.Factory.Create<int?>(this, HandleTermDropDownChange));
                // Inside this branch the condition is already true, so the picker is always
                // enabled when it is shown.
                builder.AddComponentParameter(5, "Enabled", batchModel.EvaluateType == "T");
                builder.AddComponentParameter(6, "ActiveOnly", true);
                builder.AddComponentParameter(7, "Width", "50%");
                builder.AddComponentParameter(8, "SelectedValue", batchModel.TermId);
                builder.CloseComponent();
            }

            // Switching from "T" to "P" hides the term picker but leaves TermId set, and the same
            // holds for ProgramId in the other direction. Both values still go to StartNew.
            if (batchModel.EvaluateType == "P")
            {
                builder.OpenComponent<SetupLabel>(9);
                builder.AddComponentParameter(10, "Route", "/settings/config/{instid}/academics/programs");
                builder.AddComponentParameter(11, "Name", $"{_loc["PROGRAM"]}");
                builder.CloseComponent();

                Expression<Func<int?>> programExpression = () => batchModel.ProgramId;

                builder.OpenComponent<TelerikComboBox<ProgramListModel, int?>>(12);
                // _programs stays null until RefreshDropdowns has finished, so the combo can
                // receive null data on an early render.
                builder.AddComponentParameter(13, "Data", _programs);
                builder.AddComponentParameter(14, "Enabled", batchModel.EvaluateType == "P");
                builder.AddComponentParameter(15, "Id", "program");
                builder.AddComponentParameter(16, "Placeholder", _loc["SELECT_A_PROGRAM"].Value);
                builder.AddComponentParameter(17, "Width", "50%");
                builder.AddComponentParameter(18, "TextField", "Name");
                builder.AddComponentParameter(19, "ValueField", "Id");
                builder.AddComponentParameter(20, "Value", batchModel.ProgramId);
                builder.AddComponentParameter(21, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => batchModel.ProgramId = value));
                builder.AddComponentParameter(22, "ValueExpression", programExpression);
                builder.CloseComponent();
            }
        }

        private void BuildStudentGroupTemplate(RenderTreeBuilder builder)
        {
            // The for attribute matches the combo's Id "studentgroup" below, tying the label to
            // the input.
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", "k-label k-form-label");
            builder.AddAttribute(2, "for", "studentgroup");
            builder.AddContent(3, _loc["STUDENT_GROUP"].Value);
            builder.AddContent(4, " (");
            builder.AddContent(5, _loc["OPTIONAL"].Value);
            builder.AddContent(6, ")");
            builder.CloseElement();

            Expression<Func<int?>> studentGroupExpression = () => batchModel.StudentGroupId;

            builder.OpenComponent<TelerikComboBox<StudentGroupListModel, int?>>(7);
            builder.AddComponentParameter(8, "Data", _studentGroups);
            builder.AddComponentParameter(9, "Id", "studentgroup");
            builder.AddComponentParameter(10, "Placeholder", _loc["SELECT_A_STUDENT_GROUP"].Value);
            builder.AddComponentParameter(11, "Width", "50%");
            builder.AddComponentParameter(12, "TextField", "Name");
            builder.AddComponentParameter(13, "ValueField", "Id");
            builder.AddComponentParameter(14, "Value", batchModel.StudentGroupId);
            builder.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => batchModel.StudentGroupId = value));
            builder.AddComponentParameter(16, "ValueExpression", studentGroupExpression);
            builder.CloseComponent();
        }

        private void BuildFormButtons(RenderTreeBuilder builder)
        {
            // While a submit is running, the buttons are replaced by a text and a loader, so the
            // user has no button to submit again or cancel mid-request.
            if (_newBatchClicked)
            {
                builder.OpenElement(0, "span");
                builder.AddContent(1, _loc["SUBMITTING_BATCH"].Value);
                // The non-breaking space keeps a gap between the text and the loader that HTML
                // whitespace collapsing would otherwise remove.
                builder.AddContent(2, " \u00A0");
                builder.CloseElement();

                builder.OpenComponent<TelerikLoader>(3);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<FormButtonsComponent>(4);
                builder.AddComponentParameter(5, "isReadonly", isReadonly);
                builder.AddComponentParameter(6, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelNewBatch));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// HandleSaveNewBatchClick dereferences this with the null-forgiving operator, so the page
        /// expects an ancestor to cascade a NotificationComponent.
        /// </summary>
        [CascadingParameter] public NotificationComponent? notifier { get; set; }
        [CascadingParameter] public bool isReadonly { get; set; }

        List<StudentGroupListModel> _studentGroups { get; set; } = new List<StudentGroupListModel>();
        List<ProgramListModel>? _programs { get; set; }
        List<SelectOptionModel> _evaluateTypes { get; set; } = new();

        /// <summary>
        /// Dropdown data is awaited first, so the first render happens while _evaluateTypes is
        /// still the empty list and the radio group has no options until this method completes.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await RefreshDropdowns();

            // evaluate types
            _evaluateTypes = new() {
                new SelectOptionModel { Code = "P", Name = _loc["PROGRAM"] } ,
                new SelectOptionModel { Code = "T", Name = _loc["TERM"] }
            };

        }
        private async Task RefreshDropdowns()
        {
            // The two service calls run one after the other, each awaited before the next starts.
            _studentGroups = await _studentGroupService.GetListAsync(true);
            _programs = await _programService.GetListAsync();
        }

        /// <summary>
        /// A value of 0 leaves TermId unchanged, while null and other values are stored. For
        /// example, with TermId 5, picking 0 keeps 5, picking 7 stores 7, and clearing the picker
        /// stores null.
        /// </summary>
        private void HandleTermDropDownChange(int? value)
        {
            if (value != 0)
            {
                batchModel.TermId = value;
            }
        }

        #region New Batch

        /// <summary>
        /// Form state for the batch request. EvaluateType holds "P" for program, "T" for term, or
        /// "" before a choice, and the nullable ids stay null until the matching picker sets them.
        /// </summary>
        class NewBatchModel
        {
            public string EvaluateType { get; set; } = "";

            public int? TermId { get; set; }

            public int? ProgramId { get; set; }

            public int? StudentGroupId { get; set; }
        }

        /// <summary>
        /// True from submit start until the request completes, and read by BuildFormButtons to show
        /// the loader.
        /// </summary>
        bool _newBatchClicked { get; set; }

        NewBatchModel batchModel { get; set; } = new();

        /// <summary>
        /// Sets the busy flag, sends the model's values to StartNew, and lets the notifier judge
        /// the response. Only an OK response whose parsed Data holds at least one item leads to
        /// navigation, using the first item's Id. Otherwise the page stays and the flag is cleared
        /// at the end.
        /// </summary>
        private async Task HandleSaveNewBatchClick()
        {
            _newBatchClicked = true;

            var response = await _AcademicStandingEvaluationService.StartNew(batchModel.EvaluateType, batchModel.TermId, batchModel.StudentGroupId, batchModel.ProgramId);

            if (await notifier!.IsOkResponse(response))
            {
                var content = await response!.Content.ReadAsStringAsync();
                // The cast picks the overload that takes JsonSerializerOptions, since a bare null
                // would also fit the JsonTypeInfo overload. Null means default options, so JSON
                // property names must match the CrudServiceResponse property names
                // case-sensitively.
                var deserialized = System.Text.Json.JsonSerializer.Deserialize<CrudServiceResponse>(content, (System.Text.Json.JsonSerializerOptions?)null);
                if (deserialized!.Data.Any())
                {
                    // Clearing the flag before NavigateTo keeps the form showing its buttons if
                    // the navigation does not replace the page right away.
                    _newBatchClicked = false;
                    _navigationManager.NavigateTo($"/academics/academicstanding/{deserialized!.Data.First().Id}");
                }
            }

            // Reached on every path that returns normally, including after navigation, a non-OK
            // response, or empty Data.
            _newBatchClicked = false;
        }

        void HandleCancelNewBatch()
        {
            // Cancel leaves the page without calling the evaluation service, so no batch is
            // created.
            _navigationManager.NavigateUpOneLevel();
        }
        #endregion
    }
}
