/*
 * Edits one schedule template and its list of recurrence patterns, then hands the whole template
 * to a service to add or update it. OnInitializedAsync loads the template by id, or starts a blank
 * one when id is 0, and builds localized option lists for pattern type, frequency and weekday. A
 * single pattern is edited in a detail panel through _selectedPattern. HandleAddPattern or
 * HandlePatternEditItem sets it and shows the panel, the change handlers adjust its fields, and
 * HandleSavePattern appends it to the template when it is new. SaveItem sends the template with
 * its patterns and, on success, returns to the parent page.
 */
#pragma warning disable 1591

namespace WelreVio.Sis.Academics.Components.SchedulingTemplates
{
    using global::Telerik.Blazor;
    using global::Telerik.Blazor.Components;
    using global::Telerik.DataSource;
    using global::Telerik.DataSource.Extensions;
    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Extensions;
    using WelreVio.Sis.WebApp.Shared.Models;
    using WelreVio.Sis.WebApp.Shared.Models.Academics;
    using WelreVio.Sis.WebApp.Shared.Services;
    using WelreVio.Sis.WebApp.Shared.Services.Academics;
    using WelreVio.Web.Shared;
    using WelreVio.Web.Shared.Framework;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.Extensions.Localization;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents the component for displaying and editing details of a scheduling template.
    /// </summary>
    public partial class SchedulingTemplateDetails
    {
        /// <summary>
        /// Gets or sets the ID of the scheduling template.
        /// </summary>
        [Parameter]
        public int id { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the component is read-only.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; }

        /// <summary>
        /// Gets or sets the notification component for displaying notifications.
        /// </summary>
        [CascadingParameter] public NotificationComponent notifier { get; set; }

        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private IScheduleTemplatesService _service { get; set; }
        [Inject] NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// Starts as an empty model so the component has a non-null template to render before
        /// OnInitializedAsync finishes loading.
        /// </summary>
        private ScheduleTemplateEditModel _entity { get; set; } = new ScheduleTemplateEditModel();
        /// <summary>
        /// The pattern shown in the detail panel. When an existing pattern is being edited, this is
        /// the same object held in _entity.ScheduleTemplatePatterns, so field changes apply to the
        /// list item directly.
        /// </summary>
        private ScheduleTemplatePatternEditModel _selectedPattern { get; set; }
        private List<SelectOptionModel> _patternTypes { get; set; }
        private List<SelectOptionModel> _frequencyTypes { get; set; }
        private List<SelectOptionModel> _daysOfWeek { get; set; }
        /// <summary>
        /// Weekday number (0 for Sunday through 6 for Saturday) chosen for a monthly pattern; the
        /// pattern itself stores this choice as one true On... flag.
        /// </summary>
        private int? _day { get; set; }
        /// <summary>
        /// Label of the pattern save button: ADD at start and after cancel, EDIT once an existing
        /// pattern is opened.
        /// </summary>
        private string _saveBtnText { get; set; }
        /// <summary>
        /// Starts at -1000 and rises by one each time HandleSavePattern appends a new pattern.
        /// </summary>
        private int nextId = -1000;
        private bool _deleteItemVisible { get; set; }
        private bool _showPatternDetails { get; set; }
        TelerikForm _form { get; set; } = new TelerikForm();

        /// <summary>
        /// Navigates back to the parent page.
        /// </summary>
        void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        /// <summary>
        /// Cancels the current operation.
        /// </summary>
        void OnCancel()
        {
            // Hides the panel and restores the ADD label without touching the pattern list.
            _saveBtnText = _loc["ADD"];
            _showPatternDetails = false;
        }

