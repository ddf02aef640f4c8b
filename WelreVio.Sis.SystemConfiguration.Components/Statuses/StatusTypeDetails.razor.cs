/*
 * Shows and saves the settings of one status type: whether it is customized, which status types
 * may follow it and which institutions are excluded from it. OnInitializedAsync loads the full
 * status type and institution lists, then, for a nonzero id, takes the entity from the loaded list
 * and fetches its current next-status and excluded-institution ids. The render methods bind a form
 * switch and two multiselects to the entity and to those two id lists. SaveItem sends all three
 * values to the statuses service when the form submits valid. A cascaded read-only flag disables
 * the form and adds a Close button, and both cancel and close navigate one level up without
 * saving.
 */
#pragma warning disable 1591

namespace WelreVio.Sis.SystemConfiguration.Components.Statuses
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.Net.Http;
    using System.Threading.Tasks;
    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Extensions;
    using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
    using WelreVio.Sis.WebApp.Shared.Services;
    using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
    using WelreVio.Web.Shared.Framework;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.Extensions.Localization;
    using Microsoft.JSInterop;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;
    using Telerik.FontIcons;

    public class StatusTypeDetails : ComponentBase
    {
        [Inject] private IJSRuntime _jsRuntime { get; set; } = default!;

        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

        [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = default!;

        [Inject] private IInstitutionsService _institutionService { get; set; } = default!;

        [Inject] private IStatusesService _statusService { get; set; } = default!;

        [Inject] private NavigationManager _navigationManager { get; set; } = default!;

        /// <summary>
        /// When true, the fieldset is disabled, the switch and both multiselects are turned off,
        /// and a separate Close button is rendered below the form.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; }

        /// <summary>
        /// Zero means no existing record: nothing per-id is fetched, and the value is still passed
        /// unchanged to UpdateStatusType on save.
        /// </summary>
        [Parameter] public int id { get; set; }

        [Parameter] public EventCallback OnFormClosing { get; set; }

        [CascadingParameter] public NotificationComponent notifier { get; set; } = default!;

        /// <summary>
        /// Form model; replaced in OnInitializedAsync, so this initial instance only serves a
        /// render that happens while loading is still being awaited.
        /// </summary>
        private StatusTypeModel _entity { get; set; } = new StatusTypeModel();

        /// <summary>
        /// Overwritten by the reference capture in BuildRenderTree with the form instance actually
        /// rendered.
        /// </summary>
        private TelerikForm _form { get; set; } = new TelerikForm();

        /// <summary>
        /// Offered as choices in the next-status multiselect, and searched by id when an existing
        /// entity is loaded.
        /// </summary>
        private List<StatusTypeModel> statusTypes { get; set; } = new List<StatusTypeModel>();

        private IEnumerable<InstitutionModel> _institutionList { get; set; } = new List<InstitutionModel>();

        /// <summary>
        /// Selected next status type ids, bound two-way to the multiselect and sent as they are on
        /// save.
        /// </summary>
        private List<int> nextStatusTypes { get; set; } = new List<int>();

        /// <summary>
        /// Selected excluded institution ids, bound the same way as nextStatusTypes.
        /// </summary>
        private List<int> excludedInstitutionIds { get; set; } = new List<int>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "fieldset");
            // Blazor omits a boolean attribute whose value is false, so the fieldset and the
            // native controls inside it are disabled only in read-only mode.
            builder.AddAttribute(1, "disabled", isReadonly);

            builder.OpenComponent<TelerikForm>(2);
            builder.AddAttribute(3, "Model", _entity);
            builder.AddAttribute(4, "Columns", 2);
            builder.AddAttribute(5, "ColumnSpacing", "20px");
            // OnValidSubmit fires only after data-annotation validation passes, so SaveItem's own
            // check covers only the rule between the switch and the two lists.
            builder.AddAttribute(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            builder.AddAttribute(7, "FormValidation", (RenderFragment)RenderFormValidation);
            builder.AddAttribute(11, "FormItems", (RenderFragment)RenderFormItems);
            builder.AddAttribute(72, "FormButtons", (RenderFragment)RenderFormButtons);
            // Runs after each render, keeping _form pointing at the live form component.
            builder.AddComponentReferenceCapture(76, reference => _form = (TelerikForm)reference);
            builder.CloseComponent();

            builder.CloseElement();

            // The Close button is added after the fieldset has been closed, so the disabled
            // fieldset does not disable it and read-only users can still leave.
            if (isReadonly)
            {
                builder.OpenElement(77, "div");
                builder.AddAttribute(78, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(79);
                builder.AddAttribute(80, "ButtonType", ButtonType.Button);
                builder.AddAttribute(81, "Icon", FontIcon.X);
                builder.AddAttribute(82, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                builder.AddAttribute(83, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(84, _loc["CLOSE"]);
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        private void RenderFormValidation(RenderTreeBuilder builder)
        {
            // The validator applies the attribute rules on StatusTypeModel, and the summary lists
            // their messages above the fields.
            builder.OpenComponent<DataAnnotationsValidator>(8);
            builder.CloseComponent();
            builder.OpenComponent<TelerikValidationSummary>(10);
            builder.CloseComponent();
        }

        private void RenderFormItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormGroup>(12);
            builder.AddAttribute(13, "LabelText", $"{_loc["STATUS"]} {_loc["CONFIGURATION"]}");
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(15);
                group.AddAttribute(16, "Field", "Name");
                group.AddAttribute(17, "LabelText", (string)_loc["NAME"]);
                // The name is always shown read-only, whatever isReadonly holds.
                group.AddAttribute(18, "Enabled", false);
                group.CloseComponent();

                group.OpenComponent<FormItem>(20);
                group.AddAttribute(21, "Field", "IsCustomized");
                group.AddAttribute(22, "LabelText", (string)_loc["IS_CUSTOMIZED"]);
                group.AddAttribute(23, "Template", (RenderFragment)(item =>
                {
                    item.OpenElement(24, "label");
                    item.AddAttribute(25, "for", "isactive");
                    item.AddContent(26, _loc["IS_CUSTOMIZED"]);
                    item.CloseElement();

                    item.OpenComponent<TelerikSwitch<bool>>(28);
                    item.AddAttribute(29, "Id", "isactive");
                    item.AddAttribute(30, "Enabled", !isReadonly);
                    item.AddAttribute(31, "Value", _entity.IsCustomized);
                    // Because the callback is created with this component as receiver, the
                    // component re-renders after the switch changes, which re-evaluates the
                    // Enabled conditions so both multiselects turn on or off at once.
                    item.AddAttribute(32, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { _entity.IsCustomized = value; }));
                    // ValueExpression lets the form's EditContext identify the bound field for
                    // validation and change tracking.
                    item.AddAttribute(33, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsCustomized));
                    item.CloseComponent();
                }));
                group.CloseComponent();

                group.OpenComponent<FormItem>(35);
                group.AddAttribute(36, "LabelText", (string)_loc["NEXT_STATUS_TYPE"]);
                // The FormItem and the multiselect inside it test the same condition: editable
                // only when not read-only and the status type is customized.
                group.AddAttribute(37, "Enabled", !isReadonly && _entity.IsCustomized);
                group.AddAttribute(38, "Template", (RenderFragment)(item =>
                {
                    item.OpenElement(39, "label");
                    item.AddAttribute(40, "for", "nextStatus");
                    item.AddContent(41, _loc["NEXT_STATUS_TYPE"]);
                    item.CloseElement();

                    item.OpenComponent<TelerikMultiSelect<StatusTypeModel, int>>(43);
                    item.AddAttribute(44, "Data", statusTypes);
                    item.AddAttribute(45, "ValueExpression", (Expression<Func<List<int>>>)(() => nextStatusTypes));
                    item.AddAttribute(46, "Id", "nextStatus");
                    item.AddAttribute(47, "Enabled", !isReadonly && _entity.IsCustomized);
                    item.AddAttribute(48, "Value", nextStatusTypes);
                    // The selection list is replaced with the one the multiselect hands back
                    // rather than edited in place.
                    item.AddAttribute(49, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, values => { nextStatusTypes = values; }));
                    item.AddAttribute(50, "TextField", "Name");
                    item.AddAttribute(51, "ValueField", "Id");
                    item.AddAttribute(52, "Width", "100%");
                    item.CloseComponent();
                }));
                group.CloseComponent();

                group.OpenComponent<FormItem>(54);
                group.AddAttribute(55, "LabelText", (string)_loc["EXCLUDED_INSTITUTIONS"]);
                group.AddAttribute(56, "Enabled", !isReadonly && _entity.IsCustomized);
                group.AddAttribute(57, "Template", (RenderFragment)(item =>
                {
                    item.OpenElement(58, "label");
                    item.AddAttribute(59, "for", "nextStatus");
                    item.AddContent(60, _loc["EXCLUDED_INSTITUTIONS"]);
                    item.CloseElement();

                    item.OpenComponent<TelerikMultiSelect<InstitutionModel, int>>(62);
                    item.AddAttribute(63, "Data", _institutionList);
                    item.AddAttribute(64, "ValueExpression", (Expression<Func<List<int>>>)(() => excludedInstitutionIds));
                    item.AddAttribute(65, "Id", "nextStatus");
                    item.AddAttribute(66, "Enabled", !isReadonly && _entity.IsCustomized);
                    item.AddAttribute(67, "Value", excludedInstitutionIds);
                    item.AddAttribute(68, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, values => { excludedInstitutionIds = values; }));
                    item.AddAttribute(69, "TextField", "Name");
                    item.AddAttribute(70, "ValueField", "Id");
                    item.AddAttribute(71, "Width", "100%");
                    item.CloseComponent();
                }));
                group.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderFormButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormButtonsComponent>(73);
            builder.AddAttribute(74, "isReadonly", isReadonly);
            builder.AddAttribute(75, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            builder.CloseComponent();
        }

        private void OnClear()
        {
            // Unsaved edits are dropped, since this handler only navigates away.
            _navigationManager.NavigateUpOneLevel();
        }

        protected override async Task OnInitializedAsync()
        {
            // Status types must load before the branch below, because an existing entity is looked
            // up in this list by id.
            statusTypes = await _statusService.GetStatusTypeListAsync(true);

            _institutionList = await _institutionService.GetListAsync();

            // With id 0 a fresh model with IsCustomized false is used, and both id lists keep
            // their empty initial values.
            if (id == 0)
            {
                _entity = new StatusTypeModel()
                {
                    IsCustomized = false,
                };
            }
            else
            {
                // Find returns null when no status type in the loaded list has this id. In that
                // case an empty model is used so the form and the switch still have an entity.
                _entity = statusTypes
                    .Find(x => x.Id == id) ?? new StatusTypeModel();

                // Both per-id lists are fetched only for an existing id and replace the empty
                // defaults.
                nextStatusTypes = await _statusService.GetNextStatusTypeListAsync(id);

                excludedInstitutionIds = await _statusService.GetStatusTypeExcludedInstitutionsListAsync(id);
            }
        }

        private async Task SaveItem()
        {
            // A customized status type needs at least one next status type or one excluded
            // institution. Example: IsCustomized true, nextStatusTypes [3], excludedInstitutionIds
            // [] passes, but two empty lists show an error and return without calling the service.
            // A non-customized type saves whatever the lists hold.
            if (_entity.IsCustomized && nextStatusTypes.Count == 0 && excludedInstitutionIds.Count == 0)
            {
                notifier.ShowError("STATUS_TYPE_REQUIRED_FIELDS");
                return;
            }

            // On true the user is sent one level up and a localized success message is shown; on
            // false the form stays open with its edits and an error appears.
            if (await _statusService.UpdateStatusType(id, _entity.IsCustomized, nextStatusTypes, excludedInstitutionIds))
            {
                _navigationManager.NavigateUpOneLevel();
                notifier.ShowSuccess(_loc["STATUS_SAVED"]);
            }
            else
            {
                notifier.ShowError("Save Failed");
            }
        }
    }
}
