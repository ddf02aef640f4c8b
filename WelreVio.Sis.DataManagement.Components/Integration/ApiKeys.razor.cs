/*
 * Backs the organization API key page: at initialization it loads the tenant's two keys from the
 * system configuration API into _entity, which every handler reads or updates. Copy handlers send
 * a key to the browser clipboard through JavaScript, generate handlers request a replacement key
 * by id and store the returned text, and OpenSwaggerDoc opens a named client's Swagger page.
 * Results are reported through the cascaded notifier.
 */
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;

namespace WelreVio.Sis.DataManagement.Components.Integration;

public partial class ApiKeys
{
    [CascadingParameter]
    public NotificationComponent notifier { get; set; }

    [Inject]
    private IJSRuntime _jsRuntime { get; set; }
    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }

    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    OrganizationApiKeyModel _entity { get; set; } = new OrganizationApiKeyModel();

    protected override async Task OnInitializedAsync()
    {
        var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");
        // Until this await completes, the page renders with the empty default model.
        _entity = await client.GetFromJsonAsync<OrganizationApiKeyModel>("Organization/TenantInfo");
    }

    private async Task OpenSwaggerDoc(string docName)
    {
        using var client = _httpClientFactory.CreateClient(docName);
        // No separator is added, so the base address must end in a slash, e.g. a base ending in
        // /api/ gives .../api/Swagger/Index.html.
        var url = $"{client.BaseAddress}Swagger/Index.html";
        // Calls the browser's window.open with target _blank, opening a new tab.
        await _jsRuntime.InvokeVoidAsync("open", url, "_blank");
    }

    private async Task HandleCopyApiKey1()
    {
        // Relies on a clipboardCopy.copyText function registered in the page's JavaScript.
        await _jsRuntime.InvokeVoidAsync("clipboardCopy.copyText", _entity.ApiKey1);
        notifier.ShowSuccess("Api Key copied");
    }

    private async Task HandleCopyApiKey2()
    {
        await _jsRuntime.InvokeVoidAsync("clipboardCopy.copyText", _entity.ApiKey2);
        notifier.ShowSuccess("Api Key copied");
    }

    private async Task HandleGenerateNewKey1()
    {
        var newKey = await GenerateNewApiKey("key1");
        // On failure GenerateNewApiKey returns an empty string, so the shown key is cleared.
        _entity.ApiKey1 = newKey;
    }

    private async Task HandleGenerateNewKey2()
    {
        var newKey = await GenerateNewApiKey("key2");
        _entity.ApiKey2 = newKey;
    }

    private async Task<string> GenerateNewApiKey(string keyId)
    {
        var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");
        var payload = new GenerateApiKeyRequest { KeyId = keyId };
        var result = await client.PutAsJsonAsync("Organization/GenerateApiKey", payload);
        if (result.IsSuccessStatusCode)
        {
            notifier.ShowSuccess("New Key Generated");
            // The raw response body becomes the key, taken as-is without JSON parsing.
            return await result.Content.ReadAsStringAsync();
        }
        else
        {
            var errorResponse = await result.Content.ReadAsStringAsync();
            notifier.ShowError("Failed to Generate Key", errorResponse);
            return "";
        }
    }

    /// <summary>
    /// Sent as the PUT body with web JSON defaults, e.g. {"keyId":"key2"}.
    /// </summary>
    private class GenerateApiKeyRequest
    {
        public string KeyId { get; set; }
    }
}
