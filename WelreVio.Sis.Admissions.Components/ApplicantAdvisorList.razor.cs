/*
 * Lets a user pick one advisor from a combo box and assign that advisor to the applicant ids the
 * parent passes in. On initialization the advisor choices are fetched over HTTP and wrapped as
 * AdvisorEditModel entries. Choosing one replaces _selectedAdvisor, which is also the form model.
 * A valid submit sends its Id with ApplicantList to the applicants service. After a successful
 * save, and also on cancel, the component raises OnSaveEvent, so the parent hears of both through
 * one callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.StaffDirectory;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net.Http.Json;
using WelreVio.Web.Shared.Framework;
using Telerik.Blazor.Components;


namespace WelreVio.Sis.Admissions.Components
{
    public class ApplicantAdvisorList: ComponentBase
    {
        #region Injections

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [Inject]
        private IUsersService _userService { get; set; }

        [Inject]
        private IApplicantsService _service { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        #endregion

        #region Parameters

        /// <summary>
        /// Applicant ids sent unchanged with the chosen advisor's Id on submit; an empty list is
        /// still sent.
        /// </summary>
        [Parameter]
        public List<int> ApplicantList { get; set; } = new List<int>();

        /// <summary>
        /// Raised with no event arguments after a successful save and when cancel is clicked; a
        /// failed save does not raise it.
        /// </summary>
        [Parameter]
        public EventCallback<MouseEventArgs> OnSaveEvent { get; set; }

        [CascadingParameter]
        private bool isReadonly { get; set; }

        #endregion

        #region Variables

        private int _selectedAdvisorId;
        private List<AdvisorListModel> _data = new List<AdvisorListModel>();
        /// <summary>
        /// Choices for the combo box, filled once on initialization and never refreshed afterwards.
        /// </summary>
        private List<AdvisorEditModel> _advisorListByAdvisementArea = new List<AdvisorEditModel>();
        /// <summary>
        /// Serves as both the form model and the source of the combo box's value; a selection
        /// replaces the whole object, so the form receives a different Model instance after each
        /// change.
        /// </summary>
        private AdvisorEditModel _selectedAdvisor { get; set; } = new AdvisorEditModel();

        #endregion

        #region Constants

        private const int AdvisorRoleId = 4;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the notification component.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        #endregion

        #region Rendering

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pt-4");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(4);
                card.AddComponentParameter(5, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(6, "span");
                    header.AddAttribute(7, "class", "h5");
                    header.AddContent(8, (string)_loc["ASSIGN_APPLICANT_S_ADVISOR"]);
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.AddMarkupContent(9, "\n            ");
                card.OpenComponent<CardBody>(10);
                card.AddComponentParameter(11, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenElement(12, "div");
                    body.OpenComponent<TelerikForm>(13);
                    body.AddComponentParameter(14, "Model", _selectedAdvisor);
                    body.AddComponentParameter(15, "Columns", 2);
                    body.AddComponentParameter(16, "ColumnSpacing", "20px");
                    body.AddComponentParameter(17, "OnValidSubmit",
                        EventCallback.Factory.Create<EditContext>(this, HandleAdvisorChangeSubmit));
                    body.AddComponentParameter(18, "FormItems", (RenderFragment)(items =>
                    {
                        items.OpenElement(19, "fieldset");
                        // Blazor renders a boolean attribute only when it is true, so in read-only
                        // mode the browser disables every control inside the fieldset, in addition
                        // to the combo's Enabled flag.
                        items.AddAttribute(20, "disabled", isReadonly);
                        items.OpenComponent<FormItem>(21);
                        items.AddComponentParameter(22, "Field", "PersonId");
                        items.AddComponentParameter(23, "Template", (RenderFragment)(item =>
                        {
                            item.OpenElement(24, "label");
                            item.AddAttribute(25, "class", "k-label k-form-label");
                            item.AddAttribute(26, "for", "advisor");
                            item.AddContent(27, (string)_loc["ADVISOR"]);
                            item.CloseElement();
                            item.AddMarkupContent(28, "\n                                            ");
                            item.OpenComponent<TelerikComboBox<AdvisorEditModel, int>>(29);
                            item.AddComponentParameter(30, "Data", _advisorListByAdvisementArea);
                            item.AddComponentParameter(31, "Id", "advisor");
                            item.AddComponentParameter(32, "TextField", "Name");
                            item.AddComponentParameter(33, "ValueField", "Id");
                            // Value and ValueExpression both point at _selectedAdvisor.Id, but
                            // ValueChanged never writes that Id. It swaps in the whole matching
                            // entry, and the combo shows the new Id only because the replacement
                            // object carries it.
                            item.AddComponentParameter(34, "ValueExpression",
                                (Expression<Func<int>>)(() => _selectedAdvisor.Id));
                            item.AddComponentParameter(35, "Value", _selectedAdvisor.Id);
                            item.AddComponentParameter(36, "Enabled", !isReadonly);
                            item.AddComponentParameter(37, "ValueChanged",
                                EventCallback.Factory.Create<int>(this, (int v) => HandlePersonIdValueChanged(v)));
                            item.CloseComponent();
                        }));
                        items.CloseComponent();
                        items.CloseElement();
                    }));
                    body.AddComponentParameter(38, "FormButtons", (RenderFragment)(buttons =>
                    {
                        buttons.OpenComponent<FormButtonsComponent>(39);
                        buttons.AddComponentParameter(40, "isReadonly", isReadonly);
                        buttons.AddComponentParameter(41, "OnCancelEvent",
                            EventCallback.Factory.Create<MouseEventArgs>(this, HandleDetailClose));
                        buttons.CloseComponent();
                    }));
                    body.CloseComponent();
                    body.CloseElement();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        #endregion

        #region Lifecycle

        protected override async Task OnInitializedAsync()
        {
            // The relative path "Advisors" below is resolved against this named client's base
            // address.
            HttpClient client = _httpClientFactory.CreateClient("AdmissionsAPI");

            try
            {
                // If the request or the JSON parsing throws, the exception leaves this method
                // after the finally block disposes the client, and the combo list stays empty.
                List<ReferenceItemModel> _advisors =
                    await client.GetFromJsonAsync<List<ReferenceItemModel>>("Advisors");

                // Each advisor becomes an edit model tagged with the "admissions" area and an
                // empty StudentList; for example, {Id 7, Name "A"} maps to Id 7, Name "A".
                _advisorListByAdvisementArea= _advisors.Select(s=> new AdvisorEditModel
                {
                    Id = s.Id,
                    Name = s.Name,
                    AdvisementArea = "admissions",
                    StudentList = new List<int>()
                }).ToList();
            }
            finally
            {
                client?.Dispose();
            }

        }

        #endregion

        #region Event Handlers

        private void HandlePersonIdValueChanged(int value)
        {
            // An id not found in the list falls back to a fresh model instead of null, so
            // _selectedAdvisor.Id stays readable during render and submit.
            _selectedAdvisor = _advisorListByAdvisementArea.FirstOrDefault(x => x.Id == value) ?? new AdvisorEditModel();
        }

        private async Task HandleAdvisorChangeSubmit()
        {
            
            // Sends whatever Id _selectedAdvisor holds; if nothing has been chosen, that is the
            // fresh model's Id.
            var response = await _service.SaveAdvisorAsync(_selectedAdvisor.Id, ApplicantList);
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["ADVISOR_SAVED"]);
                await OnSaveEvent.InvokeAsync();
            }
            else
            {
                // On failure the raw response body is read and shown alongside the localized
                // message.
                var content = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["SAVE_FAILED"], content);
            }
        }
        /// <summary>
        /// Wired as the buttons' cancel handler; it raises the same OnSaveEvent as a successful
        /// save without saving anything.
        /// </summary>
        private async Task HandleDetailClose()
        {
            await OnSaveEvent.InvokeAsync();
        }

        #endregion

    }
}
