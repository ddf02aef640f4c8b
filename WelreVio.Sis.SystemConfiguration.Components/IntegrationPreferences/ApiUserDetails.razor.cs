/*
 * Renders and drives an edit page for one API user, reached by a route whose integer id is 0 for a
 * new record. OnInitializedAsync copies the route id into _id and loads either an empty active
 * model with a sorted list of selectable users, or the stored record through the "Tenants" HTTP
 * client. BuildRenderTree builds a card header and a Telerik form whose field templates and button
 * bar read apiUser and the IsSaving, IsConfirmDelete and IsDeleting flags on every render. Save,
 * delete and key generation call TenantUsers endpoints with _id, report through the cascaded
 * notifier, then either navigate back to the integration settings page or replace apiUser with the
 * server's reply.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences;

/// <summary>
/// The int constraint means a non-numeric id segment does not match this route at all, so id is
/// always a parsed integer here.
/// </summary>
[Route("/apiuser/{id:int}")]

public class ApiUserDetails : ComponentBase {

    #region Parameters

    [Parameter]
    public int id { get; set; }

    [CascadingParameter]
    public NotificationComponent notifier { get; set; }
    /// <summary>
    /// When an ancestor cascades true, the Save and Delete buttons are left out; Cancel and the
    /// key-generation buttons still render. With no cascading value it stays false.
    /// </summary>
    [CascadingParameter]
    public bool isReadonly { get; set; }
    #endregion

    [Inject]
    private NavigationManager navigationManager { get; set; }

    [Inject]
    private IUsersService userService { get; set; }
    [Inject]
    private IJSRuntime _jsRuntime { get; set; }

    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    private bool IsSaving { get; set; }
    private bool IsConfirmDelete { get; set; }
    private bool IsDeleting { get; set; }

    /// <summary>
    /// Working id used in every TenantUsers URL. It starts as the route id but is overwritten with
    /// the server-assigned id after a successful create, while the id parameter keeps the route
    /// value.
    /// </summary>
    private int _id;

    /// <summary>
    /// Starts as an empty model so the first render, which can happen while OnInitializedAsync is
    /// still awaiting, has a non-null form model to bind.
    /// </summary>
    private ApiUserModel apiUser { get; set; } = new ApiUserModel();

    /// <summary>
    /// Empty until RefreshUser fills it, so the combo box renders with no items during the initial
    /// load.
    /// </summary>
    private List<UserListModel> usersData { get; set; } = new List<UserListModel>();


    /// <summary>
    /// Sequence numbers are fixed per call site so the renderer can diff frames between renders;
    /// each RenderFragment below has its own numbering starting from 0.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");

        builder.OpenComponent<TelerikCard>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderCardHeader);
        builder.CloseComponent();

        builder.OpenComponent<TelerikForm>(4);
        builder.AddAttribute(5, "Model", apiUser);
        // TelerikForm raises OnValidSubmit only after the validators placed in FormValidation
        // pass, so SaveApiUser never runs on a model that fails its data annotations.
        builder.AddAttribute(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveApiUser));
        builder.AddAttribute(7, "FormValidation", (RenderFragment)RenderFormValidation);
        builder.AddAttribute(8, "FormItems", (RenderFragment)RenderFormItems);
        builder.AddAttribute(9, "FormButtons", (RenderFragment)RenderFormButtons);
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void RenderCardHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CardHeader>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
        {
            header.OpenElement(0, "span");
            header.AddAttribute(1, "class", "h5");
            header.AddContent(2, (string)_loc["API_USER"]);
            header.CloseElement();
        }));
        builder.CloseComponent();
    }

    private void RenderFormValidation(RenderTreeBuilder builder)
    {
        // The summary lists messages and the DataAnnotationsValidator produces them from
        // attributes on ApiUserModel; without the validator the form would submit unchecked.
        builder.OpenComponent<ValidationSummary>(0);
        builder.CloseComponent();
        builder.OpenComponent<DataAnnotationsValidator>(1);
        builder.CloseComponent();
    }

    private void RenderFormItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormItem>(0);
        builder.AddAttribute(1, "Field", "Username");
        builder.AddAttribute(2, "LabelText", (string)_loc["USERNAME"]);
        builder.AddAttribute(3, "Template", (RenderFragment)(item =>
        {
            item.OpenElement(0, "label");
            item.AddContent(1, (string)_loc["USERNAME"]);
            item.CloseElement();

            // Code is used as both text and value, so the username stored on the model is a user
            // code, not a display name.
            item.OpenComponent<TelerikComboBox<UserListModel, string>>(2);
            item.AddAttribute(3, "Filterable", true);
            item.AddAttribute(4, "Data", usersData);
            item.AddAttribute(5, "TextField", "Code");
            item.AddAttribute(6, "ValueField", "Code");
            // Editable only while creating. For an existing record usersData holds just that
            // username, so the disabled combo still shows the current value.
            item.AddAttribute(7, "Enabled", apiUser.Id == 0);
            item.AddAttribute(8, "Value", apiUser.Username);
            item.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<string>(this, value => apiUser.Username = value));
            // The expression tells the form which model property this editor binds, so validation
            // messages attach to Username.
            item.AddAttribute(10, "ValueExpression", (Expression<Func<string>>)(() => apiUser.Username));
            item.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(4);
        builder.AddAttribute(5, "Field", "IsActive");
        builder.AddAttribute(6, "LabelText", (string)_loc["ACTIVE"]);
        builder.AddAttribute(7, "Template", (RenderFragment)(item =>
        {
            item.OpenElement(0, "label");
            item.AddContent(1, (string)_loc["ACTIVE"]);
            item.CloseElement();

            item.OpenComponent<TelerikSwitch<bool>>(2);
            item.AddAttribute(3, "OnLabel", (string)_loc["YES"]);
            item.AddAttribute(4, "OffLabel", (string)_loc["NO"]);
            item.AddAttribute(5, "Value", apiUser.IsActive);
            item.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => apiUser.IsActive = value));
            item.AddAttribute(7, "ValueExpression", (Expression<Func<bool>>)(() => apiUser.IsActive));
            item.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(8);
        builder.AddAttribute(9, "Field", "ApiKey1");
        builder.AddAttribute(10, "LabelText", (string)_loc["API_KEY_1"]);
        builder.AddAttribute(11, "Template", (RenderFragment)(item =>
        {
            item.OpenElement(0, "label");
            item.AddContent(1, (string)_loc["API_KEY_1"]);
            item.CloseElement();

            // Disabled because keys are only changed by the server through GenerateNewApiKey; the
            // ValueChanged binding never fires from user input.
            item.OpenComponent<TelerikTextBox>(2);
            item.AddAttribute(3, "Enabled", false);
            item.AddAttribute(4, "Value", apiUser.ApiKey1);
            item.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => apiUser.ApiKey1 = value));
            item.AddAttribute(6, "ValueExpression", (Expression<Func<string>>)(() => apiUser.ApiKey1));
            item.CloseComponent();

            item.OpenComponent<TelerikButton>(7);
            // Copying is disabled until the record has a server id, since a new record has no keys
            // yet.
            item.AddAttribute(8, "Enabled", apiUser.Id > 0);
            item.AddAttribute(9, "ButtonType", ButtonType.Button);
            item.AddAttribute(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCopyApiKey1));
            item.AddAttribute(11, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Copy to Clipboard")));
            item.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(12);
        builder.AddAttribute(13, "Field", "ApiKey1");
        builder.AddAttribute(14, "LabelText", (string)_loc["API_KEY_2"]);
        builder.AddAttribute(15, "Template", (RenderFragment)(item =>
        {
            item.OpenElement(0, "label");
            item.AddContent(1, (string)_loc["API_KEY_2"]);
            item.CloseElement();

            item.OpenComponent<TelerikTextBox>(2);
            item.AddAttribute(3, "Enabled", false);
            item.AddAttribute(4, "Value", apiUser.ApiKey2);
            item.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => apiUser.ApiKey2 = value));
            item.AddAttribute(6, "ValueExpression", (Expression<Func<string>>)(() => apiUser.ApiKey2));
            item.CloseComponent();

            item.OpenComponent<TelerikButton>(7);
            item.AddAttribute(8, "Enabled", apiUser.Id > 0);
            item.AddAttribute(9, "ButtonType", ButtonType.Button);
            item.AddAttribute(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCopyApiKey2));
            item.AddAttribute(11, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Copy to Clipboard")));
            item.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderFormButtons(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "float-left pt-1");

        // Confirmation mode replaces the whole button bar with a prompt, a confirm button and a
        // cancel button; the two branches use distinct sequence ranges so the diff treats them as
        // different frames.
        if (IsConfirmDelete)
        {
            builder.OpenElement(2, "div");
            builder.AddContent(3, (string)_loc["CONFIRM_DELETE_MESSAGE"]);
            builder.CloseElement();

            builder.OpenComponent<TelerikButton>(4);
            builder.AddAttribute(5, "Class", "mr-2");
            builder.AddAttribute(6, "ButtonType", ButtonType.Button);
            builder.AddAttribute(7, "Enabled", !IsDeleting);
            // The icon is removed while deleting so the loader from RenderBusyContent is the only
            // indicator shown.
            builder.AddAttribute(8, "Icon", !IsDeleting ? (object)FontIcon.Trash : null);
            builder.AddAttribute(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleDeleteConfirmation));
            builder.AddAttribute(10, "ThemeColor", "error");
            builder.AddAttribute(11, "ChildContent", RenderBusyContent(IsDeleting, "DELETING", "DELETE"));
            builder.CloseComponent();

            builder.OpenComponent<TelerikButton>(12);
            builder.AddAttribute(13, "ButtonType", ButtonType.Button);
            // Cancel only clears the flag; the EventCallback re-renders the component, which
            // brings back the normal buttons.
            builder.AddAttribute(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsConfirmDelete = false; }));
            builder.AddAttribute(15, "Icon", (object)FontIcon.Cancel);
            builder.AddAttribute(16, "ChildContent", RenderText("CANCEL"));
            builder.CloseComponent();
        }
        else
        {
            if (!isReadonly)
            {
                builder.OpenComponent<TelerikButton>(17);
                builder.AddAttribute(18, "Class", "m-2");
                builder.AddAttribute(19, "Enabled", !IsSaving);
                builder.AddAttribute(20, "ButtonType", ButtonType.Submit);
                builder.AddAttribute(21, "Icon", !IsSaving ? (object)FontIcon.Save : null);
                builder.AddAttribute(22, "ThemeColor", "primary");
                builder.AddAttribute(23, "ChildContent", RenderBusyContent(IsSaving, "SAVING", "SAVE"));
                builder.CloseComponent();

                // Delete is offered only for stored records, since there is nothing on the server
                // to remove before the first save.
                if (apiUser.Id > 0)
                {
                    builder.OpenComponent<TelerikButton>(24);
                    builder.AddAttribute(25, "Class", "mr-2");
                    builder.AddAttribute(26, "ButtonType", ButtonType.Button);
                    builder.AddAttribute(27, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleDelete));
                    builder.AddAttribute(28, "Icon", (object)FontIcon.Trash);
                    builder.AddAttribute(29, "ThemeColor", "error");
                    builder.AddAttribute(30, "ChildContent", RenderText("DELETE"));
                    builder.CloseComponent();
                }
            }

            builder.OpenComponent<TelerikButton>(31);
            builder.AddAttribute(32, "ButtonType", ButtonType.Button);
            builder.AddAttribute(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancel));
            builder.AddAttribute(34, "Icon", (object)FontIcon.Cancel);
            builder.AddAttribute(35, "ChildContent", RenderText("CANCEL"));
            builder.CloseComponent();

            // Both generate buttons stay disabled until the record exists; the "1" or "2" argument
            // chooses which of the two keys the server regenerates.
            builder.OpenComponent<TelerikButton>(36);
            builder.AddAttribute(37, "Enabled", apiUser.Id > 0);
            builder.AddAttribute(38, "ButtonType", ButtonType.Button);
            builder.AddAttribute(39, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GenerateNewApiKey("1")));
            builder.AddAttribute(40, "ChildContent", RenderText("GENERATE_NEW_API_KEY"));
            builder.CloseComponent();

            builder.OpenComponent<TelerikButton>(41);
            builder.AddAttribute(42, "Enabled", apiUser.Id > 0);
            builder.AddAttribute(43, "ButtonType", ButtonType.Button);
            builder.AddAttribute(44, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GenerateNewApiKey("2")));
            builder.AddAttribute(45, "ChildContent", RenderText("GENERATE_NEW_API_KEY2"));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Returns a fragment that looks up the localized text at render time, so the current culture
    /// is used each time the button renders.
    /// </summary>
    private RenderFragment RenderText(string key)
    {
        return content => content.AddContent(0, (string)_loc[key]);
    }

    /// <summary>
    /// Shows a loader beside the label only while busy; for example RenderBusyContent(true,
    /// "SAVING", "SAVE") renders a visible loader followed by _loc["SAVING"], and with false the
    /// loader is hidden and _loc["SAVE"] is shown.
    /// </summary>
    private RenderFragment RenderBusyContent(bool isBusy, string busyKey, string idleKey)
    {
        return content =>
        {
            content.OpenComponent<TelerikLoader>(0);
            content.AddAttribute(1, "Visible", isBusy);
            content.AddAttribute(2, "ThemeColor", "tertiary");
            content.CloseComponent();
            content.AddContent(3, (string)_loc[isBusy ? busyKey : idleKey]);
        };
    }


    protected override async Task OnInitializedAsync()
    {
        // Copied once so later changes to _id, such as after a create, do not depend on or alter
        // the route parameter.
        _id = this.id;
        await this.RefreshUser();
    }

    private async Task RefreshUser()
    {

        // Id 0 means a new record: the model starts active and the combo is filled with every user
        // returned by the service, sorted by Code.
        if (_id == 0)
        {
            apiUser = new ApiUserModel
            {
                IsActive = true
            };
            var users = await userService.GetListAsync(true);
            usersData = users.OrderBy(o => o.Code).ToList();
        }
        else
        {

            // For an existing record the model comes from TenantUsers/{id}, and usersData is
            // reduced to one entry built from its Username so the disabled combo can display it.
            var httpClient = _httpClientFactory.CreateClient("Tenants");
            apiUser = await httpClient.GetFromJsonAsync<ApiUserModel>($"TenantUsers/{_id}");
            usersData = new List<UserListModel>()
            {
                new UserListModel(){Code = apiUser.Username, Name = apiUser.Username}
            };
        }
    }



    private void HandleCancel()
    {
        // Leaves the page without saving; any edits held in apiUser are discarded.
        navigationManager.NavigateTo($"/settings/config/0/integration/settings");
    }


    private async Task SaveApiUser()
    {
        // The saving state becomes visible because an EventCallback re-renders the component when
        // the handler first yields at the HTTP await, and again when it finishes.
        IsSaving = true;

        var httpClient = _httpClientFactory.CreateClient("Tenants");

        HttpResponseMessage resultResponse;
        // Stored records are updated with PUT to their own URL; new ones are created with POST to
        // the collection.
        if (apiUser.Id > 0)
        {
            resultResponse = await httpClient.PutAsJsonAsync($"TenantUsers/{_id}", apiUser);
        }
        else
        {
            resultResponse = await httpClient.PostAsJsonAsync($"TenantUsers", apiUser);
        }

        IsSaving = false;

        if (resultResponse.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["SAVED"]);
            // After an update the page navigates away; after a create it stays and adopts the
            // returned model. For example, if the POST returns Id 42, _id becomes 42, so Delete,
            // copy and key generation now target TenantUsers/42 and the username combo becomes
            // disabled.
            if (apiUser.Id > 0)
            {
                navigationManager.NavigateTo($"/settings/config/0/integration/settings");
            }
            else
            {
                var result = await resultResponse.Content.ReadFromJsonAsync<ApiUserModel>();
                this.apiUser = result;
                _id = result.Id;
            }
        }
        else
        {
            // The raw response body is passed to the notifier as the error detail, whatever format
            // the server used.
            var resultMessage = await resultResponse.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["SAVE_FAILED"], resultMessage);
        }



    }

    private void HandleDelete()
    {
        // Only switches the button bar into confirmation mode; nothing is sent until
        // HandleDeleteConfirmation runs.
        IsConfirmDelete = true;
    }

    private async Task HandleDeleteConfirmation()
    {
        IsDeleting = true;
        // Clearing the confirmation flag before the request means the normal button bar is
        // rendered again while the DELETE call is in flight.
        IsConfirmDelete = false;

        var httpClient = _httpClientFactory.CreateClient("Tenants");

        HttpResponseMessage response = await httpClient.DeleteAsync($"TenantUsers/{_id}");

        if (response.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["DELETED"]);
            // On success the page navigates back to the integration settings list, since the
            // record no longer exists.
            navigationManager.NavigateTo($"/settings/config/0/integration/settings"); 
        }
        else
        {
            var result = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["DELETE_FAILED"], result);
        }


        IsDeleting = false;
    }


    private async Task HandleCopyApiKey1()
    {

        // InvokeVoidAsync resolves the identifier from the browser's window object, so a
        // clipboardCopy object with a copyText function must be loaded on the page for this call
        // to succeed.
        await _jsRuntime.InvokeVoidAsync("clipboardCopy.copyText", apiUser.ApiKey1);
        notifier.ShowSuccess($"Api Key copied");

    }

    private async Task HandleCopyApiKey2()
    {

        await _jsRuntime.InvokeVoidAsync("clipboardCopy.copyText", apiUser.ApiKey2);
        notifier.ShowSuccess($"Api Key copied");

    }

    private async Task<string> GenerateNewApiKey(string keyId)
    {


        var httpClient = _httpClientFactory.CreateClient("Tenants");

        // The anonymous body is serialized with the web JSON defaults of PutAsJsonAsync, so the
        // server receives a camel-cased keyId property holding "1" or "2".
        var resultResponse = await httpClient.PutAsJsonAsync($"TenantUsers/{_id}/GenerateApiKey", new { KeyId = keyId });

        if (resultResponse.IsSuccessStatusCode)
        {
            notifier.ShowSuccess($"New Key Generated");

            // The server's reply replaces the whole model, so the new key appears in its read-only
            // text box on the next render.
            this.apiUser = await resultResponse.Content.ReadFromJsonAsync<ApiUserModel>();

        }
        else
        {
            var resultMessage = await resultResponse.Content.ReadAsStringAsync();
            notifier.ShowError($"Failed to Generate Key", resultMessage);

        }
        


        return "";

    }



}
