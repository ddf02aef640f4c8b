/*
 * Lets a user pick a campus and map each program to one of that campus's budget programs in an
 * editable Telerik grid, saving each mapping as it changes. On start, OnInitializedAsync reads the
 * saved campus preference and, if it is positive, calls RefreshList, which loads the campus's
 * budget programs and the program list into the two lists the grid reads. A cell edit commits
 * through OnUpdate to HandleMappingUpdate, which copies the choice onto the bound row and sends a
 * ProgramMappingModel. Results and errors go through the cascaded notifier.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.FinancialAid.Components.Campuses;
using System.Net.Http.Json;
using System.Text.Json;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using InstitutionModel = WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.InstitutionModel;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid.Dja;
using WelreVio.Sis.WebApp.Shared.Services;
using Microsoft.JSInterop;
using WelreVio.Sis.WebApp.Shared.Models.Students.FieldsOptions;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Microsoft.Extensions.Primitives;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;

namespace WelreVio.Sis.FinancialAid.Components.Budgets
{
    /// <summary>
    /// Builds its markup in code, so the grid templates and the handlers share the list and campus
    /// fields directly.
    /// </summary>
    public class NewLeafBudgetConfiguration : ComponentBase
    {
        /// <summary>
        /// Must be cascaded by an ancestor: both handlers call it directly with no null check.
        /// </summary>
        [CascadingParameter] public NotificationComponent notifier { get; set; } = default!;
        [Inject] IUserProfileService _userProfileService { get; set; } = default!;
        [Inject] IProgramsService programService { get; set; } = default!;
        [Inject] IJSRuntime jsRuntime { get; set; } = default!;
        [Inject]
        private NavigationManager _navigationManager { get; set; } = default!;

        [Inject]
        private IInstitutionsService? _institutionService { get; set; }
        [Inject]
        private INewLeafIntegrationService? _newLeafService { get; set; }
        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
        /// <summary>
        /// Budget programs for the current campus, with each name already carrying its bracketed
        /// CIP suffix and sorted by name. Both the display template and the combo editor read it,
        /// so an id missing from it shows as a blank cell.
        /// </summary>
        List<EcarProgram> NewleafData { get; set; } = new List<EcarProgram>();
        /// <summary>
        /// Grid rows. RefreshList replaces this list with a new one rather than changing it in
        /// place, and HandleMappingUpdate updates rows in it by Id.
        /// </summary>
        List<ProgramListModel> ProgramData { get; set; } = new List<ProgramListModel>();
        InstitutionModel institution { get; set; } = new InstitutionModel();
        bool refreshEnabled { get; set; } = true;
        /// <summary>
        /// Zero means no campus chosen. It is set from the user preference at start and by the
        /// campus combo box.
        /// </summary>
        int campusId { get; set; }

        /// <summary>
        /// Each sequence number is a fixed literal tied to its call site, which Blazor's diffing
        /// uses to match frames between renders, so they must not be computed or reused for a
        /// different call site.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");

            builder.OpenElement(2, "h4");
            builder.AddContent(3, (string)_loc["PROGRAM_BUDGETS"]);
            builder.CloseElement();

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "py-2");
            builder.AddAttribute(7, "style", "width: 400px;");
            builder.OpenElement(8, "label");
            builder.AddContent(9, (string)_loc["SELECT_CAMPUS"]);
            builder.CloseElement();
            builder.OpenComponent<CampusComboBox>(11);
            builder.AddAttribute(12, "SelectedValue", campusId);
            // Picking a campus only stores the id. Neither list reloads until Refresh is clicked,
            // which then queries the new campus.
            builder.AddAttribute(13, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => { campusId = value; }));
            builder.CloseComponent();
            builder.CloseElement();

            // In-cell editing raises OnUpdate when an edited cell is committed, and that is the
            // only save path in this component.
            builder.OpenComponent<TelerikGrid<ProgramListModel>>(15);
            builder.AddAttribute(16, "Data", ProgramData);
            builder.AddAttribute(17, "EditMode", GridEditMode.Incell);
            builder.AddAttribute(18, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, (Action<GridCommandEventArgs>)HandleMappingUpdate));
            builder.AddAttribute(19, "Pageable", true);
            builder.AddAttribute(20, "Sortable", true);
            builder.AddAttribute(21, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddAttribute(22, "Resizable", true);
            builder.AddAttribute(23, "PageSize", 15);
            builder.AddAttribute(24, "SelectionMode", GridSelectionMode.Single);
            builder.AddAttribute(25, "Navigable", true);
            builder.AddAttribute(26, "GridExport", (RenderFragment)(export =>
            {
                export.OpenComponent<GridExcelExport>(27);
                export.AddAttribute(28, "FileName", "studentfirst-isirs-export");
                // AllPages exports every row, not only the current page of 15.
                export.AddAttribute(29, "AllPages", true);
                export.CloseComponent();
            }));
            builder.AddAttribute(30, "GridToolBarTemplate", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<TelerikButton>(31);
                toolbar.AddAttribute(32, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleRefreshClick));
                // Read at render time, so the button reflects the flag's value as of the last
                // render.
                toolbar.AddAttribute(33, "Enabled", refreshEnabled);
                toolbar.AddAttribute(34, "ChildContent", (RenderFragment)(content => content.AddContent(35, (string)_loc["REFRESH"])));
                toolbar.CloseComponent();
                toolbar.AddMarkupContent(36, "\n            <span class=\"k-toolbar-spacer\"></span>\n            ");
                toolbar.OpenComponent<GridCommandButton>(37);
                toolbar.AddAttribute(38, "Command", "ExcelExport");
                toolbar.AddAttribute(39, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(40, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
                toolbar.CloseComponent();
                toolbar.OpenComponent<GridSearchBox>(42);
                toolbar.CloseComponent();
            }));
            builder.AddAttribute(43, "GridColumns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridColumn>(44);
                columns.AddAttribute(45, "Title", (string)_loc["STUDENTFIRST_PROGRAM"]);
                // Nested columns give a grouped header, with the program's own fields read-only
                // beside the editable mapping group.
                columns.AddAttribute(46, "Columns", (RenderFragment)(programColumns =>
                {
                    programColumns.OpenComponent<GridColumn>(47);
                    programColumns.AddAttribute(48, "Editable", false);
                    programColumns.AddAttribute(49, "Field", "Name");
                    programColumns.AddAttribute(50, "Title", (string)_loc["NAME"]);
                    programColumns.CloseComponent();

                    programColumns.OpenComponent<GridColumn>(52);
                    programColumns.AddAttribute(53, "Editable", false);
                    programColumns.AddAttribute(54, "Field", "TotalClockHours");
                    programColumns.AddAttribute(55, "Title", (string)_loc["CLOCK_HOURS"]);
                    programColumns.AddAttribute(56, "Width", "125px");
                    programColumns.CloseComponent();

                    programColumns.OpenComponent<GridColumn>(58);
                    programColumns.AddAttribute(59, "Editable", false);
                    programColumns.AddAttribute(60, "Field", "TotalCreditHours");
                    programColumns.AddAttribute(61, "Title", (string)_loc["CREDIT_HOURS"]);
                    programColumns.AddAttribute(62, "Width", "125px");
                    programColumns.CloseComponent();

                    programColumns.OpenComponent<GridColumn>(64);
                    programColumns.AddAttribute(65, "Editable", false);
                    // Field names are matched to ProgramListModel property names as strings, so
                    // renaming a property silently breaks the column.
                    programColumns.AddAttribute(66, "Field", "NcesProgramCodeCode");
                    programColumns.AddAttribute(67, "Title", (string)_loc["CIP_CODE"]);
                    programColumns.AddAttribute(68, "Width", "125px");
                    programColumns.CloseComponent();
                }));
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(70);
                columns.AddAttribute(71, "Title", (string)_loc["MAPS_TO"]);
                columns.AddAttribute(72, "Columns", (RenderFragment)(mappingColumns =>
                {
                    mappingColumns.OpenComponent<GridColumn>(73);
                    mappingColumns.AddAttribute(74, "Field", "NewLeafId");
                    mappingColumns.AddAttribute(75, "Title", (string)_loc["NEWLEAF_PROGRAM"]);
                    // Shows the localized SELECT text when the row has no mapping. Otherwise it
                    // shows the matching budget name: a row whose NewLeafId is not in NewleafData,
                    // for example one mapped under another campus, gets null and renders an empty
                    // cell.
                    mappingColumns.AddAttribute(76, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        string m = _loc["SELECT"];
                        var item = context as ProgramListModel;
                        if (item.NewLeafId.HasValue)
                            m = NewleafData.FirstOrDefault(w => w.Id == item.NewLeafId.Value)?.ProgramName;

                        cell.OpenElement(77, "span");
                        cell.AddAttribute(78, "style", "white-space: nowrap;");
                        cell.AddMarkupContent(79, "<i style=\"float: right;\" class=\"fas fa-chevron-down\"></i> &nbsp; ");
                        cell.AddContent(80, m);
                        cell.CloseElement();
                    }));
                    // The combo box binds Guid? ids to budget Ids and shows the suffixed names.
                    // ValueExpression is supplied alongside Value and ValueChanged because the
                    // component needs it for two-way binding.
                    mappingColumns.AddAttribute(81, "EditorTemplate", (RenderFragment<object>)(context => editor =>
                    {
                        var item = context as ProgramListModel;
                        editor.OpenComponent<TelerikComboBox<EcarProgram, Guid?>>(82);
                        editor.AddAttribute(83, "Data", NewleafData);
                        editor.AddAttribute(84, "ValueField", "Id");
                        editor.AddAttribute(85, "TextField", "ProgramName");
                        editor.AddAttribute(86, "Value", item.NewLeafId);
                        // Writes the choice into the item the grid handed to the editor, which
                        // OnUpdate later receives as args.Item.
                        editor.AddAttribute(87, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => { item.NewLeafId = value; }));
                        editor.AddAttribute(88, "ValueExpression", (System.Linq.Expressions.Expression<Func<Guid?>>)(() => item.NewLeafId));
                        editor.CloseComponent();
                    }));
                    mappingColumns.CloseComponent();
                }));
                columns.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// The preference defaults to "0". A missing or non-numeric value ends up as 0 through
        /// GetValueOrDefault, so the grid stays empty until the user picks a campus and clicks
        /// Refresh.
        /// </summary>
        protected async override Task OnInitializedAsync()
        {
            var campus = await _userProfileService.GetPreferenceAsync("Campus", "0");
            if (campus != null) campusId = campus.GetIntValue().GetValueOrDefault();
            if (campusId > 0)
                await RefreshList();
        }

        /// <summary>
        /// The success message is shown only after RefreshList finishes. If loading throws, no
        /// message is shown and the exception leaves this handler.
        /// </summary>
        private async Task HandleRefreshClick()
        {
            await RefreshList();
            notifier.ShowSuccess(_loc["LIST_REFRESHED"]);
        }
        /// <summary>
        /// ProgramData is cleared first, so a render while the awaits are pending shows an empty
        /// grid rather than stale rows. Each budget name gets its CIP appended, for example
        /// "Cosmetology" with Cip "12.0401" becomes "Cosmetology [12.0401]". Sorting then uses the
        /// suffixed name, so duplicate names order by CIP. The program list takes no campus and is
        /// loaded after the budgets.
        /// </summary>
        async Task RefreshList()
        {
            ProgramData = new();

            NewleafData = await _newLeafService.GetBudgets(campusId);
            foreach (var item in NewleafData)
                item.ProgramName += " [" + item.Cip + "]";

            NewleafData = NewleafData.OrderBy(o => o.ProgramName).ToList();
            ProgramData = await programService.GetListAsync();
        }

        /// <summary>
        /// Wired to the grid's OnUpdate through an Action cast, so the grid does not await this
        /// method, so failures of the save call are caught and shown through the notifier, as are
        /// success and rejection.
        /// </summary>
        async void HandleMappingUpdate(GridCommandEventArgs args)
        {
            // args.Item is the row as edited in the cell, carrying the NewLeafId set by the combo
            // editor.
            var item = args.Item as ProgramListModel;

            // Find the grid's own row by Id so the chosen mapping lands on the instance bound to
            // the grid. If no row matches, prog stays null and the save below still builds its
            // model from the edited row.
            var prog = ProgramData.FirstOrDefault(w => w.Id == item.Id);
            if (prog != null)
            {
                prog.NewLeafId = item.NewLeafId;
            }

            // A cleared combo box leaves NewLeafId null, and that null is sent unchanged in the
            // mapping.
            var mapping = new ProgramMappingModel()
            {
                ProgramId = item.Id,
                NewLeafId = item.NewLeafId
            };

            try
            {
                //save program mapping in sis
                var resp = await _newLeafService.SaveProgramMapping(mapping);

                if (resp.IsSuccessStatusCode)
                {
                    notifier.ShowSuccess(_loc["MAPPING_SAVED"]);
                }
                else
                {
                    // On a non-success status the response body text is shown as the error detail,
                    // so server messages reach the user as returned.
                    var err = await resp.Content.ReadAsStringAsync();
                    notifier.ShowError(_loc["ERROR_SAVING_PROGRAM_MAPPING"], err);
                }
            }
            catch (Exception ex)
            {
                notifier.ShowError(_loc["ERROR_SAVING_PROGRAM_MAPPING"], ex.Message);
            }
        }
    }
}
