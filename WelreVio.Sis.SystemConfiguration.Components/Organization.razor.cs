/*
 * A Blazor page for viewing and editing organization settings, built with a hand-written render
 * tree instead of markup. On initialization it loads an OrganizationModel from the
 * "SystemConfigurationAPI" client into _data. The Telerik form and the custom format text box both
 * bind to that same instance, so edits change it in place. A valid submit checks the student ID
 * fields, PUTs _data back and, on success, reloads the whole application. The isReadonly cascading
 * value disables the fieldsets, the format text box and the form buttons together.
 */
using System;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using Microsoft.Extensions.Logging;

namespace WelreVio.Sis.SystemConfiguration.Components
{
    [Route("/settings/config/0/organization")]
    public class Organization : ComponentBase
    {
        #region Parameters and Injectors
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        /// <summary>
        /// Cascaded from an ancestor; when true it disables both fieldsets, turns off the format
        /// text box and is passed on to the form buttons.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; }
        [Inject] private IAccessTokenProvider TokenProvider { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private ILogger<Organization> Logger { get; set; }
        #endregion

        #region Members
        /// <summary>
        /// Starts as an empty model because the first render happens before the GET finishes, and
        /// the form needs a model to bind to.
        /// </summary>
        OrganizationModel _data = new();

        /// <summary>
        /// Token and localization-key pairs shown, in this order, in the format tooltip. Only the
        /// key is localized; the token is printed as written, followed by a colon.
        /// </summary>
        private static readonly (string Placeholder, string DescriptionKey)[] PlaceholderDescriptions =
        {
            ("F", "REPLACED_WITH_THE_FIRST_LETTER_OF_THE_STUDENT_S_FIRST_NAME"),
            ("L", "REPLACED_WITH_THE_FIRST_LETTER_OF_THE_STUDENT_S_LAST_NAME"),
            ("YY", "REPLACE_WITH_THE_CURRENT_YEAR_S_NUMERIC_REPRESENTED_WITH_TWO_DIGITS_E_G_FOR_YY_WOULD_PRODUCE_YYY_WOULD_PRODUCE_YYYY_WOULD_PRODUCE_ETC"),
            ("MM", "REPLACE_WITH_THE_CURRENT_MONTH_S_NUMERIC_REPRESENTATION_E_G_JANUARY_IS_FEBRUARY_IS_ETC"),
            ("DD", "REPLACED_WITH_THE_CURRENT_DAY_OF_THE_MONTH_E_G_ETC"),
            ("#", "MEANS_PADDING_WITH_ZEROS_E_G_WHEN_THE_NEXT_ID_IS_WOULD_PRODUCE_A"),
            ("Empty", "LEAVE_THIS_FIELD_EMPTY_TO_USE_ORGANIZATION_S_DEFAULT"),
        };

        protected override async Task OnInitializedAsync()
        {
            using var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");
            // Replaces the empty model. Blazor re-renders once this task completes, so the form
            // then shows the loaded values.
            _data = await client.GetFromJsonAsync<OrganizationModel>("Organization");
        }

        private async Task HandleValidSubmit()
        {
            Logger.LogInformation("Saving Organization Changes");

            // An extra check on top of the data annotations. A blank or whitespace-only format, or
            // a next value of 0, stops the save with one shared message, and no request is sent.
            if (string.IsNullOrWhiteSpace(_data.StudentIdFormat) || _data.StudentIdNextValue == 0)
            {
                notifier.ShowError(_loc["STUDENT_ID_REQUIRED"]);
                return;
            }

            using var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");
            // Sends the whole _data object, including the value written by the custom format text
            // box.
            var response = await client.PutAsJsonAsync("Organization", _data);
            if (response.IsSuccessStatusCode)
            {
                this.notifier.ShowSuccess(_loc["ORGANIZATION_SAVED_RELOADING_APPLICATION"]);
                // A short pause so the success notification can be seen before the reload replaces
                // the page.
                await Task.Delay(750);
                // forceLoad makes the browser reload the current URL in full instead of navigating
                // client-side, which restarts the app with the saved settings.
                _navigationManager.NavigateTo(_navigationManager.Uri, forceLoad: true);
            }
            else
            {
                // On failure, the raw response body is shown as the detail under the localized
                // error message.
                var exceptionMessage = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["FAILED_TO_SAVE"], exceptionMessage);
            }
        }
        #endregion

        #region Layout
        /// <summary>
        /// Sequence numbers are fixed and rise through the method so render diffing can match
        /// frames between renders. A new frame needs a new number, not a reused one.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");

            builder.OpenComponent<TelerikTooltip>(2);
            // Matches the question icon inside the label with for="idformat", rendered in
            // BuildStudentIdFormatField. Renaming that id or the tooltip-target class there breaks
            // the tooltip.
            builder.AddComponentParameter(3, "TargetSelector", "label[for=idformat] .tooltip-target");
            // The tooltip context is ignored, so every target gets the same placeholder list.
            builder.AddComponentParameter(4, "Template", (RenderFragment<TooltipTemplateContext>)(context => BuildPlaceholderHelp));
            builder.CloseComponent();

