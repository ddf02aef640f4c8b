/*
 * Loads the reference items of one type through a per-module HTTP client, shows them in a grid,
 * and lets the user add or edit one item in a detail view that hides the grid. A change in
 * ReferenceItemType triggers a reload. The edit handler works on a JSON round-trip copy, so grid
 * rows stay untouched until a save succeeds. Saving sends PUT for items with a positive Id and
 * POST otherwise. On success it notifies, closes the detail view and reloads; on failure it shows
 * the response body. _showDetail and _gridWrapperClass are always set together to switch between
 * grid and detail.
 */
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Enums;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Helpers;
using WelreVio.Sis.WebApp.Shared.Exceptions;
using WelreVio.Sis.WebApp.Shared.Resources;

namespace WelreVio.Sis.SystemConfiguration.Components
{
    public partial class GeneralReferenceItem
    {
        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Parameter] public string ModuleName { get; set; }
        [Parameter] public string ReferenceItemType { get; set; }

        [CascadingParameter] public NotificationComponent? notifier { get; set; }
        [CascadingParameter] bool isReadonly { get; set; }
        private string _gridWrapperClass { get; set; } = "";
        string _refItemType { get; set; }
        ReferenceItemModel _selectedItem { get; set; } = new ReferenceItemModel();
        ReferenceItemModel[] _items { get; set; } = new ReferenceItemModel[] { };
        bool _showDetail { get; set; }

        //Grid
        int _pageSize { get; set; } = 15;
        bool _pageable { get; set; }
        List<int?> _gridPageSizes => new List<int?>() { 15, 30, 50, 100 };


        List<SelectOptionModel> financialAidValues { get; set; } = new List<SelectOptionModel>();

        string _saveItem { get; set; } = string.Empty;

        protected override async Task OnParametersSetAsync()
        {
            // Reload only when the type is non-blank and differs from the last loaded one, so
            // re-rendering with the same parameters does not fetch again.
            if (!string.IsNullOrWhiteSpace(ReferenceItemType) && _refItemType != ReferenceItemType)
            {
                _refItemType = ReferenceItemType;
                await RefreshList();
            }
        }
        async Task RefreshList()
        {
            // Closes any open detail view first, since that form belongs to the previous list.
            OnClear();
            string endPoint = $"ReferenceTypes/{_refItemType}?activeOnly=false";
            // The named client is the module name plus "API", so a ModuleName of "Admissions"
            // gives "AdmissionsAPI".
            using var _client = _httpClientFactory.CreateClient(ModuleName + "API");
            var tempItems = await _client.GetFromJsonAsync<ReferenceItemModel[]>(endPoint);
            // A null response body becomes an empty array, so the Length check and the grid still
            // work.
            _items = tempItems ?? new ReferenceItemModel[] { };
            // Paging turns on only when the items exceed one page: 15 items stay unpaged, while 16
            // are paged at the default size of 15.
            _pageable = _items.Length > _pageSize;

            if (_refItemType == "Citizenships")
            {
                financialAidValues = new List<SelectOptionModel>() {
                    new SelectOptionModel() { Name = "US Citizen or US National", Id = 0 },
                    new SelectOptionModel() { Name = "Eligible Non-Citizen", Id = 1 },
                    new SelectOptionModel() { Name = "Neither US Citizen, US National or Eligible Non-Citizen", Id = 2 }
                };
            }
            if (_refItemType == "Sexes")
            {
                financialAidValues = new List<SelectOptionModel>() {
                    new SelectOptionModel() { Name = "Female", Id = 1 },
                    new SelectOptionModel() { Name = "Male", Id = 0 }
                };
            }
            // The values are sorted by name for display, so for Sexes "Female" (Id 1) comes before
            // "Male" (Id 0).
            financialAidValues = financialAidValues.OrderBy(x => x.Name).ToList();
        }
        private async Task HandleRefreshClick()
        {
            await RefreshList();
        }
        private void HandleDetailItemEditClick(ReferenceItemModel? item)
        {
            // Serializing and then deserializing makes a separate copy, so form edits do not
            // change the row held in _items. A null item serializes to "null", deserializes to
            // null, and falls back to a new model.
            _saveItem = JsonSerializer.Serialize(item);
            _selectedItem = JsonSerializer.Deserialize<ReferenceItemModel>(_saveItem) ?? new ReferenceItemModel();
            _selectedItem.RefItemType = _refItemType;
            _showDetail = true;
            _gridWrapperClass = "div-hidden";
        }

        private void AddNewHandler()
        {
            _selectedItem = new ReferenceItemModel();
            // New items carry the current type and start active.
            _selectedItem.RefItemType = _refItemType;
            _selectedItem.IsActive = true;
            _showDetail = true;
            _gridWrapperClass = "div-hidden";
        }
        void OnClear()
        {
            _showDetail = false;
            _gridWrapperClass = "";
        }
        async Task SaveReferenceItem()
        {
            string endPoint = $"ReferenceTypes/{_refItemType}";
            using var _client = _httpClientFactory.CreateClient(ModuleName + "API");
            // A positive Id marks an existing record and is sent with PUT; a zero, negative or
            // null selection falls through to POST.
            var response = _selectedItem?.Id > 0 ? await _client.PutAsJsonAsync(endPoint, _selectedItem) : await _client.PostAsJsonAsync(endPoint, _selectedItem);

            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["ITEM_SAVED"]);
                _showDetail = false;
                _gridWrapperClass = "";
                await RefreshList();
            }
            else
            {
                // The raw response body is passed as the error detail next to the localized
                // message, and the detail view stays open.
                string error = await response.Content.ReadAsStringAsync();
                notifier.ShowError(@_loc["ERROR_SAVING"], error);
            }
        }

    }
}
