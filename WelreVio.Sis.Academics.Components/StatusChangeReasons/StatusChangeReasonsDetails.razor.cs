/*
 * Shows and edits one student status change reason (name, code, associated statuses and an active
 * flag) in a Telerik card and form. On initialization it loads every status for the multiselect.
 * When the id parameter is positive, it also fetches the existing reason through the
 * "AcademicsAPI" client and copies its statuses' ids into SelectedStatuses. The multiselect edits
 * only that id list, and SaveItem rebuilds entity.Statuses from it, then picks PUT or POST by
 * entity.Id. On success it navigates up a level; on failure it reports the response body. The
 * isReadonly cascading value disables the inputs and adds a separate close button.
 */
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.Academics.Components.StatusChangeReasons
{
    /// <summary>
    /// Represents the StatusChangesReason page.
    /// </summary>
    public class StatusChangeReasonsDetails : ComponentBase
    {
        #region --Properties, Fields--
        /// <summary>
        /// Service to get statuses from the database.
        /// </summary>
        [Inject]
        private IStatusesService _statusesService { get; set; }

        /// <summary>
        /// Service to get saved transfer institutions from the database.
        /// </summary>
        [Inject]
        private ITransferInstitutionsService _transferInstitutionService { get; set; }

        /// <summary>
        /// Provides navigation between the pages of the application.
        /// </summary>
        [Inject]
        private NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// Allows implementors to get text in the desired language by key.
        /// </summary>
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// An HttpClientFactory is a contract for implementations that can create HttpClient instances.
        /// </summary>
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        /// <summary>
        /// The entity for the page. Used to bind the form.
        /// </summary>
        private StudentStatusChangeReasonModel entity { get; set; } = new();

        /// <summary>
        /// The identifier corresponding to the StudentStatusChange which this component is displaying.
        /// </summary>
        [Parameter]
        public int id { get; set; }

        /// <summary>
        /// Every status returned by the statuses service, used as the multiselect's Data. It is
        /// null until OnInitializedAsync finishes, so a render that happens while that call is
        /// still awaiting passes a null list to the multiselect.
        /// </summary>
        private List<StatusModel> statusesList { get; set; }

        /// <summary>
        /// Ids of the statuses picked in the multiselect, kept apart from entity.Statuses, which
        /// holds StatusModel objects. The two are synchronized only in OnInitializedAsync (entity
        /// to list) and in SaveItem (list to entity). It starts empty, so a new reason begins with
        /// no statuses selected.
        /// </summary>
        private List<int> SelectedStatuses { get; set; } = new();

        /// <summary>
        /// CascadingParameter for communication between framework. This NotificationComponent is how we display success or failure from this pages actions.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// When true, the fieldset and the switch are disabled, FormButtonsComponent receives the
        /// flag, and a close button is rendered below the form. With no ancestor cascading a bool,
        /// it stays false and the form is editable.
        /// </summary>
        [CascadingParameter]
        public bool isReadonly { get; set; }

        #endregion
        #region --Overriden & Private Methods--
        /// <summary>
        /// Each numeric argument is a fixed sequence number that the renderer uses to match this
        /// render's tree against the previous one. Added calls need their own unused numbers, and
        /// existing numbers should not be reused or reordered, or the diff can pair up the wrong
        /// elements.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<style>\n    .mt-32 {\n        margin-top: 32px;\n    }\n</style>\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "pb-4");
            builder.OpenComponent<TelerikCard>(3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<CardHeader>(5);
                cardBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.AddMarkupContent(7, "<span title=\"Close\" style=\"float: right; cursor: pointer;\"><i class=\"fal fa-2x fa-window-close\"></i></span>\n            ");
                    headerBuilder.OpenElement(8, "span");
                    headerBuilder.AddContent(9, _loc["STATUS_CHANGE_REASON"].Value);
                    headerBuilder.CloseElement();
                }));
                cardBuilder.CloseComponent();
                cardBuilder.AddMarkupContent(10, "\n        ");
                cardBuilder.OpenComponent<CardBody>(11);
                cardBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(bodyBuilder =>
                {
                    bodyBuilder.OpenElement(13, "fieldset");
                    // Blazor writes a boolean attribute only when its value is true, so a false
                    // isReadonly leaves the fieldset without a disabled attribute.
                    bodyBuilder.AddAttribute(14, "disabled", isReadonly);
                    bodyBuilder.OpenComponent<TelerikForm>(15);
                    bodyBuilder.AddComponentParameter(16, "Model", entity);
                    bodyBuilder.AddComponentParameter(17, "Columns", 1);
                    // SaveItem runs only after validation of entity succeeds. The selected
                    // statuses live outside the model until SaveItem copies them in.
                    bodyBuilder.AddComponentParameter(18, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
                    bodyBuilder.AddAttribute(19, "FormItems", (RenderFragment)(itemsBuilder =>
                    {
                        itemsBuilder.OpenComponent<FormGroup>(20);
                        itemsBuilder.AddComponentParameter(21, "LabelText", _loc["DETAILS"].Value);
                        itemsBuilder.AddComponentParameter(22, "Columns", 2);
                        itemsBuilder.AddComponentParameter(23, "ColumnSpacing", "20px");
                        itemsBuilder.AddAttribute(24, "ChildContent", (RenderFragment)(groupBuilder =>
                        {
                            groupBuilder.OpenComponent<FormItem>(25);
                            // FormItem binds by property name, so this string must match a
                            // property on StudentStatusChangeReasonModel. Renaming the property
                            // breaks the binding without a compile error.
                            groupBuilder.AddComponentParameter(26, "Field", "Name");
                            groupBuilder.AddComponentParameter(27, "LabelText", _loc["NAME"].Value);
                            groupBuilder.CloseComponent();
                            groupBuilder.AddMarkupContent(28, "\n                            ");
                            groupBuilder.OpenComponent<FormItem>(29);
                            groupBuilder.AddComponentParameter(30, "Field", "Code");
                            groupBuilder.AddComponentParameter(31, "LabelText", _loc["CODE"].Value);
                            groupBuilder.CloseComponent();
                            groupBuilder.AddMarkupContent(32, "\n                            ");
                            groupBuilder.OpenComponent<FormItem>(33);
                            groupBuilder.AddComponentParameter(34, "Field", "Statuses");
                            groupBuilder.AddComponentParameter(35, "LabelText", _loc["ASSOCIATED_STATUSES"].Value);
                            // A template replaces the default editor so that the multiselect binds
                            // to the id list in SelectedStatuses instead of the model's Statuses
                            // objects.
                            groupBuilder.AddAttribute(36, "Template", (RenderFragment)(statusesBuilder =>
                            {
                                statusesBuilder.OpenElement(37, "label");
                                statusesBuilder.AddAttribute(38, "for", "statuses");
                                statusesBuilder.AddAttribute(39, "class", "k-label k-form-label");
                                statusesBuilder.AddContent(40, _loc["ASSOCIATED_STATUSES"].Value);
                                statusesBuilder.CloseElement();
                                statusesBuilder.AddMarkupContent(41, "\n                                        ");
                                statusesBuilder.OpenComponent<TelerikMultiSelect<StatusModel, int>>(42);
                                statusesBuilder.AddComponentParameter(43, "Id", "statuses");
                                statusesBuilder.AddComponentParameter(44, "TextField", "Name");
                                statusesBuilder.AddComponentParameter(45, "ValueField", "Id");
                                statusesBuilder.AddComponentParameter(46, "Data", statusesList);
                                statusesBuilder.AddComponentParameter(47, "Value", SelectedStatuses);
                                // ValueChanged and ValueExpression together do the work of a
                                // two-way bind. The callback is created with this component as
                                // receiver, so assigning the new list also triggers a re-render
                                // here.
                                statusesBuilder.AddComponentParameter(48, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, value => { SelectedStatuses = value; }));
                                statusesBuilder.AddComponentParameter(49, "ValueExpression", (Expression<Func<List<int>>>)(() => SelectedStatuses));
                                statusesBuilder.CloseComponent();
                            }));
                            groupBuilder.CloseComponent();
                            groupBuilder.AddMarkupContent(50, "\n                            ");
                            groupBuilder.OpenComponent<FormItem>(51);
                            groupBuilder.AddComponentParameter(52, "Field", "IsActive");
                            groupBuilder.AddComponentParameter(53, "LabelText", _loc["ENABLED"].Value);
                            groupBuilder.AddAttribute(54, "Template", (RenderFragment)(activeBuilder =>
                            {
                                activeBuilder.OpenElement(55, "label");
                                activeBuilder.AddContent(56, _loc["IS_THIS_ITEM_ACTIVE"].Value);
                                activeBuilder.CloseElement();
                                activeBuilder.AddMarkupContent(57, "\n                                    ");
                                activeBuilder.OpenComponent<TelerikSwitch<bool>>(58);
                                // The switch is disabled directly through Enabled, in addition to
                                // sitting inside the disabled fieldset.
                                activeBuilder.AddComponentParameter(59, "Enabled", !isReadonly);
                                activeBuilder.AddComponentParameter(60, "Value", entity.IsActive);
                                activeBuilder.AddComponentParameter(61, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { entity.IsActive = value; }));
                                activeBuilder.AddComponentParameter(62, "ValueExpression", (Expression<Func<bool>>)(() => entity.IsActive));
                                activeBuilder.CloseComponent();
                            }));
                            groupBuilder.CloseComponent();
                        }));
                        itemsBuilder.CloseComponent();
                    }));
                    bodyBuilder.AddAttribute(63, "FormButtons", (RenderFragment)(buttonsBuilder =>
                    {
                        buttonsBuilder.OpenComponent<FormButtonsComponent>(64);
                        buttonsBuilder.AddComponentParameter(65, "isReadonly", isReadonly);
                        buttonsBuilder.AddComponentParameter(66, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelClick));
                        buttonsBuilder.CloseComponent();
                    }));
                    bodyBuilder.CloseComponent();
                    bodyBuilder.CloseElement();
                    // The close button is added after the fieldset is closed. Controls inside a
                    // disabled fieldset are disabled, so placing it outside keeps it clickable in
                    // read-only mode.
                    if (isReadonly)
                    {
                        bodyBuilder.OpenElement(67, "div");
                        bodyBuilder.AddAttribute(68, "class", "pt-2");
                        bodyBuilder.OpenComponent<TelerikButton>(69);
                        bodyBuilder.AddComponentParameter(70, "ButtonType", ButtonType.Button);
                        bodyBuilder.AddComponentParameter(71, "Icon", (FontIcon)132);
                        bodyBuilder.AddComponentParameter(72, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelClick));
                        bodyBuilder.AddAttribute(73, "ChildContent", (RenderFragment)(closeBuilder =>
                        {
                            closeBuilder.AddContent(74, _loc["CLOSE"].Value);
                        }));
                        bodyBuilder.CloseComponent();
                        bodyBuilder.CloseElement();
                    }
                }));
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Statuses are loaded first so the multiselect has data whichever branch runs. An id of
        /// zero or less leaves entity as the new model from the field initializer. For example, id
        /// 12 requests StudentStatusChangeReasons/12 and replaces entity with the result.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            statusesList = await _statusesService.GetListAsync();

            if (id > 0)
            {
                // Relative request paths resolve against the base address registered for this
                // named client.
                var httpClient = _httpClientFactory.CreateClient("AcademicsAPI");
                entity = await httpClient.GetFromJsonAsync<StudentStatusChangeReasonModel>($"StudentStatusChangeReasons/{id}");

                // Copies only the ids, because the multiselect works on its ValueField ("Id")
                // rather than on StatusModel instances.
                foreach (StatusModel status in entity.Statuses)
                {
                    SelectedStatuses.Add(status.Id);
                }
            }
        }

        /// <summary>
        /// Before sending, the selection in SelectedStatuses is written into entity, replacing any
        /// statuses loaded earlier. Statuses deselected in the form are therefore dropped from the
        /// saved record.
        /// </summary>
        private async Task SaveItem()
        {
            var httpClient = _httpClientFactory.CreateClient("AcademicsAPI");

            // Each selected id becomes a StatusModel carrying only its Id. For example, selections
            // [3, 7] become two models with Id 3 and Id 7, and every other field keeps its
            // default.
            entity.Statuses = new List<StatusModel>();
            foreach (int statusId in SelectedStatuses)
            {
                entity.Statuses.Add(new StatusModel { Id = statusId });
            }

            HttpResponseMessage response;

            // A positive Id means the reason was loaded from the API, so it is updated with PUT.
            // The id travels in the body, not in the path. Otherwise the reason is created with
            // POST to the same path.
            if (entity.Id > 0)
            {
                response = await httpClient.PutAsJsonAsync("StudentStatusChangeReasons", entity);
            }
            else
            {
                response = await httpClient.PostAsJsonAsync("StudentStatusChangeReasons", entity);
            }

            // Only 200 and 201 count as success; any other status code goes to the error branch.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                _navigationManager.NavigateUpOneLevel();
                notifier.ShowSuccess(_loc["TRANSFER_COURSE_SAVED"]);
            }
            else
            {
                // The raw response body is shown as the error detail, so an empty body leaves the
                // detail empty.
                string _reason = await response.Content.ReadAsStringAsync();
                notifier.ShowError($"{_loc["SAVE_FAILED"]}", _reason);
            }
        }

        /// <summary>
        /// Shared by the form's cancel event and the read-only close button. It leaves the page
        /// without saving, so unsaved edits to entity and SelectedStatuses are discarded.
        /// </summary>
        private void HandleCancelClick()
        {
            _navigationManager.NavigateUpOneLevel();
        }
        #endregion
    }
}