        /// <summary>
        /// Initializes the component asynchronously.
        /// </summary>
        /// <returns>A Task representing the asynchronous operation.</returns>
        protected async override Task OnInitializedAsync()
        {
            _saveBtnText = _loc["ADD"];

            // An id of 0 means a new template; any other id is fetched from the service. SaveItem
            // later uses the loaded Id to choose update over add.
            if (id == 0)
            {
                _entity = new();
            }
            else
            {
                _entity = await _service.GetAsync(id);
            }

            _patternTypes = new()
            {
                new SelectOptionModel { Name = _loc["WEEKLY"], Id = (int)PatternType.Weekly },
                new SelectOptionModel { Name = _loc["MONTHLY"], Id = (int)PatternType.Monthly },
            };

            _frequencyTypes = new()
            {
                new SelectOptionModel { Name = _loc["FIRST"], Id = (int)FrequencyType.First },
                new SelectOptionModel { Name = _loc["SECOND"], Id = (int)FrequencyType.Second },
                new SelectOptionModel { Name = _loc["THIRD"], Id = (int)FrequencyType.Third },
                new SelectOptionModel { Name = _loc["LAST"], Id = (int)FrequencyType.Last },
            };

            // Ids are the DayOfWeek values 0 to 6, matching the cases in HandleDayChange and the
            // results of GetMonthlyDay.
            _daysOfWeek = new()
            {
                new SelectOptionModel { Name = _loc["SUNDAY"], Id = (int)DayOfWeek.Sunday },
                new SelectOptionModel { Name = _loc["MONDAY"], Id = (int)DayOfWeek.Monday },
                new SelectOptionModel { Name = _loc["TUESDAY"], Id = (int)DayOfWeek.Tuesday },
                new SelectOptionModel { Name = _loc["WEDNESDAY"], Id = (int)DayOfWeek.Wednesday },
                new SelectOptionModel { Name = _loc["THURSDAY"], Id = (int)DayOfWeek.Thursday },
                new SelectOptionModel { Name = _loc["FRIDAY"], Id = (int)DayOfWeek.Friday },
                new SelectOptionModel { Name = _loc["SATURDAY"], Id = (int)DayOfWeek.Saturday }
            };
        }

        /// <summary>
        /// Turns the seven On... flags back into one weekday number by checking Sunday through
        /// Saturday and returning the first flag that is set. For example, OnTuesday and OnFriday
        /// both true gives 2; with no flag set it returns null.
        /// </summary>
        private int? GetMonthlyDay(ScheduleTemplatePatternEditModel entity)
        {
            if (entity.OnSunday) return (int)DayOfWeek.Sunday;
            if (entity.OnMonday) return (int)DayOfWeek.Monday;
            if (entity.OnTuesday) return (int)DayOfWeek.Tuesday;
            if (entity.OnWednesday) return (int)DayOfWeek.Wednesday;
            if (entity.OnThursday) return (int)DayOfWeek.Thursday;
            if (entity.OnFriday) return (int)DayOfWeek.Friday;
            if (entity.OnSaturday) return (int)DayOfWeek.Saturday;
            return null;
        }

        /// <summary>
        /// Saves the scheduling template item asynchronously.
        /// </summary>
        /// <returns>A Task representing the asynchronous operation.</returns>
        async Task SaveItem()
        {
            HttpResponseMessage returnData;

            // A positive Id marks a stored template, which is updated; an Id of 0 or below goes to
            // AddAsync.
            if (this._entity.Id > 0)
            {
                returnData = await this._service.UpdateAsync(this._entity);
            }
            else
            {
                returnData = await this._service.AddAsync(this._entity);
            }

            // Only 200 and 201 count as success. Any other code, such as 204 or 400, shows the
            // failure text followed by the status name, for example ending in "BadRequest".
            if (returnData.StatusCode == System.Net.HttpStatusCode.OK
               || returnData.StatusCode == System.Net.HttpStatusCode.Created)
            {
                notifier.ShowSuccess(this._loc["TEMPLATE_SAVED"]);
                // The page is left only after a successful save, so a failed save keeps the user's
                // edits on screen.
                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                notifier.ShowError(_loc["SAVE_FAILED"] + $" {_loc["STATUS_CODE"]} " + returnData.StatusCode);
            }
        }

        /// <summary>
        /// Switching between weekly and monthly clears the fields used only by the other type. All
        /// day flags are always cleared, then FrequencyType and _day for weekly, or
        /// FrequencyInWeeks for monthly. _selectedPattern must already be set.
        /// </summary>
        void HandlePatternTypeChange(object value)
        {
            int id = Convert.ToInt32(value);
            ResetAllDays();

            if (id == (int)PatternType.Weekly)
            {
                _selectedPattern.FrequencyType = null;
                _day = null;
            }
            else
            {
                _selectedPattern.FrequencyInWeeks = null;
            }
        }

