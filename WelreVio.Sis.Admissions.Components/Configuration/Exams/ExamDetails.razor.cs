/*
 * A Blazor component that loads, edits and saves one exam, building its Telerik form, combo box,
 * radio group and module grid by hand in a render tree. On init it fetches exam types from the
 * "AdmissionsAPI" client, then either starts a new graded exam when id is 0 or loads the existing
 * one through the exams service and numbers its modules. The graded radio sets _entity.IsGraded,
 * which each render reads to show or hide the minimum score field and the modules grid. On a valid
 * submit the exam is added or updated, and the user is either sent up one level or shown the error
 * body.
 */
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

using System.Linq.Expressions;
using System.Net;
using System.Net.Http.Json;

using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;

using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.Admissions.Components.Configuration.Exams
{
	public class ExamDetails : ComponentBase
	{

		#region Injections
		[Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

		/// <summary>
		/// Route value: 0 means a new exam, and any other value is passed to GetAsync to load an
		/// existing one.
		/// </summary>
		[Parameter] public int id { get; set; }

		[Inject] private IHttpClientFactory _httpClientFactory { get; set; }
		[Inject] private IExamsService _entranceExamService { get; set; }
		[CascadingParameter] public NotificationComponent notifier { get; set; }
		[Inject] private NavigationManager _navigationManager {  get; set; }
		/// <summary>
		/// Cascaded flag that disables the fieldset and the exam type combo box, hides the grid's
		/// add button and adds a separate Close button.
		/// </summary>
		[CascadingParameter] private bool isReadonly { get; set; }
		private ExamEditModel _entity {  get; set; } = new ExamEditModel();
		private List<ReferenceItemModel> _examTypeList { get; set; } = new List<ReferenceItemModel>();
		/// <summary>
		/// Radio value where 1 means graded and 2 means pass/fail, matching the Ids in
		/// gradedOrPassFail. It stays in step with _entity.IsGraded through OnInitializedAsync and
		/// HandleGradedChange, and its default of 1 matches a new exam's IsGraded = true.
		/// </summary>
		private int _isGraded { get; set; } = 1;
		private List<SelectOptionModel> gradedOrPassFail { get; set; } = new();
		/// <summary>
		/// Counter for ViewModelId, starting at 0 and increased on every load and add, so rows stay
		/// distinct within this component's lifetime. For example, three loaded modules get 0, 1
		/// and 2, and the next added row gets 3.
		/// </summary>
		private int _detailId { get; set; } = new();
		/// <summary>
		/// Replaced by the instance captured in BuildRenderTree once the form renders.
		/// </summary>
		private TelerikForm _form { get; set; } = new TelerikForm();
		/// <summary>
		/// Shared by the form's Cancel button and the read-only Close button, and leaves without
		/// saving.
		/// </summary>
		private void OnClear()
		{
			_navigationManager.NavigateUpOneLevel();
		}

		#endregion

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "p-4");
			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "style", "height: calc(100vh - 8rem); overflow-y: auto;");
			builder.OpenElement(4, "fieldset");
			// A false value leaves out the attribute, while true disables every native input
			// inside the fieldset.
			builder.AddAttribute(5, "disabled", isReadonly);

			builder.OpenComponent<TelerikForm>(6);
			builder.AddAttribute(7, "Model", (object)_entity);
			builder.AddAttribute(8, "Columns", 1);
			builder.AddAttribute(9, "ColumnSpacing", "20px");
			// SaveItem runs only after the DataAnnotationsValidator given in FormValidation finds
			// no errors.
			builder.AddAttribute(10, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
			builder.AddAttribute(11, "FormValidation", (RenderFragment)(validation =>
			{
				validation.OpenComponent<DataAnnotationsValidator>(12);
				validation.CloseComponent();
				validation.OpenComponent<TelerikValidationSummary>(13);
				validation.CloseComponent();
			}));
			builder.AddAttribute(14, "FormItems", (RenderFragment)RenderFormItems);
			builder.AddAttribute(15, "FormButtons", (RenderFragment)(buttons =>
			{
				buttons.OpenComponent<FormButtonsComponent>(16);
				buttons.AddAttribute(17, "isReadonly", isReadonly);
				buttons.AddAttribute(18, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
				buttons.CloseComponent();
			}));
			builder.AddComponentReferenceCapture(19, form => _form = (TelerikForm)form);
			builder.CloseComponent();

			builder.CloseElement();

			// In read-only mode a Close button is added below the form, outside the disabled
			// fieldset.
			if (isReadonly)
			{
				builder.OpenElement(20, "div");
				builder.AddAttribute(21, "class", "pt-2");
				builder.OpenComponent<TelerikButton>(22);
				builder.AddAttribute(23, "ButtonType", ButtonType.Button);
				builder.AddAttribute(24, "Icon", (object)FontIcon.Cancel);
				builder.AddAttribute(25, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
				builder.AddAttribute(26, "ChildContent", (RenderFragment)(content => content.AddContent(27, _loc["CLOSE"].Value)));
				builder.CloseComponent();
				builder.CloseElement();
			}

			builder.CloseElement();
			builder.CloseElement();
		}

		private void RenderFormItems(RenderTreeBuilder builder)
		{
			builder.OpenComponent<FormGroup>(0);
			builder.AddAttribute(1, "LabelText", _loc["EXAM_CONFIGURATION"].Value);
			builder.AddAttribute(2, "Columns", 2);
			builder.AddAttribute(3, "ColumnSpacing", "20px");
			builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderExamConfiguration);
			builder.CloseComponent();

			// Checked on each render, so switching the radio to pass/fail hides the modules grid
			// at once.
			if (_entity.IsGraded)
			{
				builder.OpenComponent<FormGroup>(5);
				builder.AddAttribute(6, "LabelText", _loc["EXAM_MODULES"].Value);
				builder.AddAttribute(7, "ChildContent", (RenderFragment)(group =>
				{
					group.OpenComponent<FormItem>(0);
					group.AddAttribute(1, "Template", (RenderFragment)RenderExamModules);
					group.CloseComponent();
				}));
				builder.CloseComponent();
			}

			builder.OpenComponent<FormItem>(8);
			builder.AddAttribute(9, "Field", "IsActive");
			builder.AddAttribute(10, "LabelText", _loc["ENABLED"].Value);
			builder.AddAttribute(11, "Template", (RenderFragment)(template =>
			{
				template.OpenElement(0, "label");
				template.AddContent(1, _loc["IS_THIS_ITEM_ACTIVE"].Value);
				template.CloseElement();
				template.OpenComponent<ActiveItemSwitch<ExamEditModel>>(2);
				template.AddAttribute(3, "Item", _entity);
				// The switch hands back an ExamEditModel, and _entity is replaced with that
				// instance.
				template.AddAttribute(4, "ItemChanged", EventCallback.Factory.Create<ExamEditModel>(this, value => _entity = value));
				template.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void RenderExamConfiguration(RenderTreeBuilder builder)
		{
			builder.OpenComponent<FormItem>(0);
			builder.AddAttribute(1, "Field", "Name");
			builder.CloseComponent();

			builder.OpenComponent<FormItem>(2);
			builder.AddAttribute(3, "Field", "Code");
			builder.CloseComponent();

			builder.OpenComponent<FormItem>(4);
			builder.AddAttribute(5, "Field", "ExamTypeId");
			builder.AddAttribute(6, "Template", (RenderFragment)(template =>
			{
				template.OpenComponent<SetupLabel>(0);
				template.AddAttribute(1, "For", "ExamTypeId");
				template.AddAttribute(2, "Route", "/settings/config/0/admissions/examtypes");
				template.AddAttribute(3, "Name", $"{_loc["EXAM_TYPE"]}");
				template.CloseComponent();

				// Since the markup is built by hand, two-way binding needs Value, ValueChanged and
				// ValueExpression set explicitly. ValueExpression lets the form tie validation
				// messages to ExamTypeId.
				template.OpenComponent<TelerikComboBox<ReferenceItemModel, int>>(4);
				template.AddAttribute(5, "Data", (IEnumerable<ReferenceItemModel>)_examTypeList);
				template.AddAttribute(6, "Id", "ExamTypeId");
				template.AddAttribute(7, "TextField", "Name");
				template.AddAttribute(8, "ValueField", "Id");
				template.AddAttribute(9, "Width", "100%");
				template.AddAttribute(10, "Enabled", !isReadonly);
				template.AddAttribute(11, "Value", _entity.ExamTypeId);
				template.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _entity.ExamTypeId = value));
				template.AddAttribute(13, "ValueExpression", (Expression<Func<int>>)(() => _entity.ExamTypeId));
				template.CloseComponent();
			}));
			builder.CloseComponent();

			builder.OpenComponent<FormItem>(7);
			builder.AddAttribute(8, "Field", "AttemptsAllowed");
			builder.AddAttribute(9, "LabelText", _loc["ATTEMPTS_ALLOWED"].Value);
			builder.CloseComponent();

			builder.OpenComponent<FormItem>(10);
			builder.AddAttribute(11, "Template", (RenderFragment)(template =>
			{
				template.OpenElement(0, "label");
				template.AddAttribute(1, "class", "k-label k-form-label");
				template.AddContent(2, _loc["GRADED"].Value);
				template.CloseElement();

				// ValueChanged keeps _isGraded in sync, while OnChange calls HandleGradedChange,
				// which updates the model flag that controls the other fields.
				template.OpenComponent<TelerikRadioGroup<SelectOptionModel, int>>(3);
				template.AddAttribute(4, "Layout", RadioGroupLayout.Horizontal);
				template.AddAttribute(5, "Data", (IEnumerable<SelectOptionModel>)gradedOrPassFail);
				template.AddAttribute(6, "TextField", "Name");
				template.AddAttribute(7, "OnChange", EventCallback.Factory.Create<object>(this, HandleGradedChange));
				template.AddAttribute(8, "ValueField", "Id");
				template.AddAttribute(9, "Value", _isGraded);
				template.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _isGraded = value));
				template.AddAttribute(11, "ValueExpression", (Expression<Func<int>>)(() => _isGraded));
				template.CloseComponent();
			}));
			builder.CloseComponent();

			// The minimum score field is offered only for graded exams, and SaveItem nulls it for
			// pass/fail ones.
			if (_entity.IsGraded)
			{
				builder.OpenComponent<FormItem>(12);
				builder.AddAttribute(13, "Field", "MinimumPercentage");
				builder.AddAttribute(14, "LabelText", _loc["MINIMUM_SCORE"].Value);
				builder.CloseComponent();
			}
		}

		private void RenderExamModules(RenderTreeBuilder builder)
		{
			builder.OpenComponent<TelerikGrid<ExamModuleEditModel>>(0);
			// Bound to the entity's module list. HandleAddNewClick assigns a new list, so the grid
			// gets a new reference after each add.
			builder.AddAttribute(1, "Data", (IEnumerable<ExamModuleEditModel>)_entity.ExamModules);
			builder.AddAttribute(2, "Pageable", true);
			builder.AddAttribute(3, "Sortable", true);
			builder.AddAttribute(4, "Resizable", true);
			builder.AddAttribute(5, "Reorderable", true);
			builder.AddAttribute(6, "SelectionMode", GridSelectionMode.Single);
			// With in-cell editing, each committed cell edit raises OnUpdate, and UpdateDetailItem
			// copies the values back onto the matching module.
			builder.AddAttribute(7, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, UpdateDetailItem));
			builder.AddAttribute(8, "EditMode", GridEditMode.Incell);
			builder.AddAttribute(9, "FilterMode", GridFilterMode.FilterMenu);
			builder.AddAttribute(10, "GridExport", (RenderFragment)(export =>
			{
				export.OpenComponent<GridExcelExport>(0);
				export.AddAttribute(1, "FileName", "exam-modules-export");
				export.AddAttribute(2, "AllPages", true);
				export.CloseComponent();
			}));
			builder.AddAttribute(11, "GridToolBarTemplate", (RenderFragment)(toolbar =>
			{
				// Only adding is hidden in read-only mode. Excel export and search stay available.
				if (!isReadonly)
				{
					toolbar.OpenComponent<GridCommandButton>(0);
					toolbar.AddAttribute(1, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddNewClick));
					toolbar.AddAttribute(2, "Icon", (object)FontIcon.Plus);
					toolbar.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(4, _loc["ADDNEW"].Value)));
					toolbar.CloseComponent();
				}
				toolbar.AddMarkupContent(5, "<span class=\"k-toolbar-spacer\"></span>");
				toolbar.OpenComponent<GridCommandButton>(6);
				toolbar.AddAttribute(7, "Command", "ExcelExport");
				toolbar.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
				{
					content.OpenElement(0, "i");
					content.AddAttribute(1, "title", _loc["EXPORT_TO_EXCEL"].Value);
					content.AddAttribute(2, "style", "color: green;");
					content.AddAttribute(3, "class", "far fa-file-excel");
					content.CloseElement();
				}));
				toolbar.CloseComponent();
				toolbar.OpenComponent<GridSearchBox>(9);
				toolbar.CloseComponent();
			}));
			builder.AddAttribute(12, "GridColumns", (RenderFragment)(columns =>
			{
				columns.OpenComponent<GridColumn>(0);
				columns.AddAttribute(1, "Field", "Name");
				columns.AddAttribute(2, "Title", _loc["MODULE_NAME"].Value);
				columns.CloseComponent();

				columns.OpenComponent<GridColumn>(3);
				columns.AddAttribute(4, "Field", "TotalQuestions");
				columns.AddAttribute(5, "Title", _loc["TOTAL_QUESTIONS"].Value);
				columns.CloseComponent();

				columns.OpenComponent<GridColumn>(6);
				columns.AddAttribute(7, "Field", "MinimumPercentage");
				columns.AddAttribute(8, "Title", _loc["MINIMUM_SCORE"].Value);
				columns.CloseComponent();

				columns.OpenComponent<GridColumn>(9);
				columns.AddAttribute(10, "Field", "Weight");
				columns.AddAttribute(11, "Title", _loc["WEIGHT"].Value);
				columns.CloseComponent();
			}));
			builder.CloseComponent();
		}

		protected override async Task OnInitializedAsync()
		{
			// Ids 1 and 2 are the values HandleGradedChange and _isGraded use for graded and
			// pass/fail.
			gradedOrPassFail = new List<SelectOptionModel>
			{
				new SelectOptionModel{ Name = _loc["GRADED"], Id = 1 },
				new SelectOptionModel{ Name = _loc["PASS_FAIL"], Id = 2 }
			};

			HttpClient client = _httpClientFactory.CreateClient("AdmissionsAPI");
			// Exam types load before the entity, so the combo box has its data on the first full
			// render. GetFromJsonAsync throws on a non-success status.
			_examTypeList = await client.GetFromJsonAsync<List<ReferenceItemModel>>("ReferenceTypes/ExamTypes");
			// A new exam starts as graded, so the minimum score field and the modules grid show by
			// default.
			if (id == 0)
			{
				_entity = new ExamEditModel
				{
					IsGraded = true
				};
			}
			else
			{
				_entity = await _entranceExamService.GetAsync(id);
				if (_entity.IsGraded)
				{
					_isGraded = 1;
				}
				else
				{
					_isGraded = 2;
				}
				// Loaded modules get view ids here because UpdateDetailItem finds rows by
				// ViewModelId rather than by database id.
				foreach (var detail in _entity.ExamModules)
				{
					detail.ViewModelId = _detailId++;
				}
			}
		}

		private void UpdateDetailItem(GridCommandEventArgs args)
		{
			// The event item carries the edited values. The row is located by ViewModelId and its
			// four editable fields are copied over, and if no row matches, nothing changes.
			var updatedItem = args.Item as ExamModuleEditModel;
			var item = _entity.ExamModules?.FirstOrDefault(w => w.ViewModelId == updatedItem.ViewModelId);
			if (item is not null)
			{
				item.Name = updatedItem.Name;
				item.TotalQuestions = updatedItem.TotalQuestions;
				item.MinimumPercentage = updatedItem.MinimumPercentage;
				item.Weight = updatedItem.Weight;
			}
		}


		private void HandleAddNewClick()
		{
			// Copies the modules, appends a row with the next view id, and assigns a fresh list so
			// the grid sees a new reference. ExamId is the current entity's Id, which is 0 for an
			// exam not yet saved.
			var stock = _entity.ExamModules?.ToList();
			stock.Add(new ExamModuleEditModel { ExamId = _entity.Id, ViewModelId = _detailId++ });
			_entity.ExamModules = stock.ToArray().ToList();
		}

		private async Task SaveItem()
		{
			// A pass/fail exam is saved with no minimum percentage and an empty module list, even
			// if modules were entered while it was graded.
			if (!_entity.IsGraded)
			{
				_entity.MinimumPercentage = null;
				_entity.ExamModules = new List<ExamModuleEditModel>();
			}
			HttpResponseMessage response;
			// An Id above 0 means the exam already exists and is updated. Otherwise it is added.
			if (_entity.Id > 0)
			{
				response = await _entranceExamService.UpdateAsync(_entity);
			}
			else
			{
				response = await _entranceExamService.AddAsync(_entity);
			}
			// Only 200 and 201 count as success. Any other status, including other 2xx codes,
			// shows the response body as the error detail.
			if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
			{
				notifier.ShowSuccess(_loc["ENTRANCE_EXAM_SAVED"]);
				_navigationManager.NavigateUpOneLevel();
			}
			else
			{
				string validationMessages = await response.Content.ReadAsStringAsync();
				notifier.ShowError($"{_loc["SAVE_FAILED"]}", validationMessages);
			}
		}

		/// <summary>
		/// A null value is ignored. 1 marks the exam as graded, and any other number marks it
		/// pass/fail, with Convert.ToInt32 unboxing the radio's int value.
		/// </summary>
		private void HandleGradedChange(object value)
		{
			if (value is not null)
			{
				int gradedValue = Convert.ToInt32(value);

				if (gradedValue == 1)
				{
					_entity.IsGraded = true;
				}
				else
				{
					_entity.IsGraded = false;
				}
			}
		}
	}
}
