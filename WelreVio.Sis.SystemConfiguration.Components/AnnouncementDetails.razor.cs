/*
 * Shows a single announcement in an editable form: a route id of 0 starts a new announcement with
 * default dates, and any other id loads one through the announcements service. The form is a
 * two-column Telerik form with a text group and a date group, wrapped in a fieldset that the
 * cascading isReadonly flag can disable. A valid submit calls SaveItem, which updates or adds
 * depending on the entity's Id and then navigates up one level and shows a notification. Cancel
 * and Close both call OnClear, which leaves without saving.
 */
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using static WelreVio.Sis.WebApp.Shared.WebConstants;
using Microsoft.AspNetCore.Components;
using System.Net;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Linq.Expressions;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.SystemConfiguration.Components
{
    /// <summary>
    /// The int constraint means only numeric route values match, and the value binds to the id
    /// parameter.
    /// </summary>
    [Route("/settings/announcements/{id:int}")]
    public class AnnouncementDetails : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "fieldset");
            // When isReadonly is true, the browser disables every input and button inside the
            // fieldset; when it is false, Blazor leaves the attribute out.
            builder.AddAttribute(1, "disabled", isReadonly);

            builder.OpenComponent<TelerikForm>(2);
            builder.AddComponentParameter(3, "Model", _entity);
            builder.AddComponentParameter(4, "Columns", 2);
            builder.AddComponentParameter(5, "ColumnSpacing", "20px");
            // SaveItem runs only after validation passes, so it never sees a model that fails its
            // data-annotation rules.
            builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            builder.AddAttribute(7, "FormValidation", (RenderFragment)(validation =>
            {
                // DataAnnotationsValidator checks the model's attributes against the form's
                // EditContext, and the summary below lists any failures.
                validation.OpenComponent<DataAnnotationsValidator>(8);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(10);
                validation.CloseComponent();
            }));
            builder.AddAttribute(11, "FormItems", (RenderFragment)(items =>
            {
                items.OpenComponent<FormGroup>(12);
                // Joins two localized strings with a space, so the group label follows the current
                // culture.
                items.AddComponentParameter(13, "LabelText", $"{_loc["ANNOUNCEMENT"]} {_loc["TEXT"]}");
                items.AddAttribute(14, "ChildContent", (RenderFragment)(textGroup =>
                {
                    textGroup.OpenComponent<FormItem>(15);
                    // Field must name a property of AnnouncementModel; with no Template, the
                    // FormItem picks its own editor for that property.
                    textGroup.AddComponentParameter(16, "Field", "Name");
                    textGroup.AddComponentParameter(17, "LabelText", (string)_loc["NAME"]);
                    textGroup.CloseComponent();

                    textGroup.OpenComponent<FormItem>(19);
                    textGroup.AddComponentParameter(20, "Field", "Code");
                    textGroup.AddComponentParameter(21, "LabelText", (string)_loc["CODE"]);
                    textGroup.CloseComponent();

                    textGroup.OpenComponent<FormItem>(23);
                    textGroup.AddComponentParameter(24, "Field", "Body");
                    // A custom Template replaces the default editor. Value, ValueChanged and
                    // ValueExpression together give two-way binding, and ValueExpression tells the
                    // EditContext which field any validation message belongs to.
                    textGroup.AddAttribute(25, "Template", (RenderFragment)(body =>
                    {
                        body.OpenElement(26, "label");
                        body.AddContent(27, (string)_loc["BODY"]);
                        body.CloseElement();
                        body.OpenComponent<TelerikTextArea>(29);
                        body.AddComponentParameter(30, "ResizeMode", (TextAreaResizeMode?)TextAreaResizeMode.Vertical);
                        body.AddComponentParameter(31, "Value", _entity.Body);
                        body.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _entity.Body = value));
                        body.AddComponentParameter(33, "ValueExpression", (Expression<Func<string>>)(() => _entity.Body));
                        body.CloseComponent();
                    }));
                    textGroup.CloseComponent();

                    textGroup.OpenComponent<FormItem>(35);
                    textGroup.AddComponentParameter(36, "Field", "Url");
                    textGroup.AddComponentParameter(37, "LabelText", (string)_loc["URL"]);
                    textGroup.CloseComponent();
                }));
                items.CloseComponent();

                items.OpenComponent<FormGroup>(39);
                items.AddComponentParameter(40, "LabelText", $"{_loc["ANNOUNCEMENT"]} {_loc["DATES"]}");
                items.AddAttribute(41, "ChildContent", (RenderFragment)(dateGroup =>
                {
                    dateGroup.OpenComponent<FormItem>(42);
                    dateGroup.AddComponentParameter(43, "Field", "DateEffective");
                    dateGroup.AddAttribute(44, "Template", (RenderFragment)(start =>
                    {
                        start.OpenElement(45, "label");
                        start.AddContent(46, (string)_loc["START_DATE"]);
                        start.CloseElement();
                        // The start date is a non-nullable DateTimeOffset, so a start date is
                        // always present; "g" is the general short date and short time pattern.
                        start.OpenComponent<TelerikDateTimePicker<DateTimeOffset>>(48);
                        start.AddComponentParameter(49, "Format", "g");
                        start.AddComponentParameter(50, "Value", _entity.DateEffective);
                        start.AddComponentParameter(51, "ValueChanged", EventCallback.Factory.Create<DateTimeOffset>(this, value => _entity.DateEffective = value));
                        start.AddComponentParameter(52, "ValueExpression", (Expression<Func<DateTimeOffset>>)(() => _entity.DateEffective));
                        start.CloseComponent();
                    }));
                    dateGroup.CloseComponent();

                    dateGroup.OpenComponent<FormItem>(54);
                    dateGroup.AddComponentParameter(55, "Field", "DateObsolete");
                    dateGroup.AddAttribute(56, "Template", (RenderFragment)(end =>
                    {
                        end.OpenElement(57, "label");
                        end.AddContent(58, (string)_loc["END_DATE"]);
                        end.CloseElement();
                        // The end picker is bound to a nullable DateTimeOffset, so the end date
                        // can be left empty.
                        end.OpenComponent<TelerikDateTimePicker<DateTimeOffset?>>(60);
                        end.AddComponentParameter(61, "Format", "g");
                        end.AddComponentParameter(62, "Value", _entity.DateObsolete);
                        end.AddComponentParameter(63, "ValueChanged", EventCallback.Factory.Create<DateTimeOffset?>(this, value => _entity.DateObsolete = value));
                        end.AddComponentParameter(64, "ValueExpression", (Expression<Func<DateTimeOffset?>>)(() => _entity.DateObsolete));
                        end.CloseComponent();
                    }));
                    dateGroup.CloseComponent();
                }));
                items.CloseComponent();
            }));
            builder.AddAttribute(65, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<FormButtonsComponent>(66);
                // The shared buttons get the same read-only flag, and their cancel action goes
                // through OnClear.
                buttons.AddComponentParameter(67, "isReadonly", isReadonly);
                buttons.AddComponentParameter(68, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                buttons.CloseComponent();
            }));
            // After rendering, this replaces the placeholder _form instance with the TelerikForm
            // that was actually rendered.
            builder.AddComponentReferenceCapture(69, value => _form = (TelerikForm)value);
            builder.CloseComponent();

            builder.CloseElement();

            // The Close button sits outside the fieldset because a button inside a disabled
            // fieldset would be disabled too, leaving no way out in read-only mode.
            if (isReadonly)
            {
                builder.OpenElement(70, "div");
                builder.AddAttribute(71, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(72);
                builder.AddComponentParameter(73, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(74, "Icon", FontIcon.Cancel);
                builder.AddComponentParameter(75, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                builder.AddAttribute(76, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(77, (string)_loc["CLOSE"]);
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Leaves the page without saving, so any edits made in _entity are dropped.
        /// </summary>
        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        [Parameter]
        public int id { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Id 0 means a new announcement. It becomes effective now and obsolete seven days
            // later, and both values are converted to local time, so each DateTimeOffset carries
            // the local offset.
            if (id == 0)
            {
                _entity = new AnnouncementModel() 
                { 
                    DateEffective = (DateTimeOffset)DateTime.UtcNow.ToLocalTime(),
                    DateObsolete = (DateTimeOffset?)DateTime.UtcNow.AddDays(7).ToLocalTime()
                };
            }
            else
            {
                // Any nonzero id is fetched from the service, replacing the empty model set at
                // construction.
                _entity = await _announcementService.GetAsync(id);
            }
        }

        private async Task SaveItem()
        {
            HttpResponseMessage response;

            // A loaded entity has a positive Id and is updated. A new one keeps its default Id and
            // is added; for example, route id 5 loads Id 5 and calls UpdateAsync.
            if (_entity.Id > 0)
            {
                response = await _announcementService.UpdateAsync(_entity);
            }
            else
            {
                response = await _announcementService.AddAsync(_entity);
            }

            // Only 200 and 201 count as success; any other status, including other 2xx codes, goes
            // to the error branch.
            if (response.StatusCode == HttpStatusCode.OK ||
                response.StatusCode == HttpStatusCode.Created)
            {
                _navigationManager.NavigateUpOneLevel();
                // Sends the success message through the cascaded notifier right after starting the
                // navigation.
                notifier.ShowSuccess(_loc["ANNOUNCEMENT_SAVED"]);
                
            }
            else
            {
                // The response body is read as raw text and shown as the error detail.
                var strError = await response.Content.ReadAsStringAsync();
                notifier.ShowError("Save Failed", strError);
            }
        }

        [Parameter]
        public EventCallback OnFormClosing { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        /// <summary>
        /// Comes from an ancestor cascading value; if none is supplied, it stays false and the form
        /// is editable.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        [Inject]
        private IAnnouncementsService _announcementService { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// Starts as an empty model so the first render, which can happen before OnInitializedAsync
        /// finishes, has a non-null model to bind to.
        /// </summary>
        private AnnouncementModel _entity { get; set; } = new AnnouncementModel();

        /// <summary>
        /// Holds a placeholder until the reference capture assigns the rendered form.
        /// </summary>
        private Telerik.Blazor.Components.TelerikForm _form { get; set; } = new Telerik.Blazor.Components.TelerikForm();
    }
}
