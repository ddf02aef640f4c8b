/*
 * Edits the tiered rate schedule of a fee-schedule transaction type in a Telerik in-cell grid,
 * built by hand with RenderTreeBuilder instead of Razor markup. OnParametersSet copies Model.Rates
 * into a sorted local list that the grid shows. Adding, removing and updating rows all change that
 * list and then point Model.Rates at it, so the parent model holds the same list instance. Each
 * row covers a Low–High band: a new row starts one cent above the highest High, and a changed High
 * is checked against its neighbours, which also moves the next row's Low. A failed check sets
 * _isValidHighValue, and the next render shows an error label under the grid.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services.Facilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.StudentAccounts.Components.FeeSchedules
{
    public class FeeScheduleTransactionCodeDetails : ComponentBase
    {
        [Inject] IRoomsService _roomService { get; set; }

        [Inject] IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }
        [Inject] IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// Defaults to an empty model, but a parent can still pass null; BuildRenderTree then
        /// renders nothing.
        /// </summary>
        [Parameter] public FeeScheduleTransactionTypeModel Model { get; set; } = new FeeScheduleTransactionTypeModel();
        [Parameter] public int FeeScheduleId { get; set; }
        [Parameter] public int FeeScheduleTransactionTypeId { get; set; }
        /// <summary>
        /// Working copy of the rates, kept sorted by Low then High. HandleHighValueChanged finds
        /// neighbours by position in this list, so the order matters.
        /// </summary>
        List<FeeScheduleTransactionTypeRateModel> _billingRates = new List<FeeScheduleTransactionTypeRateModel>();
        /// <summary>
        /// Set by HandleHighValueChanged and read in RenderRatesTemplate to decide whether the
        /// error label is rendered.
        /// </summary>
        private bool _isValidHighValue { get; set; } = true;

        /// <summary>
        /// When true, the fieldset disables its native inputs and RenderColumns leaves out the
        /// delete column.
        /// </summary>
        [CascadingParameter] bool isReadonly { get; set; }
        /// <summary>
        /// Rows added in the grid get ids counting down from here (-100, -101, …), so
        /// HandleGridCellUpdate can match each one by Id before it has any other id.
        /// </summary>
        private int _nextId = -100;
        /// <summary>
        /// Compared with Model.Id in OnParametersSet to decide whether the local rate list is
        /// rebuilt.
        /// </summary>
        private int _id { get; set; }
        private TransactionTypeListModel[] _trxTypes { get; set; } = new TransactionTypeListModel[0];
        private TelerikGrid<FeeScheduleTransactionTypeRateModel> gridRef { get; set; }
        private List<SelectOptionModel> _unitsOfMeasureList { get; set; } = new List<SelectOptionModel>();

        /// <summary>
        /// Wraps a one-column TelerikForm in a fieldset whose disabled attribute follows
        /// isReadonly. The form's only item is the rate grid from RenderRatesTemplate, with
        /// data-annotation validation and a validation summary.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Model is null)
            {
                return;
            }

            builder.OpenElement(0, "fieldset");
            builder.AddAttribute(1, "disabled", isReadonly);
            builder.OpenComponent<TelerikForm>(2);
            builder.AddComponentParameter(3, "Model", (object)Model);
            builder.AddComponentParameter(4, "Columns", 1);
            builder.AddComponentParameter(5, "ColumnSpacing", "20px");
            builder.AddComponentParameter(6, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(0);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(1);
                validation.CloseComponent();
            }));
            builder.AddComponentParameter(7, "FormItems", (RenderFragment)(items =>
            {
                items.OpenComponent<FormItem>(0);
                items.AddComponentParameter(1, "Template", (RenderFragment)RenderRatesTemplate);
                items.CloseComponent();
            }));
            // An empty fragment is passed, so nothing is rendered in the form's button area.
            builder.AddComponentParameter(8, "FormButtons", (RenderFragment)(buttons => { }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders a label, the grid bound to _billingRates with in-cell editing, and, only when
        /// the last High check failed, an error label below the grid.
        /// </summary>
        private void RenderRatesTemplate(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "for", "trxtype");
            builder.AddAttribute(2, "class", "k-label k-form-label");
            builder.AddContent(3, _loc["RATE_SCHEDULE"].Value);
            builder.CloseElement();

            builder.OpenElement(4, "div");
            builder.OpenComponent<TelerikGrid<FeeScheduleTransactionTypeRateModel>>(5);
            builder.AddComponentParameter(6, "Width", "100%");
            // The grid gets the list reference held in _billingRates at render time. The handlers
            // below replace that reference with a new list, so the grid receives a changed Data
            // value on the next render.
            builder.AddComponentParameter(7, "Data", _billingRates);
            builder.AddComponentParameter(8, "Sortable", true);
            builder.AddComponentParameter(9, "EditMode", GridEditMode.Incell);
            builder.AddComponentParameter(10, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleGridCellUpdate));
            builder.AddComponentParameter(11, "OnEdit", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleGridCellEdit));
            builder.AddComponentParameter(12, "OnAdd", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddNewClick));
            builder.AddComponentParameter(13, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(14, "GridToolBarTemplate", (RenderFragment)RenderToolbar);
            builder.AddComponentParameter(15, "GridColumns", (RenderFragment)RenderColumns);
            // Keeps a reference to the rendered grid in gridRef.
            builder.AddComponentReferenceCapture(16, component => gridRef = (TelerikGrid<FeeScheduleTransactionTypeRateModel>)component);
            builder.CloseComponent();

            if (!_isValidHighValue)
            {
                builder.OpenElement(17, "label");
                builder.AddAttribute(18, "class", "k-form-error");
                builder.AddContent(19, _loc["A_HIGH_VALUE_MUST_BE_GREATER_THAN_PREVIOUS_AND_LESS_THAN_NEXT_HIGH_VALUE"].Value);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Toolbar with the grid's Add command, which raises OnAdd and so HandleAddNewClick, plus a
        /// spacer and a search box.
        /// </summary>
        private void RenderToolbar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridCommandButton>(0);
            builder.AddComponentParameter(1, "Command", "Add");
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["ADDNEW"].Value)));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "<span class=\"k-toolbar-spacer\"></span>");
            builder.OpenComponent<GridSearchBox>(4);
            builder.CloseComponent();
        }

        /// <summary>
        /// Sequence numbers go up in blocks of ten for each column, so each column's attributes
        /// keep stable positions for Blazor's diff even when the delete column is left out.
        /// </summary>
        private void RenderColumns(RenderTreeBuilder builder)
        {
            // Low cannot be edited in the grid. HandleAddNewClick sets it, and
            // HandleHighValueChanged moves it when the row above changes its High.
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Sortable", true);
            builder.AddComponentParameter(2, "Editable", false);
            builder.AddComponentParameter(3, "Field", "Low");
            builder.AddComponentParameter(4, "Title", _loc["LOW"].Value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(10);
            builder.AddComponentParameter(11, "Sortable", true);
            builder.AddComponentParameter(12, "Field", "High");
            builder.AddComponentParameter(13, "Title", _loc["HIGH"].Value);
            builder.AddComponentParameter(14, "EditorTemplate", (RenderFragment<object>)(context => editor =>
            {
                var item = context as FeeScheduleTransactionTypeRateModel;
                // The editor binds to the row copy the grid passes as context. The value reaches
                // _billingRates only through HandleGridCellUpdate.
                RenderNumericEditor(editor, item.High, value => item.High = value, () => item.High);
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(20);
            builder.AddComponentParameter(21, "Sortable", false);
            builder.AddComponentParameter(22, "Field", "FlatAmount");
            builder.AddComponentParameter(23, "Title", _loc["FLAT_AMOUNT"].Value);
            builder.AddComponentParameter(24, "Template", (RenderFragment<object>)(context => display =>
            {
                var rate = context as FeeScheduleTransactionTypeRateModel;
                if (rate.FlatAmount.HasValue)
                {
                    display.OpenElement(0, "span");
                    // Shown in currency format; when FlatAmount is null the cell stays empty.
                    display.AddContent(1, rate.FlatAmount.Value.ToString("c"));
                    display.CloseElement();
                }
            }));
            builder.AddComponentParameter(25, "EditorTemplate", (RenderFragment<object>)(context => editor =>
            {
                var item = context as FeeScheduleTransactionTypeRateModel;
                RenderNumericEditor(editor, item.FlatAmount, value => item.FlatAmount = value, () => item.FlatAmount);
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(30);
            builder.AddComponentParameter(31, "Sortable", false);
            builder.AddComponentParameter(32, "Field", "Rate");
            builder.AddComponentParameter(33, "Title", _loc["RATE"].Value);
            builder.AddComponentParameter(34, "EditorTemplate", (RenderFragment<object>)(context => editor =>
            {
                var item = context as FeeScheduleTransactionTypeRateModel;
                RenderNumericEditor(editor, item.Rate, value => item.Rate = value, () => item.Rate);
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(40);
            builder.AddComponentParameter(41, "Sortable", false);
            builder.AddComponentParameter(42, "Field", "Per");
            builder.AddComponentParameter(43, "Title", _loc["PER"].Value);
            builder.AddComponentParameter(44, "Template", (RenderFragment<object>)(context => display =>
            {
                var item = context as FeeScheduleTransactionTypeRateModel;
                display.OpenElement(0, "span");
                // Shows the localized name for the stored code. A code missing from
                // _unitsOfMeasureList yields null, so the cell shows no text.
                display.AddContent(1, _unitsOfMeasureList.FirstOrDefault(w => w.Code == item.Per)?.Name);
                display.CloseElement();
            }));
            builder.AddComponentParameter(45, "EditorTemplate", (RenderFragment<object>)(context => editor =>
            {
                var item = context as FeeScheduleTransactionTypeRateModel;
                // Lets the user pick a unit by Name while the row stores its Code.
                editor.OpenComponent<TelerikComboBox<SelectOptionModel, string>>(0);
                editor.AddComponentParameter(1, "Data", _unitsOfMeasureList);
                editor.AddComponentParameter(2, "Width", "100px");
                editor.AddComponentParameter(3, "TextField", "Name");
                editor.AddComponentParameter(4, "ValueField", "Code");
                editor.AddComponentParameter(5, "Value", item.Per);
                editor.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, value => item.Per = value));
                // ValueExpression goes with Value and ValueChanged so the combo box can tie itself
                // to item.Per for validation, the same pattern RenderNumericEditor uses.
                editor.AddComponentParameter(7, "ValueExpression", (Expression<Func<string>>)(() => item.Per));
                editor.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(50);
            builder.AddComponentParameter(51, "Sortable", false);
            builder.AddComponentParameter(52, "Field", "Over");
            builder.AddComponentParameter(53, "Title", _loc["OVER"].Value);
            builder.AddComponentParameter(54, "EditorTemplate", (RenderFragment<object>)(context => editor =>
            {
                var item = context as FeeScheduleTransactionTypeRateModel;
                RenderNumericEditor(editor, item.Over, value => item.Over = value, () => item.Over);
            }));
            builder.CloseComponent();

            if (!isReadonly)
            {
                builder.OpenComponent<GridColumn>(60);
                builder.AddComponentParameter(61, "Width", "50px");
                builder.AddComponentParameter(62, "Template", (RenderFragment<object>)(context => display =>
                {
                    var item = context as FeeScheduleTransactionTypeRateModel;
                    if (item is not null)
                    {
                        display.OpenElement(0, "span");
                        display.AddAttribute(1, "style", "cursor: pointer;");
                        // Removes the row straight away, without going through the grid's edit
                        // cycle.
                        display.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRange(item)));
                        display.AddMarkupContent(3, "<i title=\"Delete\" class=\"fas fa-trash\"></i>");
                        display.CloseElement();
                    }
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Shared numeric editor for High, FlatAmount, Rate and Over, with spinner arrows off. The
        /// caller passes the current value, a setter and an expression for the same property, and
        /// together these give two-way binding to that field of the row.
        /// </summary>
        private void RenderNumericEditor(RenderTreeBuilder builder, decimal? value, Action<decimal?> valueChanged, Expression<Func<decimal?>> valueExpression)
        {
            builder.OpenComponent<TelerikNumericTextBox<decimal?>>(0);
            builder.AddComponentParameter(1, "Arrows", false);
            builder.AddComponentParameter(2, "Value", value);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, valueChanged));
            builder.AddComponentParameter(4, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the unit-of-measure choices once, with localized names and the codes C, H, R and
        /// P plus an empty option whose code is an empty string. The Per column uses this list both
        /// to display a row's unit and to edit it.
        /// </summary>
        protected override void OnInitialized()
        {
            _unitsOfMeasureList = new List<SelectOptionModel>()
            {
                new SelectOptionModel(){Name = _loc["CREDIT"], Code = "C"},
                new SelectOptionModel(){Name = _loc["HOUR"], Code = "H"},
                new SelectOptionModel(){Name = _loc["COURSE"], Code = "R"},
                new SelectOptionModel(){Name = _loc["PROGRAM"], Code = "P"},
                new SelectOptionModel(){Name = "", Code = ""},
            };
        }
        /// <summary>
        /// Rebuilds the local list from Model.Rates, sorted by Low then High, only when Model.Id
        /// differs from _id. Otherwise the existing working copy and any unsaved grid edits are
        /// kept.
        /// </summary>
        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            
            if (_id != Model.Id)
            {
                _billingRates = Model.Rates
                .OrderBy(o => o.Low)
                .ThenBy(o => o.High).ToList();
                // Copies the sorted result into a separate list instance.
                _billingRates = _billingRates.ToArray().ToList();
            }
        }
        /// <summary>
        /// The grid supplies a new blank item in args.Item, and this method fills it in. With no
        /// rows yet, Low becomes 0.01 and Per is empty. Otherwise Low is one cent above the largest
        /// High, with null Highs counted as 0, and Per is copied from the last row. Example: rows
        /// ending at High 100 and 250 give a new row with Low 250.01, High 0 and the last row's
        /// Per.
        /// </summary>
        private void HandleAddNewClick(GridCommandEventArgs args)
        {
            decimal low = 0;
            string per = "";
            if (_billingRates.Any())
            {
                low = _billingRates.Max(m => m.High.GetValueOrDefault());
                per = _billingRates.Last().Per;
            }
            var item = args.Item as FeeScheduleTransactionTypeRateModel;
            item.Id = _nextId--;
            item.Low = low + (decimal)0.01;
            item.High = 0;
            item.Per = per;
            _billingRates.Add(item);
            // Adding the item and then sorting keeps the list ordered by Low. The result is a new
            // list instance, which is then shared with Model.Rates.
            _billingRates = _billingRates.ToArray().OrderBy(o => o.Low).ThenBy(o => o.High).ToList();
            Model.Rates = _billingRates;
        }
        /// <summary>
        /// Removes the row and re-sorts into a new list. The Low values of the remaining rows are
        /// left as they were.
        /// </summary>
        private void RemoveRange(FeeScheduleTransactionTypeRateModel item)
        {
            _billingRates.Remove(item);
            _billingRates = _billingRates.ToArray().OrderBy(o => o.Low).ThenBy(o => o.High).ToList();
            Model.Rates = _billingRates;
        }
        /// <summary>
        /// item is the edited copy from the grid, and target is the matching entry in
        /// _billingRates. The new High must be greater than the previous row's High and less than
        /// the next row's High. If either check fails, the flag is cleared and target.High stays
        /// unchanged. Example: with bands 0.01–100, 100.01–200 and 200.01–300, changing the middle
        /// High to 250 passes both checks and sets the last row's Low to 250.01. Changing it to 50
        /// fails because the previous High is 100 or more.
        /// </summary>
        private void HandleHighValueChanged(FeeScheduleTransactionTypeRateModel item, FeeScheduleTransactionTypeRateModel target)
        {
            if (item is not null && item.High != null)
            {
                var i = _billingRates.IndexOf(_billingRates.FirstOrDefault(x => x.Id == item.Id));
                if (i > 0)
                {
                    var prev = _billingRates.ElementAtOrDefault(i - 1);
                    // This is a lifted nullable comparison: when prev.High is null the result is
                    // false, so a null neighbour never fails the check.
                    if (prev is not null && prev.High >= item.High)
                    {
                        _isValidHighValue = false;
                        return;
                    }
                }
                if (i < _billingRates.Count - 1)
                {
                    var next = _billingRates.ElementAtOrDefault(i + 1);
                    if (next is not null && next.High <= item.High)
                    {
                        _isValidHighValue = false;
                        return;
                    }
                    else
                    {
                        // The next band is moved so it starts one cent above the new High. The
                        // bands stay touching without overlapping.
                        next.Low = item.High.Value + (decimal)0.01;
                    }
                }

                _isValidHighValue = true;
                target.High = item.High;
            }
        }
        /// <summary>
        /// Called when an in-cell edit is committed. It finds the list entry by Id and checks and
        /// applies a changed High through HandleHighValueChanged. The other editable fields are
        /// always copied across, even when the High check failed. If no entry has the Id, no field
        /// is copied, and Model.Rates is still set to the list.
        /// </summary>
        private void HandleGridCellUpdate(GridCommandEventArgs args)
        {
            var item = args.Item as FeeScheduleTransactionTypeRateModel;
            var target = _billingRates.FirstOrDefault(w => w.Id == item.Id);
            if (target is not null)
            {
                if (item.High != target.High) HandleHighValueChanged(item, target);
                target.Low = item.Low;
                target.FlatAmount = item.FlatAmount;
                target.Per = item.Per;
                target.Rate = item.Rate;
                target.Over = item.Over;
            }

            // Points the model at the working list so the parent's model reflects the edit.
            Model.Rates = _billingRates;
        }

        private void HandleGridCellEdit(GridCommandEventArgs args)
        {
            var item = args.Item;
        }
    }
}
