/*
 * Renders an edit form for a single awarding status type, loaded by the id parameter, with a Name
 * field and Save and Cancel buttons. OnInitializedAsync reads the user profile and then fetches
 * the entity into _entity, which the form binds to as its Model. A valid submit runs SaveItem,
 * which sends _entity to the status type service. It navigates one level up only when the cascaded
 * notifier accepts the response. Cancel navigates up without saving. Data-annotation attributes on
 * the edit model drive validation, and the validation summary lists any errors.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.FinancialAid.Components.AwardingStatusTypes;

public class AwardingStatusTypeDetails : ComponentBase
{
    [Parameter]
    public int id { get; set; }

    [CascadingParameter]
    public NotificationComponent notifier { get; set; }

    int _detailId { get; set; }
    bool _userIsAdmin { get; set; }
    bool _showItemDetail { get; set; }
    int _selectedDetailId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.OpenComponent<TelerikForm>(2);
        // Binds the form to whatever _entity holds at render time. After loading, the form
        // re-renders against the fetched entity.
        builder.AddComponentParameter(3, "Model", _entity);
        builder.AddComponentParameter(4, "Columns", 1);
        builder.AddComponentParameter(5, "ColumnSpacing", "20px");
        // Runs only after the DataAnnotationsValidator finds the model valid, so an invalid Name
        // never reaches SaveItem.
        builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
        builder.AddAttribute(7, "FormValidation", (RenderFragment)(validation =>
        {
            validation.OpenComponent<DataAnnotationsValidator>(8);
            validation.CloseComponent();
            validation.OpenComponent<TelerikValidationSummary>(10);
            validation.CloseComponent();
        }));
        builder.AddAttribute(11, "FormItems", (RenderFragment)(items =>
        {
            items.OpenComponent<FormGroup>(12);
            items.AddComponentParameter(13, "LabelText", (string)_loc["AWARDING_STATUS_TYPE_CONFIGURATION"]);
            items.AddAttribute(14, "ChildContent", (RenderFragment)(group =>
            {
                // Field names the edit model's Name property by string, so renaming that property
                // also requires changing this text.
                group.OpenComponent<FormItem>(15);
                group.AddComponentParameter(16, "Enabled", true);
                group.AddComponentParameter(17, "Field", "Name");
                group.AddComponentParameter(18, "LabelText", (string)_loc["NAME"]);
                group.CloseComponent();
            }));
            items.CloseComponent();
        }));
        builder.AddAttribute(19, "FormButtons", (RenderFragment)(buttons =>
        {
            buttons.OpenComponent<TelerikButton>(20);
            buttons.AddComponentParameter(21, "ButtonType", ButtonType.Submit);
            buttons.AddComponentParameter(22, "ThemeColor", "primary");
            buttons.AddAttribute(23, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(24, (string)_loc["SAVE"]);
            }));
            buttons.CloseComponent();
            buttons.OpenComponent<TelerikButton>(26);
            buttons.AddComponentParameter(27, "ButtonType", ButtonType.Button);
            // A plain button type, so Cancel does not submit the form and skips validation.
            buttons.AddComponentParameter(28, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            buttons.AddAttribute(29, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(30, (string)_loc["CANCEL"]);
            }));
            buttons.CloseComponent();
        }));
        // Replaces the initial _form instance with the rendered TelerikForm once the component
        // renders.
        builder.AddComponentReferenceCapture(31, value => _form = (TelerikForm)value);
        builder.CloseComponent();
        builder.CloseElement();
    }

    void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    protected override async Task OnInitializedAsync()
    {
        var profile = await _userProfileService.GetProfileAsync();
        // The profile is fetched before the entity. If the profile call throws, the entity is
        // never loaded.
        _userIsAdmin = profile.IsSystemAdministrator;

        _entity = await _awardingstatustypeService.GetAsync(id);
    }
    
    async Task SaveItem()
    {
        var response = await _awardingstatustypeService.SaveAsync(_entity);
        // On a response the notifier does not accept, the user stays on the form with their edits
        // intact.
        if (await notifier.IsOkResponse(response))
        {
            _navigationManager.NavigateUpOneLevel();
        }
    }

    [Inject]
    private IUserProfileService _userProfileService { get; set; }
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject]
    private IAwardingStatusTypesService _awardingstatustypeService { get; set; }
    [Inject]
    private NavigationManager _navigationManager { get; set; }
    
    /// <summary>
    /// Starts as a new, empty model, so the form has something to bind to on the render before
    /// GetAsync returns.
    /// </summary>
    AwardingStatusTypeEditModel _entity { get; set; } = new AwardingStatusTypeEditModel();
    
    TelerikForm _form { get; set; } = new TelerikForm();
}
