/*
 * Blazor component, built by hand with RenderTreeBuilder, that shows faculty rows
 * (TermCourseSectionFacultyModel) in a Telerik inline-editing grid and edits them in place inside
 * the Model collection the parent passes in. On initialization it loads faculty types and
 * faculties from the "AcademicsAPI" client. Those lists serve as combo box data and also turn the
 * stored ids into display names. It also hooks PropertyChanged on each model then in Model, so
 * changed property names collect in DirtyFields and are reported through DirtyFieldsChanged. Grid
 * commands go to the add, create, delete and update handlers, which change Model directly. The
 * cascading isReadonly flag hides the add button and the command column and disables the row
 * checkbox.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.Academics.Components.Scheduling;

public class SchedulingFaculties : ComponentBase
{
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }

    [Parameter]
    public ICollection<TermCourseSectionFacultyModel> Model { get; set; } = new List<TermCourseSectionFacultyModel>();
    private Dictionary<String, SchedulingFaculty> _facultyForms = new Dictionary<String, SchedulingFaculty>();

    private IEnumerable<ReferenceItemModel> _facultyTypeList = new List<ReferenceItemModel>();
    private IEnumerable<FacultyListModel> _facultyList = new List<FacultyListModel>();

    [Parameter]
    public int CampusId { get; set; } = 0;
    [Parameter]
    public List<string> DirtyFields { get; set; }
    [Parameter]
    public EventCallback<List<string>> DirtyFieldsChanged { get; set; }
    /// <summary>
    /// When true, the toolbar gets no Add button, the command column is not rendered, and the
    /// checkbox shown outside edit mode is disabled; the Excel export button stays available.
    /// </summary>
    [CascadingParameter] bool isReadonly{ get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikGrid<TermCourseSectionFacultyModel>>(0);
        // ToList copies only references, so the grid rows are the same model instances as in Model
        // and edits made through the templates land on Model's elements.
        builder.AddComponentParameter(1, "Data", Model.ToList());
        builder.AddComponentParameter(2, "SelectionMode", GridSelectionMode.Single);
        builder.AddComponentParameter(3, "EditMode", GridEditMode.Inline);
        builder.AddComponentParameter(4, "Pageable", false);
        builder.AddComponentParameter(5, "Sortable", false);
        builder.AddComponentParameter(6, "Groupable", false);
        builder.AddComponentParameter(7, "Resizable", true);
        builder.AddComponentParameter(8, "OnAdd", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddFacultyClick));
        builder.AddComponentParameter(9, "OnCreate", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleCreateFacultyClick));
        builder.AddComponentParameter(10, "OnDelete", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRemoveFaculty));
        builder.AddComponentParameter(11, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, UpdateFacultyItem));
        builder.AddComponentParameter(12, "GridExport", (RenderFragment)RenderExport);
        // Each RenderFragment builds its own frames, so the sequence numbers inside RenderExport,
        // RenderToolBar and RenderColumns do not clash with these outer ones.
        builder.AddComponentParameter(16, "GridToolBarTemplate", (RenderFragment)RenderToolBar);
        builder.AddComponentParameter(30, "GridColumns", (RenderFragment)RenderColumns);
        builder.CloseComponent();
    }

    private void RenderExport(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridExcelExport>(13);
        builder.AddComponentParameter(14, "FileName", "faculty-export");
        builder.AddComponentParameter(15, "AllPages", true);
        builder.CloseComponent();
    }

    private void RenderToolBar(RenderTreeBuilder builder)
    {
        if (!isReadonly)
        {
            builder.OpenComponent<GridCommandButton>(17);
            builder.AddComponentParameter(18, "Command", "Add");
            builder.AddComponentParameter(19, "Icon", (object)FontIcon.Plus);
            builder.AddComponentParameter(20, "ChildContent", (RenderFragment)(content => content.AddContent(21, _loc["ADD"].Value)));
            builder.CloseComponent();
        }
        // The spacer sits between the optional Add button and the export button, keeping export
        // apart whether or not Add is rendered.
        builder.AddMarkupContent(22, "<span class=\"k-toolbar-spacer\"></span>\n        ");
        builder.OpenComponent<GridCommandButton>(23);
        builder.AddComponentParameter(24, "Command", "ExcelExport");
        builder.AddComponentParameter(25, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(26, "i");
            content.AddAttribute(27, "title", _loc["EXPORT_TO_EXCEL"].Value);
            content.AddAttribute(28, "style", "color: green;");
            content.AddAttribute(29, "class", "far fa-file-excel");
            content.CloseElement();
        }));
        builder.CloseComponent();
    }

    private void RenderColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(31);
        builder.AddComponentParameter(32, "Field", "FacultyName");
        builder.AddComponentParameter(33, "Title", _loc["NAME"].Value);
        builder.AddComponentParameter(34, "Template", (RenderFragment<object>)(context => content =>
        {
            var item = context as TermCourseSectionFacultyModel;
            // The shown name is looked up from _facultyList by FacultyId rather than read from
            // FacultyName, so the cell is blank when no faculty matches or before the list has
            // loaded.
            var faculty = _facultyList.FirstOrDefault(w => w.Id == item.FacultyId);
            content.OpenElement(35, "span");
            content.AddContent(36, faculty?.Name);
            content.CloseElement();
        }));
        builder.AddComponentParameter(37, "EditorTemplate", (RenderFragment<object>)(context => content =>
        {
            var item = context as TermCourseSectionFacultyModel;
            // The combo box writes the chosen faculty Id straight into the row being edited; the
            // ValueExpression points at the same property so Blazor's binding and validation can
            // identify the field.
            content.OpenComponent<TelerikComboBox<FacultyListModel, int>>(38);
            content.AddComponentParameter(39, "Data", _facultyList);
            content.AddComponentParameter(40, "Placeholder", _loc["SELECT_A_FACULTY"].Value);
            content.AddComponentParameter(41, "Width", "100%");
            content.AddComponentParameter(42, "TextField", "Name");
            content.AddComponentParameter(43, "ValueField", "Id");
            content.AddComponentParameter(44, "Value", item.FacultyId);
            content.AddComponentParameter(45, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { item.FacultyId = value; }));
            content.AddComponentParameter(46, "ValueExpression", (Expression<Func<int>>)(() => item.FacultyId));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(48);
        builder.AddComponentParameter(49, "Field", "FacultyTypeId");
        builder.AddComponentParameter(50, "Title", _loc["TYPE"].Value);
        builder.AddComponentParameter(51, "Template", (RenderFragment<object>)(context => content =>
        {
            var item = context as TermCourseSectionFacultyModel;
            // Same lookup pattern as the name column: FacultyTypeId is matched against
            // _facultyTypeList, and a missing match renders an empty span.
            var facultyType = _facultyTypeList.FirstOrDefault(w => w.Id == item.FacultyTypeId);
            content.OpenElement(52, "span");
            content.AddContent(53, facultyType?.Name);
            content.CloseElement();
        }));
        builder.AddComponentParameter(54, "EditorTemplate", (RenderFragment<object>)(context => content =>
        {
            var item = context as TermCourseSectionFacultyModel;
            content.OpenComponent<TelerikComboBox<ReferenceItemModel, int>>(55);
            content.AddComponentParameter(56, "Data", _facultyTypeList);
            content.AddComponentParameter(57, "Placeholder", _loc["SELECT_A_FACULTY_TYPE"].Value);
            content.AddComponentParameter(58, "Width", "100%");
            content.AddComponentParameter(59, "TextField", "Name");
            content.AddComponentParameter(60, "ValueField", "Id");
            content.AddComponentParameter(61, "Value", item.FacultyTypeId);
            content.AddComponentParameter(62, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { item.FacultyTypeId = value; }));
            content.AddComponentParameter(63, "ValueExpression", (Expression<Func<int>>)(() => item.FacultyTypeId));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(65);
        builder.AddComponentParameter(66, "Field", "IsPrimaryFaculty");
        builder.AddComponentParameter(67, "Title", _loc["IS_PRIMARY"].Value);
        builder.AddComponentParameter(68, "Template", (RenderFragment<object>)(context => content =>
        {
            var item = context as TermCourseSectionFacultyModel;
            // Unlike the other display templates, this checkbox is live outside edit mode, so
            // ticking it sets IsPrimaryFaculty on the row at once without Edit and Save.
            content.OpenComponent<TelerikCheckBox<bool>>(69);
            content.AddComponentParameter(70, "Enabled", !isReadonly);
            content.AddComponentParameter(71, "Value", item.IsPrimaryFaculty);
            content.AddComponentParameter(72, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { item.IsPrimaryFaculty = value; }));
            content.AddComponentParameter(73, "ValueExpression", (Expression<Func<bool>>)(() => item.IsPrimaryFaculty));
            content.CloseComponent();
        }));
        builder.AddComponentParameter(74, "EditorTemplate", (RenderFragment<object>)(context => content =>
        {
            var item = context as TermCourseSectionFacultyModel;
            content.OpenComponent<TelerikCheckBox<bool>>(75);
            content.AddComponentParameter(76, "Value", item.IsPrimaryFaculty);
            content.AddComponentParameter(77, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { item.IsPrimaryFaculty = value; }));
            content.AddComponentParameter(78, "ValueExpression", (Expression<Func<bool>>)(() => item.IsPrimaryFaculty));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        // Save and Cancel pass showInEdit so they appear only while a row is in edit mode, while
        // Edit and Delete appear only outside it.
        if (!isReadonly)
        {
            builder.OpenComponent<GridCommandColumn>(79);
            builder.AddComponentParameter(80, "ChildContent", (RenderFragment<object>)(context => content =>
            {
                RenderCommandButton(content, 81, "Save", FontIcon.Save, true, _loc["UPDATE"].Value);
                RenderCommandButton(content, 88, "Edit", FontIcon.Pencil, false, _loc["EDIT"].Value);
                RenderCommandButton(content, 94, "Delete", FontIcon.Trash, false, _loc["DELETE"].Value);
                RenderCommandButton(content, 100, "Cancel", FontIcon.Cancel, true, _loc["CANCEL"].Value);
            }));
            builder.CloseComponent();
        }
    }

    private static void RenderCommandButton(RenderTreeBuilder builder, int sequence, string command, FontIcon icon, bool showInEdit, string text)
    {
        // Wrapping each button in a region gives it its own sequence space, so the same inner
        // numbers 0 to 5 can be reused by all four calls; the outer numbers 81, 88, 94 and 100
        // only need to differ.
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridCommandButton>(0);
        builder.AddComponentParameter(1, "Command", command);
        builder.AddComponentParameter(2, "Icon", (object)icon);
        if (showInEdit)
        {
            builder.AddComponentParameter(3, "ShowInEdit", true);
        }
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content => content.AddContent(5, text)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    protected override async Task OnInitializedAsync()
    {
        // The two requests run one after the other on the same client, which is disposed when the
        // method returns.
        using var client = _httpClientFactory.CreateClient("AcademicsAPI");
        _facultyTypeList = await client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/FacultyTypes");

        _facultyList = await client.GetFromJsonAsync<FacultyListModel[]>("Faculties");

        foreach (var model in Model)
        {
            // A changed property name is added to DirtyFields only once, but the callback fires on
            // every change. For example, changing FacultyId twice leaves one "FacultyId" entry and
            // notifies the parent twice.
            model.PropertyChanged += async (sender, e) =>
            {
                if (!DirtyFields.Contains(e.PropertyName))
                {
                    DirtyFields.Add(e.PropertyName);
                }
                await DirtyFieldsChanged.InvokeAsync(DirtyFields);
                StateHasChanged();
            };
        }

        // Re-rendering after the lists arrive lets the name and type columns replace blank cells
        // with looked-up names.
        StateHasChanged();
    }

    /// <summary>
    /// Rows created through the grid get negative ids counting upward from here, so the first new
    /// row is -100 and the next is -99. Delete and update then find them in Model by Id like any
    /// other row.
    /// </summary>
    private int _nextFacultyId = -100;

    private void HandleAddFacultyClick(Telerik.Blazor.Components.GridCommandEventArgs args)
    {
        var item = args.Item as TermCourseSectionFacultyModel;
        if (item != null)
		{
            // A faculty type is preset only when exactly one type exists; with zero or several the
            // user must pick one.
            if(_facultyTypeList.Count() == 1)
			{
                item.FacultyTypeId = _facultyTypeList.First().Id;
			}
			// The new row is marked primary only when Model has no rows yet, so the first faculty
			// added defaults to primary and later ones default to not primary.
			item.IsPrimaryFaculty = Model.Count == 0 ? true : false;
        }
    }

    private void HandleCreateFacultyClick(Telerik.Blazor.Components.GridCommandEventArgs args)
    {
        var item = args.Item as TermCourseSectionFacultyModel;
        if (item != null)
        {
			// The id is assigned before the item joins Model, so every row in Model has an Id the
			// remove and update handlers can match on.
			item.Id = _nextFacultyId++;
			Model.Add(item);
			// The grid is given a new list instance on every render, so it sees a changed Data
			// reference and re-renders while Model stays the parent's collection.
        }
    }

    /// <summary>
    /// Returns false at the first form in _facultyForms that reports invalid, and true when the
    /// dictionary is null, empty or every form is valid.
    /// </summary>
    public bool IsValid()
	{
        if(_facultyForms == null)
		{
            return true;
		}
        foreach (var form in _facultyForms)
		{
            if (!form.Value.IsValid())
            {
                return false;
            }
		}
        return true;
    }

    private void HandleRemoveFaculty(Telerik.Blazor.Components.GridCommandEventArgs args)
    {
        var item = (TermCourseSectionFacultyModel)args.Item;
        // The row is found in Model by Id rather than by reference, so removal works even if the
        // grid passes a different instance with the same Id.
        var remove = Model.FirstOrDefault(w => w.Id == item.Id);
        Model.Remove(remove);
		// As with create, the grid gets a new list instance on render and picks up the removal.
    }

    private void UpdateFacultyItem(Telerik.Blazor.Components.GridCommandEventArgs args)
    {
        var updatedItem = args.Item as TermCourseSectionFacultyModel;
        // The edited values are copied field by field onto the instance already in Model, keeping
        // the parent's object and the PropertyChanged handler attached to it, and no change is
        // made when no row has that Id.
        var origItem = Model.FirstOrDefault(w =>w.Id == updatedItem.Id);
        if (origItem != null)
        {
            origItem.FacultyId = updatedItem.FacultyId;
            origItem.FacultyName = updatedItem.FacultyName;
            origItem.FacultyTypeId = updatedItem.FacultyTypeId;
            origItem.IsPrimaryFaculty = updatedItem.IsPrimaryFaculty;
        }
    }
}
