/*
 * A Blazor page that loads the organization's account provisioning settings through the
 * "SystemConfigurationAPI" HTTP client, shows them in a Telerik form and writes them back. On init
 * it builds fixed policy and provider option lists, filters the status list, then fetches the
 * model into _data, which every bound field edits directly. BuildRenderTree lays out the form, and
 * RenderFormItems and RenderFormButtons fill its item and button slots. The Validate button sends
 * only the credentials to the Validate endpoint, while submit runs local checks, validates again
 * for provider 1, then PUTs the whole model. The IsSaving and IsValidating flags are shared by
 * rendering and both handlers, so controls are disabled while a request is running.
 */
using System.Linq.Expressions;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using Telerik.Blazor;
using WelreVio.Web.Shared.Framework;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using System.Security.Claims;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models;
namespace WelreVio.Sis.SystemConfiguration.Components
{
	[Route("/settings/config/0/accountprovisioning")]
	public class AccountProvisioning : ComponentBase
	{
		/// <summary>
		/// Both handlers report each outcome, success or error, through this cascaded component.
		/// </summary>
		[CascadingParameter] public NotificationComponent notifier { get; set; }
		/// <summary>
		/// When true, this disables both fieldsets, the switch and the combo boxes, and
		/// RenderFormButtons renders no buttons at all.
		/// </summary>
		[CascadingParameter] private bool isReadonly { get; set; }
		[Inject] private IStatusesService _statusService { get; set; } = null!;
		/// <summary>
		/// These start empty because the first render happens before the awaited init finishes, so
		/// the controls bind to empty data at first.
		/// </summary>
		private List<SelectOptionModel> _policyList { get; set; } = new ();
		private List<SelectOptionModel> _providersList { get; set; } = new();
		private List<StatusModel> _statusLists { get; set; } = new();
		[Inject] private IAccessTokenProvider TokenProvider { get; set; }
		[Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
		[Inject] private NavigationManager _navigationManager { get; set; }


		[Inject] IHttpClientFactory _httpClientFactory { get; set; } = null!;
		[Inject] private ILogger<Organization> Logger { get; set; } = null!;

		/// <summary>
		/// The initial empty instance gives that first render something to bind to.
		/// OnInitializedAsync then replaces it with the fetched model.
		/// </summary>
		private AccountProvisioningModel _data = new ();
		private bool IsSaving{get; set;}
		private bool IsValidating {get;set;}
		/// <summary>
		/// Gates the Validate button. For example, with provisioning enabled, provider 1, all three
		/// credential strings non-blank and no request running, it is true. Provider 0 or a blank
		/// tenant id makes it false.
		/// </summary>
		private bool IsReadyValidate => _data.EnableAccountProvisioning && !IsSaving && !IsValidating  && _data.ProviderId > 0 && !string.IsNullOrWhiteSpace(_data.ClientId) && !string.IsNullOrWhiteSpace(_data.ClientSecret)  && !string.IsNullOrWhiteSpace(_data.ClientTenantId);
		private int Provider { get; set; }

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "p-4");
			builder.OpenElement(2, "h4");
			builder.AddContent(3, (string)_loc["ACCOUNT_PROVISIONING"]);
			builder.CloseElement();

			builder.OpenElement(4, "div");
			builder.AddAttribute(5, "class", "subnav-content-body p-4");
			builder.OpenElement(6, "fieldset");
			// Blazor renders a bool attribute only when it is true and omits it when false, so the
			// fieldset is disabled only in read-only mode.
			builder.AddAttribute(7, "disabled", isReadonly);

			builder.OpenComponent<TelerikForm>(8);
			builder.AddAttribute(9, "Model", _data);
			builder.AddAttribute(10, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
			// Attribute validation runs first, and OnValidSubmit fires only when the model passes
			// it.
			builder.AddAttribute(11, "FormValidation", (RenderFragment)(validation =>
			{
				validation.OpenComponent<DataAnnotationsValidator>(0);
				validation.CloseComponent();
			}));
			builder.AddAttribute(12, "FormItems", (RenderFragment)RenderFormItems);
			builder.AddAttribute(13, "FormButtons", (RenderFragment)RenderFormButtons);
			builder.CloseComponent();

			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();

			// Defines the .hidden class that RenderFormItems uses to hide items by CSS instead of
			// removing them from the tree.
			builder.AddMarkupContent(14, "<style type=\"text/css\">\n\n\t.hidden {\n\t\tdisplay: none !important;\n\t}\n\n\t.k-label.k-form-label {\n\t\tfont-weight: bold;\n\t}\n</style>");
		}

