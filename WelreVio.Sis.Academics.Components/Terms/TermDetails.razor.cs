/*
 * Drives a detail card for creating, copying or editing an academic term, held in the edit model
 * and bound to a Telerik form. Initialization loads general settings first, then either starts a
 * blank active term or loads a stored term with its child terms; copy mode then clears the
 * identity and dates. Date change handlers re-derive revenue units, whose unit depends on the
 * loaded settings, and the first-month label. Saving sends the term with the currently selected
 * children, adding or updating by Id, and closes the card through the two-way visibility parameter
 * on success.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using System.Linq;
using System;
using Telerik.FontIcons;
using WelreVio.Web.Shared.Enums;
namespace WelreVio.Sis.Academics.Components.Terms
{
    public partial class TermDetails : ComponentBase
    {
        [Inject]
        private IBusinessProcessConfigurationsService _businessProcessConfigurationService { get; set; } = null;

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null;
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject]
        private ITermsService _termService { get; set; }
        [Inject]
        private NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// Zero means a new term; any other value is loaded from the terms service during
        /// initialization.
        /// </summary>
        [Parameter]
        public int id { get; set; }
        [Parameter]
        public bool IsCopy { get; set; }
        [Parameter]
        public int InstitutionId { get; set; }

        /// <summary>
        /// Paired with IsDetailVisibleChanged so a parent can two-way bind the card's visibility.
        /// </summary>
        [Parameter]
        public bool IsDetailVisible { get; set; }
        [Parameter]
        public EventCallback<bool> IsDetailVisibleChanged { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }
        [CascadingParameter]
        private bool isReadonly { get; set; }

        private TelerikForm TermForm { get; set; }

        private TermEditModel _entity { get; set; } = new TermEditModel();
        private List<TermEditModel> _childTerms { get; set; } = new List<TermEditModel>();
        /// <summary>
        /// Rows chosen in the child-term grid; only these are attached to the entity on save.
        /// </summary>
        private IEnumerable<TermEditModel> _selectedChildTerms { get; set; } = Enumerable.Empty<TermEditModel>();
        private List<ReferenceItemModel> _termTypes { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> _monthUnits { get; set; } = new List<ReferenceItemModel>();
        /// <summary>
        /// Holds the source term's name before copy mode appends its suffix.
        /// </summary>
        private string _entityName { get; set; } 

        GeneralSettingsModel _settings { get; set; } = new GeneralSettingsModel();

        /// <summary>
        /// Closes the term detail card.
        /// </summary>
        private async void OnClear()
        {
            await UpdateDetailVisibleParam(false);
        }

        /// <summary>
        /// On Initialized 
        /// </summary>
        /// <returns></returns>
        protected async override Task OnInitializedAsync()
        {
            // Loaded before anything else because SetRevenueUnits reads RevenueEarningUnits from
            // these settings.
            _settings = await _businessProcessConfigurationService.GetGeneralSettings();
            _termTypes = new List<ReferenceItemModel>();
            _termTypes.Add(new ReferenceItemModel() { Code = "A", Name = "Academic Year" });
            _termTypes.Add(new ReferenceItemModel() { Code = "S", Name = "Semester" });
            _termTypes.Add(new ReferenceItemModel() { Code = "Q", Name = "Quarter" });
            _termTypes.Add(new ReferenceItemModel() { Code = "T", Name = "Trimester" });
            _termTypes.Add(new ReferenceItemModel() { Code = "O", Name = "Module" });
            _termTypes.Add(new ReferenceItemModel() { Code = "M", Name = "Mini Session" });
            // Sorted by display name, so the dropdown order does not follow the code letters.
            _termTypes = _termTypes.OrderBy(x => x.Name).ToList();

            _monthUnits = new List<ReferenceItemModel>();
            _monthUnits.Add(new ReferenceItemModel() { Code = "F", Name = "Full Month" });
            _monthUnits.Add(new ReferenceItemModel() { Code = "H", Name = "Half Month" });
            _monthUnits.Add(new ReferenceItemModel() { Code = "N", Name = "None" });

            var client = _httpClientFactory.CreateClient("AcademicsAPI");

            try
            {
                if (id == 0)
                {
                    _entity = new TermEditModel();
                    _entity.RevenueUnitsFirstMonth = "F";
                    _entity.IsActive = true;

                    _childTerms = new List<TermEditModel>();
                    _selectedChildTerms = new List<TermEditModel>();
                }
                else
                {
                    _entity = await _termService.GetAsync(id);
                    // Missing dates fall back to DateTime defaults rather than skipping the
                    // lookup.
                    _childTerms = await _termService.GetChildrenAsync(id, _entity.StartDate.GetValueOrDefault(), _entity.EndDate.GetValueOrDefault());
                    // This is a deferred query over _childTerms, so it reflects each row's
                    // Selected flag whenever it is enumerated.
                    _selectedChildTerms = _childTerms.Where(w => w.Selected);

                    // Id is set to 0 so SaveItem adds a new term instead of updating the source.
                    // Dates are nulled, which leaves SetFirstMonthLabel with nothing to do.
                    if (IsCopy)
                    {
                        _entity.StartDate = null;
                        _entity.EndDate = null;
                        _entity.Id = 0;
                        _entityName = _entity.Name;
                        _entity.Name = $"{_entity.Name} - COPY";
                        _entity.Code = $"{_entity.Code}COPY";
                    }
                    SetFirstMonthLabel();
                }

                // Runs for new, copied and edited terms; with no dates it changes nothing.
                SetRevenueUnits();                
            }
            finally
            {
                client?.Dispose();
            }
        }

        /// <summary>
        /// Handles start date change.
        /// 
        /// Change revenue units.
        /// 
        /// 
        /// </summary>
        /// <param name="value"></param>
        private void HandleStartDateChange(object value)
        {
            SetRevenueUnits();
            SetFirstMonthLabel();
        }
        private void HandleEndDateChange(object value)
        {
            SetRevenueUnits();
        }

        private void SetRevenueUnits()
        {
            // 1 is for month
            if(_settings.RevenueEarningUnits == 1)
            {
                if (!_entity.RevenueUnits.HasValue)
                {
                    if (_entity.StartDate.HasValue && _entity.EndDate.HasValue)
                    {
                        if (_entity.StartDate.Value.CompareTo(_entity.EndDate.Value) == -1)
                        {
                            int rev = 0;

                            // Each year before the end year counts 12 months, except the start
                            // year, which counts its remaining months including the start month.
                            // For example, a September start adds 12 - 9 + 1 = 4.
                            for (int i = _entity.StartDate.Value.Year; i < _entity.EndDate.Value.Year; i++)
                            {
                                rev += (i != _entity.StartDate.Value.Year) ? 12 : (12 - _entity.StartDate.Value.Month + 1);
                            }

                            // Same-year ranges count inclusive months, so March to May gives 5 - 3
                            // + 1 = 3. Otherwise the end year adds months up to the end month, so
                            // September of one year to June of the next gives 4 + 6 = 10.
                            if (_entity.StartDate.Value.Year == _entity.EndDate.Value.Year)
                            {
                                rev += (_entity.EndDate.Value.Month - _entity.StartDate.Value.Month + 1);
                            }
                            else
                            {
                                rev += _entity.EndDate.Value.Month;
                            }

                            _entity.RevenueUnits = rev;
                        }
                    }
                }
            }// 2 is for calendar days
            else
            {
                // Unlike month mode, this overwrites RevenueUnits on every date change. The day
                // count is inclusive, so a start on the 1st and an end on the 31st of the same
                // month gives 30 + 1 = 31.
                if (_entity.StartDate.HasValue && _entity.EndDate.HasValue)
                {
                    if (_entity.StartDate.Value.CompareTo(_entity.EndDate.Value) == -1)
                    {
                        _entity.RevenueUnits = (_entity.EndDate.Value - _entity.StartDate.Value).Days + 1;
                    }
                }
            }
           
        }

        private void SetFirstMonthLabel()
        {
            if (_entity.StartDate.HasValue)
            {
                // Steps back to the 1st of the start month and then forward one month. A start on
                // the 15th of a 30-day month yields 16 days up to the next 1st, counting the start
                // day.
                var firstDayOfNextMonth = _entity.StartDate.Value.AddDays((_entity.StartDate.Value.Day * -1) + 1).AddMonths(1);
                var days = firstDayOfNextMonth - _entity.StartDate.Value;

                // The month abbreviation follows the current culture, and the unit word comes from
                // the localizer.
                _entity.FirstMonthLabel = $"{_entity.StartDate.Value.ToString("MMM")} {_entity.StartDate.Value.Year} ({days.Days} {_loc["DAYS"]})";
            }
        }

        /// <summary>
        /// Update detail visible param.
        /// 
        /// hides or shows the term detail card
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private async Task UpdateDetailVisibleParam(bool value)
        {
            // The local copy is set before notifying the parent, so the component sees the new
            // value even if the parent does not re-render it.
            IsDetailVisible = value;
            await IsDetailVisibleChanged.InvokeAsync(IsDetailVisible);
        }

        private void HandleCourseChartButtonClick()
        {
            // Uses the id parameter, so for a new or copied term it points at that parameter's
            // value rather than a saved Id.
            _navigationManager.NavigateTo($"/settings/config/academics/terms/{id}/course-chart");
        }

        private string _serverMessage { get; set; }

        protected void OnSelect(IEnumerable<TermEditModel> terms)
        {
            // Replaces the whole selection with the set the grid reports; it is not merged.
            _selectedChildTerms = terms;
        }

        #region save events
        /// <summary>
        /// Adds or updates the term together with its selected sub-terms.
        /// 
        /// </summary>
        /// <returns></returns>
        private async Task SaveItem()
        {
            _serverMessage = string.Empty;
            // Rebuilt from scratch each save, so rows deselected since loading are not sent.
            _entity.ChildTerms = new List<TermEditModel>();

            foreach (var _term in _selectedChildTerms)
            {
                // Marks the shared row objects themselves, which also changes the rows held in
                // _childTerms.
                _term.Selected = true;
                _entity.ChildTerms.Add(_term);
            }

            HttpResponseMessage response;

            if (_entity.Id > 0)
            {
                response = await _termService.UpdateAsync(_entity);
            }
            else
            {
                response = await _termService.AddAsync(_entity);
            }

            // Only 200 and 201 count as success. Any other status, including other 2xx codes,
            // shows the response body as the error and keeps the card open.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                await UpdateDetailVisibleParam(false);
                notifier.ShowSuccess(_loc["TERM_SAVED"]);
            }
            else
            {
                var error = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["SAVE_FAILED"], error);
            }
        }
        #endregion

 
    }
}
