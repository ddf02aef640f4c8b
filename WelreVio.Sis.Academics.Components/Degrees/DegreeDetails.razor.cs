/*
 * Renders and runs the add/edit form for one degree record. On start it loads the record through
 * the degrees service when the id parameter is non-zero, otherwise it starts from a blank model,
 * and then it loads the degree level options. The render methods bind form fields straight to the
 * shared _entity, so edits change that object in place. A valid submit calls SaveItem, which sets
 * the obsolete date, adds or updates through the service, and notifies and calls
 * NavigateUpOneLevel on a 200 or 201 status. The cascaded isReadonly flag disables the fieldset,
 * turns off the switch and swaps editing for a close button.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using System.Net;
using System.Net.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Academics.Components.Degrees
{
    public class DegreeDetails : ComponentBase
    {
        /// <summary>
        /// Route or caller key; 0 selects the blank model in OnInitializedAsync, any other value is
        /// passed to GetAsync.
        /// </summary>
        [Parameter] public int id { get; set; } = 0;
        [CascadingParameter] public NotificationComponent? notifier { get; set; }

        [CascadingParameter] private bool isReadonly { get; set; }

        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private IDegreesService _degreeService { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// Placeholder until the reference capture in BuildRenderTree replaces it with the rendered
        /// form instance.
        /// </summary>
        private TelerikForm _form { get; set; } = new TelerikForm();
        /// <summary>
        /// Shared by every field binding and by SaveItem; it is replaced as a whole in
        /// OnInitializedAsync, so bindings must read it through the property on each render.
        /// </summary>
        private DegreeEditModel _entity { get; set; } = new DegreeEditModel();
        private int _detailId { get; set; } = 0;
        /// <summary>
        /// Stays null until OnInitializedAsync finishes, so the combo box can first render with no
        /// data.
        /// </summary>
        private List<SelectOptionModel>? _degreeTypes { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");

            // The disabled attribute follows isReadonly, so native inputs inside the form are
            // locked as a group when viewing.
            builder.OpenElement(2, "fieldset");
            builder.AddAttribute(3, "disabled", isReadonly);

            builder.OpenComponent<TelerikForm>(4);
            builder.AddAttribute(5, "Model", _entity);
            builder.AddAttribute(6, "Columns", 1);
            builder.AddAttribute(7, "ColumnSpacing", "20px");
            // Runs only after validation passes, so SaveItem never sees a model that fails the
            // data annotations.
            builder.AddAttribute(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            builder.AddAttribute(9, "FormValidation", new RenderFragment(RenderFormValidation));
            builder.AddAttribute(10, "FormItems", new RenderFragment(RenderFormItems));
            builder.AddAttribute(11, "FormButtons", new RenderFragment(RenderFormButtons));
            builder.AddComponentReferenceCapture(12, form => _form = (TelerikForm)form);
            builder.CloseComponent();

            builder.CloseElement();

            // The close button appears only in read-only mode, while the form's own cancel button
            // is passed the same OnClear handler.
            if (isReadonly)
            {
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(15);
                builder.AddAttribute(16, "ButtonType", ButtonType.Button);
                builder.AddAttribute(17, "Icon", FontIcon.Cancel);
                builder.AddAttribute(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                builder.AddAttribute(19, "ChildContent", new RenderFragment(content =>
                {
                    content.AddContent(0, _loc["CLOSE"].Value);
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        private void RenderFormValidation(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenComponent<TelerikValidationSummary>(1);
            builder.CloseComponent();
        }

        /// <summary>
        /// Each nested fragment has its own builder, so sequence numbers restart at 0 inside the
        /// group's ChildContent.
        /// </summary>
        private void RenderFormItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormGroup>(0);
            builder.AddAttribute(1, "LabelText", _loc["DEGREE_CONFIGURATION"].Value);
            builder.AddAttribute(2, "ChildContent", new RenderFragment(group =>
            {
                group.OpenComponent<FormItem>(0);
                group.AddAttribute(1, "Field", "Name");
                group.CloseComponent();

                group.OpenComponent<FormItem>(2);
                group.AddAttribute(3, "Field", "Code");
                group.CloseComponent();

                group.OpenComponent<FormItem>(4);
                group.AddAttribute(5, "Field", "IsDegree");
                group.AddAttribute(6, "Template", new RenderFragment(RenderIsDegree));
                group.CloseComponent();

                group.OpenComponent<FormItem>(7);
                group.AddAttribute(8, "Field", "IsActive");
                group.AddAttribute(9, "Template", new RenderFragment(RenderIsActive));
                group.CloseComponent();

                group.OpenComponent<FormItem>(10);
                group.AddAttribute(11, "Field", "DegreeLevelId");
                group.AddAttribute(12, "Template", new RenderFragment(RenderDegreeLevel));
                group.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderIsDegree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikCheckBox<bool>>(0);
            builder.AddAttribute(1, "Id", "chkIsDegree");
            builder.AddAttribute(2, "Value", _entity.IsDegree);
            // ValueChanged writes the checkbox state back into _entity, and ValueExpression lets
            // the form's EditContext identify the field for validation messages.
            builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _entity.IsDegree = value));
            builder.AddAttribute(4, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsDegree));
            builder.CloseComponent();

            builder.OpenElement(5, "label");
            builder.AddAttribute(6, "for", "chkIsDegree");
            builder.AddAttribute(7, "class", "k-checkbox-label");
            builder.AddContent(8, $"{_loc["DEGREE_SEEKING"]}");
            builder.CloseElement();
        }

        private void RenderIsActive(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "for", "isactive");
            builder.AddContent(2, _loc["IS_THIS_DEGREE_ENABLED"].Value);
            builder.CloseElement();

            builder.OpenComponent<TelerikSwitch<bool>>(3);
            builder.AddAttribute(4, "Id", "isactive");
            // Read-only state is passed here as Enabled rather than left only to the surrounding
            // fieldset.
            builder.AddAttribute(5, "Enabled", !isReadonly);
            builder.AddAttribute(6, "Value", _entity.IsActive);
            builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _entity.IsActive = value));
            builder.AddAttribute(8, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsActive));
            builder.CloseComponent();

            builder.AddMarkupContent(9, "<br>");
            builder.OpenElement(10, "small");
            builder.AddContent(11, _loc["ONLY_ENABLED_DEGREES_WILL_BE_AVAILABLE_IN_DROP_DOWN_LISTS"].Value);
            builder.CloseElement();
        }

        private void RenderDegreeLevel(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "for", "degreeType");
            builder.AddContent(2, _loc["DEGREE_LEVEL"].Value);
            builder.CloseElement();

            // The value type is int?, so clearing the box stores null in DegreeLevelId instead of
            // 0.
            builder.OpenComponent<TelerikComboBox<SelectOptionModel, int?>>(3);
            builder.AddAttribute(4, "Data", _degreeTypes);
            builder.AddAttribute(5, "Id", "degreeType");
            builder.AddAttribute(6, "Placeholder", _loc["CLICK_HERE_TO_VIEW_OPTIONS"].Value);
            builder.AddAttribute(7, "TextField", "Name");
            builder.AddAttribute(8, "ValueField", "Id");
            builder.AddAttribute(9, "Value", _entity.DegreeLevelId);
            builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _entity.DegreeLevelId = value));
            builder.AddAttribute(11, "ValueExpression", (Expression<Func<int?>>)(() => _entity.DegreeLevelId));
            builder.CloseComponent();

            builder.AddMarkupContent(12, "<br>");
        }

        private void RenderFormButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormButtonsComponent>(0);
            builder.AddAttribute(1, "isReadonly", isReadonly);
            builder.AddAttribute(2, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            builder.CloseComponent();
        }

        /// <summary>
        /// Shared by the read-only close button and the form's cancel button. It discards unsaved
        /// edits because nothing is written to the service.
        /// </summary>
        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        /// <summary>
        /// The entity load finishes before the degree types are requested, so a failed GetAsync
        /// also stops the option list from loading.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            if (id == 0)
            {
                _entity = new DegreeEditModel();    
            }
            else
            {
                // The model from the service replaces the blank default, and its Id, not the id
                // parameter, later decides between update and add in SaveItem.
                _entity = await _degreeService.GetAsync(id);
            }

            _degreeTypes = await _degreeService.GetDegreeTypesAsync();
        }

        /// <summary>
        /// For example, unticking IsActive on a record with no DateObsolete stamps the current
        /// time, then sends UpdateAsync because Id is above 0.
        /// </summary>
        private async Task SaveItem()
        {
            // Stamp the obsolete time only when the degree is disabled, and clear it when
            // re-enabled, so the two fields never disagree. Saving an already disabled degree
            // keeps the original time.
            _entity.DateObsolete = _entity.IsActive ? null : (_entity.DateObsolete ?? DateTimeOffset.Now);

            HttpResponseMessage response;

            // Ids of 0 or below are treated as new records and sent to AddAsync.
            if (_entity.Id > 0)
            {
                response = await _degreeService.UpdateAsync(_entity);
            }
            else
            {
                response = await _degreeService.AddAsync(_entity);
            }

            // Only 200 and 201 count as success. Any other status, such as 204 or 400, shows the
            // error text with the status name and keeps the user on the form with the edits
            // intact.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["DEGREE_SAVED"]);
                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                notifier.ShowError($"{_loc["SAVE_FAILED"]} {_loc["STATUS_CODE"]} {response.StatusCode}");
            }
        }
    }
}
