using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.WebApp.Shared.BasePages
{
    /// <summary>
    /// The list page of a settings entity: the entity service's items in a grid with Name, Code
    /// (unless hidden), the additional columns and the active flag. Add and edit open the
    /// entity's detail page the way the settings navigator does (its menu path followed by the
    /// id, 0 for a new entry) unless the page handles OnEditItem itself; delete asks first and
    /// calls the service.
    /// </summary>
    public partial class CrudItemList<TList, TModel> : ComponentBase
    {
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
        [Inject] private NavigationManager _navigationManager { get; set; } = null!;
        [Inject] private IMenuService _menuService { get; set; } = null!;

        [CascadingParameter] public NotificationComponent? notifier { get; set; }

        [CascadingParameter] private DialogFactory? Dialogs { get; set; }

        [CascadingParameter] private bool isReadonly { get; set; }

        /// <summary>Lists and deletes the entries.</summary>
        [Parameter] public ICrudService<TList, TModel> EntityService { get; set; } = null!;

        /// <summary>Leaves out the Code column.</summary>
        [Parameter] public bool HideCode { get; set; }

        /// <summary>Properties of the list model shown as further columns.</summary>
        [Parameter] public List<PropertyInfo>? AdditionalColumns { get; set; }

        /// <summary>
        /// Called with the id of the entry to edit (0 to add one) instead of opening the detail
        /// page of the settings menu.
        /// </summary>
        [Parameter] public EventCallback<int> OnEditItem { get; set; }

        /// <summary>
        /// Called with the loaded entries before the grid shows them, so the page can change them
        /// (a delegate rather than an EventCallback: the page is not drawn again, and its handler
        /// is found by type inference from the entity service).
        /// </summary>
        [Parameter] public Action<List<TList>>? OnRefreshList { get; set; }

        /// <summary>Height, in rem, of the page parts above and below the grid.</summary>
        [Parameter] public int HeightOffset { get; set; } = 15;

        /// <summary>Width, in rem, of the page parts beside the grid.</summary>
        [Parameter] public int WidthOffset { get; set; } = 23;

        /// <summary>
        /// The institution whose settings are listed (the "{instid}" of the settings menu path);
        /// add and edit open the detail page under it. 0: the institution of the current address.
        /// </summary>
        [Parameter] public int InstitutionId { get; set; }

        private static readonly PropertyInfo? IdProperty = typeof(TList).GetProperty("Id");
        private static readonly PropertyInfo? NameProperty = typeof(TList).GetProperty("Name");
        private static readonly PropertyInfo? CodeProperty = typeof(TList).GetProperty("Code");
        private static readonly PropertyInfo? ActiveProperty = typeof(TList).GetProperty("IsActive");

        private readonly bool _hasName = NameProperty != null;
        private readonly bool _hasCode = CodeProperty != null;
        private readonly string _exportFileName = $"{typeof(TList).Name}-export";

        private List<TList> _items = new();

        protected override async Task OnInitializedAsync()
        {
            await LoadAsync();
        }

        private async Task LoadAsync()
        {
            if (EntityService == null)
            {
                return;
            }

            List<TList> items;
            try
            {
                items = await EntityService.GetListAsync() ?? new List<TList>();
            }
            catch (HttpRequestException ex)
            {
                notifier?.ShowError(_loc["LOADING_FAILED"], ex.Message);
                return;
            }

            OnRefreshList?.Invoke(items);
            _items = items;
        }

        private async Task HandleRefreshClick(GridCommandEventArgs args)
        {
            await LoadAsync();
        }

        private async Task HandleAddClick(GridCommandEventArgs args)
        {
            await EditItemAsync(0);
        }

        private async Task EditItemAsync(int id)
        {
            if (OnEditItem.HasDelegate)
            {
                await OnEditItem.InvokeAsync(id);
                return;
            }

            _navigationManager.NavigateTo($"{await GetListPathAsync()}/{id}");
        }

        private async Task DeleteItemAsync(TList item)
        {
            if (Dialogs != null && !await Dialogs.ConfirmAsync(_loc["CONFIRM_DELETE_MESSAGE"], _loc["CONFIRM_DELETE"]))
            {
                return;
            }

            var response = await EntityService.DeleteAsync(GetId(item));
            var deleted = notifier != null
                ? await notifier.IsOkResponse(response, _loc["SUCCESSFULLY_DELETED"])
                : response.IsSuccessStatusCode;
            if (deleted)
            {
                await LoadAsync();
            }
        }

        private static int GetId(TList item)
        {
            return IdProperty?.GetValue(item) is int id ? id : 0;
        }

        /// <summary>
        /// The path of the settings menu entry this list is shown under: the longest menu path
        /// that starts the current address, with the institution of the address (InstitutionId
        /// when given) in place of "{instid}". The settings navigator shows the entry's detail
        /// page at that path followed by the id. Without a matching entry the current path is used.
        /// </summary>
        private async Task<string> GetListPathAsync()
        {
            var currentPath = "/" + _navigationManager.ToBaseRelativePath(_navigationManager.Uri).Split('?', '#')[0].Trim('/');

            var menuItems = await _menuService.GetDefinedMenuItems(MenuType.Configuration);
            string? bestMatch = null;
            var bestLength = 0;
            foreach (var menuItem in Flatten(menuItems).Where(m => !string.IsNullOrEmpty(m.ListType)))
            {
                var pattern = "^" + Regex.Escape(menuItem.NavigatePath.TrimEnd('/')).Replace(Regex.Escape("{instid}"), @"\d+") + "(?=/|$)";
                var match = Regex.Match(currentPath, pattern, RegexOptions.IgnoreCase);
                if (match.Success && match.Value.Length > bestLength)
                {
                    bestLength = match.Value.Length;
                    bestMatch = InstitutionId > 0
                        ? menuItem.NavigatePath.TrimEnd('/').Replace("{instid}", InstitutionId.ToString())
                        : match.Value;
                }
            }

            return bestMatch ?? currentPath;
        }

        private static IEnumerable<NavMenuItem> Flatten(IEnumerable<NavMenuItem> items)
        {
            foreach (var item in items)
            {
                yield return item;
                foreach (var child in Flatten(item.Children))
                {
                    yield return child;
                }
            }
        }
    }
}
