/*
 * Renders a form for creating or editing one activity definition, with its render tree built by
 * hand instead of from markup. OnInitializedAsync fills _entity, either with a blank model when id
 * is 0 or with the record the service returns, and every form field binds to that shared model. A
 * valid submit runs SaveItem, which chooses update or add by the model's Id. It navigates up one
 * level on 200 or 201 and otherwise shows the response body through the cascaded notifier. In
 * read-only mode the fieldset is disabled and a separate Close button is added.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using System.Net.Http;

namespace WelreVio.Sis.Academics.Components.ActivityDefinitions
{
    public class ActivityDefinitionDetails : ComponentBase
    {
        #region [Parameters]
        /// <summary>
        /// Zero means a new record; any other value is loaded through the service when the
        /// component initialises.
        /// </summary>
        [Parameter] public int id { get; set; }
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        /// <summary>
        /// Drives three things: the fieldset's disabled attribute, the checkbox's Enabled flag and
        /// the extra Close button below the form.
        /// </summary>
        [CascadingParameter] bool isReadonly { get; set; }

        #endregion

        #region [Component Variables]
        
        private TelerikForm? ActivityDefinitionForm { get; set; }
        #endregion

        #region [Injections]

        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private IActivityDefinitionsService _activityDefinitionService { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }

        #endregion

        #region [Local Properties/Variables]

        /// <summary>
        /// Starts as an empty model so the first render, which can happen before the awaited load
        /// finishes, has a non-null Model to bind to.
        /// </summary>
        private ActivityDefinitionEditModel _entity { get; set; } = new();

        #endregion

        #region [Layout]

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed per source position so the renderer's diff can match
            // frames between renders, so keep them unique and unchanging when adding elements.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.AddAttribute(2, "style", "height: calc(100vh - 6rem); overflow-y: scroll; scroll-behavior: auto;");

            builder.OpenElement(3, "fieldset");
            // A bool attribute value is rendered only when true, so an editable form gets no
            // disabled attribute at all.
            builder.AddAttribute(4, "disabled", isReadonly);

            builder.OpenComponent<TelerikForm>(5);
            builder.AddComponentParameter(6, "Model", _entity);
            builder.AddComponentParameter(7, "Columns", 1);
            // SaveItem runs only after the DataAnnotationsValidator below has passed the model;
            // invalid input shows in the validation summary instead.
            builder.AddComponentParameter(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(SaveItem)));
            builder.AddAttribute(9, "FormValidation", (RenderFragment)(validationBuilder =>
            {
                validationBuilder.OpenComponent<DataAnnotationsValidator>(10);
                validationBuilder.CloseComponent();
                validationBuilder.OpenComponent<TelerikValidationSummary>(12);
                validationBuilder.CloseComponent();
            }));
            builder.AddAttribute(13, "FormItems", (RenderFragment)(itemsBuilder =>
            {
                itemsBuilder.OpenComponent<FormGroup>(14);
                itemsBuilder.AddComponentParameter(15, "LabelText", (string)_loc["ACTIVITY_DEFINITIONS"]);
                itemsBuilder.AddComponentParameter(16, "Columns", 2);
                itemsBuilder.AddComponentParameter(17, "ColumnSpacing", "20px");
                itemsBuilder.AddAttribute(18, "ChildContent", (RenderFragment)(groupBuilder =>
                {
                    groupBuilder.OpenComponent<FormItem>(19);
                    // Field is matched to a model property by this string, so renaming a property
                    // on the edit model needs the same change here.
                    groupBuilder.AddComponentParameter(20, "Field", "Name");
                    groupBuilder.AddComponentParameter(21, "LabelText", (string)_loc["NAME"]);
                    groupBuilder.CloseComponent();

                    groupBuilder.OpenComponent<FormItem>(23);
                    groupBuilder.AddComponentParameter(24, "Field", "Code");
                    groupBuilder.AddComponentParameter(25, "LabelText", (string)_loc["CODE"]);
                    groupBuilder.CloseComponent();

                    groupBuilder.OpenComponent<FormItem>(27);
                    groupBuilder.AddComponentParameter(28, "Field", "IsGraded");
                    groupBuilder.AddAttribute(29, "Template", (RenderFragment)(gradedBuilder =>
                    {
                        gradedBuilder.OpenElement(30, "label");
                        gradedBuilder.AddAttribute(31, "for", "isgraded");
                        gradedBuilder.AddAttribute(32, "class", "k-label k-form-label");
                        gradedBuilder.AddContent(33, $"{_loc["GRADED"]}");
                        gradedBuilder.CloseElement();

                        // Value, ValueChanged and ValueExpression together do the work of a
                        // two-way binding, and ValueExpression lets validation tie messages to
                        // IsGraded. Enabled is set explicitly alongside the fieldset's disabled
                        // state.
                        gradedBuilder.OpenComponent<TelerikCheckBox<bool>>(35);
                        gradedBuilder.AddComponentParameter(36, "Id", "isgraded");
                        gradedBuilder.AddComponentParameter(37, "Enabled", !isReadonly);
                        gradedBuilder.AddComponentParameter(38, "Value", _entity.IsGraded);
                        gradedBuilder.AddComponentParameter(39, "ValueChanged", EventCallback.Factory.Create<bool>(this, new Action<bool>(value => _entity.IsGraded = value)));
                        gradedBuilder.AddComponentParameter(40, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsGraded));
                        gradedBuilder.CloseComponent();
                    }));
                    groupBuilder.CloseComponent();

                    groupBuilder.OpenComponent<FormItem>(42);
                    groupBuilder.AddComponentParameter(43, "Field", "IsActive");
                    groupBuilder.AddComponentParameter(44, "LabelText", (string)_loc["ENABLED"]);
                    groupBuilder.AddAttribute(45, "Template", (RenderFragment)(activeBuilder =>
                    {
                        activeBuilder.OpenElement(46, "label");
                        activeBuilder.AddContent(47, (string)_loc["IS_THIS_ITEM_ACTIVE"]);
                        activeBuilder.CloseElement();

                        activeBuilder.OpenComponent<ActiveItemSwitch<ActivityDefinitionEditModel>>(49);
                        activeBuilder.AddComponentParameter(50, "Item", _entity);
                        // The switch hands back a model instance, and this callback replaces
                        // _entity with it, so the form's Model refers to the returned object from
                        // the next render on.
                        activeBuilder.AddComponentParameter(51, "ItemChanged", EventCallback.Factory.Create<ActivityDefinitionEditModel>(this, new Action<ActivityDefinitionEditModel>(value => _entity = value)));
                        activeBuilder.CloseComponent();
                    }));
                    groupBuilder.CloseComponent();
                }));
                itemsBuilder.CloseComponent();
            }));
            builder.AddAttribute(52, "FormButtons", (RenderFragment)(buttonsBuilder =>
            {
                buttonsBuilder.OpenComponent<FormButtonsComponent>(53);
                buttonsBuilder.AddComponentParameter(54, "isReadonly", isReadonly);
                buttonsBuilder.AddComponentParameter(55, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(OnClear)));
                buttonsBuilder.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(56, form => ActivityDefinitionForm = (TelerikForm)form);
            builder.CloseComponent();

            builder.CloseElement();

            // The Close button sits after the fieldset has closed, so it stays clickable when
            // everything inside the disabled fieldset is inert.
            if (isReadonly)
            {
                builder.OpenElement(57, "div");
                builder.AddAttribute(58, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(59);
                builder.AddComponentParameter(60, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(61, "Icon", FontIcon.Cancel);
                builder.AddComponentParameter(62, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(OnClear)));
                builder.AddAttribute(63, "ChildContent", (RenderFragment)(closeBuilder =>
                {
                    closeBuilder.AddContent(64, (string)_loc["CLOSE"]);
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        #endregion

        #region [Methods]

        /// <summary>
        /// Shared by Cancel and Close. It leaves through the same NavigateUpOneLevel call that
        /// SaveItem uses after a successful save, so no changes are stored.
        /// </summary>
        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        #endregion

        #region [Event Callback]

        /// <summary>
        /// Runs once per component instance, so the record is loaded for the id present at
        /// initialisation only.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            if (id == 0)
            {
                _entity = new ActivityDefinitionEditModel();
            }
            else
            {
                _entity = await _activityDefinitionService.GetAsync(id);
            }
        }

        private async Task SaveItem()
        {
            HttpResponseMessage responseMessage;
            // Id above zero means an existing record. For example, a record loaded with Id 7 goes
            // to UpdateAsync, while a blank model with Id 0 goes to AddAsync.
            if (_entity.Id > 0)
            {
                responseMessage = await _activityDefinitionService.UpdateAsync(_entity);
            }
            else
            {
                responseMessage = await _activityDefinitionService.AddAsync(_entity);
            }
            // Only these two statuses count as success. For example, an update answering 200 or an
            // add answering 201 both leave the page, and every other status takes the error
            // branch.
            if (responseMessage.StatusCode == HttpStatusCode.OK || responseMessage.StatusCode == HttpStatusCode.Created)
            {
                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                // The raw response body becomes the error text. Because no navigation happens
                // here, the user stays on the form with their input intact and can retry.
                var messageContent = await responseMessage.Content.ReadAsStringAsync();
                notifier.ShowError("Save Failed", messageContent);
            }
        }


        #endregion
    }
}
