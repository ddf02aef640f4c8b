/*
 * Blazor component that shows one general ledger account in a Telerik form with its code and name,
 * then saves it through the "StudentAccountsAPI" HTTP client. OnInitializedAsync fills _entity
 * before the form binds to it: a blank active record when id is 0, otherwise the record fetched by
 * id. SaveItem runs only after the form's validation passes. It sends the record, reports the
 * outcome through the cascaded notifier, and on success raises OnCloseDetailForm, the same
 * callback that Cancel raises. When the cascaded isReadonly flag is set, the inputs are disabled
 * and the flag is also passed to the buttons component.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.StudentAccounts.Components;

public class GeneralLedgerAccountDetails : ComponentBase
{
    [Inject]    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        
    [Inject]private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject]    private NavigationManager _navigationManager { get; set; }
    /// <summary>
    /// Starts as an empty model so the form has something to bind if a render happens while
    /// OnInitializedAsync is still awaiting the fetch.
    /// </summary>
    private GeneralLedgerAccountModel _entity { get; set; } = new GeneralLedgerAccountModel();
    [Parameter]
    public int id { get; set; }
    [CascadingParameter]
    public NotificationComponent notifier { get; set; }
    [CascadingParameter]
    private bool isReadonly { get; set; }
    private TelerikForm _form { get; set; } = new TelerikForm();
    [Parameter]
    public EventCallback OnCloseDetailForm { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.OpenComponent<TelerikForm>(2);
        builder.AddComponentParameter(3, "Model", _entity);
        builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
        // Sequence numbers are fixed literals so the render diff can match frames between renders;
        // gaps such as 7 and 21 are harmless.
        builder.AddAttribute(5, "FormValidation", (RenderFragment)(validation =>
        {
            validation.OpenComponent<DataAnnotationsValidator>(6);
            validation.CloseComponent();
            validation.OpenComponent<TelerikValidationSummary>(8);
            validation.CloseComponent();
        }));
        builder.AddAttribute(9, "FormItems", (RenderFragment)(items =>
        {
            items.OpenElement(10, "fieldset");
            // Disabling the fieldset disables every input inside it, so values stay visible but
            // cannot be edited.
            items.AddAttribute(11, "disabled", isReadonly);
            items.OpenComponent<FormGroup>(12);
            items.AddComponentParameter(13, "Columns", 3);
            items.AddComponentParameter(14, "ColumnSpacing", "20px");
            items.AddComponentParameter(15, "LabelText", (string)_loc["GL_ACCOUNT_CONFIGURATION"]);
            items.AddAttribute(16, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(17);
                group.AddComponentParameter(18, "ColSpan", 1);
                // Field is the model property name the item binds to, so renaming Code or Name on
                // the model means changing these strings too.
                group.AddComponentParameter(19, "Field", "Code");
                group.AddComponentParameter(20, "LabelText", (string)_loc["ACCOUNT_NUMBER"]);
                group.CloseComponent();
                group.OpenComponent<FormItem>(22);
                group.AddComponentParameter(23, "ColSpan", 2);
                group.AddComponentParameter(24, "Field", "Name");
                group.AddComponentParameter(25, "LabelText", (string)_loc["ACCOUNT_NAME"]);
                group.CloseComponent();
            }));
            items.CloseComponent();
            items.CloseElement();
        }));
        builder.AddAttribute(26, "FormButtons", (RenderFragment)(buttons =>
        {
            buttons.OpenComponent<FormButtonsComponent>(27);
            buttons.AddComponentParameter(28, "isReadonly", isReadonly);
            buttons.AddComponentParameter(29, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            buttons.CloseComponent();
        }));
        // Replaces the placeholder TelerikForm with the instance that was actually rendered.
        builder.AddComponentReferenceCapture(30, value => _form = (TelerikForm)value);
        builder.CloseComponent();
        builder.CloseElement();
    }
    
    /// <summary>
    /// Does not reset _entity; it only asks the parent to close the form.
    /// </summary>
    private async Task OnClear()
    {
        await OnCloseDetailForm.InvokeAsync();    
    }
    protected override async Task OnInitializedAsync()
    {
        using HttpClient client = _httpClientFactory.CreateClient("StudentAccountsAPI");

        // An id of 0 means a new account, which defaults to active.
        if (id == 0)
        {
            _entity = new()
            {
                IsActive = true
            };
        }
        else
        {
            // For example, id 15 requests GeneralLedgerAccounts/15; a non-success status makes
            // GetFromJsonAsync throw rather than return.
            _entity = await client.GetFromJsonAsync<GeneralLedgerAccountModel>($"GeneralLedgerAccounts/{id}");
        }
    }
    
    private async Task SaveItem()
    {
        using HttpClient client = _httpClientFactory.CreateClient("StudentAccountsAPI");
        
        HttpResponseMessage response = null;

        // Records with a positive Id are updated with PUT, and all others are created with POST,
        // both at the same route.
        if (_entity.Id>0)
        {
            response = await client.PutAsJsonAsync("GeneralLedgerAccounts", _entity);
        }
        else
        { 
            response = await client.PostAsJsonAsync("GeneralLedgerAccounts", _entity);
        }

        if (response==null)
        {
            return;
        }
        // Only 200 and 201 count as success, so any other status, 204 included, goes to the error
        // branch.
        if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode==System.Net.HttpStatusCode.Created)
        {
            notifier.ShowSuccess(_loc["GL_ACCOUNT_SAVED"]);
            await OnCloseDetailForm.InvokeAsync();    
        }
        else
        {
            // The raw response body becomes the error detail shown to the user, and the form stays
            // open.
            var msg = await response.Content.ReadAsStringAsync();
            notifier.ShowError("Save Failed", msg);
        }
    }


}