		/// <summary>
		/// Hidden items stay in the render tree and keep their values. Only the CSS class changes,
		/// so switching the provider or the switch back shows what was entered before.
		/// </summary>
		private void RenderFormItems(RenderTreeBuilder builder)
		{
			var itemsEnabled = !IsSaving && !IsValidating;
			var provisioningClass = _data.EnableAccountProvisioning ? "" : "hidden";
			// Provider 1 is the only entry in _providersList, so the three credential items appear
			// only when that provider is chosen.
			var azureClass = _data.ProviderId == 1 ? "" : "hidden";

			builder.OpenElement(0, "fieldset");
			builder.AddAttribute(1, "disabled", isReadonly);

			builder.OpenComponent<FormItem>(2);
			builder.AddAttribute(3, "Field", "EnableAccountProvisioning");
			builder.AddAttribute(4, "LabelText", (string)_loc["ACCOUNT_PROVISIONING_ENABLE"]);
			builder.AddAttribute(5, "ColSpan", 2);
			builder.AddAttribute(6, "Enabled", itemsEnabled);
			builder.AddAttribute(7, "Template", (RenderFragment)(template =>
			{
				RenderLabel(template, 0, "EnableAccountProvisioning", _loc["ACCOUNT_PROVISIONING_ENABLE"]);
				template.OpenComponent<TelerikSwitch<bool>>(1);
				template.AddAttribute(2, "Id", "EnableAccountProvisioning");
				template.AddAttribute(3, "Enabled", !isReadonly);
				template.AddAttribute(4, "OnLabel", (string)_loc["YES"]);
				template.AddAttribute(5, "OffLabel", (string)_loc["NO"]);
				// The switch gets both OnChange and ValueChanged: ValueChanged stores the value,
				// and OnChange lets HandleOnChangeEnabled clear the dependent fields when the
				// switch is turned off.
				template.AddAttribute(6, "OnChange", EventCallback.Factory.Create<object>(this, value => HandleOnChangeEnabled((bool)value)));
				template.AddAttribute(7, "Value", _data.EnableAccountProvisioning);
				template.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _data.EnableAccountProvisioning = value));
				template.AddAttribute(9, "ValueExpression", (Expression<Func<bool>>)(() => _data.EnableAccountProvisioning));
				template.CloseComponent();
			}));
			builder.CloseComponent();