            builder.OpenElement(5, "h4");
            builder.AddContent(6, _loc["ORGANIZATION_SETTINGS"].Value);
            builder.CloseElement();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "subnav-content-body p-4");
            builder.OpenElement(9, "fieldset");
            builder.AddAttribute(10, "disabled", isReadonly);

            builder.OpenComponent<TelerikForm>(11);
            builder.AddComponentParameter(12, "Model", _data);
            // Called only after the DataAnnotationsValidator in FormValidation finds no errors.
            builder.AddComponentParameter(13, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
            builder.AddComponentParameter(14, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(0);
                validation.CloseComponent();
            }));
            builder.AddComponentParameter(15, "FormItems", (RenderFragment)BuildFormItems);
            builder.AddComponentParameter(16, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<FormButtonsComponent>(0);
                buttons.AddComponentParameter(1, "isReadonly", isReadonly);
                buttons.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildPlaceholderHelp(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "px-3 py-2");

            builder.OpenElement(2, "h4");
            builder.AddContent(3, _loc["PLACEHOLDERS"].Value);
            builder.CloseElement();

            builder.OpenElement(4, "ul");
            // Each pass of the loop reuses sequence numbers 5 to 9, which Blazor accepts for
            // repeated content inside a loop.
            foreach (var (placeholder, descriptionKey) in PlaceholderDescriptions)
            {
                builder.OpenElement(5, "li");
                builder.OpenElement(6, "b");
                builder.AddContent(7, placeholder + ":");
                builder.CloseElement();
                builder.AddContent(8, " ");
                builder.AddContent(9, _loc[descriptionKey].Value);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        private void BuildFormItems(RenderTreeBuilder builder)
        {
            // The field strings passed below must match OrganizationModel property names, because
            // FormItem binds its editor by that name.
            builder.OpenElement(0, "fieldset");
            builder.AddAttribute(1, "disabled", isReadonly);

            AddFormItem(builder, 2, "Name", "NAME");
            AddFormItem(builder, 3, "Code", "CODE");
            AddFormItem(builder, 4, "PageHeading", "MAIN_PAGE_HEADING");
            AddFormItem(builder, 5, "Currency", "CURRENCY");
            AddFormItem(builder, 6, "DefaultLanguage", "DEFAULT_LANGUAGE");
            AddFormItem(builder, 7, "StudentIdFormat", "STUDENT_ID_FORMAT", BuildStudentIdFormatField);
            AddFormItem(builder, 8, "StudentIdNextValue", "STUDENT_ID_NEXT_VALUE");

            builder.CloseElement();
        }

        private void AddFormItem(RenderTreeBuilder builder, int sequence, string field, string labelKey, RenderFragment template = null)
        {
            // The region gives each item its own sequence scope. Inner numbers 0 to 3 can then
            // repeat across calls, while the outer numbers 2 to 8 tell the items apart.
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            builder.AddComponentParameter(1, "Field", field);
            builder.AddComponentParameter(2, "LabelText", _loc[labelKey].Value);
            // Only StudentIdFormat passes a template, so it replaces the default editor with the
            // custom label and text box.
            if (template != null)
            {
                builder.AddComponentParameter(3, "Template", template);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void BuildStudentIdFormatField(RenderTreeBuilder builder)
        {
            // The label carries the icon that the tooltip in BuildRenderTree is anchored to.
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "for", "idformat");
            builder.AddAttribute(2, "class", "k-label k-form-label");
            builder.AddContent(3, _loc["STUDENT_ID_FORMAT"].Value);
            builder.AddContent(4, " ");
            builder.OpenComponent<TelerikFontIcon>(5);
            builder.AddComponentParameter(6, "Icon", (FontIcon?)FontIcon.Question);
            builder.AddComponentParameter(7, "Class", "tooltip-target ml-1 text-white rounded-circle bg-primary");
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenComponent<TelerikTextBox>(8);
            builder.AddComponentParameter(9, "Id", "idformat");
            builder.AddComponentParameter(10, "Enabled", !isReadonly);
            // Limits the format string to 15 characters at input time.
            builder.AddComponentParameter(11, "MaxLength", (int?)15);
            builder.AddComponentParameter(12, "Value", _data.StudentIdFormat);
            // ValueChanged writes straight into _data, and ValueExpression points at the same
            // property so validation messages attach to StudentIdFormat.
            builder.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _data.StudentIdFormat = value));
            builder.AddComponentParameter(14, "ValueExpression", (Expression<Func<string>>)(() => _data.StudentIdFormat));
            builder.CloseComponent();
        }
        #endregion

        #region Event Handlers
        private async Task LogoOnUploadHandler(UploadEventArgs args)
        {
            // Asks for an access token for the current user so it can be forwarded on the upload
            // request.
            var token = await TokenProvider.RequestAccessToken();

            // If no token can be obtained, the header is skipped and the upload request goes out
            // without authorization.
            if (token.TryGetToken(out var accessToken))
            {
                args.RequestHeaders.Add("authorization", "Bearer " + accessToken.Value);
            }
        }
    }
    #endregion
}
