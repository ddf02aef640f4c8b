/*
 * Drives the role edit page: it loads or creates a role, lets the user edit its fields, and edits
 * its per-action access rules in a grid. OnInitializedAsync fetches role types and the "admin"
 * application actions over HTTP. It matches those actions against four navigation menus to build
 * the grid rows in _actionList, then copies any saved rules for an existing role onto those rows.
 * SaveItem stores the role itself, and HandleSaveAccessRulesClick posts the flagged rows, saving a
 * new role first so it has an id. Change handlers on each row fill _dirtyFields, which the
 * NavigationLock checks before in-app navigation, and the whole UI is built by hand in
 * BuildRenderTree and its fragment methods.
 */
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http.Json;
using Telerik.Blazor.Components;
using Telerik.DataSource.Extensions;

namespace WelreVio.Sis.SystemConfiguration.Components;

/// <summary>
/// The int constraint means only numeric ids reach this page, and an id of 0 is handled as a new
/// role.
/// </summary>
[Route("/settings/roles/{id:int}")]
public class RoleDetails : ComponentBase
{
    #region Properties
    /// <summary>
    /// Zero selects create mode in OnInitializedAsync and SaveItem. After a new role is added,
    /// SaveItem sets this to the id the server returned, and the address is not changed here.
    /// </summary>
    [Parameter] public int id { get; set; }
    [Inject] private IJSRuntime JSRuntime { get; set; } = default!;
    [Inject] private IInstitutionsService _institutionService { get; set; } = default!;
    [Inject] private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; } = default!;
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = default!;
    [Inject] private IMenuService _menuService { get; set; } = default!;
    [Inject] private IRolesService _roleService { get; set; } = default!;
    [Inject] private NavigationManager _navigationManager { get; set; } = default!;
    /// <summary>
    /// Supplied by an ancestor and used without a null check by both save methods, so a page that
    /// hosts this component must cascade one.
    /// </summary>
    [CascadingParameter] public NotificationComponent notifier { get; set; } = default!;
    /// <summary>
    /// When true, this disables the form fieldset, the combo boxes, the switch and every grid
    /// checkbox. It also hides the toolbar save and bulk buttons and adds an extra Close button
    /// under the form.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }
    private RoleModel _entity { get; set; } = new();
    /// <summary>
    /// Replaced by the component reference capture in RenderRoleInformationTab each time the form
    /// renders.
    /// </summary>
    private TelerikForm _form { get; set; } = new TelerikForm();
    private List<ReferenceItemModel> _roleTypeList { get; set; } = new List<ReferenceItemModel>();
    /// <summary>
    /// Rows of the access-rules grid. Each is a new ApplicationAction that carries the server
    /// action's Id and localized labels. The grid, the bulk buttons and the save all work on these
    /// same objects.
    /// </summary>
    private List<ApplicationAction> _actionList { get; set; } = new List<ApplicationAction>();
    /// <summary>
    /// Assigned by reference capture when the grid renders. GetFilteredData reads its state, so the
    /// bulk buttons depend on the grid having rendered at least once.
    /// </summary>
    TelerikGrid<ApplicationAction> Grid { get; set; } = default!;
    /// <summary>
    /// Saved rules for an existing role. They are read only while OnInitializedAsync seeds the
    /// flags on matching rows, and the save builds a fresh list from _actionList instead.
    /// </summary>
    private List<RoleActionModel> _roleActions { get; set; } = new List<RoleActionModel>();
    /// <summary>
    /// Starts at 15 and is kept in step with the grid through PageSizeChanged, so a chosen size
    /// survives re-renders.
    /// </summary>
    int pageSize { get; set; } = 15;
    /// <summary>
    /// A new list is built on every read. The null entry gives the pager an option with no page
    /// limit.
    /// </summary>
    private List<int?> _gridPageSizes => new List<int?> {
        15,
        30,
        50,
        100,
        null // "All"
    };
    /// <summary>
    /// The Code of each option is what gets stored in _entity.AdvisementArea, and Name is only the
    /// localized label shown in the combo box.
    /// </summary>
    List<SelectOptionModel> _advisementAreas { get; set; } = new List<SelectOptionModel>();
    /// <summary>
    /// Holds property names, not row identities. Ticking IsAllowed on two different rows leaves the
    /// single entry "IsAllowed", and a tick that is later undone still counts as dirty. It is
    /// emptied only after a successful access-rule save.
    /// </summary>
    public List<string> _dirtyFields { get; set; } = new List<string>();
    /// <summary>
    /// Filled once in OnInitializedAsync so the navigation prompt does not have to look it up each
    /// time.
    /// </summary>
    string LeavingMessage = string.Empty;

    #endregion
    #region Methods
    /// <summary>
    /// Wired to the header close icon, the form's cancel button and the read-only Close button. It
    /// does not check _dirtyFields itself.
    /// </summary>
    private void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    /// <summary>
    /// The order matters here. _actionList must be fully built before saved rules are copied onto
    /// it, and InitNavigationLock runs last. Because of that, the seeded flag values are set before
    /// any change handler exists and do not mark the page dirty.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        LeavingMessage = _loc["THERE_ARE_STILL_PENDING_CHANGES_ARE_YOU_SURE_YOU_WANT_LEAVE"];
        _advisementAreas = new List<SelectOptionModel>() {
            new SelectOptionModel(){Name=_loc["ADMISSIONS"],Code="admissions"},
            new SelectOptionModel(){Name=_loc["ACADEMIC"],Code="academics"},
            new SelectOptionModel(){Name=_loc["CAREER_SERVICES"],Code="career"},
            new SelectOptionModel(){Name=_loc["FINANCIAL_AID"],Code="financialaid"},
            new SelectOptionModel(){Name=_loc["INTERNATIONAL"],Code="international"},
            new SelectOptionModel(){Name=_loc["STUDENT_ACCOUNTS"],Code="account"}
        };
        // AddMenuItems only appends to this list, so it is started empty here before the four
        // menus add their rows.
        _actionList = new List<ApplicationAction>();
        var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");
        _roleTypeList = await client.GetFromJsonAsync<List<ReferenceItemModel>>("ReferenceTypes/RoleTypes");

        // The Where is deferred, so every FirstOrDefault in AddMenuItems enumerates the downloaded
        // list again with the AppKey filter applied.
        var allAppActions = (await client.GetFromJsonAsync<List<ApplicationAction>>("ApplicationActions"))
            .Where(w => w.AppKey == "admin");
        // The four menus are awaited one after another. A menu that yields no items adds no rows.
        List<NavMenuItem>? mainMenuActions = await _menuService.GetDefinedMenuItems(MenuType.MainMenu);
        List<NavMenuItem>? configMenuActions = await _menuService.GetDefinedMenuItems(MenuType.Configuration);
        List<NavMenuItem>? studentMenuActions = await _menuService.GetDefinedMenuItems(MenuType.StudentMenu);
        List<NavMenuItem>? reportToolsActions = await _menuService.GetDefinedMenuItems(MenuType.ReportingTools);

        // The third argument must equal the ActionType stored on the server's actions for that
        // menu. The fourth is a localization key shown in the grid's ActionType column. The call
        // order sets the grid's unsorted row order.
        AddMenuItems(mainMenuActions, allAppActions, "mainmenu", "Main Menu");
        AddMenuItems(configMenuActions, allAppActions, "config", "Configuration Menu");
        AddMenuItems(studentMenuActions, allAppActions, "student", "Student Menu");
        AddMenuItems(reportToolsActions, allAppActions, "report", "Reporting Tools Menu");

        // A new role gets a blank entity and no saved rules, and the "student" role type is never
        // offered, whatever its letter case.
        if (id == 0)
        {
            _entity = new RoleModel { Id = 0 };
            _roleActions = new List<RoleActionModel>();
            _roleTypeList = _roleTypeList.Where(x => x.Name.ToLowerInvariant() != "student").ToList();
        }
        else
        {
            // Loads the role and its saved rules for the id in the route.
            _entity = await _roleService.GetAsync(id);
            _roleActions = await _roleService.GetRoleActionsAsync(id);
            foreach (var activity in _roleActions)
            {
                // Rules are matched to rows by application action id. A saved rule with no
                // matching row is skipped, and if several rows share an id only the first receives
                // the flags.
                var item = _actionList.FirstOrDefault(w => w.Id == activity.ApplicationActionId);
                {
                    if (item != null)
                    {
                        item.IsAllowed = activity.IsAllowed;
                        item.IsDenied = activity.IsDenied;
                        item.IsReadonly = activity.IsReadonly;
                    }
                }
            }

            // The first non-"student" type in list order is taken as the reference. Only when the
            // role's type differs from it and is not "student" itself is "student" removed, so an
            // existing role whose type equals that reference, or is "student", keeps "student"
            // among the choices.
            var adminRole = _roleTypeList.FirstOrDefault(x => x.Name.ToLowerInvariant() != "student");
            // Example with types Student(1), Admin(2), Faculty(3): Admin is the reference. A role
            // of type 3 loses Student from the list, while a role of type 2 or 1 keeps all three.
            if (adminRole != null && _entity.RoleTypeId != adminRole.Id
                && !_roleTypeList.Any(x => x.Id == _entity.RoleTypeId && x.Name.ToLowerInvariant() == "student"))
            {
                _roleTypeList = _roleTypeList.Where(x => x.Name.ToLowerInvariant() != "student").ToList();
            }
        }
        // Runs after the rows are final, so each row that exists at this point gets exactly one
        // handler.
        InitNavigationLock();
    }

    /// <summary>
    /// Subscribes a handler to PropertyChanged on every grid row. Whatever property a row reports
    /// is added once to _dirtyFields, and StateHasChanged then re-renders the page.
    /// </summary>
    private void InitNavigationLock()
    {
        foreach (var item in _actionList)
        {
            item.PropertyChanged += (object? sender, System.ComponentModel.PropertyChangedEventArgs e) =>
            {
                // The check keeps the list free of duplicates, so repeated edits to the same flag
                // add nothing further.
                if (!_dirtyFields.Contains(e.PropertyName))
                {
                    _dirtyFields.Add(e.PropertyName);
                }
                StateHasChanged();
            };
        }
    }

    /// <summary>
    /// Turns menu entries into grid rows, but only for entries the server knows as actions. A
    /// top-level item with a path matches a server action whose DisplayName equals its Text. A
    /// child matches "Parent =&gt; Child", so Text "Students" with child "Search" looks up
    /// "Students =&gt; Search". Both lookups also require the action's ActionType to equal
    /// menuAreaCode. Entries with no match add no row.
    /// </summary>
    private void AddMenuItems(List<NavMenuItem>? menuActions, IEnumerable<ApplicationAction> allAppActions, string menuAreaCode, string menuAreaName)
    {
        foreach (var item in menuActions)
        {
            // A top-level item with no path gets no row of its own, but its children are still
            // examined below.
            if (!string.IsNullOrEmpty(item.NavigatePath))
            {
                var appAction = allAppActions.FirstOrDefault(w => w.DisplayName == item.Text && w.ActionType == menuAreaCode);
                if (appAction != null)
                {
                    // A top-level row uses the item's text both as its area and as its display
                    // name, so it groups beside its own children in the grid.
                    _actionList.Add(new ApplicationAction
                    {
                        Id = appAction.Id,
                        ActionType = _loc[menuAreaName]!,
                        DisplayName = _loc[item.Text]!,
                        AreaName = _loc[item.Text]!,
                    });
                }
            }

            // Children are matched on their raw Text before localization, while the row shows the
            // localized text. This means translations do not affect matching.
            foreach (var child in item.Children.Where(w => !string.IsNullOrEmpty(w.NavigatePath)))
            {
                var appAction = allAppActions.FirstOrDefault(w => w.DisplayName == item.Text + " => " + child.Text && w.ActionType == menuAreaCode);
                if (appAction != null)
                {
                    _actionList.Add(new ApplicationAction
                    {
                        Id = appAction.Id,
                        AreaName = _loc[item.Text]!,
                        ActionType = _loc[menuAreaName]!,
                        DisplayName = _loc[child.Text]!
                    });
                }
            }
        }
    }

    /// <summary>
    /// Sends the role through IRolesService, using update when Id is positive and add otherwise.
    /// Only 200 and 201 count as success, so any other status, including other 2xx codes, takes the
    /// error branch and shows the response body.
    /// </summary>
    private async Task SaveItem()
    {
        HttpResponseMessage response;
        if (_entity.Id > 0)
        {
            response = await _roleService.UpdateAsync(_entity);
        }
        else
        {
            response = await _roleService.AddAsync(_entity);
        }

        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
        {

            // A newly added role stays on the page so its access rules can be saved next, but only
            // if the returned body yields its new id.
            if (_entity.Id == 0)
            {
                var result = await response.Content.ReadFromJsonAsync<NewEntityIdResponseModel>();

                if (result != null)
                {
                    _entity.Id = result.Id;
                    // Both the entity and the route parameter take the new id, so a later save in
                    // this visit becomes an update and access rules post against it.
                    id = _entity.Id;
                    notifier.ShowSuccess(_loc["Role Saved"]!);
                }
                else
                {
                    // A missing id body after a successful add shows a warning and leaves the
                    // page, since the access rules cannot be tied to the role without an id.
                    notifier.ShowWarning(_loc["ROLE_SAVED"]!);
                    _navigationManager.NavigateUpOneLevel();
                }
            }
            else
            {
                // Updating an existing role ends the visit by returning to the parent page.
                notifier.ShowSuccess(_loc["ROLE_SAVED"]!);
                _navigationManager.NavigateUpOneLevel();
            }
        }
        else
        {
            // The raw response text is passed along as the error detail, whatever format the
            // server used.
            var errorResponse = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["SAVE_FAILED"]!, errorResponse);
        }
    }

    /// <summary>
    /// Posts the role's access rules. A role that has never been saved is stored first so the
    /// payload can carry an id. Only rows with at least one flag set are sent. For example, rows
    /// flagged (allowed, –, –), (–, –, –) and (–, denied, read-only) post two actions and omit the
    /// middle row.
    /// </summary>
    private async Task HandleSaveAccessRulesClick()
    {
        if (_entity.Id == 0)
        {
            await SaveItem();
        }
        var postObj = new RoleActionsModel { RoleId = _entity.Id };
        foreach (var item in _actionList.Where(w => w.IsAllowed || w.IsDenied || w.IsReadonly))
        {
            postObj.Actions.Add(new RoleActionModel
            {
                ApplicationActionId = item.Id,
                IsAllowed = item.IsAllowed,
                IsDenied = item.IsDenied,
                IsReadonly = item.IsReadonly
            });
        }
        // The whole set is sent in one call keyed by the role id.
        var response = await _roleService.SaveRoleActionsAsync(_entity.Id, postObj);

        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
        {
            notifier.ShowSuccess(_loc["ROLE_ACTIONS_SAVED"]!);
            // Clearing the dirty list after success lets the user navigate away without the
            // confirm prompt.
            _dirtyFields = new List<string>();
        }
        else
        {
            var errorResponse = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["SAVE_FAILED"]!, errorResponse);
        }
    }

    /// <summary>
    /// Bulk-sets flags on every row that passes the grid's current filters, not only the visible
    /// page. "allow", "deny" and "read" each set just their own flag and leave the other two as
    /// they were. "clear" resets all three, and any other string changes nothing. For example,
    /// filtering to the Main Menu and choosing Deny All sets IsDenied on those rows only.
    /// </summary>
    private void HandleSetAllClick(string action)
    {
        foreach (var item in GetFilteredData())
        {
            if (item != null)
            {
                if (action == "allow")
                {
                    item.IsAllowed = true;
                }
                else if (action == "deny")
                {
                    item.IsDenied = true;
                }
                else if (action == "read")
                {
                    item.IsReadonly = true;
                }
                else if (action == "clear")
                {
                    item.IsAllowed = false;
                    item.IsDenied = false;
                    item.IsReadonly = false;
                }
            }
        }
    }

    /// <summary>
    /// Returns the rows that pass the grid's current filter descriptors. The empty check returns
    /// before Grid is touched, so an empty list never needs the grid reference.
    /// </summary>
    private List<ApplicationAction> GetFilteredData()
    {
        if (_actionList == null || !_actionList.Any())
        {
            return new List<ApplicationAction>();
        }

        var request = new Telerik.DataSource.DataSourceRequest();
        // Only the FilterDescriptors are copied from the grid state into the request. Sorting,
        // grouping and paging are left out, so matching rows on every page come back.
        var state = Grid.GetState();
        var allActions = new List<ApplicationAction>();

        request.Filters = new List<Telerik.DataSource.IFilterDescriptor>();
        request.Filters.AddRange(state.FilterDescriptors);
        // The in-memory filter hands back the _actionList objects themselves. That is why flag
        // changes made by HandleSetAllClick show in the grid and are included in the save.
        allActions.AddRange((IEnumerable<ApplicationAction>)_actionList.ToDataSourceResult(request).Data);
        return allActions;
    }
    #endregion

    /// <summary>
    /// Called by NavigationLock before any in-app navigation. While _dirtyFields has entries, the
    /// browser's confirm dialog shows LeavingMessage, and a cancel there stops the navigation.
    /// </summary>
    private async Task OnBeforeInternalNavigation(LocationChangingContext context)
    {
        if (_dirtyFields.Count() > 0)
        {
            var isConfirmed = await JSRuntime.InvokeAsync<bool>("confirm", LeavingMessage);
            if (!isConfirmed)
            {
                context.PreventNavigation();
            }
        }
    }

    #region Rendering
    /// <summary>
    /// The render tree is written by hand. Each sequence number is a fixed literal for its call
    /// site, which Blazor's diffing compares between renders, so edits should keep them unique and
    /// increasing within each builder. Nested fragments use their own builders and so start again
    /// at zero.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.OpenComponent<NavigationLock>(2);
        // With this set, the browser prompts before leaving the app whether or not there are
        // pending changes. Only in-app navigation is gated by _dirtyFields.
        builder.AddAttribute(3, "ConfirmExternalNavigation", true);
        builder.AddAttribute(4, "OnBeforeInternalNavigation", EventCallback.Factory.Create<LocationChangingContext>(this, OnBeforeInternalNavigation));
        builder.CloseComponent();
        builder.OpenComponent<TelerikCard>(5);
        // Method groups are cast to RenderFragment so the card renders its header and body as
        // child content.
        builder.AddAttribute(6, "ChildContent", (RenderFragment)RenderCard);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderCard(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CardHeader>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderCardHeader);
        builder.CloseComponent();
        builder.OpenComponent<CardBody>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderCardBody);
        builder.CloseComponent();
    }

    private void RenderCardHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "title", "Close");
        // The clickable close icon in the header uses the same OnClear handler as the other close
        // and cancel controls.
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
        builder.AddAttribute(3, "style", "float: right; cursor: pointer;");
        builder.AddMarkupContent(4, "<i class=\"fal fa-2x fa-window-close\"></i>");
        builder.CloseElement();
        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "class", "h5");
        builder.AddContent(7, _loc["ROLE"].Value);
        builder.AddContent(8, " - ");
        // Shows the role name as it is on the entity, so it is empty for a new role until the name
        // is entered and the page re-renders.
        builder.AddContent(9, _entity.Name);
        builder.CloseElement();
    }

    private void RenderCardBody(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikTabStrip>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderTabs);
        builder.CloseComponent();
    }

    private void RenderTabs(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TabStripTab>(0);
        builder.AddAttribute(1, "Title", _loc["ROLE_INFORMATION"].Value);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderRoleInformationTab);
        builder.CloseComponent();
        builder.OpenComponent<TabStripTab>(3);
        builder.AddAttribute(4, "Title", _loc["ACCESS_RULES"].Value);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderAccessRulesTab);
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the role form around _entity. SaveItem runs through OnValidSubmit, so it fires only
    /// after the data-annotation validation passes. The fieldset's disabled attribute turns off the
    /// native inputs when the page is read-only.
    /// </summary>
    private void RenderRoleInformationTab(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "fieldset");
        builder.AddAttribute(1, "disabled", isReadonly);
        builder.OpenComponent<TelerikForm>(2);
        builder.AddAttribute(3, "Model", (object)_entity);
        builder.AddAttribute(4, "Columns", 2);
        builder.AddAttribute(5, "ColumnSpacing", "20px");
        builder.AddAttribute(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
        builder.AddAttribute(7, "FormValidation", (RenderFragment)(validationBuilder =>
        {
            validationBuilder.OpenComponent<DataAnnotationsValidator>(0);
            validationBuilder.CloseComponent();
            validationBuilder.OpenComponent<TelerikValidationSummary>(1);
            validationBuilder.CloseComponent();
        }));
        builder.AddAttribute(8, "FormItems", (RenderFragment)RenderFormItems);
        builder.AddAttribute(9, "FormButtons", (RenderFragment)(buttonsBuilder =>
        {
            buttonsBuilder.OpenComponent<FormButtonsComponent>(0);
            // The form buttons receive the read-only flag themselves, and their cancel event is
            // routed to OnClear.
            buttonsBuilder.AddAttribute(1, "isReadonly", isReadonly);
            buttonsBuilder.AddAttribute(2, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            buttonsBuilder.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(10, value => _form = (TelerikForm)value);
        builder.CloseComponent();
        builder.CloseElement();

        // In read-only mode a separate Close button is rendered under the form.
        if (isReadonly)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "pt-2");
            builder.OpenComponent<TelerikButton>(13);
            builder.AddAttribute(14, "ButtonType", Telerik.Blazor.ButtonType.Button);
            builder.AddAttribute(15, "Icon", Telerik.FontIcons.FontIcon.X);
            builder.AddAttribute(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.AddContent(0, _loc["CLOSE"].Value);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Name and Code use the form's default editors, picked from the field name. Role type,
    /// advisement area and active state use templates so they can be disabled when read-only and
    /// get custom labels.
    /// </summary>
    private void RenderFormItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormItem>(0);
        builder.AddAttribute(1, "Field", "Name");
        builder.AddAttribute(2, "LabelText", _loc["NAME"].Value);
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(3);
        builder.AddAttribute(4, "Field", "Code");
        builder.AddAttribute(5, "LabelText", _loc["CODE"].Value);
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(6);
        builder.AddAttribute(7, "Field", "RoleTypeId");
        builder.AddAttribute(8, "LabelText", _loc["ROLE_TYPE"].Value);
        builder.AddAttribute(9, "Template", (RenderFragment)(templateBuilder =>
        {
            templateBuilder.OpenElement(0, "label");
            templateBuilder.AddContent(1, _loc["ROLE_TYPE"].Value);
            templateBuilder.CloseElement();
            templateBuilder.OpenComponent<TelerikComboBox<ReferenceItemModel, int>>(2);
            // The list offered is _roleTypeList after OnInitializedAsync has filtered it, so
            // "student" may be missing here.
            templateBuilder.AddAttribute(3, "Data", _roleTypeList);
            templateBuilder.AddAttribute(4, "Enabled", !isReadonly);
            templateBuilder.AddAttribute(5, "TextField", "Name");
            templateBuilder.AddAttribute(6, "ValueField", "Id");
            templateBuilder.AddAttribute(7, "Value", _entity.RoleTypeId);
            // The value is written straight to the entity. The ValueExpression lets the form's
            // validation find the RoleTypeId field.
            templateBuilder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { _entity.RoleTypeId = value; }));
            templateBuilder.AddAttribute(9, "ValueExpression", (Expression<Func<int>>)(() => _entity.RoleTypeId));
            templateBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // Shown only while RoleTypeId equals 4. Picking a type in the combo box updates the entity
        // and re-renders, so this item appears or disappears at once. A previously chosen
        // AdvisementArea stays on the entity after the type changes.
        if (_entity.RoleTypeId == 4)
        {
            builder.OpenComponent<FormItem>(10);
            builder.AddAttribute(11, "Field", "AdvisementArea");
            builder.AddAttribute(12, "Template", (RenderFragment)(templateBuilder =>
            {
                templateBuilder.OpenElement(0, "label");
                templateBuilder.AddContent(1, _loc["ADVISEMENT_AREA"].Value);
                templateBuilder.CloseElement();
                templateBuilder.OpenComponent<TelerikComboBox<SelectOptionModel, string>>(2);
                templateBuilder.AddAttribute(3, "Data", _advisementAreas);
                templateBuilder.AddAttribute(4, "Enabled", !isReadonly);
                templateBuilder.AddAttribute(5, "TextField", "Name");
                templateBuilder.AddAttribute(6, "ValueField", "Code");
                templateBuilder.AddAttribute(7, "Value", _entity.AdvisementArea);
                templateBuilder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { _entity.AdvisementArea = value; }));
                templateBuilder.AddAttribute(9, "ValueExpression", (Expression<Func<string>>)(() => _entity.AdvisementArea));
                templateBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        // The label's for attribute and the switch's Id share "isactive" so the label points at
        // the switch.
        builder.OpenComponent<FormItem>(13);
        builder.AddAttribute(14, "Field", "IsActive");
        builder.AddAttribute(15, "Template", (RenderFragment)(templateBuilder =>
        {
            templateBuilder.OpenElement(0, "label");
            templateBuilder.AddAttribute(1, "for", "isactive");
            templateBuilder.AddContent(2, _loc["IS_THIS_ROLE_ENABLED"].Value);
            templateBuilder.CloseElement();
            templateBuilder.OpenComponent<TelerikSwitch<bool>>(3);
            templateBuilder.AddAttribute(4, "Id", "isactive");
            templateBuilder.AddAttribute(5, "Enabled", !isReadonly);
            templateBuilder.AddAttribute(6, "Value", _entity.IsActive);
            templateBuilder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { _entity.IsActive = value; }));
            templateBuilder.AddAttribute(8, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsActive));
            templateBuilder.CloseComponent();
            templateBuilder.AddMarkupContent(9, "<br>");
            templateBuilder.OpenElement(10, "small");
            templateBuilder.AddContent(11, _loc["ONLY_ENABLED_ROLES_WILL_BE_AVAILABLE_IN_DROP_DOWN_LISTS"].Value);
            templateBuilder.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The grid edits _actionList directly through its checkbox templates, so EditMode is None and
    /// no grid edit events take part.
    /// </summary>
    private void RenderAccessRulesTab(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "h6");
        builder.AddContent(1, _loc["ACTIONS_BY_MODULE"].Value);
        builder.CloseElement();
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "pt-4");
        builder.AddAttribute(4, "style", "height: calc(140vh - 44rem)");
        builder.OpenComponent<TelerikGrid<ApplicationAction>>(5);
        builder.AddAttribute(6, "Data", _actionList);
        builder.AddAttribute(7, "SelectionMode", Telerik.Blazor.GridSelectionMode.Single);
        builder.AddAttribute(8, "Pageable", true);
        builder.AddAttribute(9, "Sortable", true);
        builder.AddAttribute(10, "Groupable", true);
        builder.AddAttribute(11, "Resizable", true);
        builder.AddAttribute(12, "EditMode", Telerik.Blazor.GridEditMode.None);
        builder.AddAttribute(13, "FilterMode", Telerik.Blazor.GridFilterMode.FilterMenu);
        builder.AddAttribute(14, "PageSize", pageSize);
        // Keeps pageSize in step so the chosen page size is passed back on the next render.
        builder.AddAttribute(15, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => { pageSize = value; }));
        builder.AddAttribute(16, "GridSettings", (RenderFragment)RenderGridSettings);
        builder.AddAttribute(17, "GridExport", (RenderFragment)RenderGridExport);
        builder.AddAttribute(18, "GridToolBarTemplate", (RenderFragment)RenderGridToolBar);
        builder.AddAttribute(19, "GridColumns", (RenderFragment)RenderGridColumns);
        // Captured so GetFilteredData can read the filters the user applied.
        builder.AddComponentReferenceCapture(20, value => Grid = (TelerikGrid<ApplicationAction>)value);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderGridSettings(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridPagerSettings>(0);
        builder.AddAttribute(1, "InputType", Telerik.Blazor.PagerInputType.Input);
        // Supplies the size options from _gridPageSizes, including the null entry.
        builder.AddAttribute(2, "PageSizes", _gridPageSizes);
        builder.CloseComponent();
    }

    private void RenderGridExport(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridExcelExport>(0);
        builder.AddAttribute(1, "FileName", "actions-export");
        // Exports every row of _actionList, not just the current page.
        builder.AddAttribute(2, "AllPages", true);
        builder.CloseComponent();
    }

    /// <summary>
    /// The save and bulk-set buttons appear only when the page is not read-only. The spacer, the
    /// Excel export command and the search box are always rendered.
    /// </summary>
    private void RenderGridToolBar(RenderTreeBuilder builder)
    {
        if (!isReadonly)
        {
            builder.OpenComponent<TelerikButton>(0);
            builder.AddAttribute(1, "ButtonType", Telerik.Blazor.ButtonType.Button);
            // This saves the access rules only. The role's own fields are saved by the form's
            // submit.
            builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSaveAccessRulesClick));
            builder.AddAttribute(3, "Icon", Telerik.FontIcons.FontIcon.Save);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.AddContent(0, _loc["SAVE"].Value);
            }));
            builder.CloseComponent();

            builder.OpenComponent<TelerikButton>(5);
            builder.AddAttribute(6, "ButtonType", Telerik.Blazor.ButtonType.Button);
            // Each bulk button passes one of the strings that HandleSetAllClick checks for.
            builder.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleSetAllClick("allow")));
            builder.AddAttribute(8, "Icon", Telerik.FontIcons.FontIcon.Check);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.AddContent(0, _loc["ALLOW_ALL"].Value);
            }));
            builder.CloseComponent();

            builder.OpenComponent<TelerikButton>(10);
            builder.AddAttribute(11, "ButtonType", Telerik.Blazor.ButtonType.Button);
            builder.AddAttribute(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleSetAllClick("deny")));
            builder.AddAttribute(13, "Icon", Telerik.FontIcons.FontIcon.Cancel);
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.AddContent(0, _loc["DENY_ALL"].Value);
            }));
            builder.CloseComponent();

            builder.OpenComponent<TelerikButton>(15);
            builder.AddAttribute(16, "ButtonType", Telerik.Blazor.ButtonType.Button);
            builder.AddAttribute(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleSetAllClick("read")));
            builder.AddAttribute(18, "Icon", Telerik.FontIcons.FontIcon.Eye);
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.AddContent(0, _loc["READ_ONLY_ALL"].Value);
            }));
            builder.CloseComponent();

            builder.OpenComponent<TelerikButton>(20);
            builder.AddAttribute(21, "ButtonType", Telerik.Blazor.ButtonType.Button);
            builder.AddAttribute(22, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleSetAllClick("clear")));
            builder.AddAttribute(23, "Icon", Telerik.FontIcons.FontIcon.X);
            builder.AddAttribute(24, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.AddContent(0, _loc["CLEAR_ALL"].Value);
            }));
            builder.CloseComponent();
        }
        // The spacer pushes the export button and search box to the far side of the toolbar.
        builder.AddMarkupContent(25, "<span class=\"k-toolbar-spacer\"></span>");
        builder.OpenComponent<GridCommandButton>(26);
        builder.AddAttribute(27, "Command", "ExcelExport");
        builder.AddAttribute(28, "ChildContent", (RenderFragment)(contentBuilder =>
        {
            contentBuilder.OpenElement(0, "i");
            contentBuilder.AddAttribute(1, "title", _loc["EXPORT_TO_EXCEL"].Value);
            contentBuilder.AddAttribute(2, "style", "color: green;");
            contentBuilder.AddAttribute(3, "class", "far fa-file-excel");
            contentBuilder.CloseElement();
        }));
        builder.CloseComponent();
        builder.OpenComponent<GridSearchBox>(29);
        builder.CloseComponent();
    }

    /// <summary>
    /// There are three checkbox columns, one per flag, followed by three read-only text columns.
    /// The checkboxes write to the row object, and any PropertyChanged the row raises reaches the
    /// handler added in InitNavigationLock. The CheckBoxList filter menus supply the
    /// FilterDescriptors that the bulk buttons respect.
    /// </summary>
    private void RenderGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddAttribute(1, "Width", "100px");
        builder.AddAttribute(2, "Editable", true);
        builder.AddAttribute(3, "Groupable", true);
        builder.AddAttribute(4, "Field", "IsAllowed");
        builder.AddAttribute(5, "Title", _loc["ALLOWED"].Value);
        builder.AddAttribute(6, "FilterMenuType", Telerik.Blazor.FilterMenuType.CheckBoxList);
        builder.AddAttribute(7, "Template", (RenderFragment<object>)(context => templateBuilder =>
        {
            // Grid templates hand over the row as object, so it is cast back to ApplicationAction
            // to bind the flag.
            var item = context as ApplicationAction;
            templateBuilder.OpenComponent<TelerikCheckBox<bool>>(0);
            templateBuilder.AddAttribute(1, "Enabled", !isReadonly);
            templateBuilder.AddAttribute(2, "Value", item.IsAllowed);
            // Writes the flag onto the shared row object, which is the same instance that
            // HandleSaveAccessRulesClick reads when saving.
            templateBuilder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { item.IsAllowed = value; }));
            templateBuilder.AddAttribute(4, "ValueExpression", (Expression<Func<bool>>)(() => item.IsAllowed));
            templateBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(8);
        builder.AddAttribute(9, "Width", "100px");
        builder.AddAttribute(10, "Editable", true);
        builder.AddAttribute(11, "Groupable", true);
        builder.AddAttribute(12, "Field", "IsDenied");
        builder.AddAttribute(13, "Title", _loc["DENIED"].Value);
        builder.AddAttribute(14, "FilterMenuType", Telerik.Blazor.FilterMenuType.CheckBoxList);
        builder.AddAttribute(15, "Template", (RenderFragment<object>)(context => templateBuilder =>
        {
            var item = context as ApplicationAction;
            templateBuilder.OpenComponent<TelerikCheckBox<bool>>(0);
            templateBuilder.AddAttribute(1, "Enabled", !isReadonly);
            templateBuilder.AddAttribute(2, "Value", item.IsDenied);
            templateBuilder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { item.IsDenied = value; }));
            templateBuilder.AddAttribute(4, "ValueExpression", (Expression<Func<bool>>)(() => item.IsDenied));
            templateBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(16);
        builder.AddAttribute(17, "Width", "130px");
        builder.AddAttribute(18, "Editable", true);
        builder.AddAttribute(19, "Groupable", true);
        builder.AddAttribute(20, "Field", "IsReadonly");
        builder.AddAttribute(21, "Title", _loc["READ_ONLY"].Value);
        builder.AddAttribute(22, "FilterMenuType", Telerik.Blazor.FilterMenuType.CheckBoxList);
        builder.AddAttribute(23, "Template", (RenderFragment<object>)(context => templateBuilder =>
        {
            var item = context as ApplicationAction;
            templateBuilder.OpenComponent<TelerikCheckBox<bool>>(0);
            templateBuilder.AddAttribute(1, "Enabled", !isReadonly);
            templateBuilder.AddAttribute(2, "Value", item.IsReadonly);
            templateBuilder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { item.IsReadonly = value; }));
            templateBuilder.AddAttribute(4, "ValueExpression", (Expression<Func<bool>>)(() => item.IsReadonly));
            templateBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // These text columns show the localized labels set by AddMenuItems and can be sorted,
        // grouped and filtered, but not edited.
        builder.OpenComponent<GridColumn>(24);
        builder.AddAttribute(25, "Editable", false);
        builder.AddAttribute(26, "Groupable", true);
        builder.AddAttribute(27, "Field", "ActionType");
        builder.AddAttribute(28, "Title", _loc["ACTION_TYPE"].Value);
        builder.AddAttribute(29, "FilterMenuType", Telerik.Blazor.FilterMenuType.CheckBoxList);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(30);
        builder.AddAttribute(31, "Editable", false);
        builder.AddAttribute(32, "Groupable", true);
        builder.AddAttribute(33, "Field", "AreaName");
        builder.AddAttribute(34, "Title", _loc["AREA_NAME"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(35);
        builder.AddAttribute(36, "Editable", false);
        builder.AddAttribute(37, "Groupable", true);
        builder.AddAttribute(38, "Field", "DisplayName");
        builder.AddAttribute(39, "Title", _loc["ITEM_NAME"].Value);
        builder.CloseComponent();
    }
    #endregion
}
