/*
 * Lists the academic calendars returned by the calendar service in an editable grid, where each
 * row can be mapped to one of the NewLeaf academic calendars loaded for a campus. Each mapping is
 * saved as soon as a cell edit is committed. On initialization the campus id comes from the user's
 * stored Campus preference, and RefreshList then loads the NewLeaf calendars for that campus and
 * the local calendar list. The Maps To column shows the mapped name by looking up the row's
 * NewLeafId in NewLeafData, and edits it through a combo box over the same list. A committed edit
 * reaches HandleMappingUpdate, which copies the new id onto the matching row, posts the mapping
 * and reports the outcome through the cascaded notifier.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared;
using WelreVio.Web.Shared.Framework;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using InstitutionModel = WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.InstitutionModel;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid.Dja;
using WelreVio.Sis.FinancialAid.Components.Campuses;

namespace WelreVio.Sis.FinancialAid.Components.Budgets
{
    public class NewLeafCalendarConfiguration : ComponentBase
    {
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        [Inject] private IUserProfileService _userProfileService { get; set; }
        [Inject] private IAcademicCalendarsService academicCalendarService { get; set; }

        [Inject] private IJSRuntime jsRuntime { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IInstitutionsService _institutionService { get; set; }
        [Inject] private INewLeafIntegrationService _newLeafService { get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// These are the NewLeaf calendars for the current campusId, sorted by name. Both the cell
        /// template and the editor combo read this list, so it must be loaded before mapped names
        /// can appear.
        /// </summary>
        List<NewLeafAcademicCalendar> NewLeafData { get; set; } = new List<NewLeafAcademicCalendar>();
        /// <summary>
        /// These are the grid rows. HandleMappingUpdate writes each saved NewLeafId back into the
        /// matching instance here.
        /// </summary>
        List<AcademicCalendarListModel> AcademicCalendarData { get; set; } = new List<AcademicCalendarListModel>();

        InstitutionModel institution { get; set; } = new InstitutionModel();

        bool refreshEnabled { get; set; } = true;

        /// <summary>
        /// The campus is read by RefreshList when it fetches NewLeaf calendars. It is set from the
        /// stored preference and from the campus combo.
        /// </summary>
        private int campusId { get; set; } 

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenElement(2, "h4");
            builder.AddContent(3, _loc["ACADEMIC_CALENDARS_MAPPING"].Value);
            builder.CloseElement();

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "py-2");
            builder.AddAttribute(6, "style", "width: 400px;");
            builder.OpenElement(7, "label");
            builder.AddContent(8, _loc["SELECT_CAMPUS"].Value);
            builder.CloseElement();
            builder.OpenComponent<CampusComboBox>(9);
            builder.AddComponentParameter(10, "SelectedValue", campusId);
            // Picking a campus only updates campusId. The grid and NewLeafData keep their current
            // contents until RefreshList runs again, for example through the Refresh button.
            builder.AddComponentParameter(11, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => campusId = value));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenComponent<TelerikGrid<AcademicCalendarListModel>>(12);
            builder.AddComponentParameter(13, "Data", AcademicCalendarData);
            // In-cell editing raises OnUpdate after a single cell edit is committed. That is what
            // triggers a save per changed mapping.
            builder.AddComponentParameter(14, "EditMode", GridEditMode.Incell);
            builder.AddComponentParameter(15, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleMappingUpdate));
            builder.AddComponentParameter(16, "Pageable", true);
            builder.AddComponentParameter(17, "Sortable", true);
            builder.AddComponentParameter(18, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(19, "Resizable", true);
            builder.AddComponentParameter(20, "PageSize", 15);
            builder.AddComponentParameter(21, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(22, "Navigable", true);
            builder.AddComponentParameter(23, "GridExport", (RenderFragment)(exportBuilder =>
            {
                exportBuilder.OpenComponent<GridExcelExport>(24);
                exportBuilder.AddComponentParameter(25, "FileName", "studentfirst-isirs-export");
                exportBuilder.AddComponentParameter(26, "AllPages", true);
                exportBuilder.CloseComponent();
            }));
            builder.AddComponentParameter(27, "GridToolBarTemplate", (RenderFragment)(toolbarBuilder =>
            {
                toolbarBuilder.OpenComponent<TelerikButton>(28);
                toolbarBuilder.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleRefreshClick));
                // The button is enabled while refreshEnabled is true, and that field starts as
                // true.
                toolbarBuilder.AddComponentParameter(30, "Enabled", refreshEnabled);
                toolbarBuilder.AddComponentParameter(31, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.AddContent(32, _loc["REFRESH"].Value);
                }));
                toolbarBuilder.CloseComponent();
                toolbarBuilder.AddMarkupContent(33, "<span class=\"k-toolbar-spacer\"></span>");
                toolbarBuilder.OpenComponent<GridCommandButton>(34);
                toolbarBuilder.AddComponentParameter(35, "Command", "ExcelExport");
                toolbarBuilder.AddComponentParameter(36, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.AddMarkupContent(37, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>");
                }));
                toolbarBuilder.CloseComponent();
                toolbarBuilder.OpenComponent<GridSearchBox>(38);
                toolbarBuilder.CloseComponent();
            }));
            builder.AddComponentParameter(39, "GridColumns", (RenderFragment)(columnsBuilder =>
            {
                columnsBuilder.OpenComponent<GridColumn>(40);
                columnsBuilder.AddComponentParameter(41, "Title", _loc["STUDENTFIRST_ACADEMIC_CALENDAR"].Value);
                columnsBuilder.AddComponentParameter(42, "Columns", (RenderFragment)(innerBuilder =>
                {
                    innerBuilder.OpenComponent<GridColumn>(43);
                    innerBuilder.AddComponentParameter(44, "Editable", false);
                    innerBuilder.AddComponentParameter(45, "Field", "ProgramName");
                    innerBuilder.AddComponentParameter(46, "Title", _loc["PROGRAM_NAME"].Value);
                    innerBuilder.CloseComponent();

                    innerBuilder.OpenComponent<GridColumn>(47);
                    innerBuilder.AddComponentParameter(48, "Editable", false);
                    innerBuilder.AddComponentParameter(49, "Field", "Name");
                    innerBuilder.AddComponentParameter(50, "Title", _loc["NAME"].Value);
                    innerBuilder.AddComponentParameter(51, "Template", (RenderFragment<object>)(context => cellBuilder =>
                    {
                        // The grid passes the row as object, and the cast recovers the typed model
                        // to read its Name.
                        var calendar = context as AcademicCalendarListModel;
                        cellBuilder.OpenElement(52, "span");
                        cellBuilder.AddAttribute(53, "style", "white-space: nowrap;");
                        cellBuilder.OpenElement(54, "span");
                        // A non-breaking space is placed before the name, which indents it within
                        // the cell.
                        cellBuilder.AddContent(55, "\u00A0  ");
                        cellBuilder.AddContent(56, calendar.Name);
                        cellBuilder.CloseElement();
                        cellBuilder.CloseElement();
                    }));
                    innerBuilder.CloseComponent();
                }));
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(57);
                columnsBuilder.AddComponentParameter(58, "Title", _loc["MAPS_TO"].Value);
                columnsBuilder.AddComponentParameter(59, "Columns", (RenderFragment)(innerBuilder =>
                {
                    innerBuilder.OpenComponent<GridColumn>(60);
                    innerBuilder.AddComponentParameter(61, "Field", "NewLeafId");
                    innerBuilder.AddComponentParameter(62, "Title", _loc["NEWLEAF_ACADEMIC_CALENDAR_NAME"].Value);
                    innerBuilder.AddComponentParameter(63, "Template", (RenderFragment<object>)(context => cellBuilder =>
                    {
                        var item = context as AcademicCalendarListModel;
                        // The row's NewLeafId is resolved to a display name through NewLeafData.
                        // When no entry matches, the localized SELECT prompt is shown instead,
                        // which also covers rows whose list entry was not loaded for the current
                        // campus.
                        string mappedName = NewLeafData.FirstOrDefault(w => w.Id == item.NewLeafId.GetValueOrDefault())?.AcademicCalendarName ?? _loc["SELECT"].Value;
                        cellBuilder.OpenElement(64, "span");
                        cellBuilder.AddAttribute(65, "style", "white-space: nowrap;");
                        // The chevron icon makes the read-only cell look like a dropdown, which
                        // hints that clicking it opens the combo box editor.
                        cellBuilder.AddMarkupContent(66, "<i style=\"float: right;\" class=\"fas fa-chevron-down\"></i> &nbsp; ");
                        cellBuilder.AddContent(67, mappedName);
                        cellBuilder.CloseElement();
                    }));
                    innerBuilder.AddComponentParameter(68, "EditorTemplate", (RenderFragment<object>)(context => editorBuilder =>
                    {
                        // In the editor, the context is the grid's edit item for this cell. The
                        // combo box writes the choice straight into its NewLeafId.
                        var item = context as AcademicCalendarListModel;
                        editorBuilder.OpenComponent<TelerikComboBox<NewLeafAcademicCalendar, Guid?>>(69);
                        editorBuilder.AddComponentParameter(70, "Data", NewLeafData);
                        editorBuilder.AddComponentParameter(71, "ValueField", "Id");
                        editorBuilder.AddComponentParameter(72, "TextField", "AcademicCalendarName");
                        editorBuilder.AddComponentParameter(73, "Value", item.NewLeafId);
                        // The chosen Guid, or null when the combo is cleared, is assigned to the
                        // edit item. The grid later hands that item to OnUpdate as args.Item.
                        editorBuilder.AddComponentParameter(74, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => item.NewLeafId = value));
                        editorBuilder.AddComponentParameter(75, "ValueExpression", (Expression<Func<Guid?>>)(() => item.NewLeafId));
                        editorBuilder.CloseComponent();
                    }));
                    innerBuilder.CloseComponent();
                }));
                columnsBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync() {

            // The preference is requested with a fallback of "0". A missing result, or a value
            // that gives no int, leaves campusId at 0.
            var campuspref = await _userProfileService.GetPreferenceAsync("Campus", "0");

            if (campuspref != null) {
                campusId = campuspref.GetIntValue() ?? 0;
            }
            // The refresh runs after campusId is set, so the first load uses the preferred campus.
            await RefreshList();
        }

        async Task HandleRefreshClick() {
            await RefreshList();
            // The success notice appears only after both lists have finished loading. If a load
            // throws, no notice is shown.
            notifier.ShowSuccess(_loc["LIST_REFRESHED"]);
        }

        async Task RefreshList() {            
            // The NewLeaf calendars are loaded first and sorted by AcademicCalendarName, so the
            // editor combo lists them alphabetically. The local calendar list is then fetched
            // without any campus argument.
            var newleafdata = await _newLeafService.GetAllAcademicCalendars(campusId);
            NewLeafData = newleafdata.OrderBy(o => o.AcademicCalendarName).ToList();
            AcademicCalendarData = await academicCalendarService.GetListAsync();    
        }

        /// <summary>
        /// async void: the grid cannot await this handler, so failures of the save call are caught
        /// and shown here; any other exception escapes to the synchronization context.
        /// </summary>
        async void HandleMappingUpdate(GridCommandEventArgs args)
        {
            // The item is cast from args.Item. The matching row is then found by Id in
            // AcademicCalendarData, so the displayed row takes the new NewLeafId.
            var model = args.Item as AcademicCalendarListModel;
            var origmodel = AcademicCalendarData.FirstOrDefault(w => w.Id == model.Id);
            // When no row with that Id exists, the list is left unchanged, but the mapping below
            // is still sent.
            if (origmodel != null)
            {
                origmodel.NewLeafId = model.NewLeafId;
            }

            // Uses the edited row, so a row id not found in AcademicCalendarData is still saved.
            var mapping = new AcademicCalendarMappingModel()
            {
                AcademicCalendarId = model.Id,
                NewLeafId = model.NewLeafId
            };

            try
            {
                // Any exception from the call, or from reading the error body, is caught below and
                // shown. It is not allowed to leave this async void method.
                var response = await _newLeafService.SaveAcademicCalendarMapping(mapping);


                // A non-success status does not throw here. Its response body is read and shown as
                // the error detail.
                if (response.IsSuccessStatusCode)
                {
                    notifier.ShowSuccess(_loc["MAPPING_SAVED"]);
                }
                else
                {
                    string message = await response.Content.ReadAsStringAsync();
                    notifier.ShowError(_loc["ERROR_SAVING_ACADEMIC_CALENDAR_MAPPING"], message);
                }
            }
            catch (Exception ex)
            {
                // An exception gives the same localized title as an error response, with the
                // exception message as the detail.
                notifier.ShowError(_loc["ERROR_SAVING_ACADEMIC_CALENDAR_MAPPING"], ex.Message);
            }
        }

    }

}
