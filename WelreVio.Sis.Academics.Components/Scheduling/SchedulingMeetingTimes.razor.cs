/*
 * Shows and edits a course section's specific meeting times in a Telerik grid whose render tree is
 * built by hand in code. On initialization it builds localized status and meeting-type lists,
 * fetches faculty from the academics API, gives every row the faculty list for its names, and
 * hooks each row's PropertyChanged so changed field names reach the parent through DirtyFields.
 * Grid commands flow through OnAdd (defaults for a new row), OnCreate (append it), OnEdit
 * (remember the row), OnUpdate (copy edits into the stored row) and OnDelete (remove it). Create,
 * update and delete each replace Model with a new list and raise ModelChanged. Row colors, a
 * custom marker and the cancel or schedule links depend on status, ParentId and posted attendance
 * counts, and the cascaded read-only flag hides the add button and both command columns.
 */
using System.Globalization;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Web.Shared.Facilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared;

namespace WelreVio.Sis.Academics.Components.Scheduling;

public class SchedulingMeetingTimes : ComponentBase
{
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject] private ISystemConfigurationConstantLists _configLists { get; set; }
    
    /// <summary>
    /// The rows the grid shows; it is replaced by a new List at initialization and after each
    /// create, update or delete, and that new list is what ModelChanged hands back to the parent.
    /// </summary>
    [Parameter]
    public ICollection<TermCourseSectionSpecificMeetingTimeModel> Model { get; set; } = new List<TermCourseSectionSpecificMeetingTimeModel>();
    [Parameter] public EventCallback<ICollection<TermCourseSectionSpecificMeetingTimeModel>> ModelChanged { get; set; }
    [Parameter]
    public ICollection<TermCourseSectionFacultyModel> Faculty { get; set; } = new  List<TermCourseSectionFacultyModel>();
    /// <summary>
    /// Receives each property name changed on a row subscribed at initialization, once per name; it
    /// must be non-null by the time such a change fires, because the handler calls Contains and Add
    /// on it.
    /// </summary>
    [Parameter]
    public List<string> DirtyFields { get; set; }
    [Parameter] public EventCallback<List<string>> DirtyFieldsChanged { get; set; }
    /// <summary>
    /// Cascaded from an ancestor; when true the toolbar drops its add button and neither the
    /// command column nor the cancel/schedule link column is rendered.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }

    /// <summary>
    /// Assigned only by the component reference capture in BuildRenderTree, so it is null until the
    /// grid has rendered; SetGridSort dereferences it directly, while update and delete guard with
    /// the null-conditional.
    /// </summary>
    private TelerikGrid<TermCourseSectionSpecificMeetingTimeModel> Grid { get; set; }
    
    /// <summary>
    /// Only read by IsValid, which reports true when this dictionary is null or empty.
    /// </summary>
    private Dictionary<string, SchedulingMeetingTime> _forms = new ();
    [Parameter]  public int CampusId { get; set; }
    private IEnumerable<ReferenceItemModel> _buildingList { get; set; } = new List<ReferenceItemModel>();
    private IEnumerable<ReferenceItemModel> _roomList { get; set; } = new List<ReferenceItemModel>();
    private IEnumerable<FacultyListModel> _facultyList = new List<FacultyListModel>();
    
    /// <summary>
    /// Row last handed to OnEdit, OnAdd or OnCreate; UpdateMeetingTimeItem reads its Date to find a
    /// parent-generated row by the date it had before the edit.
    /// </summary>
    private TermCourseSectionSpecificMeetingTimeModel selectedItem { get; set; } = new();
    private CultureInfo culture = CultureInfo.CurrentCulture;
    private List<SelectOptionModel> _daysData { get; set; } = new();
    /// <summary>
    /// Temporary ids for rows added in the grid; the post-increment in HandleAddMeetingTimeClick
    /// gives the first new row -100, the next -99, and so on.
    /// </summary>
    private int _nextMeetingTimeId = -100;
    /// <summary>
    /// Private copy of the CampusId parameter, set at initialization and refreshed in
    /// OnParametersSet; the room editor reads this copy, not the parameter.
    /// </summary>
    private int campusId { get; set; }
    
    [Parameter] public int TermCourseSectionId { get; set; }
    private IEnumerable<ReferenceItemModel> _meetingTypeList { get; set; } = Array.Empty<ReferenceItemModel>();
    private IEnumerable<ReferenceItemModel> _mtStatuses { get; set; } = Array.Empty<ReferenceItemModel>();

    /// <summary>
    /// Status ids that pick the row style, the status text and which of the cancel or schedule
    /// links appears; _mtStatuses maps these same ids to localized names.
    /// </summary>
    private const int StatusScheduled = 1;
    private const int StatusCancelled = 2;

    /// <summary>
    /// Class names GetRowClass puts on cell spans; their colors come from the style block
    /// BuildRenderTree writes after the grid, so both must stay in step.
    /// </summary>
    private const string RowClassCancelled = "cancelled-event";
    private const string RowClassSpecific = "specific-event";

    private const string LinkStyle = "cursor: pointer; text-decoration: underline; color: blue;";


    protected override async Task OnInitializedAsync()
    {
        // Names are read from the localizer here, so they follow the culture current when the
        // component initializes and do not change afterwards.
        _mtStatuses = new List<ReferenceItemModel>
        {
            new()
                    {
                        Name = _loc["SCHEDULED"],
                        Id = StatusScheduled
                    },
                    new()
                    {
                        Name = _loc["CANCELED"],
                        Id = StatusCancelled
                    }
        };
        
        // Ids 1 to 6 are the values MeetingTypeId holds; the type column's display template and
        // its combo box both resolve names from this list.
        _meetingTypeList = new List<ReferenceItemModel>
        {
            new()
            {
                Name = _loc["LECTURE"],
                Id = 1
            },
            new()
            {
                Name = _loc["LABORATORY"],
                Id = 2
            },
            new()
            {
                Name = _loc["DISCUSSION"],
                Id = 3
            },
            new()
            {
                Name = _loc["SEMINAR"],
                Id = 4
            },
            new()
            {
                Name = _loc["RESEARCH"],
                Id = 5
            },
            new()
            {
                Name = _loc["ACTIVITY"],
                Id = 6
            },
        };
        
       _daysData = _configLists.GetDaysOfWeek(true);
       campusId = CampusId;
       
       
       // Named client from the factory, disposed at the end of the method by the using
       // declaration; the relative path Faculties resolves against that client's base address.
       using var client = _httpClientFactory.CreateClient("AcademicsAPI");
       // GetFromJsonAsync throws on a non-success response, which stops initialization before the
       // sort and the row subscriptions below.
       _facultyList = await client.GetFromJsonAsync<FacultyListModel[]>("Faculties");
       
       
           // Sorting by localized name makes the combo box list types alphabetically in the
           // current language rather than by id.
           _meetingTypeList = _meetingTypeList.OrderBy(x => x.Name).ToList();
       
       // Copying through an array gives the component its own List, so later Add and Remove calls
       // change this list and not the collection object the parent passed; the row objects
       // themselves are shared.
       var meetingTypes = Model.ToArray();
       Model = meetingTypes.ToList();
       // Grid is set by the reference capture during rendering, so this call relies on a render
       // having happened; Blazor renders once when OnInitializedAsync first yields, which here is
       // the faculty request.
       await SetGridSort();
           
           foreach (var mt in Model)
           {
               // Each row is given the fetched faculty list before first display; the faculty
               // column shows the row's FacultyNames property.
               mt.SetFacultyNames(_facultyList);
               // Subscribed only for rows present now; each change adds the property name to
               // DirtyFields if absent, then always raises DirtyFieldsChanged and re-renders, so a
               // name changed twice is listed once but notified twice.
               mt.PropertyChanged += async (sender, e) =>
               {
                   if (!DirtyFields.Contains(e.PropertyName))
                   {
           
                       DirtyFields.Add(e.PropertyName);
                   }
                   await DirtyFieldsChanged.InvokeAsync(DirtyFields);
                   StateHasChanged();
               };
           }
      
    }
    
    /// <summary>
    /// Keeps campusId equal to CampusId each time parameters arrive, so a campus change reaches the
    /// room editor on its next render.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (CampusId != campusId)
        {
            campusId = CampusId;
        }
    }
    
    /// <summary>
    /// Remembers the row as it was when editing began; UpdateMeetingTimeItem needs it to match rows
    /// that have a ParentId.
    /// </summary>
    private void HandleEditMeetingTimeClick(GridCommandEventArgs args)
    {
        selectedItem = args.Item as TermCourseSectionSpecificMeetingTimeModel;
    }
    
    /// <summary>
    /// Runs when a row opened by Add is saved, so the item already carries the defaults set in
    /// HandleAddMeetingTimeClick.
    /// </summary>
    private async Task HandleCreateMeetingTimeClick(GridCommandEventArgs args)
    {
        selectedItem = args.Item as TermCourseSectionSpecificMeetingTimeModel;
        // The faculty multiselect only writes FacultyIds, so the row is given the faculty list
        // here before it is stored.
        selectedItem.SetFacultyNames(_facultyList);
        Model.Add(selectedItem);
        
        // A create adds the edited item itself to Model and, like update and delete, notifies the parent.
        var meetingTimes = Model.ToArray();
        Model = meetingTimes.ToList();
        await ModelChanged.InvokeAsync(Model);
    }
    
    /// <summary>
    /// Runs when Add opens a new row, before the user edits it; it stamps a temporary negative id,
    /// attendance units, Scheduled status and the section id this component was given.
    /// </summary>
    private void HandleAddMeetingTimeClick(GridCommandEventArgs args)
        {

            var id = _nextMeetingTimeId++;
            selectedItem = args.Item as TermCourseSectionSpecificMeetingTimeModel; 
            selectedItem.Id = id;
            selectedItem.AttendanceUnits = "H";
            selectedItem.MeetingTimeStatusId = StatusScheduled;
            selectedItem.TermCourseSectionId = TermCourseSectionId;
        }
        
        private async Task HandleRemoveMeetingTime(GridCommandEventArgs args)
        {
            var item = (TermCourseSectionSpecificMeetingTimeModel)args.Item;
            // Meetings generated from a recurring time share Id 0 until saved, so the parent and
            // date pick the row among them. A row that isn't found gives null, and Remove(null)
            // then leaves the list unchanged.
            var model = Model.FirstOrDefault(w => w.Id == item.Id && w.ParentId == item.ParentId && w.Date == item.Date);
            Model.Remove(model);
           
            // A fresh list instance goes to both the grid and the parent, as in create and update.
            var meetingTimes = Model.ToArray();
            Model = meetingTimes.ToList();
            // Rebind makes the grid re-read Data at once; the null-conditional skips it if the
            // grid has not rendered yet.
            Grid?.Rebind();
            
            await ModelChanged.InvokeAsync(Model); 
        }
        
        /// <summary>
        /// Sets the status in place with no ModelChanged call; the parent sees it only through the
        /// shared row object.
        /// </summary>
        void CancelRange(TermCourseSectionSpecificMeetingTimeModel item){
            item.MeetingTimeStatusId = StatusCancelled;
        }

        
        /// <summary>
        /// Counterpart of CancelRange; its link appears on every cancelled row, with no check on
        /// posted attendance.
        /// </summary>
        void ScheduleEventRange(TermCourseSectionSpecificMeetingTimeModel item){
            item.MeetingTimeStatusId = StatusScheduled;
        }

        
        
        /// <summary>
        /// Handles Save on an edited row: it finds the stored row, copies the editable fields into
        /// it and refreshes faculty names, then rebinds and notifies the parent even when no stored
        /// row matched.
        /// </summary>
        private async Task UpdateMeetingTimeItem(GridCommandEventArgs args)
        {
            var item = args.Item as TermCourseSectionSpecificMeetingTimeModel;
            var model = new TermCourseSectionSpecificMeetingTimeModel();
            
            // Rows with a ParentId are matched on parent and date rather than on Id, so two rows
            // sharing a parent and a date would resolve to the first one found. The date is the
            // one the row had when its edit began (selectedItem, set by OnEdit), as the edit may
            // change it.
            if(item.ParentId != null){
                model = Model.FirstOrDefault(w => w.ParentId == item.ParentId && w.Date == selectedItem.Date);
            }
            else {
                model = Model.FirstOrDefault(w => w.Id == item.Id);
            }
            
            
            if (model is not null)
            {
                // Only date, times, type, building, room and faculty are copied; Id, ParentId,
                // status and the section id keep the stored row's values.
                model.Date = item.Date;
                model.StartTime = item.StartTime;
                model.EndTime = item.EndTime;
                model.MeetingTypeId = item.MeetingTypeId;
                model.BuildingId = item.BuildingId;
                model.BuildingName = item.BuildingName;
                model.RoomId = item.RoomId;
                model.RoomName = item.RoomName;
                model.FacultyIds = item.FacultyIds;
                // Faculty names are rebuilt because FacultyIds may have changed in the
                // multiselect.
                model.SetFacultyNames(_facultyList);
            }
            
            var meetingTimes = Model.ToArray();
            Model = meetingTimes.ToList();
            Grid?.Rebind();

            await ModelChanged.InvokeAsync(Model);

        }
        
        
        /// <summary>
        /// Cancelled wins over custom: a cancelled row gets cancelled-event (red) with or without a
        /// ParentId, a scheduled row without ParentId gets specific-event (green, bold), and a
        /// scheduled row generated from a parent gets an empty class.
        /// </summary>
        private string GetRowClass(TermCourseSectionSpecificMeetingTimeModel item)
        {
            var returnValue = string.Empty;

            if (item.MeetingTimeStatusId == StatusCancelled)
            {
                returnValue = RowClassCancelled;
            }
            else if (!item.ParentId.HasValue)
               {
                   returnValue = RowClassSpecific;
               }

            return returnValue;
        }
        
        /// <summary>
        /// Returns false at the first form whose IsValid fails and true when all pass; ToList
        /// iterates over a snapshot of the pairs.
        /// </summary>
        public bool IsValid()
        {
            if (_forms is null) return true;

            foreach (var form in _forms.ToList())
            {
                if (!form.Value.IsValid())
                    return false;
            }

            return true;
        }
        
        /// <summary>
        /// The status column appends this after a space, so a row with a ParentId ends in a
        /// trailing space and one without reads as the status name followed by (Custom).
        /// </summary>
        string GetCustomStatus(TermCourseSectionSpecificMeetingTimeModel item)
        {
            var returnValue = string.Empty;

            if (!item.ParentId.HasValue)
            {
                returnValue =  "(Custom)";
            }

            return returnValue;
        }
        
        /// <summary>
        /// Applies a single ascending sort on Date, so rows show earliest first until the user
        /// sorts otherwise.
        /// </summary>
        async Task SetGridSort()
        {
            var state = new GridState<TermCourseSectionSpecificMeetingTimeModel>
            {
                SortDescriptors = new List<SortDescriptor>
                {
                    new()
                    {
                        Member = nameof(TermCourseSectionSpecificMeetingTimeModel.Date),
                        SortDirection = ListSortDirection.Ascending
                    }
                }
            };

            await Grid.SetStateAsync(state);
        }

        /// <summary>
        /// Sequence numbers are fixed literals, as Blazor's diffing needs them stable across
        /// renders; the gaps are used by the render fragments below, which continue the same
        /// numbering.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<TermCourseSectionSpecificMeetingTimeModel>>(0);
            builder.AddComponentParameter(1, "Data", Model);
            builder.AddComponentParameter(2, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(3, "EditMode", GridEditMode.Inline);
            builder.AddComponentParameter(4, "Pageable", true);
            builder.AddComponentParameter(5, "Sortable", true);
            builder.AddComponentParameter(6, "Groupable", true);
            builder.AddComponentParameter(7, "PageSize", 20);
            builder.AddComponentParameter(8, "Resizable", true);
            // Each handler is created with this component as receiver, so this component
            // re-renders after the grid calls it.
            builder.AddComponentParameter(9, "OnAdd", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddMeetingTimeClick));
            builder.AddComponentParameter(10, "OnCreate", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleCreateMeetingTimeClick));
            builder.AddComponentParameter(11, "OnDelete", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRemoveMeetingTime));
            builder.AddComponentParameter(12, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, UpdateMeetingTimeItem));
            builder.AddComponentParameter(13, "OnEdit", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleEditMeetingTimeClick));
            builder.AddComponentParameter(14, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(15, "GridExport", (RenderFragment)RenderGridExport);
            builder.AddComponentParameter(19, "GridToolBarTemplate", (RenderFragment)RenderToolBar);
            builder.AddComponentParameter(33, "GridColumns", (RenderFragment)RenderColumns);
            // Captures the grid instance into Grid once it renders; SetGridSort and the Rebind
            // calls depend on it.
            builder.AddComponentReferenceCapture(182, grid => Grid = (TelerikGrid<TermCourseSectionSpecificMeetingTimeModel>)grid);
            builder.CloseComponent();

            // Defines the two classes GetRowClass returns; the literal names must match
            // RowClassCancelled and RowClassSpecific.
            builder.AddMarkupContent(184, "<style>\n    .cancelled-event {\n        color: red;\n    }\n\n    .specific-event {\n        color: #198a39;\n        font-weight: bolder;\n    }\n</style>");
        }

        /// <summary>
        /// Driven by the ExcelExport command button in the toolbar; AllPages exports every row, not
        /// only the 20 on the current page.
        /// </summary>
        private void RenderGridExport(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridExcelExport>(16);
            builder.AddComponentParameter(17, "FileName", "meeting-times-export");
            builder.AddComponentParameter(18, "AllPages", true);
            builder.CloseComponent();
        }

        private void RenderToolBar(RenderTreeBuilder builder)
        {
            // Add is hidden when read-only, while the export button below is always rendered.
            if (!isReadonly)
            {
                builder.OpenComponent<GridCommandButton>(20);
                builder.AddComponentParameter(21, "Icon", FontIcon.Plus);
                builder.AddComponentParameter(22, "Command", "Add");
                builder.AddAttribute(23, "ChildContent", (RenderFragment)(b => b.AddContent(24, (string)_loc["ADD"])));
                builder.CloseComponent();
            }

            // The toolbar spacer pushes the export button to the far end of the toolbar.
            builder.AddMarkupContent(25, "<span class=\"k-toolbar-spacer\"></span>\n        ");
            builder.OpenComponent<GridCommandButton>(26);
            builder.AddComponentParameter(27, "Command", "ExcelExport");
            builder.AddAttribute(28, "ChildContent", (RenderFragment)(b =>
            {
                b.OpenElement(29, "i");
                b.AddAttribute(30, "title", (string)_loc["EXPORT_TO_EXCEL"]);
                b.AddAttribute(31, "style", "color: green;");
                b.AddAttribute(32, "class", "far fa-file-excel");
                b.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The date, time, type and status templates wrap their text in a span classed by
        /// GetRowClass; each editor writes straight onto the edited item through its ValueChanged
        /// callback.
        /// </summary>
        private void RenderColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(34);
            builder.AddComponentParameter(35, "Field", "Date");
            builder.AddComponentParameter(36, "Title", (string)_loc["DATE"]);
            builder.AddAttribute(37, "Template", (RenderFragment<object>)(context => b =>
            {
                var item = context as TermCourseSectionSpecificMeetingTimeModel;
                b.OpenElement(38, "span");
                b.AddAttribute(39, "class", GetRowClass(item));
                // A Date equal to DateTime.MinValue, the default DateTime value, shows a localized
                // prompt; other dates use MM/dd/yyyy, where the slash takes the current culture's
                // date separator.
                b.AddContent(40, item?.Date == DateTime.MinValue
                    ? (string)_loc["SELECT_A_DATE"]
                    : item?.Date.ToString("MM/dd/yyyy"));
                b.CloseElement();
            }));
            builder.AddAttribute(41, "EditorTemplate", (RenderFragment<object>)(context => b =>
            {
                var item = context as TermCourseSectionSpecificMeetingTimeModel;
                b.OpenComponent<TelerikDatePicker<DateTime>>(42);
                b.AddComponentParameter(43, "Value", item.Date);
                b.AddComponentParameter(44, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => item.Date = value));
                b.AddComponentParameter(45, "ValueExpression", (System.Linq.Expressions.Expression<Func<DateTime>>)(() => item.Date));
                b.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(47);
            builder.AddComponentParameter(48, "Width", "120px");
            builder.AddComponentParameter(49, "Field", "StartTime");
            builder.AddComponentParameter(50, "Title", (string)_loc["START_TIME"]);
            builder.AddAttribute(51, "Template", (RenderFragment<object>)(context => b =>
            {
                var item = context as TermCourseSectionSpecificMeetingTimeModel;
                b.OpenElement(52, "span");
                b.AddAttribute(53, "class", GetRowClass(item));
                // An empty time shows nothing; a set one shows in 12-hour form, e.g. 14:05 as
                // 02:05 followed by the culture's PM designator.
                b.AddContent(54, item?.StartTime.HasValue != true ? string.Empty : item.StartTime.Value.ToString("hh:mm tt"));
                b.CloseElement();
            }));
            builder.AddAttribute(55, "EditorTemplate", (RenderFragment<object>)(context => b =>
            {
                var item = context as TermCourseSectionSpecificMeetingTimeModel;
                // A nullable picker, so the start time can be cleared back to null.
                b.OpenComponent<TelerikTimePicker<DateTime?>>(56);
                b.AddComponentParameter(57, "Value", item.StartTime);
                b.AddComponentParameter(58, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => item.StartTime = value));
                b.AddComponentParameter(59, "ValueExpression", (System.Linq.Expressions.Expression<Func<DateTime?>>)(() => item.StartTime));
                b.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(61);
            builder.AddComponentParameter(62, "Width", "120px");
            builder.AddComponentParameter(63, "Field", "EndTime");
            builder.AddComponentParameter(64, "Title", (string)_loc["END_TIME"]);
            builder.AddAttribute(65, "Template", (RenderFragment<object>)(context => b =>
            {
                var item = context as TermCourseSectionSpecificMeetingTimeModel;
                b.OpenElement(66, "span");
                b.AddAttribute(67, "class", GetRowClass(item));
                b.AddContent(68, item?.EndTime.HasValue != true ? string.Empty : item.EndTime.Value.ToString("hh:mm tt"));
                b.CloseElement();
            }));
            builder.AddAttribute(69, "EditorTemplate", (RenderFragment<object>)(context => b =>
            {
                var item = context as TermCourseSectionSpecificMeetingTimeModel;
                b.OpenComponent<TelerikTimePicker<DateTime?>>(70);
                b.AddComponentParameter(71, "Value", item.EndTime);
                b.AddComponentParameter(72, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => item.EndTime = value));
                b.AddComponentParameter(73, "ValueExpression", (System.Linq.Expressions.Expression<Func<DateTime?>>)(() => item.EndTime));
                b.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(75);
            builder.AddComponentParameter(76, "Field", "MeetingTypeId");
            builder.AddComponentParameter(77, "Title", (string)_loc["TYPE"]);
            builder.AddAttribute(78, "Template", (RenderFragment<object>)(context => b =>
            {
                var item = context as TermCourseSectionSpecificMeetingTimeModel;
                // An id missing from the list leaves the cell empty through the null-conditional
                // on Name.
                var meetingType = _meetingTypeList.FirstOrDefault(w => w.Id == item.MeetingTypeId);
                b.OpenElement(79, "span");
                b.AddAttribute(80, "class", GetRowClass(item));
                b.AddContent(81, meetingType?.Name);
                b.CloseElement();
            }));
            builder.AddAttribute(82, "EditorTemplate", (RenderFragment<object>)(context => b =>
            {
                var item = context as TermCourseSectionSpecificMeetingTimeModel;
                b.OpenComponent<TelerikComboBox<ReferenceItemModel, int>>(83);
                b.AddComponentParameter(84, "Data", _meetingTypeList);
                b.AddComponentParameter(85, "Placeholder", (string)_loc["SELECT_A_MEETING_TYPE"]);
                b.AddComponentParameter(86, "Width", "100%");
                b.AddComponentParameter(87, "TextField", "Name");
                b.AddComponentParameter(88, "ValueField", "Id");
                b.AddComponentParameter(89, "Value", item.MeetingTypeId);
                b.AddComponentParameter(90, "ValueChanged", EventCallback.Factory.Create<int>(this, value => item.MeetingTypeId = value));
                b.AddComponentParameter(91, "ValueExpression", (System.Linq.Expressions.Expression<Func<int>>)(() => item.MeetingTypeId));
                b.CloseComponent();
            }));
            builder.CloseComponent();

            // Status is not editable in the grid; it changes only through the cancel and schedule
            // links.
            builder.OpenComponent<GridColumn>(93);
            builder.AddComponentParameter(94, "Editable", false);
            builder.AddComponentParameter(95, "Field", "MeetingTimeStatusId");
            builder.AddComponentParameter(96, "Title", (string)_loc["STATUS"]);
            builder.AddAttribute(97, "Template", (RenderFragment<object>)(context => b =>
            {
                var item = context as TermCourseSectionSpecificMeetingTimeModel;
                var status = _mtStatuses.FirstOrDefault(w => w.Id == item.MeetingTimeStatusId);
                b.OpenElement(98, "span");
                b.AddAttribute(99, "class", GetRowClass(item));
                // Text is the localized status name, a space, then the custom marker from
                // GetCustomStatus.
                b.AddContent(100, status?.Name + " " + GetCustomStatus(item));
                b.CloseElement();
            }));
            builder.CloseComponent();

            // Shows the row's FacultyNames text, which is also what grouping uses; editing
            // switches to a multiselect over the fetched faculty that writes FacultyIds only.
            builder.OpenComponent<GridColumn>(102);
            builder.AddComponentParameter(103, "Groupable", true);
            builder.AddComponentParameter(104, "Field", "FacultyNames");
            builder.AddComponentParameter(105, "Title", (string)_loc["FACULTY"]);
            builder.AddAttribute(106, "EditorTemplate", (RenderFragment<object>)(context => b =>
            {
                var item = context as TermCourseSectionSpecificMeetingTimeModel;
                b.OpenComponent<TelerikMultiSelect<FacultyListModel, int>>(107);
                b.AddComponentParameter(108, "Data", _facultyList);
                b.AddComponentParameter(109, "TextField", "Name");
                b.AddComponentParameter(110, "ValueField", "Id");
                b.AddComponentParameter(111, "AutoClose", false);
                b.AddComponentParameter(112, "Value", item.FacultyIds);
                b.AddComponentParameter(113, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, value => item.FacultyIds = value));
                b.AddComponentParameter(114, "ValueExpression", (System.Linq.Expressions.Expression<Func<List<int>>>)(() => item.FacultyIds));
                b.CloseComponent();
            }));
            builder.CloseComponent();

            // Building is not edited in its own column; the room editor sets BuildingId and
            // BuildingName together with the room.
            builder.OpenComponent<GridColumn>(116);
            builder.AddComponentParameter(117, "Editable", false);
            builder.AddComponentParameter(118, "Field", "BuildingName");
            builder.AddComponentParameter(119, "Title", (string)_loc["BUILDING"]);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(121);
            builder.AddComponentParameter(122, "Field", "RoomName");
            builder.AddComponentParameter(123, "Title", (string)_loc["ROOM"]);
            builder.AddAttribute(124, "Template", (RenderFragment<object>)(context => b =>
            {
                var item = context as TermCourseSectionSpecificMeetingTimeModel;
                b.OpenElement(125, "span");
                b.AddContent(126, item.RoomName);
                b.CloseElement();
            }));
            builder.AddAttribute(127, "EditorTemplate", (RenderFragment<object>)(context => b =>
            {
                var item = context as TermCourseSectionSpecificMeetingTimeModel;
                b.OpenComponent<RoomOptionalComboBox>(128);
                // Passes the private campusId copy, a TermId of 0 and room usage C; all four
                // building and room values flow back onto the edited item.
                b.AddComponentParameter(129, "CampusId", (int?)campusId);
                b.AddComponentParameter(130, "RoomUsage", "C");
                b.AddComponentParameter(131, "TermId", (int?)0);
                b.AddComponentParameter(132, "BuildingId", item.BuildingId);
                b.AddComponentParameter(133, "BuildingIdChanged", EventCallback.Factory.Create<int?>(this, value => item.BuildingId = value));
                b.AddComponentParameter(134, "RoomId", item.RoomId);
                b.AddComponentParameter(135, "RoomIdChanged", EventCallback.Factory.Create<int?>(this, value => item.RoomId = value));
                b.AddComponentParameter(136, "BuildingName", item.BuildingName);
                b.AddComponentParameter(137, "BuildingNameChanged", EventCallback.Factory.Create<string>(this, value => item.BuildingName = value));
                b.AddComponentParameter(138, "RoomName", item.RoomName);
                b.AddComponentParameter(139, "RoomNameChanged", EventCallback.Factory.Create<string>(this, value => item.RoomName = value));
                b.CloseComponent();
            }));
            builder.CloseComponent();

            // Both the command column and the cancel/schedule link column are left out when
            // read-only.
            if (!isReadonly)
            {
                RenderCommandColumns(builder);
            }
        }

        private void RenderCommandColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridCommandColumn>(140);
            builder.AddComponentParameter(141, "Width", "200px");
            builder.AddAttribute(142, "ChildContent", (RenderFragment<object>)(context => b =>
            {
                var item = context as TermCourseSectionSpecificMeetingTimeModel;
                // A row with posted attendance gets a label instead of the Save, Edit, Delete and
                // Cancel buttons, so it cannot be edited or deleted here.
                if (item.NbOfPostedAttendances > 0)
                {
                    b.OpenElement(143, "span");
                    b.AddContent(144, (string)_loc["ATTENDANCE_POSTED"]);
                    b.CloseElement();
                    return;
                }

                // Save and Cancel carry ShowInEdit, so they appear only while the row is in edit
                // mode; Edit and Delete appear only outside it.
                b.OpenComponent<GridCommandButton>(145);
                b.AddComponentParameter(146, "Command", "Save");
                b.AddComponentParameter(147, "Icon", FontIcon.Save);
                b.AddComponentParameter(148, "ShowInEdit", true);
                b.AddAttribute(149, "ChildContent", (RenderFragment)(c => c.AddContent(150, (string)_loc["UPDATE"])));
                b.CloseComponent();

                b.OpenComponent<GridCommandButton>(152);
                b.AddComponentParameter(153, "Command", "Edit");
                b.AddComponentParameter(154, "Icon", FontIcon.Pencil);
                b.AddAttribute(155, "ChildContent", (RenderFragment)(c => c.AddContent(156, (string)_loc["EDIT"])));
                b.CloseComponent();

                b.OpenComponent<GridCommandButton>(158);
                b.AddComponentParameter(159, "Command", "Delete");
                b.AddComponentParameter(160, "Icon", FontIcon.Trash);
                b.AddAttribute(161, "ChildContent", (RenderFragment)(c => c.AddContent(162, (string)_loc["DELETE"])));
                b.CloseComponent();

                b.OpenComponent<GridCommandButton>(164);
                b.AddComponentParameter(165, "Command", "Cancel");
                b.AddComponentParameter(166, "Icon", FontIcon.Cancel);
                b.AddComponentParameter(167, "ShowInEdit", true);
                b.AddAttribute(168, "ChildContent", (RenderFragment)(c => c.AddContent(169, (string)_loc["CANCEL"])));
                b.CloseComponent();
            }));
            builder.CloseComponent();

            // Field-less column holding the status toggle links.
            builder.OpenComponent<GridColumn>(171);
            builder.AddComponentParameter(172, "Width", "110px");
            builder.AddAttribute(173, "Template", (RenderFragment<object>)(context => b =>
            {
                var item = context as TermCourseSectionSpecificMeetingTimeModel;
                // Cancel is offered only for scheduled rows with no posted attendance; a row whose
                // status is neither Scheduled nor Cancelled shows no link at all.
                if (item != null && item.MeetingTimeStatusId == StatusScheduled && item.NbOfPostedAttendances == 0)
                {
                    b.OpenElement(174, "span");
                    b.AddAttribute(175, "style", LinkStyle);
                    // Clicking changes the status in place; the EventCallback re-renders this
                    // component, so the row switches style and shows the other link.
                    b.AddAttribute(176, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CancelRange(item)));
                    b.AddContent(177, (string)_loc["CANCEL_EVENT"]);
                    b.CloseElement();
                }

                if (item != null && item.MeetingTimeStatusId == StatusCancelled)
                {
                    b.OpenElement(178, "span");
                    b.AddAttribute(179, "style", LinkStyle);
                    b.AddAttribute(180, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ScheduleEventRange(item)));
                    b.AddContent(181, (string)_loc["SCHEDULE_EVENT"]);
                    b.CloseElement();
                }
            }));
            builder.CloseComponent();
        }
}
