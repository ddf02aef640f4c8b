/*
 * Edits a list of fund criteria, each made of a property name, a matching operator and a value, in
 * an inline-editing Telerik grid that works directly on the list the parent passes in. The grid's
 * create, update and delete commands reach the three Handle methods. Each method changes Data in
 * place and then calls ResetData, so the grid captured in _grid rebinds and redraws. Rows created
 * here get negative ids from _newId, and updates use those ids to find the rows again. Property
 * name and operator are edited through their own combo boxes in the column editor templates.
 */
using WelreVio.Sis.FinancialAid.Components.AwardingPropertyTypes;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.FinancialAid.Components.AwardingMethods;

public class FundCriteriaComponent : ComponentBase
{
    /// <summary>
    /// This holds the parent's list object itself, so every grid command that mutates it changes
    /// the parent's list without any callback.
    /// </summary>
    [Parameter] public List<AwardingMethodFundCriterionEditModel> Data { get; set; } = [];
        
    [Parameter] public string Id { get; set; }

    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    /// <summary>
    /// When true, BuildRenderTree draws a detail card in place of the grid.
    /// </summary>
    private bool _showItemDetail;
    private int _selectedDetailId;
    private AwardingMethodFundCriterionEditModel _selectedDetailItem;
    /// <summary>
    /// Counter that supplies ids for rows created in the grid, starting at -100.
    /// </summary>
    private int _newId = -100;

    /// <summary>
    /// Set by the reference capture in BuildRenderTree, so it is null until the grid has rendered,
    /// which is why ResetData uses ?..
    /// </summary>
    private TelerikGrid<AwardingMethodFundCriterionEditModel> _grid;

    private void HandleAddNewClick()
    {
        _showItemDetail = true;
        _selectedDetailId = 0;
        _selectedDetailItem = new AwardingMethodFundCriterionEditModel();
    }

    private void HandleGridCreate(GridCommandEventArgs args)
    {
        // The new row takes its id from the counter and the values typed into the grid from
        // args.Item.
        var item = (AwardingMethodFundCriterionEditModel)args.Item;
        // A new object is added rather than args.Item itself, so Data holds its own instance with
        // the counter id instead of the grid's edit item.
        Data.Add(new AwardingMethodFundCriterionEditModel
        {
            Id = _newId,
            PropertyName = item.PropertyName,
            MatchingOperator = item.MatchingOperator,
            PropertyValue = item.PropertyValue
        });
        // Advanced after the add, so the first created row gets -100, the second -99, and so on.
        _newId++;
        ResetData();
    }

    private void HandleGridDelete(GridCommandEventArgs args)
    {
        var item = (AwardingMethodFundCriterionEditModel)args.Item;
        // List.Remove uses the model's equality, so a row is removed only if args.Item matches an
        // element of Data; if nothing matches, Data is unchanged and the grid still rebinds.
        Data.Remove(item);
        ResetData();
    }

    private void HandleGridUpdate(GridCommandEventArgs args)
    {
        var item = (AwardingMethodFundCriterionEditModel)args.Item;
        // args.Item carries the edited values, and the row to change is looked up in Data by Id,
        // which is why created rows need distinct counter ids; if no row has that id, nothing is
        // copied but the grid still rebinds.
        AwardingMethodFundCriterionEditModel model = Data.FirstOrDefault(w => w.Id == item.Id);
        if (model != null)
        {
            // Values are copied onto the existing object, so the parent's list keeps the same
            // instance.
            model.PropertyName = item.PropertyName;
            model.MatchingOperator = item.MatchingOperator;
            model.PropertyValue = item.PropertyValue;
        }
        ResetData();
    }

    /// <summary>
    /// Asks the grid to rebind so it redraws. Data keeps pointing at the list the parent passed in,
    /// so later edits reach the parent's list.
    /// </summary>
    private void ResetData()
    {
        _grid?.Rebind();
    }

