/*
 * Shows one student group under an authorization gate: a form for its name, enabled flag and
 * access level, plus the users and roles it is shared with when it is a shared group. It also has
 * a student picker for adding members and a Telerik grid of the current members.
 * OnInitializedAsync loads the option lists, the group, its shared users and roles, and then the
 * members. Adding and removing members only changes the local _items list until the form's valid
 * submit runs HandleSaveGroupClick, which sends the group, the shared users and the shared roles
 * in that order and then navigates up. The hold and email toolbar actions hide the form through
 * groupListDisplay and show a child panel fed with studentIds.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Academics;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using Telerik.FontIcons;
using System.Linq.Expressions;
using System.Net;


namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Common
{
    /// <summary>
    /// The int constraint means a path whose last segment is not an integer does not match this
    /// page; the matched value arrives in id.
    /// </summary>
    [Route("/main/studentgrouplist/{id:int}")]
    public class StudentGroupDetails : ComponentBase
    {
        [Inject] private IStudentsService _studentsService { get; set; }
        [Inject] private IRolesService _rolesService { get; set; }
        [Inject] private IUsersService _usersService { get; set; }
        [Inject] private IStudentGroupsService _service { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        /// <summary>
        /// The group id taken from the route. Every service call here uses it: loading the group,
        /// its shared users, roles and members, saving, and creating a snapshot.
        /// </summary>
        [Parameter] public int id { get; set; }

        [CascadingParameter]
        public NotificationComponent? notifier { get; set; }

        /// <summary>
        /// When true, every input is disabled and the add-student section, snapshot, hold and email
        /// buttons and the delete column are not rendered; a Close button appears below the card
        /// instead. It stays false when no ancestor cascades a bool.
        /// </summary>
        [CascadingParameter]
        public bool isReadonly { get; set; }

        /// <summary>
        /// Starts at 15, the first entry of _gridPageSizes. PageSizeChanged writes the user's
        /// choice back here so rerenders keep it.
        /// </summary>
        private int pageSize { get; set; } = 15;
        /// <summary>
        /// CSS display value for the wrapper around the form. "none" hides the form while the hold
        /// or email panel is shown; an empty string leaves the default display.
        /// </summary>
        private string groupListDisplay { get; set; } = "";
        private StudentGroupEditModel _entity { get; set; } = new();
        private List<StudentGroupMemberListModel> _items { get; set; } = new();
        /// <summary>
        /// Ids handed to the hold and email panels. RefreshStudentsList fills it with every member;
        /// ApplyHoldHandler replaces it with only the rows that pass the grid's current filters.
        /// </summary>
        private List<int>? studentIds { get; set; } = new();
        private List<SelectOptionModel> StudentGroupTypeOptions { get; set; } = new List<SelectOptionModel>();
        /// <summary>
        /// Ids bound to the users multiselect. They are loaded from the group's shared users,
        /// cleared when the access level leaves Shared, and sent on save.
        /// </summary>
        private List<int> _selectedUsers = new List<int>();
        private List<int> _selectedRoles = new List<int>();
        private List<UserListModel> _users = new List<UserListModel>();
        private List<RoleListModel> _roles = new List<RoleListModel>();
        /// <summary>
        /// Passed to StudentComboBox as its StudentList.
        /// </summary>
        private List<WelreVio.Sis.WebApp.Shared.Models.StudentQueryResponseModel> _studentsList { get; set; } = new();


        /// <summary>
        /// Area and EmailOrigin are passed unchanged to SendEmailManually.
        /// </summary>
        private string Area { get; set; } = "Academics";

        private string EmailOrigin { get; set; } = "StudentGroups";

        private bool _viewEmailPage = false;

        private bool _viewHoldsPage = false;

        /// <summary>
        /// Builds a new list on every read; the pager receives these four sizes and the trailing
        /// null entry.
        /// </summary>
        private List<int?> _gridPageSizes
        {
            get
            {
                return new List<int?>
                {
                    15, 30, 50, 100, null
                };
            }
        }

        /// <summary>
        /// Set by the reference capture in BuildMembersGrid, so it stays null until the grid has
        /// rendered once. GetFilteredData reads the grid's filter state through it.
        /// </summary>
        private TelerikGrid<StudentGroupMemberListModel> Grid { get; set; }

        public int _selectedPersonId { get; set; }

        /// <summary>
        /// Two-way bound to the student combo box; 0 means nothing is selected, and
        /// HandleAddStudentClick refuses to add in that case.
        /// </summary>
        public int _selectedStudentId { get; set; }

        /// <summary>
        /// Details of the picked student, filled in by HandleStudentChange. The default instance
        /// has Id 0, which HandleAddStudentClick treats as "not loaded yet".
        /// </summary>
        private StudentDetailModel _selectedStudent { get; set; } = new();

        /// <summary>
        /// Decides whether the users and roles multiselects render; it is true only while the
        /// access level is Shared.
        /// </summary>
        private bool _showSharedOptions { get; set; } = false;

        /// <summary>
        /// The setter also rewrites groupListDisplay. ViewHoldsPage writes the same field, so
        /// whichever setter ran last decides whether the form is visible.
        /// </summary>
        private bool ViewEmailPage
        {
            get { return _viewEmailPage; }
            set
            {
                _viewEmailPage = value;

                groupListDisplay = _viewEmailPage ? "none" : "";

            }
        }

        private bool ViewHoldsPage
        {
            get { return _viewHoldsPage; }
            set
            {
                _viewHoldsPage = value;

                groupListDisplay = _viewHoldsPage ? "none" : "";

            }
        }


        /// <summary>
        /// Enables the hold and email buttons. RefreshStudentsList sets it to true when a load
        /// returns at least one member; it is only ever assigned true in this class.
        /// </summary>
        private bool _sendEnabled { get; set; } = false;

        /// <summary>
        /// Hand-built render tree: AuthorizeView shows a padded card whose header holds the
        /// localized title and the group name, and whose body comes from BuildCardBody.
        /// Unauthenticated users only see a login prompt. The literal numbers are Blazor sequence
        /// numbers that match frames between renders, so each must stay a fixed constant at its
        /// call site.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeView>(0);
            builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(context => page =>
            {
                page.OpenElement(2, "div");
                page.AddAttribute(3, "class", "p-4");
                page.OpenComponent<TelerikCard>(4);
                page.AddAttribute(5, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<CardHeader>(6);
                    card.AddAttribute(7, "ChildContent", (RenderFragment)(header =>
                    {
                        header.OpenElement(8, "span");
                        header.AddAttribute(9, "class", "h5");
                        header.AddContent(10, _loc["STUDENT_GROUP"].Value);
                        header.AddContent(11, " ");
                        header.AddContent(12, _entity.Name);
                        header.CloseElement();
                    }));
                    card.CloseComponent();
                    card.OpenComponent<CardBody>(14);
                    card.AddAttribute(15, "ChildContent", (RenderFragment)BuildCardBody);
                    card.CloseComponent();
                }));
                page.CloseComponent();

                // In readonly mode an extra Close button appears below the card; OnClear navigates
                // up without saving anything.
                if (isReadonly)
                {
                    page.OpenElement(263, "div");
                    page.AddAttribute(264, "class", "pt-2");
                    page.OpenComponent<TelerikButton>(265);
                    page.AddAttribute(266, "ButtonType", ButtonType.Button);
                    page.AddAttribute(267, "Icon", FontIcon.X);
                    page.AddAttribute(268, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                    page.AddAttribute(269, "ChildContent", (RenderFragment)(button =>
                    {
                        button.AddContent(270, _loc["CLOSE"].Value);
                    }));
                    page.CloseComponent();
                    page.CloseElement();
                }

                page.CloseElement();
            }));
            builder.AddAttribute(271, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => page =>
            {
                page.AddMarkupContent(272, "<span>please login first</span>");
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The hidden-able wrapper holds only the snapshot caption and the form. The holds and
        /// email panels are added after the wrapper closes, so they stay visible while the form is
        /// hidden. With groupListDisplay empty, the style becomes "display:  " with no value, which
        /// leaves the browser's default display.
        /// </summary>
        private void BuildCardBody(RenderTreeBuilder body)
        {
            body.OpenElement(16, "div");
            body.AddAttribute(17, "style", "display:  " + groupListDisplay);

            // Snapshot groups show the time their snapshot was taken, converted to a local
            // date-time string.
            if (_entity.IsSnapshot)
            {
                body.OpenElement(18, "div");
                body.AddAttribute(19, "class", "h6");
                body.AddContent(20, _loc["SNAPSHOT_AS_OF"].Value);
                body.AddContent(21, " ");
                body.AddContent(22, _entity.SnapshotDateTime.ToLocalDateTimeString());
                body.CloseElement();
            }

            body.OpenComponent<TelerikForm>(23);
            body.AddAttribute(24, "Model", _entity);
            // The save handler runs only after TelerikForm validates _entity successfully.
            body.AddAttribute(25, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSaveGroupClick));
            body.AddAttribute(26, "FormItems", (RenderFragment)BuildFormItems);
            body.AddAttribute(246, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<FormButtonsComponent>(247);
                buttons.AddAttribute(248, "isReadonly", isReadonly);
                buttons.AddAttribute(249, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                buttons.CloseComponent();
            }));
            body.CloseComponent();
            body.CloseElement();

            // The holds panel gets the filtered ids that ApplyHoldHandler prepared. Its
            // OnSaveEvent calls HandleHoldsApplied, which hides the panel again and restores the
            // form.
            if (ViewHoldsPage)
            {
                body.OpenComponent<StudentGroupHolds>(250);
                body.AddAttribute(251, "OnSaveEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleHoldsApplied));
                body.AddAttribute(252, "StudentIds", studentIds);
                body.CloseComponent();
            }

            // ViewEmailPage is passed with a change callback, so the email panel can close itself
            // by raising false. That goes through the setter and clears groupListDisplay.
            if (ViewEmailPage)
            {
                body.OpenComponent<TelerikCard>(253);
                body.AddAttribute(254, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<CardBody>(255);
                    card.AddAttribute(256, "ChildContent", (RenderFragment)(emailBody =>
                    {
                        emailBody.OpenComponent<SendEmailManually>(257);
                        emailBody.AddAttribute(258, "StudentIds", studentIds);
                        emailBody.AddAttribute(259, "EmailOrigin", EmailOrigin);
                        emailBody.AddAttribute(260, "Area", Area);
                        emailBody.AddAttribute(261, "ViewEmailPage", ViewEmailPage);
                        emailBody.AddAttribute(262, "ViewEmailPageChanged", EventCallback.Factory.Create<bool>(this, value => ViewEmailPage = value));
                        emailBody.CloseComponent();
                    }));
                    card.CloseComponent();
                }));
                body.CloseComponent();
            }
        }

        /// <summary>
        /// Builds four form groups in order: group information, access level (with the optional
        /// sharing pickers), add-a-student (only when editable), and the member grid.
        /// </summary>
        private void BuildFormItems(RenderTreeBuilder form)
        {
            form.OpenComponent<FormGroup>(27);
            form.AddAttribute(28, "LabelText", _loc["GROUP_INFORMATION"].Value);
            form.AddAttribute(29, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(30);
                group.AddAttribute(31, "Field", "Name");
                group.AddAttribute(32, "LabelText", _loc["NAME"].Value);
                group.AddAttribute(33, "Enabled", !isReadonly);
                group.CloseComponent();

                group.OpenComponent<FormItem>(35);
                group.AddAttribute(36, "Field", "IsActive");
                group.AddAttribute(37, "Template", (RenderFragment)(item =>
                {
                    item.OpenElement(38, "label");
                    item.AddAttribute(39, "for", "isactive");
                    item.AddContent(40, _loc["IS_THIS_GROUP_ENABLED"].Value);
                    item.CloseElement();

                    // Value, ValueChanged and ValueExpression together do what @bind-Value would
                    // do. ValueExpression lets the form's validation tie the switch to
                    // _entity.IsActive.
                    item.OpenComponent<TelerikSwitch<bool>>(42);
                    item.AddAttribute(43, "Id", "isactive");
                    item.AddAttribute(44, "Enabled", !isReadonly);
                    item.AddAttribute(45, "Value", _entity.IsActive);
                    item.AddAttribute(46, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _entity.IsActive = value));
                    item.AddAttribute(47, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsActive));
                    item.CloseComponent();

                    item.AddMarkupContent(48, "<br>");
                    item.OpenElement(49, "small");
                    item.AddContent(50, _loc["ONLY_ENABLED_GROUPS_WILL_BE_AVAILABLE_IN_DROP_DOWN_LISTS"].Value);
                    item.CloseElement();
                }));
                group.CloseComponent();
            }));
            form.CloseComponent();

            form.OpenComponent<FormGroup>(52);
            form.AddAttribute(53, "LabelText", _loc["ACCESS_LEVEL"].Value);
            form.AddAttribute(54, "Columns", 4);
            form.AddAttribute(55, "ColumnSpacing", "20px");
            form.AddAttribute(56, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(57);
                group.AddAttribute(58, "Field", "StudentGroupType");
                group.AddAttribute(59, "LabelText", _loc["ACCESS_LEVEL"].Value);
                group.AddAttribute(60, "Template", (RenderFragment)(item =>
                {
                    // Options carry the enum as an int Id built in OnInitializedAsync, while Value
                    // binds to the enum directly. OnChange calls
                    // HandleStudentGroupTypeValuesChanged, which reads _entity.StudentGroupType,
                    // so it sees the new choice once ValueChanged has stored it.
                    item.OpenComponent<TelerikRadioGroup<SelectOptionModel, StudentGroupType>>(61);
                    item.AddAttribute(62, "Layout", RadioGroupLayout.Vertical);
                    item.AddAttribute(63, "TextField", "Name");
                    item.AddAttribute(64, "ValueField", "Id");
                    item.AddAttribute(65, "Data", StudentGroupTypeOptions);
                    item.AddAttribute(66, "Enabled", !isReadonly);
                    item.AddAttribute(67, "OnChange", EventCallback.Factory.Create<object>(this, HandleStudentGroupTypeValuesChanged));
                    item.AddAttribute(68, "Value", _entity.StudentGroupType);
                    item.AddAttribute(69, "ValueChanged", EventCallback.Factory.Create<StudentGroupType>(this, value => _entity.StudentGroupType = value));
                    item.AddAttribute(70, "ValueExpression", (Expression<Func<StudentGroupType>>)(() => _entity.StudentGroupType));
                    item.CloseComponent();
                }));
                group.CloseComponent();

                // The user and role pickers exist in the tree only for Shared groups; switching
                // away also empties their selections.
                if (_showSharedOptions)
                {
                    group.OpenComponent<FormItem>(71);
                    group.AddAttribute(72, "Template", (RenderFragment)(item =>
                    {
                        item.OpenElement(73, "label");
                        item.AddAttribute(74, "for", "usersid");
                        item.AddAttribute(75, "class", "k-label k-form-label");
                        item.AddContent(76, _loc["USERS"].Value);
                        item.CloseElement();

                        // AutoClose false keeps the dropdown open so several users can be picked
                        // in one go. ValueChanged replaces _selectedUsers with the new list.
                        item.OpenComponent<TelerikMultiSelect<UserListModel, int>>(78);
                        item.AddAttribute(79, "Id", "usersid");
                        item.AddAttribute(80, "Data", _users);
                        item.AddAttribute(81, "TextField", "Name");
                        item.AddAttribute(82, "ValueField", "Id");
                        item.AddAttribute(83, "Placeholder", "");
                        item.AddAttribute(84, "Filterable", true);
                        item.AddAttribute(85, "AutoClose", false);
                        item.AddAttribute(86, "Enabled", !isReadonly);
                        item.AddAttribute(87, "Value", _selectedUsers);
                        item.AddAttribute(88, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, value => _selectedUsers = value));
                        item.AddAttribute(89, "ValueExpression", (Expression<Func<List<int>>>)(() => _selectedUsers));
                        item.CloseComponent();
                    }));
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(91);
                    group.AddAttribute(92, "Template", (RenderFragment)(item =>
                    {
                        item.OpenElement(93, "label");
                        item.AddAttribute(94, "for", "rolesid");
                        item.AddAttribute(95, "class", "k-label k-form-label");
                        item.AddContent(96, _loc["ROLES"].Value);
                        item.CloseElement();

                        item.OpenComponent<TelerikMultiSelect<RoleListModel, int>>(98);
                        item.AddAttribute(99, "Id", "rolesid");
                        item.AddAttribute(100, "Data", _roles);
                        item.AddAttribute(101, "TextField", "Name");
                        item.AddAttribute(102, "ValueField", "Id");
                        item.AddAttribute(103, "Placeholder", "");
                        item.AddAttribute(104, "Filterable", true);
                        item.AddAttribute(105, "AutoClose", false);
                        item.AddAttribute(106, "Enabled", !isReadonly);
                        item.AddAttribute(107, "Value", _selectedRoles);
                        item.AddAttribute(108, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, value => _selectedRoles = value));
                        item.AddAttribute(109, "ValueExpression", (Expression<Func<List<int>>>)(() => _selectedRoles));
                        item.CloseComponent();
                    }));
                    group.CloseComponent();
                }
            }));
            form.CloseComponent();

            // The whole add-a-student group is left out of the tree in readonly mode, not just
            // disabled.
            if (!isReadonly)
            {
                form.OpenComponent<FormGroup>(110);
                form.AddAttribute(111, "Columns", 2);
                form.AddAttribute(112, "ColumnSpacing", "20px");
                form.AddAttribute(113, "LabelText", _loc["ADD_A_STUDENT"].Value);
                form.AddAttribute(114, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<FormItem>(115);
                    group.AddAttribute(116, "Template", (RenderFragment)(item =>
                    {
                        item.OpenElement(117, "label");
                        item.AddAttribute(118, "class", "k-label k-form-label");
                        item.AddAttribute(119, "for", "studentid");
                        item.AddContent(120, _loc["STUDENT"].Value);
                        item.CloseElement();

                        // OnChange loads the full student record through HandleStudentChange,
                        // while StudentIdChanged keeps _selectedStudentId in step. MinimumLetters
                        // and StudentsToShow are passed straight to the combo box.
                        item.OpenComponent<StudentComboBox>(122);
                        item.AddAttribute(123, "StudentList", _studentsList);
                        item.AddAttribute(124, "OnChange", EventCallback.Factory.Create<object>(this, HandleStudentChange));
                        item.AddAttribute(125, "StudentsToShow", 10);
                        item.AddAttribute(126, "Enabled", !isReadonly);
                        item.AddAttribute(127, "MinimumLetters", 3);
                        item.AddAttribute(128, "StudentId", _selectedStudentId);
                        item.AddAttribute(129, "StudentIdChanged", EventCallback.Factory.Create<int>(this, value => _selectedStudentId = value));
                        item.CloseComponent();
                    }));
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(131);
                    group.AddAttribute(132, "Template", (RenderFragment)(item =>
                    {
                        item.AddMarkupContent(133, "<label for=\"newbutton\" class=\"k-label k-form-label\">&nbsp; </label>");
                        item.OpenComponent<TelerikButton>(134);
                        item.AddAttribute(135, "Id", "newbutton");
                        item.AddAttribute(136, "ButtonType", ButtonType.Button);
                        item.AddAttribute(137, "ThemeColor", "primary");
                        // ButtonType.Button keeps this click from submitting the surrounding form.
                        // Adding only changes _items until the group is saved.
                        item.AddAttribute(138, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAddStudentClick));
                        item.AddAttribute(139, "ChildContent", (RenderFragment)(button =>
                        {
                            button.AddContent(140, _loc["ADD"].Value);
                        }));
                        item.CloseComponent();
                    }));
                    group.CloseComponent();
                }));
                form.CloseComponent();
            }

            form.OpenComponent<FormGroup>(141);
            form.AddAttribute(142, "ColumnSpacing", "20px");
            form.AddAttribute(143, "LabelText", _loc["GROUP_MEMBERS"].Value);
            form.AddAttribute(144, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(145);
                group.AddAttribute(146, "Template", (RenderFragment)BuildMembersGrid);
                group.CloseComponent();
            }));
            form.CloseComponent();
        }

        /// <summary>
        /// The grid is bound to the in-memory _items list, so paging, sorting, grouping, filtering
        /// and search all run on the client over whatever members are currently loaded or added
        /// locally. Excel export covers all pages, not only the visible one.
        /// </summary>
        private void BuildMembersGrid(RenderTreeBuilder template)
        {
            template.OpenComponent<TelerikGrid<StudentGroupMemberListModel>>(147);
            template.AddAttribute(148, "Data", _items);
            template.AddAttribute(149, "Pageable", true);
            template.AddAttribute(150, "Sortable", true);
            template.AddAttribute(151, "Resizable", true);
            template.AddAttribute(152, "Reorderable", true);
            template.AddAttribute(153, "Groupable", true);
            template.AddAttribute(154, "FilterMode", GridFilterMode.FilterMenu);
            template.AddAttribute(155, "PageSize", pageSize);
            // Stores the chosen page size so the next render passes the same value back to the
            // grid.
            template.AddAttribute(156, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => pageSize = value));
            template.AddAttribute(157, "GridSettings", (RenderFragment)(settings =>
            {
                settings.OpenComponent<GridPagerSettings>(158);
                settings.AddAttribute(159, "InputType", PagerInputType.Input);
                settings.AddAttribute(160, "PageSizes", _gridPageSizes);
                settings.CloseComponent();
            }));
            template.AddAttribute(161, "GridExport", (RenderFragment)(export =>
            {
                export.OpenComponent<GridExcelExport>(162);
                export.AddAttribute(163, "FileName", "studentfirst-studentgroups-export");
                export.AddAttribute(164, "AllPages", true);
                export.CloseComponent();
            }));
            template.AddAttribute(165, "GridToolBarTemplate", (RenderFragment)BuildGridToolBar);
            template.AddAttribute(204, "GridColumns", (RenderFragment)BuildGridColumns);
            // Captures the rendered grid instance into Grid so GetFilteredData can read its filter
            // state later.
            template.AddComponentReferenceCapture(245, grid => Grid = (TelerikGrid<StudentGroupMemberListModel>)grid);
            template.CloseComponent();
        }

        /// <summary>
        /// Builds the grid toolbar: refresh, an optional snapshot button, back, a spacer, the
        /// optional hold and email buttons, Excel export and a search box.
        /// </summary>
        private void BuildGridToolBar(RenderTreeBuilder toolbar)
        {
            // Refresh reloads members from the server and replaces _items, which discards any
            // unsaved local additions or removals.
            toolbar.OpenComponent<GridCommandButton>(166);
            toolbar.AddAttribute(167, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            toolbar.AddAttribute(168, "ChildContent", (RenderFragment)(button =>
            {
                button.AddMarkupContent(169, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
                button.AddContent(170, _loc["REFRESH"].Value);
            }));
            toolbar.CloseComponent();

            // Snapshot creation is offered only for groups that are not already snapshots, and
            // only in editable mode.
            if (!_entity.IsSnapshot && !isReadonly)
            {
                toolbar.OpenComponent<GridCommandButton>(171);
                toolbar.AddAttribute(172, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleCreateSnapshotClick));
                toolbar.AddAttribute(173, "ChildContent", (RenderFragment)(button =>
                {
                    button.AddContent(174, _loc["CREATE_SNAPSHOT"].Value);
                }));
                toolbar.CloseComponent();
            }

            toolbar.OpenComponent<TelerikButton>(175);
            toolbar.AddAttribute(176, "ButtonType", ButtonType.Button);
            toolbar.AddAttribute(177, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleGoBackClick));
            toolbar.AddAttribute(178, "Icon", FontIcon.ArrowLeft);
            toolbar.AddAttribute(179, "ChildContent", (RenderFragment)(button =>
            {
                button.AddContent(180, _loc["BACK_TO_GROUPS_LIST"].Value);
            }));
            toolbar.CloseComponent();

            toolbar.AddMarkupContent(181, "<span class=\"k-toolbar-spacer\"></span>");

            // Hold and email stay disabled until a refresh has found at least one member.
            if (!isReadonly)
            {
                toolbar.OpenComponent<GridCommandButton>(182);
                toolbar.AddAttribute(183, "Title", _loc["APPLY_HOLD"].Value);
                toolbar.AddAttribute(184, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, ApplyHoldHandler));
                toolbar.AddAttribute(185, "Enabled", _sendEnabled);
                toolbar.AddAttribute(186, "ChildContent", (RenderFragment)(button =>
                {
                    button.AddMarkupContent(187, "<i class=\"far fa-pause\"></i>");
                }));
                toolbar.CloseComponent();

                toolbar.OpenComponent<GridCommandButton>(189);
                toolbar.AddAttribute(190, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, SendEmailHandler));
                toolbar.AddAttribute(191, "Enabled", _sendEnabled);
                toolbar.AddAttribute(192, "ChildContent", (RenderFragment)(button =>
                {
                    button.AddMarkupContent(193, "<i class=\"far fa-envelope\"></i>");
                }));
                toolbar.CloseComponent();
            }

            // The "ExcelExport" command triggers the grid's built-in export, using the
            // GridExcelExport settings declared in BuildMembersGrid.
            toolbar.OpenComponent<GridCommandButton>(194);
            toolbar.AddAttribute(195, "Command", "ExcelExport");
            toolbar.AddAttribute(196, "ChildContent", (RenderFragment)(button =>
            {
                button.OpenElement(197, "i");
                button.AddAttribute(198, "title", _loc["EXPORT_TO_EXCEL"].Value);
                button.AddAttribute(199, "style", "color: green;");
                button.AddAttribute(200, "class", "far fa-file-excel");
                button.CloseElement();
            }));
            toolbar.CloseComponent();

            // The search box waits 200 ms after the last keystroke before filtering.
            toolbar.OpenComponent<GridSearchBox>(202);
            toolbar.AddAttribute(203, "DebounceDelay", 200);
            toolbar.CloseComponent();
        }

        /// <summary>
        /// Each Field string must match a property name on StudentGroupMemberListModel, because the
        /// grid binds, sorts and filters by those names.
        /// </summary>
        private void BuildGridColumns(RenderTreeBuilder columns)
        {
            columns.OpenComponent<GridColumn>(205);
            columns.AddAttribute(206, "Field", "StudentName");
            columns.AddAttribute(207, "Title", _loc["STUDENT_NAME"].Value);
            columns.AddAttribute(208, "Template", (RenderFragment<object>)(nameContext => cell =>
            {
                // The template context comes in as object; the type test skips rendering for
                // anything that is not a member row.
                if (nameContext is StudentGroupMemberListModel item)
                {
                    cell.OpenElement(209, "button");
                    cell.AddAttribute(210, "class", "btn-link");
                    // Clicking the name opens that student's summary page. This leaves the page,
                    // so member edits that have not been saved are lost.
                    cell.AddAttribute(211, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
                    cell.AddContent(212, item.StudentName);
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(214);
            columns.AddAttribute(215, "Field", "StudentIdentifier");
            columns.AddAttribute(216, "Title", _loc["STUDENT_NUMBER"].Value);
            columns.AddAttribute(217, "FilterMenuType", (FilterMenuType?)FilterMenuType.Menu);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(219);
            columns.AddAttribute(220, "Field", "CampusName");
            columns.AddAttribute(221, "Title", _loc["CAMPUS"].Value);
            columns.AddAttribute(222, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(224);
            columns.AddAttribute(225, "Field", "StatusName");
            columns.AddAttribute(226, "Title", _loc["STATUS"].Value);
            columns.AddAttribute(227, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(229);
            columns.AddAttribute(230, "Field", "ProgramName");
            columns.AddAttribute(231, "Title", _loc["PROGRAM"].Value);
            columns.AddAttribute(232, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(234);
            columns.AddAttribute(235, "Field", "CatalogName");
            columns.AddAttribute(236, "Title", _loc["CATALOG"].Value);
            columns.AddAttribute(237, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            columns.CloseComponent();

            // The delete column exists only in editable mode. Removal is local and is persisted
            // only when the group is saved.
            if (!isReadonly)
            {
                columns.OpenComponent<GridColumn>(238);
                columns.AddAttribute(239, "Width", "50px");
                columns.AddAttribute(240, "Template", (RenderFragment<object>)(delContext => cell =>
                {
                    if (delContext is StudentGroupMemberListModel item)
                    {
                        cell.OpenElement(241, "span");
                        cell.AddAttribute(242, "style", "cursor: pointer;");
                        cell.AddAttribute(243, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRange(item)));
                        cell.AddMarkupContent(244, "<i title=\"Delete\" class=\"fas fa-trash\"></i>");
                        cell.CloseElement();
                    }
                }));
                columns.CloseComponent();
            }
        }

        /// <summary>
        /// The options are built before the first await so the radio group has data on the first
        /// render; Blazor may render again before the loads finish, using the default empty
        /// _entity. Each enum member's label comes from localizing its own member name, and its Id
        /// is its int value.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            foreach (StudentGroupType p in Enum.GetValues(typeof(StudentGroupType)))
            {
                StudentGroupTypeOptions.Add(new SelectOptionModel
                {
                    Name = _loc[Enum.GetName(typeof(StudentGroupType), p)],
                    Id = (int)p
                });
            }


            _users = await _usersService.GetListAsync();

            _roles = await _rolesService.GetListAsync();

            HttpClient client = _httpClientFactory.CreateClient("AcademicsAPI");

            // Replaces the placeholder entity, so the header name and form fields fill in on the
            // render after this await.
            _entity = await _service.GetAsync(id);

            // Only the ids of the shared users and roles are kept, because the multiselects bind
            // to ids.
            var shUsersList = await _service.GetSharedUsersListAsync(id);
            _selectedUsers = shUsersList.Select(x => x.UserId).ToList();

            var shRolesList = await _service.GetSharedRolesListAsync(id);
            _selectedRoles = shRolesList.Select(x => x.RoleId).ToList();

            // Derives sharing visibility from the loaded type, matching what
            // HandleStudentGroupTypeValuesChanged does when the user changes it.
            _showSharedOptions = _entity.StudentGroupType == StudentGroupType.Shared;

            await RefreshStudentsList();
        }

        private async Task HandleRefreshClick()
        {
            await RefreshStudentsList();
        }


        /// <summary>
        /// A 200 or 201 response counts as success and navigates up one level. Any other status
        /// reads the response body as text and shows it as the detail of an error notification.
        /// </summary>
        private async Task HandleCreateSnapshotClick()
        {


            HttpResponseMessage httpResponseMessage = await _service.CreateSnapshot(id);

            if (httpResponseMessage.StatusCode == HttpStatusCode.OK || httpResponseMessage.StatusCode == HttpStatusCode.Created)
            {

                _navigationManager.NavigateUpOneLevel();
                return;
            }

            string result = await httpResponseMessage.Content.ReadAsStringAsync();

            notifier.ShowError("Snapshot creation Failed", result);





        }


        /// <summary>
        /// Replaces _items with the server's member list and rebuilds studentIds from all members,
        /// ignoring grid filters. For example, three members with ids 4, 9 and 12 give studentIds
        /// [4, 9, 12] and turn _sendEnabled on; an empty result gives an empty list and leaves
        /// _sendEnabled as it was.
        /// </summary>
        private async Task RefreshStudentsList()
        {
            HttpClient client = _httpClientFactory.CreateClient("AcademicsAPI");
            _items = await _service.GetGroupMembersAsync(id);

            studentIds = new List<int>();

            foreach (StudentGroupMemberListModel item in _items)
            {
                studentIds.Add(item.StudentId);
            }


            if (studentIds.Count() > 0)
            {
                _sendEnabled = true;
            }
        }

        /// <summary>
        /// Shows the holds panel and narrows studentIds to the filtered rows. Both happen before
        /// the rerender that follows the handler, so the panel receives the filtered list.
        /// studentIds keeps that narrower list until the next refresh.
        /// </summary>
        private void ApplyHoldHandler()
        {
            ViewHoldsPage = true;
            studentIds = GetFilteredData();
        }

        /// <summary>
        /// Shows the email panel with studentIds as currently held: all members after a refresh, or
        /// the last filtered set if the hold action ran since.
        /// </summary>
        private void SendEmailHandler()
        {

            if (_sendEnabled)
            {
                ViewEmailPage = true;
            }
        }

        private void HandleDetailItemEditClick(StudentGroupMemberListModel item)
        {
            _navigationManager.NavigateTo($"/students/{item.StudentId}/summary");
        }

        void HandleGoBackClick()
        {
            _navigationManager.NavigateUpOneLevel();
        }


        /// <summary>
        /// Returns the StudentIds of the rows that pass the grid's filter descriptors, ignoring
        /// sorting and paging. For example, with 40 members, page size 15 and a campus filter
        /// matching 12 rows, it returns all 12 ids. An empty _items returns an empty list before
        /// Grid is touched.
        /// </summary>
        private List<int>? GetFilteredData()
        {
            List<int> ids = new List<int>();

            if (_items == null || !_items.Any())
                return ids;

            DataSourceRequest request = new DataSourceRequest();
            var gridState = Grid.GetState();

            List<StudentGroupMemberListModel> filteredItems = new List<StudentGroupMemberListModel>();

            request.Filters = new List<IFilterDescriptor>();
            request.Filters.AddRange(gridState.FilterDescriptors);

            // The request carries only filters and no page size, so ToDataSourceResult returns
            // every matching item rather than a single page.
            filteredItems.AddRange(_items.ToDataSourceResult(request).Data.Cast<StudentGroupMemberListModel>());

            foreach (StudentGroupMemberListModel item in filteredItems)
            {
                ids.Add(item.StudentId);
            }

            return ids;
        }

        /// <summary>
        /// Called by the holds panel's save event; clearing the flag also clears groupListDisplay,
        /// so the form shows again.
        /// </summary>
        public void HandleHoldsApplied()
        {
            ViewHoldsPage = false;
        }
        /// <summary>
        /// Saves in a fixed order: the group with its member ids, then the shared users, then the
        /// shared roles. It then shows a success message and navigates up. The responses of the
        /// three calls are not examined here, so the message follows once all three awaits
        /// complete. After switching away from Shared in this session, the user and role lists sent
        /// are empty.
        /// </summary>
        public async void HandleSaveGroupClick()
        {
            // Member ids come from the local _items, so additions and removals made on the page
            // are persisted by this call.
            _entity.StudentIds = _items.Select(x => x.StudentId).ToList();
            await _service.UpdateStudentGroup(id, _entity);

            StudentGroupSharedUserEditModel su = new StudentGroupSharedUserEditModel()
            {
                Id = id,
                UsersId = new List<int>()
            };

            foreach (int item in _selectedUsers)
            {
                su.UsersId.Add(item); ;
            }

            await _service.UpdateSharedUsersToGroupAsync(id, su);

            StudentGroupSharedRoleEditModel ro = new StudentGroupSharedRoleEditModel()
            {
                Id = id,
                RolesId = new List<int>()
            };

            foreach (int item in _selectedRoles)
            {
                ro.RolesId.Add(item); ;
            }

            await _service.UpdateSharedRolesToGroupAsync(id, ro);

            notifier.ShowSuccess($"{_loc["STUDENT_GROUP"]} {_entity.Name} {_loc["SAVED"]}.");
            _navigationManager.NavigateUpOneLevel();
        }

        /// <summary>
        /// Recomputes sharing visibility from the type that the radio group already wrote into
        /// _entity. Leaving Shared discards both selections, so a later save sends empty lists.
        /// </summary>
        public void HandleStudentGroupTypeValuesChanged()
        {
            _showSharedOptions = _entity.StudentGroupType == StudentGroupType.Shared;

            if (!_showSharedOptions)
            {
                _selectedUsers = new List<int>();
                _selectedRoles = new List<int>();
            }

        }

        /// <summary>
        /// The combo box is expected to pass a boxed int; the cast throws on any other type. The
        /// full record is loaded so HandleAddStudentClick can copy its display fields into a grid
        /// row.
        /// </summary>
        private async Task HandleStudentChange(object value)
        {
            int selectedStudentId = (int)value;
            _selectedStudent = await _studentsService.GetAsync(selectedStudentId);
            _selectedPersonId = _selectedStudent.PersonId;
        }

        /// <summary>
        /// Adds the selected student as a new member row, copying names and ids from the loaded
        /// detail record; a student already in the list triggers a warning instead. The list is
        /// then copied into a new instance so the grid's Data parameter gets a new reference and
        /// the grid picks up the change.
        /// </summary>
        private void HandleAddStudentClick()
        {
            // Both the combo's id and the loaded record's Id must be nonzero, so clicking Add
            // before a student is picked or loaded does nothing.
            if (_selectedStudentId == 0 || _selectedStudent.Id == 0)
                return;
            if (!_items.Any(x => x.StudentId == _selectedStudentId))
            {

                var newItem = new StudentGroupMemberListModel
                {
                    StudentName = _selectedStudent.Name,
                    StudentId = _selectedStudent.Id,
                    StudentIdentifier = _selectedStudent.StudentIdentifier,
                    CampusId = _selectedStudent.CampusId,
                    CampusName = _selectedStudent.CampusName,
                    StatusId = _selectedStudent.StatusId,
                    StatusName = _selectedStudent.StatusName,
                    ProgramId = _selectedStudent.ProgramId,
                    ProgramName = _selectedStudent.ProgramName,
                    CatalogId = _selectedStudent.CatalogId,
                    CatalogName = _selectedStudent.CatalogName

                };

                _items.Add(newItem);

                StudentGroupMemberListModel[] numbers = _items.ToArray();

                this._items = numbers.ToList();
            }
            else
            {
                // The localized format string receives the student's name as its only argument.
                this.notifier.ShowWarning(string.Format(_loc["IS_ALREADY_PART_OF_THIS_GROUP"], _selectedStudent.Name));
            }
        }

        /// <summary>
        /// List.Remove deletes the first element equal to item. The list is then copied to a new
        /// instance so the grid sees a changed Data reference; the removal reaches the server only
        /// on save.
        /// </summary>
        private void RemoveRange(StudentGroupMemberListModel item)
        {
            _items.Remove(item);

            StudentGroupMemberListModel[] numbers = _items.ToArray();

            this._items = numbers.ToList();
        }

        /// <summary>
        /// Leaves the page without saving; it serves both the form's cancel button and the readonly
        /// Close button.
        /// </summary>
        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }


    }
}