			// The sequence numbers keep rising across sibling FormItems. The lambdas build their
			// own fragments, so their numbers can restart at 0.
			builder.OpenComponent<FormItem>(8);
			builder.AddAttribute(9, "Field", "AccountNamePolicyId");
			builder.AddAttribute(10, "LabelText", (string)_loc["ACCOUNT_PROVISIONING_POLICY"]);
			builder.AddAttribute(11, "ColSpan", 2);
			builder.AddAttribute(12, "Class", provisioningClass);
			builder.AddAttribute(13, "Enabled", itemsEnabled);
			builder.AddAttribute(14, "Template", (RenderFragment)(template =>
			{
				RenderLabel(template, 0, "AccountNamePolicyId", _loc["ACCOUNT_PROVISIONING_POLICY"]);
				template.OpenComponent<TelerikRadioGroup<SelectOptionModel, int>>(1);
				template.AddAttribute(2, "Data", _policyList);
				template.AddAttribute(3, "Layout", RadioGroupLayout.Horizontal);
				template.AddAttribute(4, "TextField", "Name");
				template.AddAttribute(5, "ValueField", "Id");
				template.AddAttribute(6, "Value", _data.AccountNamePolicyId);
				template.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _data.AccountNamePolicyId = value));
				template.AddAttribute(8, "ValueExpression", (Expression<Func<int>>)(() => _data.AccountNamePolicyId));
				template.CloseComponent();
				RenderHelp(template, 9, _loc["ACCOUNT_PROVISIONING_POLICY_HELP"]);
			}));
			builder.CloseComponent();

			builder.OpenComponent<FormItem>(15);
			builder.AddAttribute(16, "Field", "ProvisionStatusId");
			builder.AddAttribute(17, "LabelText", (string)_loc["ACCOUNT_PROVISIONING_STATUS"]);
			builder.AddAttribute(18, "ColSpan", 2);
			builder.AddAttribute(19, "Class", provisioningClass);
			builder.AddAttribute(20, "Enabled", itemsEnabled);
			builder.AddAttribute(21, "Template", (RenderFragment)(template =>
			{
				RenderLabel(template, 0, "ProvisionStatusId", _loc["ACCOUNT_PROVISIONING_STATUS"]);
				template.OpenComponent<TelerikComboBox<StatusModel, int>>(1);
				template.AddAttribute(2, "Id", "ProvisionStatusId");
				template.AddAttribute(3, "Data", _statusLists);
				template.AddAttribute(4, "ValueField", "Id");
				template.AddAttribute(5, "TextField", "Name");
				template.AddAttribute(6, "Enabled", !isReadonly);
				template.AddAttribute(7, "Width", "100%");
				template.AddAttribute(8, "Value", _data.ProvisionStatusId);
				template.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _data.ProvisionStatusId = value));
				template.AddAttribute(10, "ValueExpression", (Expression<Func<int>>)(() => _data.ProvisionStatusId));
				template.CloseComponent();
				RenderHelp(template, 11, _loc["ACCOUNT_PROVISIONING_STATUS_HELP"]);
				// Two help texts share this template, each at its own sequence number so the diff
				// keeps them apart.
				RenderHelp(template, 12, _loc["ACCOUNT_PROVISIONING_PASSWORD_STRATEGY_HELP"]);
			}));
			builder.CloseComponent();

			builder.OpenComponent<FormItem>(22);
			builder.AddAttribute(23, "Field", "ProviderId");
			builder.AddAttribute(24, "LabelText", (string)_loc["ACCOUNT_PROVISIONING_PROVIDER"]);
			builder.AddAttribute(25, "ColSpan", 2);
			builder.AddAttribute(26, "Class", provisioningClass);
			builder.AddAttribute(27, "Enabled", itemsEnabled);
			builder.AddAttribute(28, "Template", (RenderFragment)(template =>
			{
				RenderLabel(template, 0, "ProviderId", _loc["ACCOUNT_PROVISIONING_PROVIDER"]);
				template.OpenComponent<TelerikComboBox<SelectOptionModel, int>>(1);
				template.AddAttribute(2, "Id", "ProviderId");
				template.AddAttribute(3, "Data", _providersList);
				template.AddAttribute(4, "ValueField", "Id");
				template.AddAttribute(5, "TextField", "Name");
				template.AddAttribute(6, "Enabled", !isReadonly);
				template.AddAttribute(7, "Width", "100%");
				template.AddAttribute(8, "Value", _data.ProviderId);
				template.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _data.ProviderId = value));
				template.AddAttribute(10, "ValueExpression", (Expression<Func<int>>)(() => _data.ProviderId));
				template.CloseComponent();
			}));
			builder.CloseComponent();

			// This item and the next have no Template, so the form renders its default editor for
			// the bound field.
			builder.OpenComponent<FormItem>(29);
			builder.AddAttribute(30, "Field", "ClientTenantId");
			builder.AddAttribute(31, "LabelText", (string)_loc["AD_CLIENT_TENANT"]);
			builder.AddAttribute(32, "Class", azureClass);
			builder.AddAttribute(33, "Enabled", itemsEnabled);
			builder.CloseComponent();

			builder.OpenComponent<FormItem>(34);
			builder.AddAttribute(35, "Field", "ClientId");
			builder.AddAttribute(36, "LabelText", (string)_loc["AD_CLIENT_ID"]);
			builder.AddAttribute(37, "Class", azureClass);
			builder.AddAttribute(38, "Enabled", itemsEnabled);
			builder.CloseComponent();

			builder.OpenComponent<FormItem>(39);
			builder.AddAttribute(40, "Field", "ClientSecret");
			builder.AddAttribute(41, "LabelText", (string)_loc["AD_CLIENT_SECRET"]);
			builder.AddAttribute(42, "Class", azureClass);
			builder.AddAttribute(43, "Enabled", itemsEnabled);
			builder.AddAttribute(44, "Template", (RenderFragment)(template =>
			{
				RenderLabel(template, 0, "ClientSecret", _loc["AD_CLIENT_SECRET"]);
				template.OpenComponent<TelerikTextBox>(1);
				template.AddAttribute(2, "Id", "ClientSecret");
				// Masks the secret as it is typed.
				template.AddAttribute(3, "Password", true);
				template.AddAttribute(4, "Value", _data.ClientSecret);
				template.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _data.ClientSecret = value));
				template.AddAttribute(6, "ValueExpression", (Expression<Func<string>>)(() => _data.ClientSecret));
				template.CloseComponent();
			}));
			builder.CloseComponent();

			builder.CloseElement();
		}

		/// <summary>
		/// Validate is a plain button so it never submits the form. Save is a submit button, which
		/// routes through validation into HandleValidSubmit.
		/// </summary>
		private void RenderFormButtons(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "float-left pt-1");
			if (!isReadonly)
			{
				builder.OpenComponent<TelerikButton>(2);
				// A rotating-arrow icon replaces the check while validation is running.
				builder.AddAttribute(3, "Icon", IsValidating ? FontIcon.ArrowRotateCw : FontIcon.Check);
				builder.AddAttribute(4, "Enabled", IsReadyValidate);
				builder.AddAttribute(5, "ThemeColor", "info");
				builder.AddAttribute(6, "ButtonType", ButtonType.Button);
				builder.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleValidateSettings));
				builder.AddAttribute(8, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)_loc["VALIDATE_SETTINGS"])));
				builder.CloseComponent();

				builder.OpenComponent<TelerikButton>(9);
				builder.AddAttribute(10, "Icon", IsSaving ? FontIcon.ArrowRotateCw : FontIcon.Save);
				builder.AddAttribute(11, "Enabled", !IsSaving && !IsValidating);
				builder.AddAttribute(12, "ThemeColor", "primary");
				builder.AddAttribute(13, "ButtonType", ButtonType.Submit);
				builder.AddAttribute(14, "Class", "ml-3");
				builder.AddAttribute(15, "ChildContent", (RenderFragment)(content =>
				{
					// The two branches use different sequence numbers so the diff treats SAVING
					// and SAVE as separate frames.
					if (IsSaving)
						content.AddContent(0, (string)_loc["SAVING"]);
					else
						content.AddContent(1, (string)_loc["SAVE"]);
				}));
				builder.CloseComponent();
			}
			builder.CloseElement();
		}

		private static void RenderLabel(RenderTreeBuilder builder, int sequence, string forId, string text)
		{
			// The region gives the label its own sequence space, so its inner numbers 0 to 3
			// cannot clash with the caller's numbering.
			builder.OpenRegion(sequence);
			builder.OpenElement(0, "label");
			builder.AddAttribute(1, "for", forId);
			builder.AddAttribute(2, "class", "k-label k-form-label");
			builder.AddContent(3, text);
			builder.CloseElement();
			builder.CloseRegion();
		}

		private static void RenderHelp(RenderTreeBuilder builder, int sequence, string text)
		{
			// The region isolates the sequence numbers, as in RenderLabel, so one template can
			// call this twice.
			builder.OpenRegion(sequence);
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "small pt-2");
			builder.AddContent(2, text);
			builder.CloseElement();
			builder.CloseRegion();
		}

		protected override async Task OnInitializedAsync()
		{
			
			// The ids 1 to 3 are what AccountNamePolicyId stores. HandleValidSubmit rejects 0, the
			// value left after the switch is turned off.
			_policyList = new List<SelectOptionModel>(){
				new (){Name= _loc["ACCOUNT_NAME_POLICY_FIRSTDOTLAST"], Id = 1},
				new (){Name= _loc["ACCOUNT_NAME_POLICY_FIRSTINITIALLAST"], Id = 2},
				new (){Name= _loc["ACCOUNT_NAME_POLICY_STUDENTIDENTIFIER"], Id = 3},
			};

			// Id 1 is the value that the credential items, the credential checks and the extra
			// validation step all test for.
			_providersList = new List<SelectOptionModel>(){
				new (){Name= _loc["AZURE_AD"], Id = 1},
			};

			var list = await _statusService.GetListAsync(true);
			// Keeps statuses with StatusTypeId from 35 to 50 inclusive. For example, 35 and 50 are
			// kept, and 34 and 51 are dropped.
			_statusLists = list.Where(x=>x.StatusTypeId >= 35 && x.StatusTypeId <= 50).ToList();

			// The client is disposed when the method ends, after the fetch has completed.
			using var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");
			_data = await client.GetFromJsonAsync<AccountProvisioningModel>("Organization/AccountProvisioning");
			
		}

		/// <summary>
		/// Runs only on the switch's change event. Turning it off resets the ids to 0 and the
		/// credentials to null, so no stale provider data is saved with provisioning off. Turning
		/// it back on starts from blank values that must be filled in again.
		/// </summary>
		private void HandleOnChangeEnabled(bool value) {
			if(!value) {
				_data.ProviderId = 0;
				_data.AccountNamePolicyId = 0;
				_data.ProvisionStatusId = 0;
				_data.ClientTenantId = null;
				_data.ClientId = null;
				_data.ClientSecret = null;
			}
		}

		/// <summary>
		/// The order is credential check, required-field check, set IsSaving, remote validation for
		/// provider 1, then save. The early returns come before IsSaving is set, so they need no
		/// reset, but the remote-validation failure path must clear the flag itself.
		/// </summary>
		private async Task HandleValidSubmit()
		{
			Logger.LogInformation("Saving Organization Changes");

			// When provisioning is off, HandleOnChangeEnabled has already set ProviderId to 0, so
			// this check is skipped.
			if(_data.ProviderId == 1) {
				if(string.IsNullOrWhiteSpace(_data.ClientSecret) || string.IsNullOrWhiteSpace(_data.ClientId) || string.IsNullOrWhiteSpace(_data.ClientTenantId)) {
					notifier.ShowError(_loc["AZURE_AD_MISSING_SETTINGS"]);
					return;
				}
			}

			if(_data.EnableAccountProvisioning) {
				// For example, with provisioning enabled, provider 1, policy 2 and status 0, this
				// shows SETTINGS_INVALID and nothing is sent.
				if(_data.ProviderId <= 0 || _data.ProvisionStatusId <= 0 || _data.AccountNamePolicyId <= 0) {
					notifier.ShowError(_loc["SETTINGS_INVALID"]);
					return;
				}
			}

			IsSaving = true;

			using var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");
			if(_data.ProviderId == 1) { 
				// The payload names the provider field Provider, not ProviderId, so it differs in
				// shape from the saved model.
				var validation = await client.PutAsJsonAsync("Organization/AccountProvisioning/Validate",new {
					Provider = _data.ProviderId,
						ClientId= _data.ClientId,
						ClientSecret = _data.ClientSecret,
						ClientTenantId = _data.ClientTenantId,
				});

				// A non-success status short-circuits before the body is read. Otherwise the body
				// must be exactly the text true, with no quotes, whitespace or other casing, to
				// count as valid.
				var data =  validation.IsSuccessStatusCode && await  validation.Content.ReadAsStringAsync() == "true";

				if(!data ) {
					var apiResponse = await validation.Content.ReadAsStringAsync();
					notifier.ShowError(_loc["SETTINGS_INVALID"]);
					IsSaving = false;
					return;
				}
			}

			// Sends the whole model, the client secret included, to the settings endpoint.
			var response = await client.PutAsJsonAsync("Organization/AccountProvisioning", _data);

			if (response.IsSuccessStatusCode)
				notifier.ShowSuccess(_loc["SETTINGS_SAVED"]);
			else
			{
				var apiResponse = await response.Content.ReadAsStringAsync();
				// The error shows the localized message together with the raw response body from
				// the API.
				notifier.ShowError(_loc["FAILED_TO_SAVE"], apiResponse);
			}

			IsSaving = false;
		}


		/// <summary>
		/// Checks and tests the credentials without saving anything. Unlike submit, it does not
		/// check the policy or status, since the button is already gated by IsReadyValidate.
		/// </summary>
		private async Task HandleValidateSettings()
		{
			Logger.LogInformation("Saving Organization Changes");

			if(_data.ProviderId == 1) {
				if(string.IsNullOrWhiteSpace(_data.ClientSecret) || string.IsNullOrWhiteSpace(_data.ClientId) || string.IsNullOrWhiteSpace(_data.ClientTenantId)) {
					notifier.ShowError(_loc["AZURE_AD_MISSING_SETTINGS"]);
					return;
				}
			}

			IsValidating = true;

			using var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");
			
			var response = await client.PutAsJsonAsync("Organization/AccountProvisioning/Validate",new {
					Provider = _data.ProviderId,
					ClientId= _data.ClientId,
					ClientSecret = _data.ClientSecret,
					ClientTenantId = _data.ClientTenantId,
				});

			// Uses the same exact true-text test as the validation step in HandleValidSubmit.
			var data =  response.IsSuccessStatusCode && await  response.Content.ReadAsStringAsync() == "true";

			if(data ) {
				notifier.ShowSuccess(_loc["SETTINGS_VALID"]);
			}
			else {
				var apiResponse = await response.Content.ReadAsStringAsync();
				notifier.ShowError(_loc["SETTINGS_INVALID"]);
			}

			IsValidating = false;
		}
	}
}
