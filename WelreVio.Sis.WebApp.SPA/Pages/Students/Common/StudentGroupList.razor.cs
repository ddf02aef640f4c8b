/*
 * Shows the signed-in user's student groups in a Telerik grid, building the whole page in code
 * through BuildRenderTree instead of Razor markup. OnInitializedAsync loads the user profile first
 * and then the group list into _items, which the grid renders; the toolbar's refresh button
 * reloads that list. The grid and its GridSettingsComponent are linked through captured
 * references, and the settings component applies its default view when the grid's state
 * initializes. Unless isReadonly is set, the owner of an empty group can open a modal window
 * holding a DeleteItem component, whose save callback removes the row from the local list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

using Telerik.Blazor;
using Telerik.Blazor.Components;

using WebApp.SPA.Common;
using WebApp.SPA.Common.ApiServices.Academics;
using WebApp.SPA.Common.Services;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Common
{
    [Route("/main/studentgrouplist")]
    public class StudentGroupList : ComponentBase
    {
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        /// <summary>
        /// When true, RenderColumns leaves out the delete column, so the page only lists and links
        /// groups.
        /// </summary>
        [CascadingParameter] public bool isReadonly { get; set; }
        /// <summary>
        /// Set by the reference capture in RenderCardBody after the grid renders; RenderCardHeader
        /// passes whatever value it holds at that moment to the settings component.
        /// </summary>
        TelerikGrid<StudentGroupListModel> studentsGrid { get; set; }
        /// <summary>
        /// Captured in RenderCardHeader; HandleGridStateInit calls it, so the header must have
        /// rendered before the grid raises OnStateInit.
        /// </summary>
        GridSettingsComponent<StudentGroupListModel> studentsGridSettings { get; set; }
        /// <summary>
        /// Starts as an empty model so the owner check in the delete column can read PersonId
        /// before OnInitializedAsync has replaced it.
        /// </summary>
        UserProfileModel profile { get; set; } = new UserProfileModel();
        /// <summary>
        /// Written by RemoveRange, then read by RenderDeleteItem as the id to delete and by
        /// RemoveItemFromList to find the row to drop.
        /// </summary>
        int _idToDelete { get; set; }
        /// <summary>
        /// Drives both the modal window and DeleteItem's IsVisible; RemoveRange sets it, and
        /// RemoveItemFromList or DeleteItem's IsVisibleChanged clears it.
        /// </summary>
        bool _deleteItemVisible { get; set; }

        // Grid
        List<int?> _gridPageSizes
        {
            get
            {
                // A new list is built on every read, and RenderPagerSettings passes it to the
                // pager on each render.
                return new List<int?>()
                {
                    15,
                    30,
                    50,
                    100,
                    null, // "All" option
                };
            }
        }

        // Layout ///////////////
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Authorized users get the card and the delete window; anyone else gets only a plain
            // message.
            builder.OpenComponent<AuthorizeView>(0);
            // The authentication state argument is ignored; RenderAuthorized does not depend on
            // it.
            builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(context => RenderAuthorized));
            builder.AddAttribute(2, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized =>
            {
                notAuthorized.AddMarkupContent(3, "<span>please login first</span>");
            }));
            builder.CloseComponent();
        }

        void RenderAuthorized(RenderTreeBuilder builder)
        {
            // The card header holds the settings component and the card body holds the grid, so
            // the header renders first within the card.
            builder.OpenComponent<TelerikCard>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(2);
                card.AddAttribute(3, "ChildContent", (RenderFragment)RenderCardHeader);
                card.CloseComponent();
                card.OpenComponent<CardBody>(4);
                card.AddAttribute(5, "ChildContent", (RenderFragment)RenderCardBody);
                card.CloseComponent();
            }));
            builder.CloseComponent();

            // The window stays in the render tree at all times and is only shown or hidden through
            // Visible, so its content is rebuilt with the current _idToDelete.
            builder.OpenComponent<TelerikWindow>(6);
            builder.AddAttribute(7, "Modal", true);
            builder.AddAttribute(8, "Visible", _deleteItemVisible);
            builder.AddAttribute(9, "WindowTitle", (RenderFragment)(title =>
            {
                title.AddContent(10, _loc["DELETE_STUDENT_GROUP"].Value);
            }));
            builder.AddAttribute(11, "WindowContent", (RenderFragment)RenderDeleteItem);
            builder.CloseComponent();
        }

        void RenderCardHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridSettingsComponent<StudentGroupListModel>>(0);
            // This fixed string is the key the settings component receives for this grid.
            builder.AddAttribute(1, "SettingsName", "StudentGroupsListSettings");
            builder.AddAttribute(2, "Title", _loc["STUDENT_GROUPS"].Value);
            builder.AddAttribute(3, "Grid", studentsGrid);
            // Gives HandleGridStateInit the instance it calls OpenDefaultView on.
            builder.AddComponentReferenceCapture(4, value => studentsGridSettings = (GridSettingsComponent<StudentGroupListModel>)value);
            builder.CloseComponent();
        }

        void RenderCardBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // The size follows the viewport, and the grid's 100% height and width then fill this
            // box.
            builder.AddAttribute(1, "style", "width: calc(100vw - 23rem); height: calc(100vh - 15rem);");

            builder.OpenComponent<TelerikGrid<StudentGroupListModel>>(2);
            // RefreshList and RemoveItemFromList both assign a new list, so after each change the
            // grid receives a different reference to bind.
            builder.AddAttribute(3, "Data", _items);
            builder.AddAttribute(4, "Pageable", true);
            builder.AddAttribute(5, "Sortable", true);
            builder.AddAttribute(6, "Resizable", true);
            builder.AddAttribute(7, "Reorderable", true);
            builder.AddAttribute(8, "SelectionMode", GridSelectionMode.Single);
            builder.AddAttribute(9, "ShowColumnMenu", true);
            builder.AddAttribute(10, "Height", "100%");
            builder.AddAttribute(11, "Width", "100%");
            builder.AddAttribute(12, "OnStateInit", EventCallback.Factory.Create<GridStateEventArgs<StudentGroupListModel>>(this, HandleGridStateInit));
            builder.AddAttribute(13, "OnStateChanged", EventCallback.Factory.Create<GridStateEventArgs<StudentGroupListModel>>(this, HandleGridStateChanged));
            // Bound two ways with PageSizeChanged below; the starting value of 15 matches the
            // first entry of _gridPageSizes.
            builder.AddAttribute(14, "PageSize", _pageSize);
            builder.AddAttribute(15, "PageSizeChanged", EventCallback.Factory.Create<int>(this, (int value) => { _pageSize = value; }));
            builder.AddAttribute(16, "GridSettings", (RenderFragment)RenderPagerSettings);
            builder.AddAttribute(17, "GridExcelExport", (RenderFragment)RenderExcelExport);
            builder.AddAttribute(18, "GridToolBarTemplate", (RenderFragment)RenderToolBar);
            builder.AddAttribute(19, "GridColumns", (RenderFragment)RenderColumns);
            builder.AddComponentReferenceCapture(20, value => studentsGrid = (TelerikGrid<StudentGroupListModel>)value);
            builder.CloseComponent();

            builder.CloseElement();
        }

        void RenderPagerSettings(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridPagerSettings>(0);
            builder.AddAttribute(1, "InputType", PagerInputType.Input);
            builder.AddAttribute(2, "PageSizes", _gridPageSizes);
            builder.CloseComponent();
        }

        void RenderExcelExport(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridExcelExport>(0);
            // AllPages exports every row of the data, not only the page on screen.
            builder.AddAttribute(1, "FileName", "studentfirst-groups-export");
            builder.AddAttribute(2, "AllPages", true);
            builder.CloseComponent();
        }

        void RenderToolBar(RenderTreeBuilder builder)
        {
            // The spacer pushes the export button, search box and refresh button to the right end
            // of the toolbar.
            builder.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>");

            builder.OpenComponent<GridCommandButton>(1);
            builder.AddAttribute(2, "Command", "ExcelExport");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(4, "i");
                content.AddAttribute(5, "title", _loc["EXPORT_TO_EXCEL"].Value);
                content.AddAttribute(6, "style", "color: green;");
                content.AddAttribute(7, "class", "far fa-file-excel");
                content.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridSearchBox>(8);
            // The search box waits 200 ms after the last keystroke before applying its filter.
            builder.AddAttribute(9, "DebounceDelay", 200);
            builder.CloseComponent();

            builder.OpenComponent<GridCommandButton>(10);
            builder.AddAttribute(11, "Title", _loc["REFRESH"].Value);
            // Reloads the whole list from the service; grid settings such as sorting and paging
            // stay as they are.
            builder.AddAttribute(12, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(14, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
            }));
            builder.CloseComponent();
        }

        void RenderColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Width", "120px");
            builder.AddAttribute(2, "Field", "DisplayName");
            builder.AddAttribute(3, "Title", _loc["NAME"].Value);
            // The row is cast with "as", and the code assumes it is always a
            // StudentGroupListModel, since item.DisplayName is read without a null check.
            builder.AddAttribute(4, "Template", (RenderFragment<object>)(nameContext => template =>
            {
                var item = nameContext as StudentGroupListModel;
                template.OpenElement(5, "button");
                template.AddAttribute(6, "style", "white-space: nowrap;");
                template.AddAttribute(7, "class", "btn-link");
                // Each button captures its own row, so a click opens that group's detail page.
                template.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
                template.AddContent(9, item.DisplayName);
                template.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(10);
            builder.AddAttribute(11, "Width", "120px");
            builder.AddAttribute(12, "Field", "IsSnapshot");
            builder.AddAttribute(13, "Title", _loc["IS_SNAPSHOT"].Value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(14);
            builder.AddAttribute(15, "Width", "120px");
            builder.AddAttribute(16, "Field", "StudentGroupType");
            builder.AddAttribute(17, "Title", _loc["ACCESS_LEVEL"].Value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(18);
            builder.AddAttribute(19, "Width", "120px");
            builder.AddAttribute(20, "Field", "OwnerName");
            builder.AddAttribute(21, "Title", _loc["OWNER"].Value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(22);
            builder.AddAttribute(23, "Width", "120px");
            builder.AddAttribute(24, "Field", "IsActive");
            builder.AddAttribute(25, "Title", _loc["ACTIVE"].Value);
            builder.CloseComponent();

            // In read-only mode this whole action column is left out, not just its buttons.
            if (!isReadonly)
            {
                builder.OpenComponent<GridColumn>(26);
                builder.AddAttribute(27, "Width", "50px");
                builder.AddAttribute(28, "Template", (RenderFragment<object>)(sgContext => template =>
                {
                    var item = sgContext as StudentGroupListModel;
                    // Only the group's owner gets an icon; for any other row the cell stays empty.
                    if (item != null && item.OwnedByPersonId == profile.PersonId)
                    {
                        // For example, a group with 0 members gets a clickable trash icon, while
                        // one with 3 members gets a grey icon with an explanatory tooltip and no
                        // click handler.
                        if (item.GroupMembersCount == 0)
                        {
                            template.OpenElement(29, "span");
                            template.AddAttribute(30, "style", "cursor: pointer;");
                            template.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRange(item)));
                            template.AddMarkupContent(32, "<i title=\"Delete\" class=\"fas fa-trash\"></i>");
                            template.CloseElement();
                        }
                        else
                        {
                            template.OpenElement(33, "span");
                            template.AddAttribute(34, "style", "cursor: pointer; color: gray;");
                            template.OpenElement(35, "i");
                            template.AddAttribute(36, "title", _loc["ONE_OR_MORE_STUDENTS_ARE_ASSIGNED_TO_THE_GROUP_THE_GROUP_CANNOT_BE_DELETED"].Value);
                            template.AddAttribute(37, "class", "fas fa-trash");
                            template.CloseElement();
                            template.CloseElement();
                        }
                    }
                }));
                builder.CloseComponent();
            }
        }

        void RenderDeleteItem(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DeleteItem>(0);
            // The id is read at render time, so it reflects the value RemoveRange set just before
            // it opened the window.
            builder.AddAttribute(1, "ItemId", _idToDelete);
            builder.AddAttribute(2, "ControllerName", "StudentGroups");
            builder.AddAttribute(3, "ModuleName", "Academics");
            // Once DeleteItem reports a save, RemoveItemFromList drops the row locally without
            // reloading the list from the service.
            builder.AddAttribute(4, "OnSaveEvent", EventCallback.Factory.Create<MouseEventArgs>(this, RemoveItemFromList));
            builder.AddAttribute(5, "IsVisible", _deleteItemVisible);
            builder.AddAttribute(6, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { _deleteItemVisible = value; }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // The profile is loaded before the list so that the first grid render already compares
            // rows against the real PersonId.
            profile = await _userProfileService.GetProfileAsync();
            await RefreshList();
        }

        async Task HandleRefreshClick()
        {
            await RefreshList();
        }

        async Task RefreshList()
        {
            // Replaces the whole list, so any local removals are overwritten by what the service
            // returns.
            _items = await _studentGroupService.GetListAsync(false);
        }

        void HandleDetailItemEditClick(StudentGroupListModel item)
        {
            // The detail route is this page's route followed by the group's Id, for example
            // /main/studentgrouplist/42.
            _navigationManager.NavigateTo($"/main/studentgrouplist/{item.Id}");
        }

        // Grid ///////////////
        async Task HandleGridStateInit(GridStateEventArgs<StudentGroupListModel> args)
        {
            // Lets the settings component fill the grid's starting state before the first data
            // render.
            await studentsGridSettings.OpenDefaultView(args);
        }

        List<StudentGroupListModel> _items { get; set; } = new List<StudentGroupListModel>();

        IEnumerable<StudentGroupListModel> gridSelectedItems { get; set; } = new List<StudentGroupListModel>();

        int _pageSize { get; set; } = 15;

        void HandleGridStateChanged(GridStateEventArgs<StudentGroupListModel> args)
        {
            // Only a change to filter descriptors resets the selection; sorting, paging and other
            // state changes leave it as it is.
            if (args.PropertyName == nameof(GridState<StudentGroupListModel>.FilterDescriptors))
            {
                // clear any selected items
                gridSelectedItems = new List<StudentGroupListModel>();
            }
        }

        void RemoveRange(StudentGroupListModel item)
        {
            // Stores the id and opens the window; nothing is deleted until DeleteItem raises
            // OnSaveEvent.
            _idToDelete = item.Id;
            _deleteItemVisible = true;
        }

        void RemoveItemFromList()
        {
            _deleteItemVisible = false;
            // If no row matches, FirstOrDefault returns null, List.Remove(null) returns false, and
            // the list just gets copied unchanged.
            var item = _items.FirstOrDefault(x => x.Id == _idToDelete);
            _items.Remove(item);
            // Copying into a new list changes the reference bound to the grid; for example, ids
            // [4, 7, 9] with _idToDelete 7 become a new list [4, 9].
            var all = _items.ToArray();
            _items = all.ToList<StudentGroupListModel>();
        }

        // Services ////////
        [Inject] private IUserProfileService _userProfileService { get; set; }
        [Inject] IJSRuntime _jsRuntime { get; set; }
        [Inject] IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }
        [Inject] NavigationManager _navigationManager { get; set; }
        /// <summary>
        /// Supplies GetListAsync, which RefreshList calls for both the first load and every
        /// refresh.
        /// </summary>
        [Inject] IStudentGroupsService _studentGroupService { get; set; }
    }
}
