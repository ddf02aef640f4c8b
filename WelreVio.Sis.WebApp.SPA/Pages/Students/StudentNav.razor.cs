/*
 * Renders the student side menu: a search box, then each authorized category from IMenuService for
 * the Students menu type. Each category is a clickable header that collapses or expands its
 * children. Child links are filtered by the search text against their localized names and point to
 * /students/{id}/{NavItemType}. On first initialization it redirects to the route that the
 * cascaded RoutingAuthorizationComponent reports as the first valid student route, when that
 * differs from the current one, and then loads the menu. Parameter changes store the current
 * student and institution through saveUserSessionSetting, as the layout does.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using static WelreVio.Sis.WebApp.SPA.Services.MenuService;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students
{
    public class StudentNav : ComponentBase
    {
        [Inject] private IStudentsService _studentService { get; set; } = default!;
        [Inject] private IMenuService _menuService { get; set; } = default!;
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
        [Inject] NavigationManager _navigationManager { get; set; } = default!;
        [Inject] IJSRuntime JSRuntime { get; set; } = default!;

        [Parameter] public int StudentId { get; set; }
        /// <summary>
        /// An ancestor must cascade this component, because OnInitializedAsync calls it without a
        /// null check.
        /// </summary>
        [CascadingParameter] public RoutingAuthorizationComponent RoutingAuthRef { get; set; }

        StudentDetailModel entity { get; set; } = new StudentDetailModel();

        private int _studentId { get; set; }
        private IEnumerable<object> ExpandedItems { get; set; }
        /// <summary>
        /// Set once in OnInitializedAsync. The collapsed flags live on these item objects, so
        /// expand and collapse state lasts as long as this component does.
        /// </summary>
        IEnumerable<NavMenuItem> _data { get; set; } = new List<NavMenuItem>();
        /// <summary>
        /// Starts empty. string.Contains with an empty string is true, so every child is listed
        /// until the user types.
        /// </summary>
        private string menuFilterText = "";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "configbar");
            builder.AddAttribute(2, "style", "overflow-x: hidden; overflow-y: auto; scroll-behavior: smooth; ");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "pt-1");
            builder.OpenComponent<Telerik.Blazor.Components.TelerikTextBox>(5);
            builder.AddComponentParameter(6, "Placeholder", _loc["SEARCH"].Value);
            builder.AddComponentParameter(7, "Value", menuFilterText);
            // The callback is bound to this component, so each change re-renders it and re-applies
            // the filter.
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => menuFilterText = value));
            builder.AddComponentParameter(9, "ValueExpression", (Expression<Func<string>>)(() => menuFilterText));
            builder.CloseComponent();
            // Each category gets its own list. The search box only filters children, so category
            // headers stay visible even when none of their children match.
            foreach (var item in _data)
            {
                builder.OpenElement(10, "ul");
                builder.AddAttribute(11, "class", "nav flex-column");
                builder.OpenElement(12, "li");
                builder.OpenElement(13, "span");
                builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleItemCollapsed(item)));
                builder.AddAttribute(15, "class", "p-1 pl-2");
                builder.AddAttribute(16, "style", "cursor: pointer; white-space: nowrap;");
                // A right chevron marks a collapsed category and a down chevron an expanded one.
                if (item.IsCollapsed)
                {
                    builder.AddMarkupContent(17, "<span style=\"color: gray;\"> &nbsp;  <i style=\"width: 11px;\" class=\"fal fa-chevron-right\"></i> &nbsp; </span>");
                }
                else
                {
                    builder.AddMarkupContent(18, "<span style=\"color: gray;\"> &nbsp;  <i style=\"width: 11px;\" class=\"fal fa-chevron-down\"></i> &nbsp; </span>");
                }
                builder.OpenElement(19, "b");
                // item.Text is used as a localization key, so the header shows the translated
                // text.
                builder.AddContent(20, _loc[item.Text].Value);
                builder.CloseElement();
                builder.CloseElement();
                if (!item.IsCollapsed)
                {
                    builder.OpenElement(21, "ul");
                    builder.AddAttribute(22, "class", "nav flex-column");
                    // Matching uses the localized text, ignoring case under the invariant culture.
                    // For example, typing "att" keeps a child whose translated text is
                    // "Attendance".
                    foreach (var child in item.Children.Where(w => _loc[w.Text].ToString().Contains(menuFilterText, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        builder.OpenElement(23, "li");
                        builder.OpenComponent<NavLink>(24);
                        builder.AddAttribute(25, "class", "nav-link py-1");
                        builder.AddComponentParameter(26, "Match", NavLinkMatch.Prefix);
                        // Uses _studentId, which only changes to a positive StudentId. Before one
                        // arrives, the links carry 0, as in /students/0/grades.
                        builder.AddAttribute(27, "href", $"/students/{_studentId}/{child.NavItemType}");
                        builder.AddAttribute(28, "ChildContent", (RenderFragment)(linkBuilder =>
                        {
                            linkBuilder.OpenElement(29, "span");
                            linkBuilder.AddAttribute(30, "style", "text-overflow: ellipsis;");
                            linkBuilder.AddContent(31, _loc[child.Text].Value);
                            linkBuilder.CloseElement();
                        }));
                        builder.CloseComponent();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            // .configbar fills the viewport height minus 7rem, so the menu scrolls within its own
            // box.
            builder.AddMarkupContent(32, "<style>\n    .nav-link {\n        color: black;\n        white-space: nowrap;\n        text-overflow: ellipsis;\n        margin-left: 24px;\n    }\n\n        .nav-link.active {\n            font-style: italic;\n            font-weight: bold;\n            background-color: #dddddd;\n            border-right: solid 4px #0000ff;\n        }\n\n    .configbar {\n        height: calc(100vh - 7.0rem);\n        background-color: whitesmoke;\n    }\n</style>");
        }

        protected override async Task OnInitializedAsync()
        {
            var currentUrl = _navigationManager.Uri.Replace(_navigationManager.BaseUri, "");
            var firstRoute = RoutingAuthRef.GetFirstValidStudentRoute(currentUrl);
            // Navigates only when the returned route differs, so a route that is already valid
            // stays put.
            if (firstRoute != currentUrl)
            {
                _navigationManager.NavigateTo(firstRoute);
            }

            // The menu is loaded after the redirect check and is not reloaded when parameters
            // change.
            await LoadMenu();
        }
        protected override async Task OnParametersSetAsync()
        {
            var js = (IJSInProcessRuntime)JSRuntime;
            // Details are fetched only for a positive id that differs from the last one, so
            // re-rendering with the same student makes no service call.
            if (StudentId > 0 && StudentId != _studentId)
            {
                _studentId = StudentId;
                await JSRuntime.InvokeVoidAsync("saveUserSessionSetting", new object[] { "current-student", _studentId.ToString() });
                entity = await _studentService.GetDetailsAsync(_studentId);
            }

            // Like the layout, this saves the institution again on every parameters set while the
            // loaded details hold a positive institution id.
            if (entity.InstitutionId > 0)
            {
                await JSRuntime.InvokeVoidAsync("saveUserSessionSetting", new object[] { "selected-institution", entity.InstitutionId.ToString() });
            }
        }

        private async Task LoadMenu()
        {
            _data = await _menuService.GetAuthorizedMenuItems(MenuType.Students);
        }

        void ToggleItemCollapsed(NavMenuItem categoryItem)
        {
            // The flag is changed on the shared item object itself, so it carries into every later
            // render of this component.
            categoryItem.IsCollapsed = !categoryItem.IsCollapsed;
            StateHasChanged();
        }

    }
}
