/*
 * Renders a Telerik form around a loosely typed model object, with data-annotation validation, no
 * form fields and one localized submit button. On a valid submit it sends the model to the parent
 * as a JSON string. At initialization, a saved record with stored JSON replaces the empty model
 * with that deserialized content and relabels the button.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent;
using WelreVio.Sis.WebApp.Shared;
namespace WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess.Factory.TaxStudentProcessForm;

public class TemplateProcessFrom : ComponentBase
{
	/// <summary>
	/// Injecting SharedResourceStrings for shared multi-language translation
	/// </summary>
	[Inject]
	IStringLocalizer<SharedResourceStrings> _loc { get; set; }

	[Parameter]
	public string TaxType { get; set; }

	[Parameter]
	public TaxStudentProcessModel TaxProcessEntity { get; set; } = new();

	[Parameter]
	public EventCallback<string> EventCallbackSubmitProcess { get; set; }

	[Parameter]
	public bool IsReadOnly { get; set; } = false;

	public string SaveButtonLabel { get; set; } = "Save";


	/// <summary>
	/// Starts as an empty object and becomes the JsonElement that Deserialize&lt;dynamic&gt;
	/// produces when a stored record is loaded.
	/// </summary>
	public object _entity { get; set; } = new();

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<TelerikForm>(0);
		builder.AddComponentParameter(1, "Model", _entity);
		builder.AddComponentParameter(2, "Columns", 1);
		builder.AddComponentParameter(3, "ColumnSpacing", "20px");
		// Telerik calls this only after validation passes; the EditContext argument is ignored.
		builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(HandleSubmitProcess)));
		builder.AddAttribute(5, "FormValidation", (RenderFragment)(validation =>
		{
			validation.OpenComponent<DataAnnotationsValidator>(6);
			validation.CloseComponent();
			validation.AddMarkupContent(7, "\n        ");
			validation.OpenComponent<TelerikValidationSummary>(8);
			validation.CloseComponent();
		}));
		builder.AddAttribute(9, "FormItems", (RenderFragment)(items => { }));
		builder.AddAttribute(10, "FormButtons", (RenderFragment)(buttons =>
		{
			buttons.OpenComponent<TelerikButton>(11);
			// When IsReadOnly is set the button is disabled, so the UI cannot start a submit.
			buttons.AddComponentParameter(12, "Enabled", !IsReadOnly);
			buttons.AddComponentParameter(13, "ThemeColor", "primary");
			buttons.AddComponentParameter(14, "ButtonType", ButtonType.Submit);
			buttons.AddAttribute(15, "ChildContent", (RenderFragment)(content =>
			{
				// SaveButtonLabel is a resource key, so "Save" or "Update" shows in the current
				// language.
				content.AddContent(16, _loc[SaveButtonLabel].Value);
			}));
			buttons.CloseComponent();
		}));
		builder.CloseComponent();
	}

	protected override void OnInitialized()
	{
		// A zero Id counts as a new record, so the model stays empty and the label stays "Save".
		if (TaxProcessEntity.Id != 0 && TaxProcessEntity.TaxProcessInformationJson != null)
		{
			_entity = System.Text.Json.JsonSerializer.Deserialize<dynamic>(TaxProcessEntity.TaxProcessInformationJson);
			SaveButtonLabel = "Update";
		}

		StateHasChanged();

	}

	public async Task HandleSubmitProcess()
	{
		// A loaded JsonElement serializes back to its stored JSON; an untouched empty object
		// yields "{}".
		var jsonString = System.Text.Json.JsonSerializer.Serialize(_entity);
		await EventCallbackSubmitProcess.InvokeAsync(jsonString);
	}

}
