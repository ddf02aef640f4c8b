/*
 * Shows the holds placed on one student and lets the user add or release them, as a Blazor
 * component rendered through RenderTreeBuilder calls instead of markup. The student service
 * supplies the hold list, which feeds a Telerik grid. Selecting a row, clicking Add or Release,
 * cancelling and submitting each set three visibility flags, so the card body shows the grid, the
 * add form or the release form. The add and release forms bind to models that the Add and Release
 * click handlers create, so those handlers must run before their pane renders. After each save the
 * list is reloaded from the service, not patched locally.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Web.Shared.Common;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Linq.Expressions;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Common
{
    [Layout(typeof(StudentLayout))]
    [Route("/students/{StudentId:int}/holds")]
    public class StudentHolds : ComponentBase
    {
        /// <summary>
        /// Cascaded from an ancestor component; when true the toolbar leaves out the Add and
        /// Release buttons, while export, search and refresh remain available.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }

        [Parameter]
        public int StudentId { get; set; }

        [Parameter]
        public bool UserCanConfirm { get; set; }
        /// <summary>
        /// Together with _showReleasePane and _showGridPane, this decides what RenderCardBody
        /// draws; every handler in this class that touches these flags leaves exactly one of the
        /// three true.
        /// </summary>
        private bool _showAddNewHoldPane { get; set; }

        private bool _showReleasePane { get; set; }

        /// <summary>
        /// True only while the current selection includes a hold with no DateReleased; it feeds the
        /// Enabled attribute of the Release button.
        /// </summary>
        private bool _releaseEnabled { get; set; }

        /// <summary>
        /// Set by RefreshList from the row count; turns the grid pager on or off.
        /// </summary>
        private bool _pageable { get; set; }

        /// <summary>
        /// Created fresh in HandleAddNewClick and bound to the add form; it stays null until Add is
        /// first clicked.
        /// </summary>
        private StudentHoldAddNewModel _newStudentHoldModel { get; set; }

        /// <summary>
        /// Built in HandleReleaseClick from the selected row and bound to the release form.
        /// </summary>
        private StudentHoldReleaseModel _releaseStudentHoldModel { get; set; }

        /// <summary>
        /// The row being released; the release form shows its reason name and placed date as
        /// read-only text.
        /// </summary>
        private StudentHoldListModel _selectedItem { get; set; }

        /// <summary>
        /// Holds the StudentId whose holds are currently loaded, so OnParametersSetAsync can tell
        /// when the route has moved to another student.
        /// </summary>
        private int _studentId { get; set; }

        private bool _showGridPane { get; set; } = true;

        /// <summary>
        /// Rows per grid page, and also the row count above which paging is switched on.
        /// </summary>
        private int _pageSize { get; set; } = 10;

        /// <summary>
        /// Starts empty rather than null so Any() in HandleReleaseClick works before the first
        /// selection; the grid replaces it through SelectedItemsChanged.
        /// </summary>
        private IEnumerable<StudentHoldListModel> _selectedRows { get; set; } = Enumerable.Empty<StudentHoldListModel>();

        /// <summary>
        /// Holds shown by the grid; each RefreshList replaces the whole list.
        /// </summary>
        private List<StudentHoldListModel> _data = new List<StudentHoldListModel>();

        /// <summary>
        /// Active hold reasons for the add form's combo box; reloaded each time the add pane opens.
        /// </summary>
        private List<HoldReasonListModel> _holdReasonList { get; set; } = new List<HoldReasonListModel>();

        protected override async Task OnInitializedAsync()
        {
            // Recording the id before loading means OnParametersSetAsync, which runs after this,
            // sees no change and does not load the same list a second time.
            _studentId = StudentId;
            await RefreshList();             // loads holds for the student
        }

        protected override async Task OnParametersSetAsync()
        {
            // Blazor reuses this instance when navigation stays on this route, for example from
            // /students/5/holds to /students/7/holds, so OnInitializedAsync does not run again;
            // the change from 5 to 7 is what triggers the reload.
            if (StudentId != _studentId)
            {
                _studentId = StudentId;
                await RefreshList();
            }
        }

        /// <summary>
        /// Replaces _data with the student's hold list from the service; called on first load, on a
        /// student change, on refresh and after each add or release.
        /// </summary>
        private async Task RefreshList()
        {
            _data = await _studentService.GetHoldListAsync(StudentId, 0);
            // Paging is shown only when the rows exceed one page: 12 holds with a page size of 10
            // gives 12 > 10 and a pager, while exactly 10 gives false and the grid lists all of
            // them.
            _pageable = _data.Count > _pageSize;
        }

        private async Task HandleRefreshClick()
        {
            await RefreshList();
            // After a reload the Release button stays disabled until OnSelect runs again from a
            // new grid selection.
            _releaseEnabled = false;
        }

        /// <summary>
        /// Opens the add pane with a new model for this student, dated now; the model must exist
        /// before the pane is shown because RenderAddHoldFormItems reads its properties directly.
        /// </summary>
        private async Task HandleAddNewClick()
        {
            // Prepare the add pane
            _newStudentHoldModel = new StudentHoldAddNewModel
            {
                StudentId = StudentId,
                DatePlacedOnHold = DateTime.Now
            };

            // Only active reasons are offered, and the list is fetched on every opening, so
            // reasons changed elsewhere show up without reloading the page.
            _holdReasonList = await _holdReasonService.GetListAsync(activeOnly: true);

            //hide release student hold form
            _showReleasePane = false;
            //hide the grid pane
            _showGridPane = false;
            // show hold reason form
            _showAddNewHoldPane = true;
        }

        /// <summary>
        /// Called from the grid's SelectedItemsChanged callback; it closes any open form pane and
        /// decides whether Release may be used.
        /// </summary>
        private void OnSelect(IEnumerable<StudentHoldListModel> items)
        {
            _showAddNewHoldPane = false;
            _showReleasePane = false;
            _selectedRows = items;
            _releaseEnabled = false;
            // With single selection mode this is at most one row; the button turns on only when a
            // selected hold has no DateReleased, so a hold that already has a release date cannot
            // be picked for release from the toolbar.
            if (items.Any())
            {
                //Enable release button if it makes sense
                _releaseEnabled = items.Any(w => w.DateReleased == null);
            }
        }

        /// <summary>
        /// Copies the first selected row into a release model and swaps the grid for the release
        /// form.
        /// </summary>
        private void HandleReleaseClick()
        {
            // Returns without changing any pane when nothing is selected.
            if (!_selectedRows.Any()) return;
            _selectedItem = _selectedRows.First();

            // The release model carries the hold id, reason and student, with DateReleased
            // defaulting to now; the user edits the date and comment in the form.
            _releaseStudentHoldModel = new StudentHoldReleaseModel
                {
                    Id = _selectedItem.Id,
                    HoldReasonId = _selectedItem.HoldReasonId,
                    StudentId = StudentId,
                    DateReleased = DateTime.Now,
                };

            _showAddNewHoldPane = false;
            _showGridPane = false;
            _showReleasePane = true;
        }

        /// <summary>
        /// Shared by the Cancel buttons of both forms; it returns to the grid without saving, and
        /// the unsaved model objects stay in place until the next Add or Release click replaces
        /// them.
        /// </summary>
        private void HandleCancelButtonClick()
        {
            _showGridPane = true;
            _showAddNewHoldPane = false;
            _showReleasePane = false;
        }

        private async Task HandleSubmitHoldForm()
        {
            // If AddHold throws, the exception leaves this method before the refresh and pane
            // change run, so the add form stays open with its entries.
            await _studentService.AddHold(StudentId, _newStudentHoldModel);
            await RefreshList();
            _showGridPane = true;
            _showAddNewHoldPane = false;
        }

        private async Task HandleSubmitReleaseForm()
        {
            // As with adding, a thrown exception here skips the reload and leaves the release form
            // open.
            await _studentService.ReleaseHold(StudentId, _releaseStudentHoldModel);
            await RefreshList();
            // Clears the selection because the reloaded list holds new row objects and the
            // released row now has a DateReleased; the old selection would refer to a stale row.
            _selectedRows = Enumerable.Empty<StudentHoldListModel>();
            _releaseEnabled = false;
            _showGridPane = true;
            _showAddNewHoldPane = false;
            _showReleasePane = false;
        }

        #region Layout
        /// <summary>
        /// Sequence numbers are fixed per source position so Blazor's diff can match frames between
        /// renders; each helper below keeps to its own number range for that reason.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pt-4");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderCardContent);
            builder.CloseComponent();
            builder.CloseElement();
            // The style block enlarges the icons of scrollview next and previous arrows and is
            // emitted after the card on every render.
            builder.AddMarkupContent(203, "\n\n");
            builder.AddMarkupContent(204,
                "<style>\n" +
                "    .k-scrollview-next .k-icon,\n" +
                "    .k-scrollview-prev .k-icon {\n" +
                "        font-size: 2.5em;\n" +
                "    }\n" +
                "</style>");
        }

        /// <summary>
        /// The card header shows the localized title, and the body is delegated to RenderCardBody.
        /// </summary>
        private void RenderCardContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CardHeader>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(6, "span");
                header.AddAttribute(7, "class", "h6");
                header.AddContent(8, (string)_loc["STUDENT_HOLDS"]);
                header.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<CardBody>(10);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)RenderCardBody);
            builder.CloseComponent();
        }

        private void RenderCardBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(12, "div");
            // The container height is the viewport height minus 10rem.
            builder.AddAttribute(13, "style", "height: calc(100vh - 10rem);");

            // The three checks are independent, but since the handlers keep exactly one flag true,
            // only one pane appears at a time.
            if (_showGridPane)
            {
                RenderGridPane(builder);
            }

            if (_showAddNewHoldPane)
            {
                RenderAddHoldPane(builder);
            }

            if (_showReleasePane)
            {
                RenderReleasePane(builder);
            }

            builder.CloseElement();
        }

        /// <summary>
        /// The grid is bound to _data with sorting, resizing, filter menus and single-row
        /// selection; whether it pages depends on _pageable.
        /// </summary>
        private void RenderGridPane(RenderTreeBuilder builder)
        {
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "pb-4");

            builder.OpenComponent<TelerikGrid<StudentHoldListModel>>(16);
            builder.AddAttribute(17, "Data", _data);
            builder.AddAttribute(18, "Sortable", true);
            builder.AddAttribute(19, "PageSize", _pageSize);
            builder.AddAttribute(20, "Pageable", _pageable);
            builder.AddAttribute(21, "SelectionMode", GridSelectionMode.Single);
            // SelectedItems and SelectedItemsChanged form a manual two-way binding: the grid
            // reports a new selection through the callback, OnSelect stores it in _selectedRows,
            // and the next render passes it back.
            builder.AddAttribute(22, "SelectedItems", _selectedRows);
            builder.AddAttribute(23, "SelectedItemsChanged",
                EventCallback.Factory.Create<IEnumerable<StudentHoldListModel>>(this, (IEnumerable<StudentHoldListModel> holdList) =>
                {
                    OnSelect(holdList);
                }));
            builder.AddAttribute(24, "Resizable", true);
            builder.AddAttribute(25, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddAttribute(26, "GridExport", (RenderFragment)RenderGridExport);
            builder.AddAttribute(30, "GridToolBarTemplate", (RenderFragment)RenderGridToolBar);
            builder.AddAttribute(56, "GridColumns", (RenderFragment)RenderGridColumns);
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// AllPages set to true makes the Excel export cover every row of _data, not just the page
        /// on screen.
        /// </summary>
        private void RenderGridExport(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridExcelExport>(27);
            builder.AddAttribute(28, "FileName", "studentfirst-studentholds-export");
            builder.AddAttribute(29, "AllPages", true);
            builder.CloseComponent();
        }

        private void RenderGridToolBar(RenderTreeBuilder builder)
        {
            // Add and Release are left out entirely in read-only mode, not merely disabled.
            if (!isReadonly)
            {
                builder.OpenComponent<TelerikButton>(31);
                builder.AddAttribute(32, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAddNewClick));
                builder.AddAttribute(33, "Icon", FontIcon.Plus);
                builder.AddAttribute(34, "ChildContent", (RenderFragment)(content => content.AddContent(35, (string)_loc["ADD"])));
                builder.CloseComponent();

                builder.OpenComponent<TelerikButton>(37);
                builder.AddAttribute(38, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReleaseClick));
                builder.AddAttribute(39, "Enabled", _releaseEnabled);
                builder.AddAttribute(40, "ChildContent", (RenderFragment)(content => content.AddContent(41, (string)_loc["RELEASE"])));
                builder.CloseComponent();
            }

            builder.AddMarkupContent(42, "<span class=\"k-toolbar-spacer\"></span>");

            // Runs the grid's built-in ExcelExport command, which uses the settings from
            // RenderGridExport.
            builder.OpenComponent<GridCommandButton>(43);
            builder.AddAttribute(44, "Command", "ExcelExport");
            builder.AddAttribute(45, "ChildContent", (RenderFragment)(content =>
                content.AddMarkupContent(46, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
            builder.CloseComponent();

            builder.OpenComponent<GridSearchBox>(48);
            // The search box waits 200 milliseconds after typing stops before it filters the rows.
            builder.AddAttribute(49, "DebounceDelay", 200);
            builder.CloseComponent();

            builder.OpenComponent<GridCommandButton>(51);
            builder.AddAttribute(52, "Title", (string)_loc["REFRESH"]);
            // Refresh reloads from the service and disables Release through HandleRefreshClick.
            builder.AddAttribute(53, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            builder.AddAttribute(54, "ChildContent", (RenderFragment)(content =>
                content.AddMarkupContent(55, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Field values must match property names of StudentHoldListModel, because the grid uses
        /// them for binding, sorting and filtering.
        /// </summary>
        private void RenderGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(57);
            builder.AddAttribute(58, "Field", "HoldReasonName");
            builder.AddAttribute(59, "Title", (string)_loc["HOLD_REASON"]);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(61);
            builder.AddAttribute(62, "Field", "Comment");
            builder.AddAttribute(63, "Title", (string)_loc["COMMENT"]);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(65);
            builder.AddAttribute(66, "Field", "DatePlacedOnHold");
            builder.AddAttribute(67, "Title", (string)_loc["DATE_ON_HOLD"]);
            // The template replaces the default cell text so the date is shown through
            // ToLocalDateTimeString; the row arrives as object and is cast back to the row model.
            builder.AddAttribute(68, "Template", (RenderFragment<object>)(context => cell =>
            {
                var hold = context as StudentHoldListModel;
                cell.OpenElement(69, "span");
                cell.AddContent(70, hold.DatePlacedOnHold.ToLocalDateTimeString());
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(72);
            builder.AddAttribute(73, "Field", "DateReleased");
            builder.AddAttribute(74, "Title", (string)_loc["DATE_RELEASED"]);
            builder.AddAttribute(75, "Template", (RenderFragment<object>)(context => cell =>
            {
                var hold = context as StudentHoldListModel;
                cell.OpenElement(76, "span");
                cell.AddContent(77, hold.DateReleased.ToLocalDateTimeString());
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(79);
            builder.AddAttribute(80, "Field", "ReleaseComment");
            builder.AddAttribute(81, "Title", (string)_loc["RELEASE_COMMENT"]);
            builder.CloseComponent();
        }

        /// <summary>
        /// A card titled for adding a hold, with the form body supplied by RenderAddHoldForm.
        /// </summary>
        private void RenderAddHoldPane(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikCard>(82);
            builder.AddAttribute(83, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(84);
                card.AddAttribute(85, "ChildContent", (RenderFragment)(header => header.AddContent(86, (string)_loc["ADD_NEW_HOLD"])));
                card.CloseComponent();

                card.OpenComponent<CardBody>(88);
                card.AddAttribute(89, "ChildContent", (RenderFragment)RenderAddHoldForm);
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The form is bound to _newStudentHoldModel, and OnValidSubmit calls HandleSubmitHoldForm
        /// only after the form's validation passes.
        /// </summary>
        private void RenderAddHoldForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikForm>(90);
            builder.AddAttribute(91, "Model", _newStudentHoldModel);
            builder.AddAttribute(92, "Columns", 2);
            builder.AddAttribute(93, "ColumnSpacing", "20px");
            builder.AddAttribute(94, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmitHoldForm));
            builder.AddAttribute(95, "FormItems", (RenderFragment)RenderAddHoldFormItems);
            // Sequence 130 skips past the 96 to 129 range used by RenderAddHoldFormItems.
            builder.AddAttribute(130, "FormButtons", (RenderFragment)(buttons => RenderFormButtons(buttons, (string)_loc["SAVE"])));
            builder.CloseComponent();
        }

        private void RenderAddHoldFormItems(RenderTreeBuilder builder)
        {
            // HoldReasonId uses a custom template, so the user picks a reason by name from
            // _holdReasonList while the model stores its Id.
            builder.OpenComponent<FormItem>(96);
            builder.AddAttribute(97, "Field", "HoldReasonId");
            builder.AddAttribute(98, "Template", (RenderFragment)(item =>
            {
                item.OpenComponent<SetupLabel>(99);
                item.AddAttribute(100, "For", "reason");
                // SetupLabel receives the hold reason settings route along with the label text and
                // the id of the combo box it labels.
                item.AddAttribute(101, "Route", "/settings/config/0/academics/holdreasons");
                item.AddAttribute(102, "Name", (string)_loc["HOLD_REASON"]);
                item.CloseComponent();

                item.OpenComponent<TelerikComboBox<HoldReasonListModel, int>>(104);
                item.AddAttribute(105, "Id", "reason");
                item.AddAttribute(106, "TextField", "Name");
                item.AddAttribute(107, "ValueField", "Id");
                item.AddAttribute(108, "Data", _holdReasonList);
                item.AddAttribute(109, "Value", _newStudentHoldModel.HoldReasonId);
                // Without @bind in code, Value, ValueChanged and ValueExpression are wired by
                // hand: ValueChanged writes the choice into the model, and ValueExpression tells
                // the form which model property this editor validates.
                item.AddAttribute(110, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) =>
                {
                    _newStudentHoldModel.HoldReasonId = value;
                }));
                item.AddAttribute(111, "ValueExpression", (Expression<Func<int>>)(() => _newStudentHoldModel.HoldReasonId));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            // With a Field and no Template, the form generates its own editor for Comment from the
            // property type.
            builder.OpenComponent<FormItem>(113);
            builder.AddAttribute(114, "Field", "Comment");
            builder.AddAttribute(115, "LabelText", (string)_loc["COMMENT"]);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(117);
            builder.AddAttribute(118, "Field", "DatePlacedOnHold");
            builder.AddAttribute(119, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(120, "label");
                item.AddAttribute(121, "class", "k-label k-form-label");
                item.AddAttribute(122, "for", "holddate");
                item.AddContent(123, (string)_loc["HOLD_DATE"]);
                item.CloseElement();

                // Bound by hand like the combo box above; the picker starts at the now value set
                // in HandleAddNewClick.
                item.OpenComponent<TelerikDatePicker<DateTime>>(125);
                item.AddAttribute(126, "Id", "holddate");
                item.AddAttribute(127, "Value", _newStudentHoldModel.DatePlacedOnHold);
                item.AddAttribute(128, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, (DateTime value) =>
                {
                    _newStudentHoldModel.DatePlacedOnHold = value;
                }));
                item.AddAttribute(129, "ValueExpression", (Expression<Func<DateTime>>)(() => _newStudentHoldModel.DatePlacedOnHold));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// A card titled for release from hold, with the form body supplied by RenderReleaseForm.
        /// </summary>
        private void RenderReleasePane(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikCard>(140);
            builder.AddAttribute(141, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(142);
                card.AddAttribute(143, "ChildContent", (RenderFragment)(header => header.AddContent(144, (string)_loc["RELEASE_FROM_HOLD"])));
                card.CloseComponent();

                card.OpenComponent<CardBody>(146);
                card.AddAttribute(147, "ChildContent", (RenderFragment)RenderReleaseForm);
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Mirrors the add form but binds _releaseStudentHoldModel and submits through
        /// HandleSubmitReleaseForm.
        /// </summary>
        private void RenderReleaseForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikForm>(148);
            builder.AddAttribute(149, "Model", _releaseStudentHoldModel);
            builder.AddAttribute(150, "Columns", 2);
            builder.AddAttribute(151, "ColumnSpacing", "20px");
            builder.AddAttribute(152, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmitReleaseForm));
            builder.AddAttribute(153, "FormItems", (RenderFragment)RenderReleaseFormItems);
            builder.AddAttribute(193, "FormButtons", (RenderFragment)(buttons => RenderFormButtons(buttons, (string)_loc["SUBMIT"])));
            builder.CloseComponent();
        }

        /// <summary>
        /// The first two items have no Field and show the selected hold's reason and placed date
        /// from _selectedItem as plain text; only ReleaseComment and DateReleased can be edited.
        /// </summary>
        private void RenderReleaseFormItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(154);
            builder.AddAttribute(155, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(156, "label");
                item.AddAttribute(157, "class", "k-label k-form-label");
                item.AddAttribute(158, "for", "reason");
                item.AddContent(159, (string)_loc["HOLD_REASON"]);
                item.CloseElement();

                item.OpenElement(161, "label");
                item.OpenElement(162, "b");
                // HandleReleaseClick sets _selectedItem before it shows the release pane, so it is
                // set whenever this renders.
                item.AddContent(163, _selectedItem.HoldReasonName);
                item.CloseElement();
                item.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(165);
            builder.AddAttribute(166, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(167, "label");
                item.AddAttribute(168, "class", "k-label k-form-label");
                item.AddAttribute(169, "for", "holddate");
                item.AddContent(170, (string)_loc["HOLD_DATE"]);
                item.CloseElement();

                item.OpenElement(172, "label");
                item.OpenElement(173, "b");
                item.AddContent(174, _selectedItem.DatePlacedOnHold.ToLocalDateTimeString());
                item.CloseElement();
                item.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(176);
            builder.AddAttribute(177, "Field", "ReleaseComment");
            builder.AddAttribute(178, "LabelText", (string)_loc["RELEASE_COMMENT"]);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(180);
            builder.AddAttribute(181, "Field", "DateReleased");
            builder.AddAttribute(182, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(183, "label");
                item.AddAttribute(184, "class", "k-label k-form-label");
                item.AddAttribute(185, "for", "holddate");
                item.AddContent(186, (string)_loc["RELEASE_DATE"]);
                item.CloseElement();

                // The release date picker writes back into the release model by hand, like the add
                // form's date picker.
                item.OpenComponent<TelerikDatePicker<DateTime>>(188);
                item.AddAttribute(189, "Id", "holddate");
                item.AddAttribute(190, "Value", _releaseStudentHoldModel.DateReleased);
                item.AddAttribute(191, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, (DateTime value) =>
                {
                    _releaseStudentHoldModel.DateReleased = value;
                }));
                item.AddAttribute(192, "ValueExpression", (Expression<Func<DateTime>>)(() => _releaseStudentHoldModel.DateReleased));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Shared by both forms with a different caption; the Submit button type lets the enclosing
        /// form validate and then call OnValidSubmit, while Cancel calls HandleCancelButtonClick
        /// directly without validation.
        /// </summary>
        private void RenderFormButtons(RenderTreeBuilder builder, string submitText)
        {
            builder.OpenComponent<TelerikButton>(0);
            builder.AddAttribute(1, "ButtonType", ButtonType.Submit);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(3, submitText)));
            builder.CloseComponent();

            builder.OpenComponent<TelerikButton>(4);
            builder.AddAttribute(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelButtonClick));
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(content => content.AddContent(7, (string)_loc["CANCEL"])));
            builder.CloseComponent();
        }
        #endregion

        #region Injects
        [Inject] private NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// Used only when the add pane opens, to list active hold reasons.
        /// </summary>
        [Inject] private IHoldReasonsService _holdReasonService { get; set; }

        /// <summary>
        /// Provides the list, add and release calls, each keyed by the student id from the route.
        /// </summary>
        [Inject] private IStudentsService _studentService { get; set; }

        /// <summary>
        /// Resource keys such as STUDENT_HOLDS are looked up at render time and cast to string for
        /// display.
        /// </summary>
        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        #endregion
    }
}
