/*
 * Shows and edits which advisor serves a program in each of six fixed advisement areas, using an
 * in-cell Telerik grid built by hand in BuildRenderTree. On initialization the component defines
 * the areas and loads every advisor from the advisors service. It then adds a placeholder row with
 * a negative Id for each area the passed-in ProgramAdvisors collection lacks, and caches on each
 * row the advisors that belong to its area. The grid's advisor editor offers only that cached
 * list; OnUpdate copies the edit back into the matching row and resolves its display name, and
 * OnDelete removes the row. Rows are found by Id throughout, and the parent's collection is
 * changed in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Academics.Components.Programs;

public class ProgramAdvisorsGrid : ComponentBase
{
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

    [Inject]
    private IAdvisorsService _advisorService { get; set; } = null!;

    [Inject]
    private IProgramsService _service { get; set; } = null!;

    [Parameter]
    public int ProgramId { get; set; }

    /// <summary>
    /// Mutated in place: initialization adds placeholder rows to this same object and deletion
    /// removes rows from it, so the parent holding it sees those changes.
    /// </summary>
    [Parameter]
    public ICollection<ProgramAdvisorModel> ProgramAdvisors { get; set; } = new List<ProgramAdvisorModel>();

    [CascadingParameter]
    private bool isReadonly { get; set; }

    /// <summary>
    /// The six areas built at initialization; used both to decide which placeholder rows to add and
    /// to turn a row's area code into its localized name.
    /// </summary>
    private List<SelectOptionModel> _advisementAreas { get; set; } = new();

    /// <summary>
    /// Every advisor the service returned; filtered per area for the editor and searched by Id to
    /// fill a row's Name after an edit.
    /// </summary>
    private List<AdvisorListModel> _advisorList { get; set; } = new();

    // Track the next ID to use for new items (to avoid conflicts)
    private int _nextAdvisorId { get; set; } = -100;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals per call site, as Blazor's render tree diffing
        // expects; the nested fragments continue the same numbering rather than restarting.
        builder.OpenComponent<TelerikGrid<ProgramAdvisorModel>>(0);
        // The grid gets a new list on every render so it sees a changed Data reference and
        // redraws, while ProgramAdvisors stays the parent's collection.
        builder.AddComponentParameter(1, "Data", ProgramAdvisors.ToList());
        builder.AddComponentParameter(2, "SelectionMode", GridSelectionMode.Single);
        builder.AddComponentParameter(3, "EditMode", GridEditMode.Incell);
        builder.AddComponentParameter(4, "Pageable", false);
        builder.AddComponentParameter(5, "Sortable", false);
        builder.AddComponentParameter(6, "Groupable", false);
        builder.AddComponentParameter(7, "Navigable", true);
        builder.AddComponentParameter(8, "OnDelete", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRemoveAdvisor));
        builder.AddComponentParameter(9, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, UpdateAdvisorItem));
        builder.AddComponentParameter(10, "GridExport", (RenderFragment)(exportBuilder =>
        {
            exportBuilder.OpenComponent<GridExcelExport>(11);
            exportBuilder.AddComponentParameter(12, "FileName", "advisors-export");
            exportBuilder.AddComponentParameter(13, "AllPages", true);
            exportBuilder.CloseComponent();
        }));
        builder.AddComponentParameter(14, "GridToolBarTemplate", (RenderFragment)(toolbarBuilder =>
        {
            toolbarBuilder.AddMarkupContent(15, "<span class=\"k-toolbar-spacer\"></span>\n        ");
            toolbarBuilder.OpenComponent<GridCommandButton>(16);
            toolbarBuilder.AddComponentParameter(17, "Command", "ExcelExport");
            toolbarBuilder.AddAttribute(18, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.OpenElement(19, "i");
                buttonBuilder.AddAttribute(20, "title", _loc["EXPORT_TO_EXCEL"].Value);
                buttonBuilder.AddAttribute(21, "style", "color: green;");
                buttonBuilder.AddAttribute(22, "class", "far fa-file-excel");
                buttonBuilder.CloseElement();
            }));
            toolbarBuilder.CloseComponent();
        }));
        builder.AddComponentParameter(23, "GridColumns", (RenderFragment)(columnsBuilder =>
        {
            columnsBuilder.OpenComponent<GridColumn>(24);
            // The area column is read-only because each row's area is set when the row is created.
            columnsBuilder.AddComponentParameter(25, "Editable", false);
            columnsBuilder.AddComponentParameter(26, "Title", _loc["ADVISEMENT_AREA"].Value);
            columnsBuilder.AddAttribute(27, "Template", (RenderFragment<object>)(context => cellBuilder =>
            {
                var item = context as ProgramAdvisorModel;
                // Looks the code up among the six areas; a row whose code is not one of them gets
                // a null match and renders an empty cell.
                var area = _advisementAreas.FirstOrDefault(w => w.Code == item.AdvisementArea);
                cellBuilder.OpenElement(28, "span");
                cellBuilder.AddContent(29, area?.Name);
                cellBuilder.CloseElement();
            }));
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(30, "\n        ");
            columnsBuilder.OpenComponent<GridColumn>(31);
            columnsBuilder.AddComponentParameter(32, "Title", _loc["ADVISOR"].Value);
            columnsBuilder.AddAttribute(33, "Template", (RenderFragment<object>)(context => cellBuilder =>
            {
                var item = context as ProgramAdvisorModel;
                cellBuilder.OpenElement(34, "span");
                cellBuilder.AddContent(35, item.Name ?? _loc["NO_DEFAULT_SELECTED"].Value);
                cellBuilder.CloseElement();
            }));
            columnsBuilder.AddAttribute(36, "EditorTemplate", (RenderFragment<object>)(context => editorBuilder =>
            {
                var item = context as ProgramAdvisorModel;
                editorBuilder.OpenComponent<TelerikComboBox<AdvisorListModel, int>>(37);
                // The combo box lists only the row's cached per-area advisors, so a row in the
                // financialaid area offers only advisors whose AdvisementArea is financialaid.
                editorBuilder.AddComponentParameter(38, "Data", item.AdvisorListByAdvisementArea);
                editorBuilder.AddComponentParameter(39, "TextField", "Name");
                editorBuilder.AddComponentParameter(40, "ValueField", "Id");
                editorBuilder.AddComponentParameter(41, "Enabled", !isReadonly);
                editorBuilder.AddComponentParameter(42, "Placeholder", _loc["NO_DEFAULT_SELECTED"].Value);
                editorBuilder.AddComponentParameter(43, "Value", item.AdvisorId);
                // ValueChanged and ValueExpression together form the manual two-way binding:
                // picking an advisor writes its Id straight into the edited item, which OnUpdate
                // then copies to the stored row.
                editorBuilder.AddComponentParameter(44, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => { item.AdvisorId = value; }));
                editorBuilder.AddComponentParameter(45, "ValueExpression", (Expression<Func<int>>)(() => item.AdvisorId));
                editorBuilder.CloseComponent();
            }));
            columnsBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Order matters: the areas must exist before placeholder rows are added for them, and the
    /// advisor list must be loaded before the per-row lists are filtered from it.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Initialize predefined advisement areas
        _advisementAreas = new List<SelectOptionModel>
        {
            new SelectOptionModel { Name = _loc["ADMISSIONS"], Code = "admissions" },
            new SelectOptionModel { Name = _loc["ACADEMICS"], Code = "academics" },
            new SelectOptionModel { Name = _loc["CAREER_SERVICES"], Code = "career" },
            new SelectOptionModel { Name = _loc["FINANCIAL_AID"], Code = "financialaid" },
            new SelectOptionModel { Name = _loc["INTERNATIONAL"], Code = "international" },
            new SelectOptionModel { Name = _loc["STUDENT_ACCOUNTS"], Code = "account" }
        };

        // Load advisor list
        _advisorList = await _advisorService.GetListAsync();
        
        // Initialize predefined areas if not already present
        foreach (var advisementArea in _advisementAreas)
        {
            // Adds at most one row per area, and only when no row has that code; rows already
            // present for an area, including several for the same one, are kept as they are.
            if (!ProgramAdvisors.Any(w => w.AdvisementArea == advisementArea.Code))
            {
                // Placeholder rows start with no advisor. With a fresh component and two areas
                // missing, they get Ids -100 and -99, since the counter is read before it
                // increments.
                ProgramAdvisors.Add(new ProgramAdvisorModel
                {
                    Id = _nextAdvisorId++,
                    ProgramId = ProgramId,
                    AdvisementArea = advisementArea.Code,
                    AdvisorId = 0,
                    PersonId = 0
                });
            }
        }
        
        // Pre-calculate advisor lists for each program advisor item
        foreach (var item in ProgramAdvisors)
        {
            // Every row, whether passed in or added as a placeholder, gets its filtered list here;
            // GetAdvisorsForItem reads _advisorList, which is why that list was awaited first.
            item.AdvisorListByAdvisementArea = GetAdvisorsForItem(item);
        }
    }

    private void UpdateAdvisorItem(GridCommandEventArgs args)
    {
        var item = args.Item as ProgramAdvisorModel;
        // The edited item is matched to the stored row by Id and its fields are copied over, so
        // the change lands in the collection the grid's Data copy was made from.
        var existingItem = ProgramAdvisors.FirstOrDefault(w => w.Id == item.Id);
        if (existingItem != null)
        {
            existingItem.AdvisorId = item.AdvisorId;
            existingItem.ProgramId = ProgramId;
            existingItem.PersonId = item.PersonId;
            existingItem.AdvisementArea = item.AdvisementArea;
            // When no loaded advisor has the chosen Id, Name becomes null and the advisor cell
            // falls back to the NO_DEFAULT_SELECTED text.
            existingItem.Name = _advisorList.FirstOrDefault(w => w.Id == item.AdvisorId)?.Name;
        }
    }

    private void HandleRemoveAdvisor(GridCommandEventArgs args)
    {
        var contextItem = (ProgramAdvisorModel)args.Item;
        // Removing from ProgramAdvisors rather than from the grid's list makes the deletion reach
        // the parent's collection; the next render hands the grid a new list without the row.
        var selectedItem = ProgramAdvisors.FirstOrDefault(w => w.Id == contextItem.Id);
        ProgramAdvisors.Remove(selectedItem!);
    }

    private List<AdvisorListModel> GetAdvisorsForItem(ProgramAdvisorModel item)
    {
        // Filter advisors by advisement area
        return _advisorList.Where(x => x.AdvisementArea == item.AdvisementArea).ToList();
    }

    /// <summary>
    /// Writes the new area code to the given item. On the stored row with the same Id, it also
    /// clears AdvisorId and PersonId, since an advisor picked for the old area need not belong to
    /// the new one. A value that is not a string sets the area to null.
    /// </summary>
    private void HandleAdvisementAreaChanged(object value, ProgramAdvisorModel item)
    {
        var stringValue = value as string;
        item.AdvisementArea = stringValue;
        
        // Update the item in the ProgramAdvisors collection to ensure sticky selections
        var existingItem = ProgramAdvisors.FirstOrDefault(x => x.Id == item.Id);
        if (existingItem != null)
        {
            existingItem.AdvisementArea = stringValue;
            existingItem.AdvisorId = 0; // Reset when area changes
            existingItem.PersonId = 0; // Reset when area changes
        }
    }

    /// <summary>
    /// Removes the row with the item's Id, then replaces ProgramAdvisors with a new list holding
    /// the remaining rows, so afterwards the property refers to that new list rather than the
    /// object the parent passed.
    /// </summary>
    private void RemoveItemRange(ProgramAdvisorModel item)
    {
        var selectedItem = ProgramAdvisors.FirstOrDefault(x => x.Id == item.Id);
        ProgramAdvisors.Remove(selectedItem!);
        
        // Force grid update
        var existingItems = ProgramAdvisors.ToArray();
        ProgramAdvisors = existingItems.ToList();
    }
}
