/*
 * Renders the users settings page: a localized heading above a generic CRUD list that works
 * through the injected users service. The list's edit requests become navigation to a per-user
 * page. Row loading and editing happen in the list component, not here.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.SystemConfiguration.Components
{
    [Route("/settings/config/0/users")]
    public class UsersList : ComponentBase
    {
        [Inject] IStringLocalizer<WebApp.Shared.SharedResourceStrings> _loc { get; set; }
        [Inject] NavigationManager _navigationManager { get; set; }
        [Inject] IUsersService _service { get; set; }

        /// <summary>
        /// Starts as a fresh instance and is replaced by the rendered list once the reference
        /// capture runs during render.
        /// </summary>
        CrudItemList<UserListModel, UserModel> _listRef { get; set; } = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");

            builder.OpenElement(2, "h4");
            builder.AddContent(3, (string)_loc["USERS"]);
            builder.CloseElement();

            builder.AddMarkupContent(4, "\n    ");

            builder.OpenComponent<CrudItemList<UserListModel, UserModel>>(5);
            builder.AddComponentParameter(6, "HeightOffset", 11);
            builder.AddComponentParameter(7, "OnEditItem", EventCallback.Factory.Create<int>(this, HandleEditItemCallback));
            // The explicit cast throws InvalidCastException at render if the service does not
            // implement this CRUD interface.
            builder.AddComponentParameter(8, "EntityService", (ICrudService<UserListModel, UserModel>)_service);
            builder.AddComponentReferenceCapture(9, value => _listRef = (CrudItemList<UserListModel, UserModel>)value);
            builder.CloseComponent();

            builder.CloseElement();
        }

        void HandleEditItemCallback(int id)
        {
            // Id 7 goes to /settings/config/0/system/users/7 as client-side navigation that adds a
            // history entry.
            _navigationManager.NavigateTo($"/settings/config/0/system/users/{id}", forceLoad: false, replace: false);
        }
    }
}
