/*
 * Edit page for one aid year: on initialization it loads the current user's profile and the aid
 * year record for id, then renders a one-column Telerik form bound to that record. Submitting runs
 * data-annotation validation, and only a valid form reaches SaveItem, which sends the record to
 * the service and leaves the page when the notifier accepts the response. Cancel leaves through
 * the same navigation call without saving. The profile's administrator flag decides whether the
 * source system record id field is rendered.
 */
using System.Net.Http;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.FinancialAid.Components.AidYears
{
    public class AidYearDetails : ComponentBase
    {
        /// <summary>
        /// Key of the aid year to load; it is read only in OnInitializedAsync, so changing it later
        /// does not reload the record.
        /// </summary>
        [Parameter] public int id { get; set; }
        /// <summary>
        /// Cascaded from an ancestor component; SaveItem hands it the save result to decide whether
        /// to leave the page.
        /// </summary>
        [CascadingParameter] public Web.Shared.Framework.NotificationComponent notifier { get; set; }

        private int _detailId { get; set; }
        private bool _userIsAdmin { get; set; }

        private bool _showItemDetail { get; set; }
        private int _selectedDetailId { get; set; }

        [Inject] private IUserProfileService _userProfileService { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private IAidYearsService _aidyearService { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// Starts as a blank model so the form has something to bind during the first render, which
        /// happens before OnInitializedAsync has loaded the real record.
        /// </summary>
        private AidYearEditModel _entity { get; set; } = new AidYearEditModel();
        private TelerikForm _form { get; set; } = new TelerikForm();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenComponent<TelerikForm>(2);
            builder.AddComponentParameter(3, "Model", _entity);
            builder.AddComponentParameter(4, "Columns", 1);
            builder.AddComponentParameter(5, "ColumnSpacing", "20px");
            // Raised only after the validators accept the model, so SaveItem never runs on a form
            // that failed its data annotations; the EditContext argument is not passed on, since
            // SaveItem takes none.
            builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            builder.AddAttribute(7, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(8);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(10);
                validation.CloseComponent();
            }));
            builder.AddAttribute(11, "FormItems", (RenderFragment)(items =>
            {
                items.OpenComponent<FormGroup>(12);
                items.AddComponentParameter(13, "LabelText", _loc["AID_YEAR_CONFIGURATION"].Value);
                items.AddAttribute(14, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<FormItem>(15);
                    group.AddComponentParameter(16, "Enabled", true);
                    group.AddComponentParameter(17, "Field", "Name");
                    group.AddComponentParameter(18, "LabelText", _loc["NAME"].Value);
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(20);
                    group.AddComponentParameter(21, "Enabled", true);
                    group.AddComponentParameter(22, "Field", "Code");
                    group.AddComponentParameter(23, "LabelText", _loc["CODE"].Value);
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(25);
                    group.AddComponentParameter(26, "Field", "StartDate");
                    group.AddComponentParameter(27, "LabelText", _loc["STARTDATE"].Value);
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(29);
                    group.AddComponentParameter(30, "Field", "EndDate");
                    group.AddComponentParameter(31, "LabelText", _loc["ENDDATE"].Value);
                    group.CloseComponent();

                    // Only administrators see the source system record id; the field keeps its own
                    // fixed sequence numbers so rendering stays consistent whether or not it is
                    // emitted.
                    if (_userIsAdmin)
                    {
                        group.OpenComponent<FormItem>(32);
                        group.AddComponentParameter(33, "Field", "SourceSystemRecordId");
                        group.AddComponentParameter(34, "LabelText", _loc["SOURCESYSTEMRECORDID"].Value);
                        group.CloseComponent();
                    }
                }));
                items.CloseComponent();
            }));
            builder.AddAttribute(35, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<TelerikButton>(36);
                // A submit button routes the click through validation to OnValidSubmit rather than
                // through an OnClick handler.
                buttons.AddComponentParameter(37, "ButtonType", ButtonType.Submit);
                buttons.AddComponentParameter(38, "ThemeColor", "primary");
                buttons.AddAttribute(39, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(40, _loc["SAVE"].Value);
                }));
                buttons.CloseComponent();

                buttons.OpenComponent<TelerikButton>(42);
                buttons.AddComponentParameter(43, "ButtonType", ButtonType.Button);
                buttons.AddComponentParameter(44, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                buttons.AddAttribute(45, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(46, _loc["CANCEL"].Value);
                }));
                buttons.CloseComponent();
            }));
            // Stores the rendered form instance in _form, replacing the placeholder created with
            // the component.
            builder.AddComponentReferenceCapture(47, value => _form = (TelerikForm)value);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void OnClear()
        {
            // Leaves without calling the service, so edits held in _entity are not saved.
            _navigationManager.NavigateUpOneLevel();
        }

        protected override async Task OnInitializedAsync()
        {
            // The profile is read before the record, and both finish before the re-render that
            // shows the loaded form, so the admin-only field is settled by then.
            var user = await _userProfileService.GetProfileAsync();
            _userIsAdmin = user.IsSystemAdministrator;

            // Replaces the blank model; Blazor re-renders when this method completes, and the form
            // then binds to the fetched record.
            _entity = await _aidyearService.GetAsync(id);
        }

        private async Task SaveItem()
        {
            //save
            var _r = await _aidyearService.SaveAsync(_entity);

            // Leaves only when the notifier accepts the response; otherwise the form stays open
            // with the user's edits for another attempt.
            if (await notifier.IsOkResponse(_r))
            {
                _navigationManager.NavigateUpOneLevel();
            }
        }

    }
}
