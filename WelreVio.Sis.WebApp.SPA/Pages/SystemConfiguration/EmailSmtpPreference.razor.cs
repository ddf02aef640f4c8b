/*
 * Loads the integration section whose code is "smtp" and shows its settings in a Telerik form. The
 * preference with the same code supplies the fields: built-in ones such as host, port and
 * password, plus user-defined name/value pairs. The view is built by hand with RenderTreeBuilder.
 * BuildRenderTree wraps a card around the form, whose items and buttons come from RenderFormItems
 * and RenderFormButtons; those draw each field through shared label and text-box templates. Inputs
 * write straight into the field objects taken from the preference's CustomFields, so saving sends
 * the whole preferences list back through the service. A separate button posts the current SMTP
 * values to a communications API to test them.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.SPA.AppConstants;
using WelreVio.Web.Shared.Extensions;
using WelreVio.Web.Shared.Framework;
using WelreVio.Web.Shared.Utility;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.SystemConfiguration
{
	/// <summary>
	/// Routable page; the route segment must parse as an int before it binds to InstitutionId.
	/// </summary>
	[Route("/settings/config/{InstitutionId:int}/integration/email/smtp")]
	public class EmailSmtpPreference : ComponentBase
	{
		[Parameter]
		public int InstitutionId { get; set; }
		[Inject] private IHttpClientFactory httpClientFactory { get; set; }
		/// <summary>
		/// When true, this disables the whole fieldset of inputs and is passed on to the shared
		/// form buttons.
		/// </summary>
		[CascadingParameter] private bool isReadonly { get; set; }
		[Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
		[Inject] private Microsoft.AspNetCore.Components.NavigationManager _navigationManager { get; set; }
		/// <summary>
		/// Used to report the outcome of saving and of validating the settings.
		/// </summary>
		[CascadingParameter] public NotificationComponent? notifier { get; set; }
		[Inject] private IIntegrationSectionsService _service { get; set; }

		/// <summary>
		/// Selects both the section to load and, within it, the preference whose fields are edited.
		/// </summary>
		private string code = "smtp";

		/// <summary>
		/// Id of the preference flagged IsDefault, or 0 when none is; it is sent along with every
		/// save.
		/// </summary>
		private int _defaultPreferenceId { get; set; } = 0;
		private int _configId { get; set; } = 0;
		/// <summary>
		/// Counts down so each user-defined field added in this session gets its own id below zero:
		/// the first is -1, the next -2.
		/// </summary>
		private int _nextId = -1;
		private int _columns { get; set; } = 4;

		private string? _title { get; set; }

		private IntegrationSectionModel _section { get; set; } = new IntegrationSectionModel();
		private List<IntegrationPreferenceModel> _preferences { get; set; } = new();
		private List<IntegrationPreferenceCustomFieldModel> _selectedFields { get; set; } = new();
		private List<IntegrationPreferenceCustomFieldModel> _userDefinedFields { get; set; } = new();

		/// <summary>
		/// Maps the "authenticate" field's string value to the bool the switch needs. Only the
		/// exact text "true" reads as true. If no such field exists, it reads false and setting it
		/// does nothing.
		/// </summary>
		private bool isAuthenticate
		{
			get => _selectedFields.FirstOrDefault(x => x.FieldCode == "authenticate")?.FieldValue == "true";
			set
			{
				var match = _selectedFields.FirstOrDefault(x => x.FieldCode == "authenticate");
				if (match is not null)
				{
					match.FieldValue = value ? "true" : "false";
				}
			}
		}

		/// <summary>
		/// The combo box shows Name but stores Code in the ssl field's value.
		/// </summary>
		private readonly SelectOptionModel[] _sslOptions = new List<SelectOptionModel>
		{
			new SelectOptionModel
			{
				Name = "None",
				Code = "none"
			},
			new SelectOptionModel
			{
				Name = "SSL",
				Code = "ssl"
			},
			new SelectOptionModel
			{
				Name = "TLS",
				Code = "tls"
			}
		}.ToArray();

		/// <summary>
		/// Builds the page: a card whose header shows the first preference's name followed by the
		/// localized INTEGRATION text, and whose body holds the form. A valid submit runs
		/// HandlePreferencesFormCommit.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// The pt-row class pads the delete-icon column so the icon lines up with the labelled
			// text boxes beside it.
			builder.AddMarkupContent(0, "<style>\n\t.pt-row {\n\t\tpadding-top: 2.5rem !important;\n\t}\n</style>\n\n");
			builder.OpenElement(1, "div");
			builder.AddAttribute(2, "class", "p-4");
			builder.AddAttribute(3, "style", "height: calc(100vh - 6rem); overflow-y: scroll; scroll-behavior: auto;");
			builder.OpenComponent<TelerikCard>(4);
			builder.AddAttribute(5, "ChildContent", (RenderFragment)(card =>
			{
				card.OpenComponent<CardHeader>(0);
				card.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
				{
					header.OpenElement(0, "span");
					header.AddAttribute(1, "class", "h5");
					header.AddContent(2, _title);
					header.AddContent(3, " ");
					header.AddContent(4, _loc["INTEGRATION"].Value);
					header.CloseElement();
				}));
				card.CloseComponent();
				card.AddMarkupContent(2, "\n\t\t");
				card.OpenComponent<CardBody>(3);
				card.AddAttribute(4, "ChildContent", (RenderFragment)(body =>
				{
					body.OpenComponent<TelerikForm>(0);
					// The form's model is the preferences list. Each input binds to its own field
					// object through its Value/ValueChanged pair rather than through this model.
					body.AddAttribute(1, "Model", (object)_preferences);
					body.AddAttribute(2, "ColumnSpacing", "20px");
					body.AddAttribute(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandlePreferencesFormCommit));
					body.AddAttribute(4, "FormItems", (RenderFragment)RenderFormItems);
					body.AddAttribute(5, "FormButtons", (RenderFragment)RenderFormButtons);
					body.CloseComponent();
				}));
				card.CloseComponent();
			}));
			builder.CloseComponent();
			builder.CloseElement();
			builder.AddMarkupContent(6, "\n\n");
			// The hidden class hides the username and password items while authentication is off.
			builder.AddMarkupContent(7, "<style type=\"text/css\">\n\n\t.hidden {\n\t\tdisplay: none !important;\n\t}\n</style>");
		}

		/// <summary>
		/// Wraps both field groups in one fieldset, so read-only mode disables every input at once.
		/// </summary>
		private void RenderFormItems(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "fieldset");
			builder.AddAttribute(1, "disabled", isReadonly);

			builder.OpenComponent<FormGroup>(2);
			builder.AddAttribute(3, "LabelText", _loc["INTEGRATION_FIELDS"].Value);
			builder.AddAttribute(4, "Columns", 1);
			builder.AddAttribute(5, "ColumnSpacing", "20px");
			builder.AddAttribute(6, "ChildContent", (RenderFragment)RenderSystemFields);
			builder.CloseComponent();

			builder.AddMarkupContent(7, "\n\t\t\t\t\t\t");

			builder.OpenComponent<FormGroup>(8);
			builder.AddAttribute(9, "LabelText", _loc["USER_DEFINED_FIELDS"].Value);
			builder.AddAttribute(10, "Columns", 7);
			builder.AddAttribute(11, "ColumnSpacing", "20px");
			builder.AddAttribute(12, "ChildContent", (RenderFragment)RenderUserDefinedFields);
			builder.CloseComponent();

			builder.CloseElement();
		}

		/// <summary>
		/// Draws the built-in fields in a fixed order: host, port, from, ssl, authenticate,
		/// username, password. Each appears only if a field with that code exists; fields with any
		/// other code are not shown.
		/// </summary>
		private void RenderSystemFields(RenderTreeBuilder builder)
		{
			// With no built-in fields at all, a single "no options" label stands in for the whole
			// group.
			if (_selectedFields.Count == 0)
			{
				builder.OpenComponent<FormItem>(0);
				builder.AddAttribute(1, "Template", NoOptionsTemplate());
				builder.CloseComponent();
				return;
			}

			var hostField = _selectedFields.FirstOrDefault(x => x.FieldCode == "host");
			if (hostField is not null)
			{
				builder.OpenComponent<FormItem>(2);
				builder.AddAttribute(3, "Template", TextFieldTemplate(hostField));
				builder.CloseComponent();
			}

			var portField = _selectedFields.FirstOrDefault(x => x.FieldCode == "port");
			if (portField is not null)
			{
				builder.OpenComponent<FormItem>(4);
				builder.AddAttribute(5, "Template", TextFieldTemplate(portField));
				builder.CloseComponent();
			}

			var fromField = _selectedFields.FirstOrDefault(x => x.FieldCode == "from");
			if (fromField is not null)
			{
				builder.OpenComponent<FormItem>(6);
				builder.AddAttribute(7, "Template", TextFieldTemplate(fromField));
				builder.CloseComponent();
			}

			var sslField = _selectedFields.FirstOrDefault(x => x.FieldCode == "ssl");
			if (sslField is not null)
			{
				builder.OpenComponent<FormItem>(8);
				builder.AddAttribute(9, "Template", (RenderFragment)(template =>
				{
					RenderFieldLabel(template, sslField);
					template.OpenComponent<TelerikComboBox<SelectOptionModel, string>>(10);
					template.AddAttribute(11, "Data", _sslOptions);
					template.AddAttribute(12, "Placeholder", _loc["PICK_THE_SECURITY_LEVEL"].Value);
					template.AddAttribute(13, "Width", "100%");
					template.AddAttribute(14, "TextField", "Name");
					template.AddAttribute(15, "ValueField", "Code");
					template.AddAttribute(16, "Value", sslField.FieldValue);
					// Picking an option writes its Code into the field; choosing TLS, for example,
					// stores "tls".
					template.AddAttribute(17, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { sslField.FieldValue = value; }));
					template.AddAttribute(18, "ValueExpression", (Expression<Func<string>>)(() => sslField.FieldValue));
					template.CloseComponent();
				}));
				builder.CloseComponent();
			}

			var authenticateField = _selectedFields.FirstOrDefault(x => x.FieldCode == "authenticate");
			if (authenticateField is not null)
			{
				builder.OpenComponent<FormItem>(10);
				builder.AddAttribute(11, "Template", (RenderFragment)(template =>
				{
					RenderFieldLabel(template, authenticateField);
					template.OpenComponent<TelerikSwitch<bool>>(10);
					template.AddAttribute(11, "Id", authenticateField.FieldCode);
					template.AddAttribute(12, "OnLabel", _loc["YES"].Value);
					template.AddAttribute(13, "OffLabel", _loc["NO"].Value);
					template.AddAttribute(14, "Value", isAuthenticate);
					// Changing the switch writes "true" or "false" into the authenticate field
					// through isAuthenticate. The callback is tied to this component, so the page
					// re-renders and the username and password visibility follows.
					template.AddAttribute(15, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { isAuthenticate = value; }));
					template.AddAttribute(16, "ValueExpression", (Expression<Func<bool>>)(() => isAuthenticate));
					template.CloseComponent();
				}));
				builder.CloseComponent();
			}

			var usernameField = _selectedFields.FirstOrDefault(x => x.FieldCode == "username");
			if (usernameField is not null)
			{
				builder.OpenComponent<FormItem>(12);
				// Shown only when the authenticate field exists and holds "true"; otherwise the
				// item is kept in the form but hidden.
				builder.AddAttribute(13, "Class", authenticateField?.FieldValue == "true" ? "" : "hidden");
				builder.AddAttribute(14, "Template", TextFieldTemplate(usernameField));
				builder.CloseComponent();
			}

			var passwordField = _selectedFields.FirstOrDefault(x => x.FieldCode == "password");
			if (passwordField is not null)
			{
				builder.OpenComponent<FormItem>(15);
				builder.AddAttribute(16, "Class", authenticateField?.FieldValue == "true" ? "" : "hidden");
				// The second argument makes the text box mask its input.
				builder.AddAttribute(17, "Template", TextFieldTemplate(passwordField, true));
				builder.CloseComponent();
			}
		}

		/// <summary>
		/// Each user-defined field takes three items spanning 3, 3 and 1 columns, which fills the
		/// group's 7 columns with one row per field.
		/// </summary>
		private void RenderUserDefinedFields(RenderTreeBuilder builder)
		{
			// With no user-defined fields, one label spanning all 7 columns stands in.
			if (_userDefinedFields.Count == 0)
			{
				builder.OpenComponent<FormItem>(0);
				builder.AddAttribute(1, "ColSpan", 7);
				builder.AddAttribute(2, "Template", NoOptionsTemplate());
				builder.CloseComponent();
				return;
			}

			foreach (var field in _userDefinedFields)
			{
				builder.OpenComponent<FormItem>(3);
				builder.AddAttribute(4, "ColSpan", 3);
				builder.AddAttribute(5, "Template", (RenderFragment)(template =>
				{
					template.OpenElement(0, "label");
					template.AddAttribute(1, "class", "k-label k-form-label");
					template.AddContent(2, _loc["NAME"].Value);
					template.CloseElement();
					template.AddMarkupContent(3, "\n\t\t\t\t\t\t\t\t\t\t\t");
					template.OpenComponent<TelerikTextBox>(4);
					template.AddAttribute(5, "Value", field.FieldName);
					template.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { field.FieldName = value; }));
					template.AddAttribute(7, "ValueExpression", (Expression<Func<string>>)(() => field.FieldName));
					template.CloseComponent();
				}));
				builder.CloseComponent();

				builder.AddMarkupContent(6, "\n\t\t\t\t\t\t\t\t\t");

				builder.OpenComponent<FormItem>(7);
				builder.AddAttribute(8, "ColSpan", 3);
				builder.AddAttribute(9, "Template", (RenderFragment)(template =>
				{
					template.OpenElement(0, "label");
					template.AddAttribute(1, "class", "k-label k-form-label");
					template.AddContent(2, _loc["VALUE"].Value);
					template.CloseElement();
					template.AddMarkupContent(3, "\n\t\t\t\t\t\t\t\t\t\t\t");
					template.OpenComponent<TelerikTextBox>(4);
					template.AddAttribute(5, "Value", field.FieldValue);
					template.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { field.FieldValue = value; }));
					template.AddAttribute(7, "ValueExpression", (Expression<Func<string>>)(() => field.FieldValue));
					template.CloseComponent();
				}));
				builder.CloseComponent();

				builder.AddMarkupContent(10, "\n\t\t\t\t\t\t\t\t\t");

				builder.OpenComponent<FormItem>(11);
				builder.AddAttribute(12, "ColSpan", 1);
				builder.AddAttribute(13, "Class", "pt-row");
				builder.AddAttribute(14, "Template", (RenderFragment)(template =>
				{
					template.OpenElement(0, "span");
					template.AddAttribute(1, "style", "cursor: pointer");
					// Clicking the trash icon removes this field from both the local list and the
					// matching preference.
					template.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRange(field)));
					template.AddMarkupContent(3, "<i title=\"Delete\" class=\"fas fa-trash\"></i>");
					template.CloseElement();
				}));
				builder.CloseComponent();
			}
		}

		/// <summary>
		/// The add button appears only when the matching preference has a nonzero id, because new
		/// fields take that id as their PreferenceId.
		/// </summary>
		private void RenderFormButtons(RenderTreeBuilder builder)
		{
			if (_configId != 0)
			{
				builder.OpenComponent<TelerikButton>(0);
				// Button type Button keeps this click from submitting the form.
				builder.AddAttribute(1, "ButtonType", ButtonType.Button);
				builder.AddAttribute(2, "ThemeColor", "primary");
				builder.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAddUserDefinedFieldClick));
				builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
				{
					content.AddContent(0, _loc["ADD_USER_DEFINED_FIELD"].Value);
				}));
				builder.CloseComponent();
			}

			builder.OpenComponent<TelerikButton>(5);
			builder.AddAttribute(6, "ButtonType", ButtonType.Button);
			builder.AddAttribute(7, "ThemeColor", "primary");
			builder.AddAttribute(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleValidateSettingsClick));
			builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
			{
				content.AddContent(0, _loc["VALIDATE_SETTINGS"].Value);
			}));
			builder.CloseComponent();

			builder.AddMarkupContent(10, "\n\t\t\t\t\t");

			builder.OpenComponent<FormButtonsComponent>(11);
			builder.AddAttribute(12, "isReadonly", isReadonly);
			// Cancel leaves the page without saving.
			builder.AddAttribute(13, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
			builder.CloseComponent();
		}

		/// <summary>
		/// A placeholder item shown when a group has no fields.
		/// </summary>
		private RenderFragment NoOptionsTemplate() => template =>
		{
			template.OpenElement(0, "label");
			template.AddAttribute(1, "class", "k-label k-form-label");
			template.AddContent(2, _loc["NO_OPTIONS_AVAILABLE"].Value);
			template.CloseElement();
		};

		/// <summary>
		/// Renders a label and a text box bound to the field's value. The text box Id is the
		/// FieldCode, which matches the label's for attribute.
		/// </summary>
		private RenderFragment TextFieldTemplate(IntegrationPreferenceCustomFieldModel field, bool isPassword = false) => template =>
		{
			RenderFieldLabel(template, field);
			template.OpenComponent<TelerikTextBox>(10);
			template.AddAttribute(11, "Id", field.FieldCode);
			if (isPassword)
			{
				template.AddAttribute(12, "Password", true);
			}
			template.AddAttribute(13, "Value", field.FieldValue);
			template.AddAttribute(14, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { field.FieldValue = value; }));
			template.AddAttribute(15, "ValueExpression", (Expression<Func<string>>)(() => field.FieldValue));
			template.CloseComponent();
		};

		/// <summary>
		/// The label text is looked up in the localizer, using the field's FieldName as the key.
		/// </summary>
		private void RenderFieldLabel(RenderTreeBuilder builder, IntegrationPreferenceCustomFieldModel field)
		{
			builder.OpenElement(0, "label");
			builder.AddAttribute(1, "class", "k-label k-form-label");
			builder.AddAttribute(2, "for", field.FieldCode);
			builder.AddContent(3, _loc[field.FieldName].Value);
			builder.CloseElement();
			builder.AddMarkupContent(4, "\n\t\t\t\t\t\t\t\t\t\t\t");
		}

		/// <summary>
		/// Loads data before the first render that uses it. The title is taken from the first
		/// preference in the list, whatever its code.
		/// </summary>
		protected override async Task OnInitializedAsync()
		{
			await Refresh();

			_title = _preferences.FirstOrDefault().Name;
		}

		/// <summary>
		/// Fetches the section by code, records the default preference, and splits the matching
		/// preference's custom fields on IsUserDefined.
		/// </summary>
		private async Task Refresh()
		{
			_section = await _service.GetIntegrationPreferencesByCodeAsync(code);
			_preferences = _section.IntegrationPreferences;

			var defaultPreference = _preferences.FirstOrDefault(x => x.IsDefault);
			_defaultPreferenceId = defaultPreference is null ? 0 : defaultPreference.Id;

			// These lists hold the same field objects as the preference's CustomFields, so an edit
			// made through either one is seen by the other.
			_selectedFields = _preferences.FirstOrDefault(x => x.Code == code).CustomFields.Where(x => x.IsUserDefined == false).ToList();
			_userDefinedFields = _preferences.FirstOrDefault(x => x.Code == code).CustomFields.Where(x => x.IsUserDefined == true).ToList();

			// The matching preference's id decides whether the add button shows and which preference
			// user-defined fields attach to. A value of 0 hides the button and skips the merge on
			// save.
			_configId = _section.IntegrationPreferences.FirstOrDefault(x => x.Code == code).Id;
		}

		/// <summary>
		/// Saves the settings. Only when a matching preference was found are new user-defined
		/// fields appended to its CustomFields; any already in it are skipped, so nothing is added
		/// twice. The edited preference is then sent as enabled.
		/// </summary>
		private async Task HandlePreferencesFormCommit()
		{
			if (_configId != 0)
			{
				var selectedSystem = _preferences.FirstOrDefault(x => x.Id == _configId);
				selectedSystem.CustomFields.AddRange(_userDefinedFields.Where(x => !selectedSystem.CustomFields.Contains(x)));
			}

			// The preference matched by code, the one edited here, is sent as enabled.
			_preferences.FirstOrDefault(x => x.Code == code).IsEnabled = true;
			var response = await _service.UpdatePreferencesAsync(_section.Id, _defaultPreferenceId, _preferences);
			// Both 200 and 201 count as saved. For any other status, the response body text is
			// shown as the error detail.
			if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
			{
				notifier.ShowSuccess(_loc["INTEGRATION_PREFERENCES_SAVED"]);
			}
			else
			{
				var message = await response.Content.ReadAsStringAsync();
				notifier.ShowError(@"Save Failed", message);
			}
		}

		/// <summary>
		/// Adds an empty user-defined row. It carries the next negative id plus the section and
		/// preference ids, and is only stored on the next save, when it is merged into the
		/// preference.
		/// </summary>
		private void HandleAddUserDefinedFieldClick()
		{
			_userDefinedFields.Add(new IntegrationPreferenceCustomFieldModel
			{
				FieldId = _nextId--,
				IntegrationSectionId = _section.Id,
				PreferenceId = _configId,
				IsUserDefined = true
			});
		}

		/// <summary>
		/// Tests the current SMTP values without saving them. Host, from and a port that parses as
		/// an int are required. For example, a port of "25" passes, while "abc" or an empty port
		/// shows the error and sends no request.
		/// </summary>
		private async Task HandleValidateSettingsClick()
		{
			var host = _selectedFields.FirstOrDefault(x => x.FieldCode == "host")?.FieldValue;
			var portString = _selectedFields.FirstOrDefault(x => x.FieldCode == "port")?.FieldValue;
			var from = _selectedFields.FirstOrDefault(x => x.FieldCode == "from")?.FieldValue;
			var sslLevel = _selectedFields.FirstOrDefault(x => x.FieldCode == "ssl")?.FieldValue;
			// As in isAuthenticate, only the exact text "true" turns authentication on.
			var authenticate = _selectedFields.FirstOrDefault(x => x.FieldCode == "authenticate")?.FieldValue == "true";
			var username = _selectedFields.FirstOrDefault(x => x.FieldCode == "username")?.FieldValue;
			var password = _selectedFields.FirstOrDefault(x => x.FieldCode == "password")?.FieldValue;

			if (string.IsNullOrWhiteSpace(host) || string.IsNullOrWhiteSpace(portString) || !int.TryParse(portString, out int port)
				|| string.IsNullOrWhiteSpace(from))
			{
				notifier.ShowError(_loc["SMTP_SETTINGS_BAD"]);
				return;
			}

			var request = new
			{
				Host = host,
				Port = port,
				SecurityLevel = sslLevel,
				From = from,
				Authenticate = authenticate,
				Username = username,
				Password = password
			};

			// The named "CommunicationsAPI" client is created per call and disposed when the
			// method ends.
			using var client = httpClientFactory.CreateClient("CommunicationsAPI");
			var response = await client.PostAsJsonAsync("EmailSetup/ValidateSmtp", request);

			// Success needs both a 2xx status and a body of exactly "true"; a body of "false" or
			// "True" is reported as bad settings.
			if (response.IsSuccessStatusCode && await response.Content.ReadAsStringAsync() == "true")
			{
				notifier.ShowSuccess(_loc["SMTP_SETTINGS_OK"]);
			}
			else
			{
				notifier.ShowError(_loc["SMTP_SETTINGS_BAD"]);
			}
		}

		/// <summary>
		/// Drops the field from the user-defined list and from the matching preference's
		/// CustomFields, so it will not be sent on the next save. Assigning a fresh list instance
		/// follows the removal.
		/// </summary>
		private void RemoveRange(IntegrationPreferenceCustomFieldModel item)
		{
			_userDefinedFields.Remove(item);
			_userDefinedFields = _userDefinedFields.ToArray().ToList();
			_preferences.Where(x => x.Id == _configId).FirstOrDefault().CustomFields.Remove(item);
		}

		/// <summary>
		/// Goes up one level in the URL.
		/// </summary>
		private void OnClear()
		{
			_navigationManager.NavigateUpOneLevel();
		}

		/// <summary>
		/// Clears the preference id and reloads everything from the service. This discards unsaved
		/// edits and hides the add button until Refresh sets the id again.
		/// </summary>
		private async void OnClearConfig()
		{
			_configId = 0;
			_columns = 4;
			await Refresh();
		}
	}
}
