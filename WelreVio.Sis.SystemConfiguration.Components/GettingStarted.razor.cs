/*
 * Shows a one-column form whose button asks the organization service to fill the basic lists with
 * preset data, then reports the result through the cascaded notifier. A click runs
 * HandleInitializeClick, which awaits the service call and branches on the HTTP status: a success
 * message, or an error that includes the response body. The form is bound to a new
 * OrganizationModel and validated with data annotations. A checkbox is two-way bound to
 * HideGettingStarted.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;
using Telerik.Blazor.Components;
using Microsoft.AspNetCore.Components.Forms;
using WelreVio.Web.Shared.Framework;
using System.Linq.Expressions;

namespace WelreVio.Sis.SystemConfiguration.Components
{
    public class GettingStarted : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The form needs a model even though none of its items edit its fields, so _entity is
            // passed in only to satisfy that requirement.
            builder.OpenComponent<TelerikForm>(0);
            builder.AddComponentParameter(1, "Model", (object)_entity);
            builder.AddComponentParameter(2, "Columns", 1);
            builder.AddComponentParameter(3, "ColumnSpacing", "20px");
            builder.AddAttribute(4, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(5);
                validation.CloseComponent();
                validation.AddMarkupContent(6, "\n        ");
                validation.OpenComponent<TelerikValidationSummary>(7);
                validation.CloseComponent();
            }));
            builder.AddAttribute(8, "FormItems", (RenderFragment)(items =>
            {
                items.OpenComponent<FormItem>(9);
                items.AddAttribute(10, "Template", (RenderFragment)(item =>
                {
                    item.OpenElement(11, "label");
                    item.AddContent(12, _loc["DURING_STARTUP_YOU_MAY_WISH_TO_POPULATE_THE_BASIC_LISTS_WITH_PRESET_DATA_USE_THIS_COMMAND_TO_DO_SO"].Value);
                    item.CloseElement();
                    item.AddMarkupContent(13, "\n                ");
                    item.OpenComponent<TelerikButton>(14);
                    // Creating the callback with this as the receiver makes the component
                    // re-render after the awaited handler finishes. The handler takes no
                    // arguments, so the mouse event data is dropped.
                    item.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleInitializeClick));
                    item.AddAttribute(16, "ChildContent", (RenderFragment)(content =>
                    {
                        content.AddContent(17, _loc["INITIALIZE_WITH_PRESET_CONFIGURATION_DATA"].Value);
                    }));
                    item.CloseComponent();
                }));
                items.CloseComponent();
                items.AddMarkupContent(18, "\n        ");

                items.OpenComponent<FormItem>(19);
                items.AddAttribute(20, "Template", (RenderFragment)(item =>
                {
                    item.OpenComponent<TelerikCheckBox<bool>>(21);
                    // Value, ValueChanged and ValueExpression together make up two-way binding:
                    // the callback writes the new state back, and the expression tells validation
                    // which property the box is bound to.
                    item.AddComponentParameter(22, "Value", HideGettingStarted);
                    item.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => HideGettingStarted = value));
                    item.AddComponentParameter(24, "ValueExpression", (Expression<Func<bool>>)(() => HideGettingStarted));
                    item.CloseComponent();
                    item.AddMarkupContent(25, "\n                ");
                    item.OpenElement(26, "label");
                    item.AddContent(27, _loc["DON_T_SHOW_GETTING_STARTED_NEXT_TIME_I_LOGIN"].Value);
                    item.CloseElement();
                }));
                items.CloseComponent();
            }));
            // An empty FormButtons fragment stops the form from drawing its default submit button,
            // so the initialize button is the only action on the form.
            builder.AddAttribute(28, "FormButtons", (RenderFragment)(buttons => { }));
            builder.CloseComponent();
        }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject]
        private IOrganizationsService organizationService { get; set; }

        [Inject]
        NavigationManager _navigationManager { get; set; }

        [Parameter]
        public int id { get; set; }

        [Parameter]
        public EventCallback OnFormClosing { get; set; }

        /// <summary>
        /// Must be cascaded by an ancestor, because HandleInitializeClick calls it on both the
        /// success path and the failure path.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// Initialized at declaration so the form has a model from the very first render.
        /// </summary>
        private OrganizationModel _entity { get; set; } = new OrganizationModel();

        private bool HideGettingStarted{ get; set; }

        /// <summary>
        /// IsSuccessStatusCode is true only for status codes 200 to 299, so a 400 or a 500 takes
        /// the error branch. Exceptions thrown by the service call are not caught here and go to
        /// Blazor's own error handling.
        /// </summary>
        private async Task HandleInitializeClick()
        {
            var response = await organizationService.InitializeOrganizationWithPresetDataAsync();
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["INITIALIZATION_COMPLETE"]);
            }
            else
            {
                // The body is read only on failure, and the server's text is passed to ShowError
                // as the detail under the localized heading.
                var message = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["INITIALIZE_FALED"], message);
            }
        }
    }
}