        /// <summary>
        /// Keeps exactly one day flag for a monthly pattern: all flags are cleared, then the flag
        /// for the chosen weekday is set, so 3 sets OnWednesday. A value outside 0 to 6 leaves
        /// every flag false.
        /// </summary>
        void HandleDayChange(object value)
        {
            int id = Convert.ToInt32(value);
            ResetAllDays();

            switch (id)
            {
                case (int)DayOfWeek.Sunday:
                    _selectedPattern.OnSunday = true;
                    break;
                case (int)DayOfWeek.Monday:
                    _selectedPattern.OnMonday = true;
                    break;
                case (int)DayOfWeek.Tuesday:
                    _selectedPattern.OnTuesday = true;
                    break;
                case (int)DayOfWeek.Wednesday:
                    _selectedPattern.OnWednesday = true;
                    break;
                case (int)DayOfWeek.Thursday:
                    _selectedPattern.OnThursday = true;
                    break;
                case (int)DayOfWeek.Friday:
                    _selectedPattern.OnFriday = true;
                    break;
                case (int)DayOfWeek.Saturday:
                    _selectedPattern.OnSaturday = true;
                    break;
            }
        }

        /// <summary>
        /// Shared by both change handlers to clear the weekday flags before a new choice is
        /// applied.
        /// </summary>
        private void ResetAllDays()
        {
            _selectedPattern.OnSunday = false;
            _selectedPattern.OnMonday = false;
            _selectedPattern.OnTuesday = false;
            _selectedPattern.OnWednesday = false;
            _selectedPattern.OnThursday = false;
            _selectedPattern.OnFriday = false;
            _selectedPattern.OnSaturday = false;
        }

        /// <summary>
        /// Handles the deletion of a pattern.
        /// </summary>
        /// <param name="value">The value representing the pattern to be deleted.</param>
        public void HandlePatternDelete(object value)
        {
            int id = Convert.ToInt32(value);
            var patternDeleted = _entity.ScheduleTemplatePatterns.FirstOrDefault(w => w.Id == id);
            _entity.ScheduleTemplatePatterns.Remove(patternDeleted);
            // Rebuilding yields a new list object with the same items, so after each removal the
            // property refers to a different instance.
            var objArray = _entity.ScheduleTemplatePatterns.ToArray();
            _entity.ScheduleTemplatePatterns = objArray.ToList();
        }

        /// <summary>
        /// Handles the addition of a new pattern.
        /// </summary>
        public void HandleAddPattern()
        {
            // A fresh pattern with default field values; HandleSavePattern appends it later if no
            // listed pattern shares its Id.
            this._selectedPattern = new();
            _day = null;
            _showPatternDetails = true;
        }

        /// <summary>
        /// Handles the logic for saving a time pattern.
        /// </summary>
        public void HandleSavePattern()
        {
            // A pattern opened through HandlePatternEditItem is already in the list and was edited
            // in place, so only a pattern whose Id is absent is appended. The panel closes in both
            // cases.
            if (!_entity.ScheduleTemplatePatterns.Any(x => x.Id == _selectedPattern.Id))
            {
                // add
                _entity.ScheduleTemplatePatterns.Add(_selectedPattern);
                // Same rebuild as on deletion, giving the property a new list instance that holds
                // the added pattern.
                var objArray = _entity.ScheduleTemplatePatterns.ToArray();
                _entity.ScheduleTemplatePatterns = objArray.ToList();
                nextId++;
            }
            _showPatternDetails = false;
        }

        private void HandlePatternEditItem(int id)
        {
            _saveBtnText = _loc["EDIT"];
            // Picks the listed object itself rather than a copy, so edits made in the panel change
            // it directly.
            _selectedPattern = _entity.ScheduleTemplatePatterns.FirstOrDefault(x => x.Id == id);
            // Only monthly patterns keep their weekday in the flags, so _day is rebuilt from them;
            // for weekly patterns _day keeps its previous value.
            if (_selectedPattern.PatternType == (int)PatternType.Monthly)
            {
                this._day = GetMonthlyDay(_selectedPattern);
            }
            _showPatternDetails = true;
        }

        /// <summary>
        /// Removes the listed pattern whose Id matches the given item's Id, then rebuilds the list
        /// the same way HandlePatternDelete does.
        /// </summary>
        void RemoveRange(ScheduleTemplatePatternEditModel item)
        {
            var patternDeleted = _entity.ScheduleTemplatePatterns.FirstOrDefault(w => w.Id == item.Id);
            _entity.ScheduleTemplatePatterns.Remove(patternDeleted);

            var objArray = _entity.ScheduleTemplatePatterns.ToArray();
            _entity.ScheduleTemplatePatterns = objArray.ToList();
        }
    }
}
#pragma warning restore 1591
