/*
 * Shows one employer's details page, built by hand on a render tree, with a staff grid, an
 * open-positions grid and an edit form. All three are bound to the same `_entity`. The model is
 * loaded once in `OnInitializedAsync`: a blank model when the route id is 0, otherwise the one
 * from the employer service. The form's valid submit calls `SaveItem`, which updates or adds
 * depending on the model's Id and then reports the outcome. A cascaded read-only flag disables the
 * form's fields and adds a separate Close button.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.CareerServices;
using WelreVio.Sis.WebApp.Shared.Services.CareerServices;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.CareerServices;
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

namespace WelreVio.Sis.CareerServices.Components.Employers;

/// <summary>
/// The int constraint means only numeric ids reach this component; id 0 opens an empty model for a
/// new employer.
/// </summary>
[Route("/careerservices/employers/{id:int}")]
public class EmployerDetails : ComponentBase
{
    [Inject] IJSRuntime jsRuntime { get; set; }

    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject] IHttpClientFactory _httpClientFactory { get; set; }

    [Inject] IUsersService _userService { get; set; }
    [Inject] IEmployersService _employerService { get; set; }

    [Inject] NavigationManager _navigationManager { get; set; }

    [Parameter] public int id { get; set; }
    [CascadingParameter] public NotificationComponent notifier { get; set; }
    /// <summary>
    /// Cascaded by type from an ancestor. It drives the Close button, the disabled fieldset and the
    /// read-only mode of the form buttons.
    /// </summary>
    [CascadingParameter] bool isReadonly { get; set; }
    int _detailId { get; set; }
    int _staffPersonId { get; set; }

    /// <summary>
    /// Starts as an empty model so the first render, which happens while `GetAsync` is still
    /// awaited, has a non-null model to bind the grids and form to.
    /// </summary>
    EmployerEditModel _entity { get; set; } = new();
    TelerikForm _form { get; set; } = new();

    /// <summary>
    /// Sequence numbers are fixed literals per position, not counters. The read-only block keeps 4
    /// to 10 whether it renders or not, so the diff can match frames across renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");

        builder.OpenComponent<TelerikCard>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderMainCard);
        builder.CloseComponent();

        // The Close button only appears in read-only mode; in edit mode the form buttons already
        // offer a cancel that calls the same `OnClear`.
        if (isReadonly)
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "pt-2");
            builder.OpenComponent<TelerikButton>(6);
            builder.AddComponentParameter(7, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(8, "Icon", FontIcon.X);
            builder.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(OnClear)));
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(closeContent => closeContent.AddContent(0, _loc["CLOSE"].Value)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Each nested fragment gets its own builder, so sequence numbers restart at 0 inside each one
    /// without clashing with the outer ones.
    /// </summary>
    void RenderMainCard(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CardHeader>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
        {
            header.OpenElement(0, "h3");
            header.AddContent(1, _loc["EMPLOYER_CONFIGURATION"].Value);
            header.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<CardBody>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(body =>
        {
            body.OpenComponent<TelerikCard>(0);
            body.AddComponentParameter(1, "Class", "m-4");
            body.AddAttribute(2, "ChildContent", (RenderFragment)RenderStaffCard);
            body.CloseComponent();

            body.OpenComponent<TelerikCard>(3);
            body.AddComponentParameter(4, "Class", "m-4");
            body.AddAttribute(5, "ChildContent", (RenderFragment)RenderOpenPositionsCard);
            body.CloseComponent();

            body.OpenComponent<TelerikCard>(6);
            body.AddComponentParameter(7, "Class", "m-4");
            body.AddAttribute(8, "ChildContent", (RenderFragment)RenderEditCard);
            body.CloseComponent();
        }));
        builder.CloseComponent();
    }

    void RenderStaffCard(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CardHeader>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
        {
            header.OpenElement(0, "h5");
            header.AddContent(1, _loc["STAFF"].Value);
            header.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<CardBody>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(body =>
        {
            // Two-way binding by hand: when the grid raises `EmployerChanged`, `_entity` is
            // replaced. Because the callback's receiver is this component, it re-renders, so the
            // positions grid and form pick up the new model too.
            body.OpenComponent<StaffMembersGrid>(0);
            body.AddComponentParameter(1, "Employer", _entity);
            body.AddComponentParameter(2, "EmployerChanged", EventCallback.Factory.Create<EmployerEditModel>(this, new Action<EmployerEditModel>(__value => { _entity = __value; })));
            body.CloseComponent();
        }));
        builder.CloseComponent();
    }

    void RenderOpenPositionsCard(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CardHeader>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
        {
            header.OpenElement(0, "h5");
            header.AddContent(1, _loc["OPEN_POSITIONS"].Value);
            header.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<CardBody>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderOpenPositionsGrid);
        builder.CloseComponent();
    }

    void RenderOpenPositionsGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikGrid<EmployerJobListModel>>(0);
        // The grid reads `OpenPositions` from whichever model `_entity` holds at render time, so
        // it follows a reload or a replacement from the staff grid.
        builder.AddComponentParameter(1, "Data", _entity.OpenPositions);
        builder.AddComponentParameter(2, "Pageable", true);
        builder.AddComponentParameter(3, "PageSize", 5);
        builder.AddComponentParameter(4, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddComponentParameter(5, "Resizable", true);
        builder.AddComponentParameter(6, "Sortable", true);
        builder.AddComponentParameter(7, "Groupable", true);
        builder.AddComponentParameter(8, "SelectionMode", GridSelectionMode.Single);
        // With `AllPages` set, the Excel export writes every row, not only the five on the current
        // page.
        builder.AddComponentParameter(9, "GridExport", (RenderFragment)(export =>
        {
            export.OpenComponent<GridExcelExport>(0);
            export.AddComponentParameter(1, "FileName", "openpositions-export");
            export.AddComponentParameter(2, "AllPages", true);
            export.CloseComponent();
        }));
        builder.AddComponentParameter(10, "GridToolBarTemplate", (RenderFragment)(toolbar =>
        {
            // The toolbar spacer pushes the search box to the far end of the grid toolbar.
            toolbar.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>");
            toolbar.OpenComponent<GridSearchBox>(1);
            toolbar.CloseComponent();
        }));
        builder.AddComponentParameter(11, "GridColumns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<GridColumn>(0);
            columns.AddComponentParameter(1, "Field", nameof(EmployerJobListModel.Name));
            columns.AddComponentParameter(2, "Title", _loc["NAME"].Value);
            // The column template hands each row in as object, so it is cast back to the job
            // model. The row is captured per cell, so each button navigates to its own job.
            columns.AddAttribute(3, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = context as EmployerJobListModel;
                cell.OpenElement(0, "button");
                cell.AddAttribute(1, "style", "white-space: nowrap;");
                cell.AddAttribute(2, "class", "btn-link");
                cell.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(() => HandleJobNameClick(item))));
                cell.AddContent(4, item.Name);
                cell.CloseElement();
            }));
            columns.CloseComponent();
        }));
        builder.CloseComponent();
    }

    void RenderEditCard(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CardBody>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(body =>
        {
            body.OpenElement(0, "fieldset");
            // Blazor renders a bool attribute only when it is true, so in read-only mode the whole
            // fieldset, and every input in the form, is disabled; when false the attribute is left
            // out.
            body.AddAttribute(1, "disabled", isReadonly);

            body.OpenComponent<TelerikForm>(2);
            body.AddComponentParameter(3, "Model", _entity);
            body.AddComponentParameter(4, "Columns", 2);
            body.AddComponentParameter(5, "ColumnSpacing", "20px");
            // `OnValidSubmit` fires only after the data-annotations validator below passes, so
            // `SaveItem` never sees a model that failed its annotations.
            body.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(SaveItem)));
            body.AddAttribute(7, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(0);
                validation.CloseComponent();

                validation.OpenComponent<TelerikValidationSummary>(1);
                validation.CloseComponent();
            }));
            body.AddAttribute(8, "FormItems", (RenderFragment)RenderFormItems);
            body.AddAttribute(9, "FormButtons", (RenderFragment)RenderFormButtons);
            body.AddComponentReferenceCapture(10, __value => _form = (TelerikForm)__value);
            body.CloseComponent();

            body.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Sequences step by 3 because `RenderFormItem` uses sequence, sequence+1 and sequence+2. For
    /// example, Name takes 0–2, Address 3–5 and EmailAddress 24–26; a new item must start at the
    /// next multiple of 3 to avoid overlap.
    /// </summary>
    void RenderFormItems(RenderTreeBuilder builder)
    {
        RenderFormItem(builder, 0, nameof(_entity.Name), "NAME");
        RenderFormItem(builder, 3, nameof(_entity.Address), "ADDRESS");
        RenderFormItem(builder, 6, nameof(_entity.Address2), "ADDRESS_LINE");
        RenderFormItem(builder, 9, nameof(_entity.City), "CITY");
        RenderFormItem(builder, 12, nameof(_entity.State), "STATE");
        RenderFormItem(builder, 15, nameof(_entity.Zip), "ZIP_CODE");
        RenderFormItem(builder, 18, nameof(_entity.WebSiteUrl), "WEB_SITE");
        RenderFormItem(builder, 21, nameof(_entity.Phone), "PHONE");
        RenderFormItem(builder, 24, nameof(_entity.EmailAddress), "EMAIL_ADDRESS");
    }

    /// <summary>
    /// `Field` is a property name on the form's model, which the form binds to. The label text is
    /// looked up in the localizer by key.
    /// </summary>
    void RenderFormItem(RenderTreeBuilder builder, int sequence, string field, string labelKey)
    {
        builder.OpenComponent<FormItem>(sequence);
        builder.AddComponentParameter(sequence + 1, "Field", field);
        builder.AddComponentParameter(sequence + 2, "LabelText", _loc[labelKey].Value);
        builder.CloseComponent();
    }

    void RenderFormButtons(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormButtonsComponent>(0);
        builder.AddComponentParameter(1, "isReadonly", isReadonly);
        builder.AddComponentParameter(2, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(OnClear)));
        builder.CloseComponent();

        // The Visit Site button is rendered only when a non-blank URL is stored; whitespace-only
        // values count as blank.
        if (!string.IsNullOrWhiteSpace(_entity.WebSiteUrl))
        {
            builder.OpenComponent<TelerikButton>(3);
            builder.AddComponentParameter(4, "Title", _loc["OPEN_SITE_IN_NEW_TAB"].Value);
            builder.AddComponentParameter(5, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(HandleEmployerUrlClick)));
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
                content.AddMarkupContent(0, "<i class=\"fal fa-external-link\"></i> Visit Site")));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Shared by the Close button and the form's cancel. It navigates away without calling the
    /// employer service, so unsaved edits are dropped.
    /// </summary>
    private void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    /// <summary>
    /// Route id 0 means a new employer; any other id is fetched from the service and replaces the
    /// placeholder model.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (id == 0)
        {
            _entity = new EmployerEditModel();
        }
        else
        {
            _entity = await _employerService.GetAsync(id);
        }
    }

    /// <summary>
    /// An Id above 0 means an existing record, so it is updated; an Id of 0 or below is added as
    /// new.
    /// </summary>
    async Task SaveItem()
    {

        HttpResponseMessage response;

        if (_entity.Id > 0)
        {
            response = await _employerService.UpdateAsync(_entity);
        }
        else
        {
            response = await _employerService.AddAsync(_entity);
        }

        // Only 200 and 201 count as success. Any other status, such as 400, goes to the error
        // branch with the response body shown as detail.
        if (response.StatusCode == System.Net.HttpStatusCode.OK
            || response.StatusCode == System.Net.HttpStatusCode.Created)
        {
            // Success is reported before navigating, so the notification is raised while this page
            // is still current.
            notifier.ShowSuccess(_loc["EMPLOYER_SAVED"]);
            _navigationManager.NavigateUpOneLevel();
        }
        else
        {
            var messages = await response.Content.ReadAsStringAsync();
            notifier.ShowError($"{_loc["SAVE_FAILED"]}", messages);
        }
    }

    async Task HandleEmployerUrlClick()
    {
        // A null result means the stored value has a scheme other than http or https, so nothing
        // is opened.
        var url = OpenableSiteUrl(_entity.WebSiteUrl);
        if (url == null)
        {
            return;
        }

        // This calls the browser's window.open with the parsed http or https URL, targeting a new
        // tab. Other schemes are not opened.
        await jsRuntime.InvokeVoidAsync("open", url, "_blank");
    }

    /// <summary>
    /// The address to open for a stored web site: an http or https site as it is, a site typed
    /// without a scheme (such as www.example.com) as an http site, and null for any other scheme.
    /// The employer list's site link uses the same rule.
    /// </summary>
    internal static string? OpenableSiteUrl(string? url)
    {
        if (!Uri.TryCreate(url, UriKind.Absolute, out var uri))
        {
            Uri.TryCreate("http://" + url?.Trim(), UriKind.Absolute, out uri);
        }
        return uri != null && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps) ? uri.AbsoluteUri : null;
    }

    void HandleJobNameClick(EmployerJobListModel item)
    {
        // Client-side navigation (`forceLoad` false) to the job's page. It pushes a new history
        // entry (`replace` false), so Back returns to this employer.
        _navigationManager.NavigateTo($"/careerservices/employerjobs/{item.Id}", forceLoad: false, replace: false);
    }
}