    /// <summary>
    /// Sequence numbers are fixed literals that Blazor's diffing relies on staying stable between
    /// renders, so added elements need new numbers and existing ones must not be renumbered.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Only one branch renders at a time, and the grid exists only in the else branch.
        if (_showItemDetail)
        {
            builder.OpenComponent<TelerikCard>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<CardHeader>(2);
                cardBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.AddContent(4, _loc["DETAIL"].Value);
                }));
                cardBuilder.CloseComponent();
                cardBuilder.AddMarkupContent(5, "\n        ");
                cardBuilder.OpenComponent<CardBody>(6);
                cardBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(bodyBuilder =>
                {
                    bodyBuilder.AddMarkupContent(8, "<span>Form here</span>");
                }));
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<TelerikGrid<AwardingMethodFundCriterionEditModel>>(9);
            builder.AddComponentParameter(10, "Data", Data);
            // Inline mode edits rows in place, and OnUpdate, OnCreate and OnDelete below route the
            // grid's commands into the handlers that change Data.
            builder.AddComponentParameter(11, "EditMode", GridEditMode.Inline);
            builder.AddComponentParameter(12, "Pageable", true);
            builder.AddComponentParameter(13, "Sortable", true);
            builder.AddComponentParameter(14, "Resizable", true);
            builder.AddComponentParameter(15, "Reorderable", true);
            builder.AddComponentParameter(16, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(17, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleGridUpdate));
            builder.AddComponentParameter(18, "OnDelete", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleGridDelete));
            builder.AddComponentParameter(19, "OnCreate", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleGridCreate));
            builder.AddComponentParameter(20, "GridExport", (RenderFragment)(exportBuilder =>
            {
                exportBuilder.OpenComponent<GridExcelExport>(21);
                exportBuilder.AddComponentParameter(22, "FileName", "fund-criteria-export");
                // AllPages exports every row of Data, not just the page on screen.
                exportBuilder.AddComponentParameter(23, "AllPages", true);
                exportBuilder.CloseComponent();
            }));
            builder.AddComponentParameter(24, "GridToolBarTemplate", (RenderFragment)(toolBarBuilder =>
            {
                toolBarBuilder.OpenComponent<GridCommandButton>(25);
                // The Add command opens a new row in the grid for inline entry, and the values
                // saved from it reach HandleGridCreate.
                toolBarBuilder.AddComponentParameter(26, "Command", "Add");
                toolBarBuilder.AddComponentParameter(27, "Icon", FontIcon.Plus);
                toolBarBuilder.AddAttribute(28, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(29, _loc["ADD_NEW"].Value);
                }));
                toolBarBuilder.CloseComponent();
                toolBarBuilder.AddMarkupContent(30, "\n        <span class=\"k-toolbar-spacer\"></span>\n        ");
                toolBarBuilder.OpenComponent<GridCommandButton>(31);
                toolBarBuilder.AddComponentParameter(32, "Command", "ExcelExport");
                toolBarBuilder.AddAttribute(33, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.OpenElement(34, "i");
                    buttonBuilder.AddAttribute(35, "title", _loc["EXPORT_TO_EXCEL"].Value);
                    buttonBuilder.AddAttribute(36, "style", "color: green;");
                    buttonBuilder.AddAttribute(37, "class", "far fa-file-excel");
                    buttonBuilder.CloseElement();
                }));
                toolBarBuilder.CloseComponent();
                toolBarBuilder.AddMarkupContent(38, "\n        ");
                toolBarBuilder.OpenComponent<GridSearchBox>(39);
                toolBarBuilder.CloseComponent();
            }));
            builder.AddComponentParameter(40, "GridColumns", (RenderFragment)(columnsBuilder =>
            {
                columnsBuilder.OpenComponent<GridColumn>(41);
                columnsBuilder.AddComponentParameter(42, "Field", "PropertyName");
                columnsBuilder.AddComponentParameter(43, "Title", _loc["PROPERTY_NAME"].Value);
                // context is the row object, cast to the row model to read PropertyName for
                // display.
                columnsBuilder.AddAttribute(44, "Template", (RenderFragment<object>)(context => templateBuilder =>
                {
                    var item = context as AwardingMethodFundCriterionEditModel;
                    templateBuilder.OpenElement(45, "span");
                    templateBuilder.AddContent(46, item.PropertyName);
                    templateBuilder.CloseElement();
                }));
                columnsBuilder.AddAttribute(47, "EditorTemplate", (RenderFragment<object>)(context => editorBuilder =>
                {
                    var item = context as AwardingMethodFundCriterionEditModel;
                    editorBuilder.OpenComponent<AwardingPropertyTypeComboBox>(48);
                    // The editor binds the property-type combo box to the row being edited, and
                    // its SelectedValueChanged writes the chosen name straight onto that row
                    // object, which later arrives as args.Item.
                    editorBuilder.AddComponentParameter(49, "SelectedValue", item.PropertyName);
                    editorBuilder.AddComponentParameter(50, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => item.PropertyName = value));
                    editorBuilder.CloseComponent();
                }));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(51, "\n        ");
                columnsBuilder.OpenComponent<GridColumn>(52);
                columnsBuilder.AddComponentParameter(53, "Field", "MatchingOperator");
                columnsBuilder.AddComponentParameter(54, "Title", _loc["OPERATOR"].Value);
                columnsBuilder.AddAttribute(55, "Template", (RenderFragment<object>)(context => templateBuilder =>
                {
                    var item = context as AwardingMethodFundCriterionEditModel;
                    templateBuilder.OpenElement(56, "span");
                    templateBuilder.AddContent(57, item.MatchingOperator);
                    templateBuilder.CloseElement();
                }));
                // Follows the same pattern as the property-name editor, with the matching-operator
                // combo box writing MatchingOperator onto the edited row.
                columnsBuilder.AddAttribute(58, "EditorTemplate", (RenderFragment<object>)(context => editorBuilder =>
                {
                    var item = context as AwardingMethodFundCriterionEditModel;
                    editorBuilder.OpenComponent<MatchingOperatorComboBox>(59);
                    editorBuilder.AddComponentParameter(60, "SelectedValue", item.MatchingOperator);
                    editorBuilder.AddComponentParameter(61, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => item.MatchingOperator = value));
                    editorBuilder.CloseComponent();
                }));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(62, "\n        ");
                // This column has no templates, so the grid shows and edits PropertyValue with its
                // default editor for the field's type.
                columnsBuilder.OpenComponent<GridColumn>(63);
                columnsBuilder.AddComponentParameter(64, "Field", "PropertyValue");
                columnsBuilder.AddComponentParameter(65, "Title", _loc["VALUE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(66, "\n        ");
                columnsBuilder.OpenComponent<GridCommandColumn>(67);
                columnsBuilder.AddComponentParameter(68, "Width", "150px");
                // The command column offers only Delete, which sends the row to HandleGridDelete.
                columnsBuilder.AddAttribute(69, "ChildContent", (RenderFragment<object>)(context => commandBuilder =>
                {
                    commandBuilder.OpenComponent<GridCommandButton>(70);
                    commandBuilder.AddComponentParameter(71, "Command", "Delete");
                    commandBuilder.AddComponentParameter(72, "Icon", FontIcon.SubtractMinus);
                    commandBuilder.AddAttribute(73, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(74, _loc["DELETE"].Value);
                    }));
                    commandBuilder.CloseComponent();
                }));
                columnsBuilder.CloseComponent();
            }));
            // Stores the rendered grid so ResetData can call Rebind after each change to Data.
            builder.AddComponentReferenceCapture(75, component => _grid = (TelerikGrid<AwardingMethodFundCriterionEditModel>)component);
            builder.CloseComponent();
        }
    }
}
