/*
 * Renders and drives a page for editing a course template (name, code and active flag) and the
 * courses linked to it. The form saves the template through the course templates service, and
 * after a new template is saved its returned id replaces the last URL segment. The grid loads
 * pages from the AcademicsAPI Query endpoint through ReadDataItems and keeps the current page in
 * _previousData and a flat list of its course rows in _data. Adding, removing and term-order edits
 * call the service per course and then change those same row objects in place. _skipOnRead makes
 * the grid's next read reuse the cached page instead of querying again.
 */
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Collections;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Net;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Academics.Components.CourseTemplates
{
    /// <summary>
    /// Builds its markup by hand in BuildRenderTree; each sequence number passed to the builder is
    /// a fixed constant, which Blazor uses to match frames between renders.
    /// </summary>
    public class CourseTemplateDetails : ComponentBase
    {
        #region Properties


        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        private ICoursesService _coursesService { get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject]
        private ICourseTemplatesService _courseTemplatesService { get; set; }
        [Inject]
        private NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// Starts as an empty model so a new template (id 0) has something to bind to.
        /// OnInitializedAsync replaces it for an existing id.
        /// </summary>
        private CourseTemplateModel _entity { get; set; } = new CourseTemplateModel();

        /// <summary>
        /// Route id of the template; 0 means not saved yet. SaveItem overwrites it with the id the
        /// server returns, which enables the grid buttons and editors that check id != 0.
        /// </summary>
        [Parameter] public int id { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// Cascaded from a parent. When true it turns off the active switch, the form buttons and
        /// every grid command that checks it.
        /// </summary>
        [CascadingParameter]
        bool isReadonly { get; set; }

        /// <summary>
        /// Chooses between all courses and only the ones linked to this template. It goes into the
        /// query string as selectedOnly and picks the toggle button's label.
        /// </summary>
        private bool _showSelected { get; set; }

        /// <summary>
        /// Bound two-way: the grid receives it as PageSize and writes it back through
        /// PageSizeChanged.
        /// </summary>
        private int pageSize { get; set; } = 15;

        /// <summary>
        /// Filled by the component reference capture in BuildGrid; RefreshGrid needs it to call
        /// Rebind.
        /// </summary>
        private TelerikGrid<CourseTemplateCourseModel> _resultsGridRef { get; set; }

        /// <summary>
        /// Rows (or groups) the grid got on the last successful read. They are handed back as-is
        /// when _skipOnRead is set.
        /// </summary>
        public IEnumerable<object> _previousData { get; set; }

        /// <summary>
        /// Flat list of the course rows on the current page, grouped or not. OnUpdateHandler finds
        /// the edited row here by CourseId.
        /// </summary>
        private List<CourseTemplateCourseModel> _data { get; set; }

        /// <summary>
        /// Options offered in the pager's page-size picker. A new list is built on each get.
        /// </summary>
        List<int?> _gridPageSizes

        {
            get
            {
                return new() { 15, 30, 50, 100 };
            }
        }

        /// <summary>
        /// Total count from the last successful read, reused along with _previousData on a skipped
        /// read.
        /// </summary>
        int gridTotalRows { get; set; }

        /// <summary>
        /// One-shot flag that the edit and delete handlers set after a single-row change, so the
        /// rebind that follows shows the cached page without a server round-trip; ReadDataItems
        /// always clears it.
        /// </summary>
        public bool _skipOnRead { get; set; }

        #endregion

        /// <summary>
        /// Layout is a padded card with a localized header, then the template form followed by the
        /// courses grid in the body.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(4);
                card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(6, "span");
                    header.AddAttribute(7, "class", "h5");
                    header.AddContent(8, _loc["COURSE_TEMPLATES"].Value);
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(10);
                card.AddAttribute(11, "ChildContent", (RenderFragment)(body =>
                {
                    BuildForm(body);
                    BuildGrid(body);
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// The form binds to _entity and submits through SaveItem. Data-annotation errors on the
        /// model are shown in a validation summary.
        /// </summary>
        private void BuildForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikForm>(12);
            builder.AddComponentParameter(13, "Model", _entity);
            builder.AddComponentParameter(14, "Columns", 1);
            builder.AddComponentParameter(15, "ColumnSpacing", "20px");
            // Submit always goes to SaveItem; the same handler inserts or updates, depending on
            // id.
            builder.AddComponentParameter(16, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            builder.AddAttribute(17, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(18);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(20);
                validation.CloseComponent();
            }));
            builder.AddAttribute(21, "FormItems", (RenderFragment)(items =>
            {
                items.OpenComponent<FormItem>(22);
                items.AddComponentParameter(23, "Field", "Name");
                items.CloseComponent();
                items.OpenComponent<FormItem>(25);
                items.AddComponentParameter(26, "Field", "Code");
                items.CloseComponent();
                items.OpenComponent<FormItem>(28);
                items.AddComponentParameter(29, "Field", "IsActive");
                items.AddAttribute(30, "Template", (RenderFragment)(template =>
                {
                    template.OpenElement(31, "label");
                    template.AddAttribute(32, "for", "isactive");
                    template.AddContent(33, _loc["IS_THIS_COURSE_TEMPLATE_ENABLED"].Value);
                    template.CloseElement();

                    // The switch gets a value, a change callback and this expression so the form
                    // can link the input to the IsActive field of _entity.
                    Expression<Func<bool>> isActiveExpression = () => _entity.IsActive;
                    template.OpenComponent<TelerikSwitch<bool>>(35);
                    template.AddComponentParameter(36, "Id", "isactive");
                    template.AddComponentParameter(37, "Enabled", !isReadonly);
                    template.AddComponentParameter(38, "Value", _entity.IsActive);
                    // Writes the toggled value straight into _entity; nothing is sent to the
                    // server until the form is submitted.
                    template.AddComponentParameter(39, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { _entity.IsActive = value; }));
                    template.AddComponentParameter(40, "ValueExpression", isActiveExpression);
                    template.CloseComponent();

                    template.AddMarkupContent(41, "\n<br>\n");
                    template.OpenElement(42, "small");
                    template.AddContent(43, _loc["ONLY_ENABLED_COURSE_TEMPLATES_WILL_BE_AVAILABLE_IN_DROP_DOWN_LISTS"].Value);
                    template.CloseElement();
                }));
                items.CloseComponent();
            }));
            builder.AddAttribute(44, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<FormButtonsComponent>(45);
                buttons.AddComponentParameter(46, "isReadonly", isReadonly);
                // Cancel leaves the page through OnClear rather than resetting the fields.
                buttons.AddComponentParameter(47, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                buttons.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The grid is data-bound only through OnRead, so sorting, paging, filtering, grouping and
        /// searching all turn into a request to ReadDataItems.
        /// </summary>
        private void BuildGrid(RenderTreeBuilder builder)
        {
            builder.OpenElement(49, "div");
            // The wrapper's size depends on the viewport, and the grid's 100% height and width
            // fill it.
            builder.AddAttribute(50, "style", "width: calc(100vw - 42rem); height: calc(100vh - 19rem); margin-top:15px;");
            builder.OpenComponent<TelerikGrid<CourseTemplateCourseModel>>(51);
            builder.AddComponentParameter(52, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadDataItems));
            builder.AddComponentParameter(53, "Sortable", true);
            builder.AddComponentParameter(54, "Groupable", true);
            builder.AddComponentParameter(55, "EditMode", GridEditMode.Inline);
            builder.AddComponentParameter(56, "Height", "100%");
            builder.AddComponentParameter(57, "Width", "100%");
            builder.AddComponentParameter(58, "Pageable", true);
            builder.AddComponentParameter(59, "Reorderable", true);
            builder.AddComponentParameter(60, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(61, "Resizable", true);
            builder.AddComponentParameter(62, "ScrollMode", GridScrollMode.Scrollable);
            builder.AddComponentParameter(63, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, OnUpdateHandler));
            builder.AddComponentParameter(64, "OnDelete", EventCallback.Factory.Create<GridCommandEventArgs>(this, RemoveCourseHandler));
            builder.AddComponentParameter(65, "SortMode", SortMode.Multiple);
            builder.AddComponentParameter(66, "ShowColumnMenu", true);
            builder.AddComponentParameter(67, "PageSize", pageSize);
            // Keeps pageSize in step with the pager, so the value passed back on the next render
            // matches what the user chose.
            builder.AddComponentParameter(68, "PageSizeChanged", EventCallback.Factory.Create<int>(this, (int value) => { pageSize = value; }));
            builder.AddAttribute(69, "GridSettings", (RenderFragment)(settings =>
            {
                settings.OpenComponent<GridPagerSettings>(70);
                settings.AddComponentParameter(71, "InputType", PagerInputType.Input);
                settings.AddComponentParameter(72, "PageSizes", _gridPageSizes);
                settings.CloseComponent();
            }));
            builder.AddAttribute(73, "GridExport", (RenderFragment)(export =>
            {
                export.OpenComponent<GridExcelExport>(74);
                export.AddComponentParameter(75, "FileName", "studentfirst-gradessearch-export");
                export.AddComponentParameter(76, "AllPages", true);
                export.CloseComponent();
            }));
            // Toolbar and columns are separate methods passed as RenderFragments, so they run
            // again on each render of the grid and read the current field values.
            builder.AddAttribute(77, "GridToolBarTemplate", (RenderFragment)BuildToolBar);
            builder.AddAttribute(116, "GridColumns", (RenderFragment)BuildColumns);
            // Keeps a reference to the rendered grid instance so other handlers can call Rebind on
            // it.
            builder.AddComponentReferenceCapture(190, value => _resultsGridRef = (TelerikGrid<CourseTemplateCourseModel>)value);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// While a read is in flight (cts not null) the toolbar shows a loading text, a loader and
        /// a cancel button. Otherwise it shows the search box, the Excel export and the refresh
        /// button.
        /// </summary>
        private void BuildToolBar(RenderTreeBuilder toolbar)
        {
            toolbar.OpenComponent<GridCommandButton>(78);
            // Buttons like this are disabled until the template has an id, because each course
            // call needs the template id in its route.
            toolbar.AddComponentParameter(79, "Enabled", !isReadonly && id != 0);
            toolbar.AddComponentParameter(80, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, ShowSelectedHandler));
            toolbar.AddAttribute(81, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(82, _showSelected ? _loc["SHOW_ALL"].Value : _loc["SHOW_ONLY_SELECTED"].Value);
            }));
            toolbar.CloseComponent();

            // cts is only non-null between the start and end of a server read, so this branch
            // shows the in-progress state.
            if (cts != null)
            {
                toolbar.OpenElement(83, "span");
                toolbar.AddContent(84, _loc["LOADING"].Value);
                toolbar.AddContent(85, " \u00A0");
                toolbar.CloseElement();
                toolbar.OpenComponent<TelerikLoader>(87);
                toolbar.CloseComponent();
                toolbar.OpenComponent<TelerikButton>(89);
                toolbar.AddComponentParameter(90, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelSearchClick));
                toolbar.AddAttribute(91, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(92, "<i style=\"cursor: pointer; color: red;\" class=\"fas fa-1x fa-stop-circle\"></i>&nbsp; ");
                    content.AddContent(93, _loc["CANCEL"].Value);
                }));
                toolbar.CloseComponent();
            }
            else
            {
                toolbar.AddMarkupContent(94, "<span class=\"k-toolbar-spacer\"></span>\n");
                toolbar.OpenElement(95, "span");
                toolbar.AddContent(96, _loc["GRID_CHANGES_WILL_BE_SAVED_AUTOMATICALLY"].Value);
                toolbar.AddContent(97, " \u00A0");
                toolbar.CloseElement();
                // The search box waits 1000 ms after typing stops before making the grid read.
                toolbar.OpenComponent<GridSearchBox>(99);
                toolbar.AddComponentParameter(100, "DebounceDelay", 1000);
                toolbar.CloseComponent();
                toolbar.OpenComponent<GridCommandButton>(102);
                toolbar.AddComponentParameter(103, "Enabled", !isReadonly && id != 0);
                toolbar.AddComponentParameter(104, "Command", "ExcelExport");
                toolbar.AddAttribute(105, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(106, "i");
                    content.AddAttribute(107, "title", _loc["EXPORT_TO_EXCEL"].Value);
                    content.AddAttribute(108, "style", "color: green;");
                    content.AddAttribute(109, "class", "far fa-file-excel");
                    content.CloseElement();
                }));
                toolbar.CloseComponent();
                toolbar.OpenComponent<GridCommandButton>(110);
                toolbar.AddComponentParameter(111, "Enabled", !isReadonly && id != 0);
                toolbar.AddComponentParameter(112, "Title", _loc["REFRESH"].Value);
                toolbar.AddComponentParameter(113, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, RefreshGrid));
                toolbar.AddAttribute(114, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(115, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
                }));
                toolbar.CloseComponent();
            }
        }

        /// <summary>
        /// Name and code are read-only. Only the term order column has an editor. The Add column
        /// and the command buttons depend on each row's IsSelected.
        /// </summary>
        private void BuildColumns(RenderTreeBuilder columns)
        {
            columns.OpenComponent<GridColumn>(117);
            columns.AddComponentParameter(118, "Editable", false);
            columns.AddComponentParameter(119, "Field", "CourseName");
            columns.AddComponentParameter(120, "Title", _loc["COURSE_NAME"].Value);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(122);
            columns.AddComponentParameter(123, "Editable", false);
            columns.AddComponentParameter(124, "Field", "CourseCode");
            columns.AddComponentParameter(125, "Title", _loc["COURSE_CODE"].Value);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(127);
            columns.AddComponentParameter(128, "Field", "TermOrder");
            columns.AddComponentParameter(129, "Editable", !isReadonly && id != 0);
            columns.AddComponentParameter(130, "Title", _loc["TERM_ORDER"].Value);
            // A row shows its number once it is linked or already has a positive order; otherwise
            // it shows a prompt label. For example, an unlinked row with TermOrder 0 shows the
            // ADD_FIRST text, and after a delete resets it to 0 the label comes back.
            columns.AddAttribute(131, "Template", (RenderFragment<object>)(context => cell =>
            {
                var course = context as CourseTemplateCourseModel;
                if (course.IsSelected || course.TermOrder > 0)
                {
                    cell.OpenElement(132, "span");
                    cell.AddContent(133, course.TermOrder);
                    cell.CloseElement();
                }
                else
                {
                    cell.OpenElement(134, "span");
                    cell.AddContent(135, _loc["ADD_FIRST"].Value);
                    cell.CloseElement();
                }
            }));
            // Inline editor bound directly to the row being edited. OnUpdateHandler sends the
            // value to the server when the row is saved.
            columns.AddAttribute(136, "EditorTemplate", (RenderFragment<object>)(context => editor =>
            {
                var course = context as CourseTemplateCourseModel;
                Expression<Func<int>> termOrderExpression = () => course.TermOrder;
                editor.OpenComponent<TelerikNumericTextBox<int>>(137);
                editor.AddComponentParameter(138, "Value", course.TermOrder);
                editor.AddComponentParameter(139, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => { course.TermOrder = value; }));
                editor.AddComponentParameter(140, "ValueExpression", termOrderExpression);
                editor.CloseComponent();
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(142);
            columns.AddComponentParameter(143, "Editable", false);
            columns.AddComponentParameter(144, "Field", "Add");
            columns.AddComponentParameter(145, "TextAlign", (ColumnTextAlign?)ColumnTextAlign.Center);
            columns.AddComponentParameter(146, "Title", _loc["ADD"].Value);
            // Linked courses show a check mark. Unlinked ones show an Add button that calls
            // AddCourseHandler for that row.
            columns.AddAttribute(147, "Template", (RenderFragment<object>)(context => cell =>
            {
                var course = context as CourseTemplateCourseModel;
                if (course.IsSelected)
                {
                    cell.OpenElement(148, "i");
                    cell.AddAttribute(149, "title", _loc["ADDED"].Value);
                    cell.AddAttribute(150, "style", "cursor: pointer; color: darkgreen;");
                    cell.AddAttribute(151, "class", "fas fa-2x fa-check");
                    cell.CloseElement();
                }
                else
                {
                    cell.OpenComponent<TelerikButton>(152);
                    cell.AddComponentParameter(153, "Title", _loc["ADD"].Value);
                    cell.AddComponentParameter(154, "Enabled", !isReadonly && id != 0);
                    cell.AddComponentParameter(155, "ButtonType", ButtonType.Button);
                    // The lambda captures the row object, so AddCourseHandler changes the exact
                    // instance the grid is showing.
                    cell.AddComponentParameter(156, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddCourseHandler(course)));
                    cell.AddComponentParameter(157, "Icon", Telerik.FontIcons.FontIcon.Plus);
                    cell.CloseComponent();
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridCommandColumn>(159);
            columns.AddComponentParameter(160, "Title", _loc["COMMANDS"].Value);
            // Only linked rows get Save, Edit, Delete and Cancel. Unlinked rows get no commands,
            // so the editor and delete can only be reached after a course has been added.
            columns.AddAttribute(161, "ChildContent", (RenderFragment<object>)(context => commands =>
            {
                // Cancel has no Enabled check, so it stays usable in read-only mode; the other
                // three follow the id and read-only rule.
                if ((context as CourseTemplateCourseModel).IsSelected)
                {
                    commands.OpenComponent<GridCommandButton>(162);
                    commands.AddComponentParameter(163, "Enabled", !isReadonly && id != 0);
                    commands.AddComponentParameter(164, "Command", "Save");
                    commands.AddComponentParameter(165, "Icon", Telerik.SvgIcons.SvgIcon.Save);
                    commands.AddComponentParameter(166, "ShowInEdit", true);
                    commands.AddAttribute(167, "ChildContent", (RenderFragment)(content => content.AddContent(168, _loc["UPDATE"].Value)));
                    commands.CloseComponent();

                    commands.OpenComponent<GridCommandButton>(170);
                    commands.AddComponentParameter(171, "Enabled", !isReadonly && id != 0);
                    commands.AddComponentParameter(172, "Command", "Edit");
                    commands.AddComponentParameter(173, "Icon", Telerik.SvgIcons.SvgIcon.Pencil);
                    commands.AddAttribute(174, "ChildContent", (RenderFragment)(content => content.AddContent(175, _loc["EDIT"].Value)));
                    commands.CloseComponent();

                    commands.OpenComponent<GridCommandButton>(177);
                    commands.AddComponentParameter(178, "Enabled", !isReadonly && id != 0);
                    commands.AddComponentParameter(179, "Command", "Delete");
                    commands.AddComponentParameter(180, "Icon", Telerik.SvgIcons.SvgIcon.Trash);
                    commands.AddAttribute(181, "ChildContent", (RenderFragment)(content => content.AddContent(182, _loc["DELETE"].Value)));
                    commands.CloseComponent();

                    commands.OpenComponent<GridCommandButton>(184);
                    commands.AddComponentParameter(185, "Command", "Cancel");
                    commands.AddComponentParameter(186, "Icon", Telerik.SvgIcons.SvgIcon.Cancel);
                    commands.AddComponentParameter(187, "ShowInEdit", true);
                    commands.AddAttribute(188, "ChildContent", (RenderFragment)(content => content.AddContent(189, _loc["CANCEL"].Value)));
                    commands.CloseComponent();
                }
            }));
            columns.CloseComponent();
        }

        /// <summary>
        /// Bound to the form's cancel button.
        /// </summary>
        void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        /// <summary>
        /// With id 0 nothing is loaded, and the form keeps the blank model for a new template.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            if (id == 0)
            {
                return;
            }

            // The second argument is passed as false; its meaning is defined by the service.
            _entity = await _courseTemplatesService.GetAsync(id, false);
        }

        /// <summary>
        /// Saves the edited term order for one course link and copies the new value into the
        /// matching row of _data. Those row objects are also in _previousData, so the cached page
        /// shows the saved value.
        /// </summary>
        private async Task OnUpdateHandler(GridCommandEventArgs args)
        {
            CourseTemplateCourseModel newItem = args.Item as CourseTemplateCourseModel;

            if ((await _courseTemplatesService.PutCourseTemplateCourseAsync(this.id, newItem.CourseId, newItem.TermOrder)).IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["COURSE_TERM_ORDER_SAVED"]);

                // Matches on CourseId rather than object identity, so the saved value is copied
                // into the cached row object.
                _data.FirstOrDefault(x => x.CourseId == (newItem).CourseId).TermOrder = newItem.TermOrder;
            }
            else
            {
                notifier.ShowError(_loc["SAVE_FAILED"]);
            }

            // Set whether the save worked or not, so the grid's next read reuses the cached page
            // either way.
            this._skipOnRead = true;
        }
        /// <summary>
        /// Saves only the template's own fields; course links are saved one by one by the grid
        /// handlers.
        /// </summary>
        private async Task SaveItem()
        {
            // Only Id, Code, Name and IsActive are copied into the payload, so any other property
            // of _entity is not sent.
            CourseTemplateModel model = new()
            {
                Id = _entity.Id,
                Code = _entity.Code,
                Name = _entity.Name,
                IsActive = _entity.IsActive,
            };

            // id > 0 means an existing template to update, otherwise a new one is added. Both
            // paths expect a response body carrying the resulting Id.
            HttpResponseMessage response = id > 0
                ? await _courseTemplatesService.UpdateAsync(model)
                : await _courseTemplatesService.AddAsync(model);

            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["COURSE_TEMPLATE_SAVED"]);

                // Both the insert and the update path read the id from the body, so the update
                // endpoint must also return a GenericCommandResponse.
                GenericCommandResponse newResourceResponse = await response?.Content.ReadFromJsonAsync<GenericCommandResponse>();
                this.id = newResourceResponse.Id;
                _entity.Id = newResourceResponse.Id;

                // Update the url with the new id
                var n = _navigationManager.Uri.LastIndexOf("/");
                // Removes everything from the last slash onward and appends the returned id; for
                // example ".../templates/0" with Id 42 becomes ".../templates/42".
                var url = _navigationManager.Uri.Remove(n);
                _navigationManager.NavigateTo($"{url}/{newResourceResponse.Id}", forceLoad: false, replace: false);
            }
            else
            {
                notifier.ShowError(_loc["SAVE_FAILED"]);
            }
        }

        /// <summary>
        /// Links one course to the template. On success only the row's IsSelected changes, with no
        /// grid rebind, so the check mark and command buttons show up on the next render.
        /// </summary>
        private async Task AddCourseHandler(CourseTemplateCourseModel model)
        {
            if ((await _courseTemplatesService.PostCourseTemplateCourseAsync(this.id, model)).IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["COURSE_TEMPLATE_SAVED"]);

                model.IsSelected = true;
            }
            else
            {
                notifier.ShowError(_loc["SAVE_FAILED"]);
            }
        }

        /// <summary>
        /// Unlinks one course from the template and turns its row back into an unlinked row instead
        /// of reloading the page.
        /// </summary>
        private async Task RemoveCourseHandler(GridCommandEventArgs args)
        {
            CourseTemplateCourseModel model = args.Item as CourseTemplateCourseModel;
            var state = _resultsGridRef.GetState();

            if ((await _courseTemplatesService.DeleteCourseTemplateCourseAsync(this.id, model.CourseId)).IsSuccessStatusCode)
            {                
                notifier.ShowSuccess(_loc["COURSE_TEMPLATE_DELETED"]);

                // Resetting both values makes the row render its Add button and the ADD_FIRST
                // label again.
                model.IsSelected = false;
                model.TermOrder = 0;
                // Only a successful delete skips the next read; after a failure the grid loads
                // fresh data from the server.
                this._skipOnRead = true;
            }
            else
            {
                notifier.ShowError(_loc["DELETE_FAILED"]);
            }

            // Re-renders so the changed row shows its unlinked state right away.
            StateHasChanged();
        }

        /// <summary>
        /// Toggles between all courses and only linked ones, then rebinds so a new read runs with
        /// the new selectedOnly value.
        /// </summary>
        private void ShowSelectedHandler()
        {
            this._showSelected = !this._showSelected;

            RefreshGrid();
        }

        /// <summary>
        /// OnRead handler. It reuses the cached page after a single-row change; otherwise it sends
        /// the grid's request to the Query endpoint and caches the result for later skipped reads.
        /// </summary>
        private async Task ReadDataItems(GridReadEventArgs args)
        {
            // Any read still in flight is cancelled first, so a response that arrives late does
            // not fill the grid after a newer request.
            if (cts != null)
            {
                cts.Cancel();
            }

            // Skipped reads hand the grid the same rows and total as before, so no request is
            // sent.
            if (this._skipOnRead)
            {
                args.Data = this._previousData;
                args.Total = gridTotalRows;
            }
            else
            {

                // Each read owns its own token source; keeping it in a local lets the finally
                // block see whether a newer read or the cancel button has since replaced cts.
                var readCts = new CancellationTokenSource();
                cts = readCts;

                try
                {
                    // Posts the grid's whole request (paging, sort, filter, group, search) as
                    // JSON, with the template id in the route and the linked-only switch in the
                    // query string.
                    var response = await _httpClientFactory.CreateClient("AcademicsAPI").PostAsJsonAsync($"CourseTemplates/{id}/Query?selectedOnly={this._showSelected}", args.Request, cts.Token);

                    // Only a 200 response updates the grid; any other status leaves args.Data
                    // unset and the caches as they were.
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // _data is rebuilt on each successful read, so it only ever holds rows
                        // from the current page.
                        _data = new List<CourseTemplateCourseModel>();
                        DataEnvelope<CourseTemplateCourseModel> result = await response.Content.ReadFromJsonAsync<DataEnvelope<CourseTemplateCourseModel>>();

                        if (args.Request.Groups.Count > 0)
                        {

                            // Grouped results arrive as serialized groups; the grid gets the group
                            // objects, and AddGroupItems flattens their rows into _data.
                            var desGroup = GroupDataHelpers.DeserializeGroups<CourseTemplateCourseModel>(result.GroupedData);
                                args.Data = desGroup.Cast<object>().ToList();
                                desGroup.ForEach(x => AddGroupItems(x.Items));
                        }
                        else
                        {
                            // Ungrouped results go straight to the grid, and _data points at the
                            // same list of row objects.
                            args.Data = result.CurrentPageData.Cast<object>().ToList();
                                _data = result.CurrentPageData;
                        }

                        args.Total = result.TotalItemCount;
                        gridTotalRows = args.Total;

                        // The cache holds the same objects the grid is showing, so in-place
                        // changes made by the handlers show up on a skipped read.
                        this._previousData = args.Data.Cast<object>()?.ToList();
                    }

                }
                catch (OperationCanceledException)
                {
                }
                catch (HttpRequestException)
                {
                }
                finally
                {
                    // Clears cts only if it still belongs to this read, so a newer read's token
                    // source and its loading state are kept.
                    if (cts == readCts)
                    {
                        cts = null;
                    }
                }
            }

            // Reset after every read, skipped or not, so a skip covers only one read.
            this._skipOnRead = false;
        }

        /// <summary>
        /// Does nothing if the grid has not been rendered yet and the reference is still null.
        /// </summary>
        private void RefreshGrid()
        {
            _resultsGridRef?.Rebind();
        }

        /// <summary>
        /// Walks groups recursively to any depth and adds each course row it meets to _data. Items
        /// that are neither a row nor a group are ignored.
        /// </summary>
        private void AddGroupItems(IEnumerable items)
        {
            foreach (var item in items)
            {
                // Leaf rows are the models themselves; nested groups come back as
                // AggregateFunctionsGroup and are walked recursively.
                if (item is CourseTemplateCourseModel course)
                {
                    _data.Add(course);
                }
                else if (item is AggregateFunctionsGroup group)
                {
                    AddGroupItems(group.Items);
                }
            }
        }

        /// <summary>
        /// Token source of the read in progress; null when no read is running. BuildToolBar uses it
        /// to switch the toolbar into its loading state.
        /// </summary>
        CancellationTokenSource cts = default!;

        /// <summary>
        /// Cancels the current read. Setting cts to null first means that read's finally block
        /// finds a different value and does not touch it.
        /// </summary>
        private void HandleCancelSearchClick()
        {
            cts?.Cancel();
            cts = null;
        }
    }
}
