/*
 * Lets a user save the sorting, grouping, filters and page size of a Telerik grid as named views,
 * open them again, mark one as default, delete them or reset the grid. Every view is a user
 * preference named SettingsName, a dot and the view name, whose value is GridViewState JSON; the
 * preference named by SettingsName alone holds the default view's name. The view list loads once
 * when parameters first carry a SettingsName, and reloads after every save, default change, delete
 * or Refresh. Pages apply the default before the first render by calling OpenDefaultView from the
 * grid's OnStateInit.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Web.Shared.Framework
{
    public partial class GridSettingsComponent<TItem> : ComponentBase
    {
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
        [Inject] private IUserProfileService _userProfileService { get; set; } = null!;

        /// <summary>
        /// Optional; with no NotificationComponent cascading, every message is skipped and delete
        /// judges success by the status code alone.
        /// </summary>
        [CascadingParameter] public NotificationComponent? notifier { get; set; }

        /// <summary>The title shown before the views.</summary>
        [Parameter] public string? Title { get; set; }

        /// <summary>The grid whose views are kept.</summary>
        [Parameter] public TelerikGrid<TItem>? Grid { get; set; }

        /// <summary>The name the grid's views are kept under, such as "SapEvaluationSettings".</summary>
        [Parameter] public string SettingsName { get; set; } = string.Empty;

        /// <summary>Called with this component once it is drawn, for pages that keep no @ref to it.</summary>
        [Parameter] public EventCallback<GridSettingsComponent<TItem>> OnReady { get; set; }

        /// <summary>
        /// The saved view names in sorted order; Value is the bare name and Text is what is shown,
        /// which for the default view carries a marker.
        /// </summary>
        private List<GridViewOption> _views = new();
        /// <summary>
        /// The view last opened or saved, null after a reset or delete; setting the default and
        /// deleting both act on it.
        /// </summary>
        private string? _currentView;
        /// <summary>
        /// The name held in the SettingsName preference, or null when that preference is missing or
        /// empty.
        /// </summary>
        private string? _defaultView;
        /// <summary>
        /// Set once the first load from OnParametersSetAsync has started; Refresh and the view
        /// actions reload without consulting it.
        /// </summary>
        private bool _viewsLoaded;

        /// <summary>
        /// Save dialog state; ShowSaveWindow fills the name and the default flag from the current
        /// view.
        /// </summary>
        private bool _saveWindowVisible;
        private string _newViewName = string.Empty;
        private bool _newViewIsDefault;

        /// <summary>
        /// With SettingsName "SapEvaluationSettings", a view named Mine is stored under
        /// "SapEvaluationSettings.Mine".
        /// </summary>
        private string ViewPrefix => $"{SettingsName}.";

        /// <summary>
        /// OnReady is raised as the component starts, before the grid placed after it raises
        /// OnStateInit, so a page can call OpenDefaultView from its grid's OnStateInit.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await OnReady.InvokeAsync(this);
        }

        protected override async Task OnParametersSetAsync()
        {
            // The flag is raised before the await, so a parameter update that arrives while the
            // first load runs does not start a second load.
            if (!_viewsLoaded && !string.IsNullOrEmpty(SettingsName))
            {
                _viewsLoaded = true;
                await LoadViewListAsync();
            }
        }

        /// <summary>
        /// Puts the user's default view into the state the grid starts with; called from the
        /// grid's OnStateInit. Without a default view the state stays as it is.
        /// </summary>
        public async Task OpenDefaultView(GridStateEventArgs<TItem> args)
        {
            // Without SettingsName there is no preference name to read the default from.
            if (string.IsNullOrEmpty(SettingsName))
            {
                return;
            }

            var defaultView = await _userProfileService.GetPreferenceAsync(SettingsName, null);
            if (string.IsNullOrEmpty(defaultView?.Value))
            {
                return;
            }

            // A default that names a view whose preference is gone or holds unreadable JSON also
            // leaves the state as it is.
            var view = await ReadViewAsync(defaultView.Value);
            if (view == null)
            {
                return;
            }

            // The grid may hand in no state yet, so one is created for the view to write into.
            args.GridState ??= new GridState<TItem>();
            view.ApplyTo(args.GridState);
            // Both names are set so the list marks the default and the save, default and delete
            // actions work on the opened view.
            _defaultView = defaultView.Value;
            _currentView = defaultView.Value;
        }

        /// <summary>Reads the saved views again, for pages that change what the grid shows.</summary>
        public async Task Refresh()
        {
            // Reloads regardless of the once-only flag, then requests a render because the call
            // comes from the page rather than from this component's own events.
            await LoadViewListAsync();
            StateHasChanged();
        }

        private async Task LoadViewListAsync()
        {
            // A null answer counts as no preferences. The prefix is checked again with an ordinal
            // comparison and a name equal to the prefix alone is dropped; "Grid.A", "Grid.B" and
            // "Grid." give the views A and B.
            var preferences = await _userProfileService.GetFilteredPreferenceListAsync(ViewPrefix) ?? new();
            _views = preferences
                .Where(p => p.Name.StartsWith(ViewPrefix, StringComparison.Ordinal) && p.Name.Length > ViewPrefix.Length)
                .Select(p => p.Name[ViewPrefix.Length..])
                .Distinct()
                .OrderBy(name => name)
                .Select(name => new GridViewOption { Text = name, Value = name })
                .ToList();

            // Marking is by text only: with default B, the option's Text becomes B followed by the
            // localized DEFAULT word in parentheses, while its Value stays B.
            var defaultView = await _userProfileService.GetPreferenceAsync(SettingsName, null);
            _defaultView = string.IsNullOrEmpty(defaultView?.Value) ? null : defaultView.Value;
            foreach (var option in _views.Where(v => v.Value == _defaultView))
            {
                option.Text = $"{option.Value} ({_loc["DEFAULT"]})";
            }
        }

        /// <summary>
        /// Returns null when the preference is missing or empty, when its text is not valid JSON,
        /// or when it holds a JSON null, so callers treat a broken view as absent instead of
        /// failing.
        /// </summary>
        private async Task<GridViewState?> ReadViewAsync(string viewName)
        {
            var stored = await _userProfileService.GetPreferenceAsync(ViewPrefix + viewName, null);
            if (string.IsNullOrEmpty(stored?.Value))
            {
                return null;
            }

            try
            {
                return JsonSerializer.Deserialize<GridViewState>(stored.Value);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private async Task OpenViewAsync(string viewName)
        {
            // The name is kept even when no grid is bound or the view can't be read, so a
            // following save proposes it and delete targets it.
            _currentView = viewName;
            if (Grid == null || string.IsNullOrEmpty(viewName))
            {
                return;
            }

            var view = await ReadViewAsync(viewName);
            if (view == null)
            {
                notifier?.ShowWarning(_loc["VIEW_NOT_FOUND"]);
                return;
            }

            // Starts from the grid's present state so the parts GridViewState doesn't hold stay;
            // ApplyTo then overwrites sorting, grouping, filters and page size and returns to the
            // first page.
            var state = Grid.GetState();
            view.ApplyTo(state);
            await Grid.SetStateAsync(state);
        }

        private void ShowSaveWindow()
        {
            // Proposes the current view's name, so saving without renaming writes over that view's
            // preference; the default box starts checked only when the current view is the
            // default.
            _newViewName = _currentView ?? string.Empty;
            _newViewIsDefault = _currentView != null && _currentView == _defaultView;
            _saveWindowVisible = true;
        }

        private async Task SaveViewAsync()
        {
            // Whitespace-only names are ignored, and the name is trimmed, so " A " and "A" go to
            // the same preference.
            if (Grid == null || string.IsNullOrWhiteSpace(_newViewName))
            {
                return;
            }

            var viewName = _newViewName.Trim();
            var view = GridViewState.From(Grid.GetState());
            await _userProfileService.SetPreferenceAsync(ViewPrefix + viewName, JsonSerializer.Serialize(view));
            // Leaving the box unchecked never clears an existing default; only checking it writes
            // the SettingsName preference.
            if (_newViewIsDefault)
            {
                await _userProfileService.SetPreferenceAsync(SettingsName, viewName);
            }

            _currentView = viewName;
            _saveWindowVisible = false;
            await LoadViewListAsync();
            notifier?.ShowSuccess(_loc["VIEW_SAVED"]);
        }

        private async Task SetDefaultViewAsync()
        {
            if (string.IsNullOrEmpty(_currentView))
            {
                return;
            }

            // Only the view's name is stored, so whatever is later saved under that name is what
            // the default opens.
            await _userProfileService.SetPreferenceAsync(SettingsName, _currentView);
            await LoadViewListAsync();
            notifier?.ShowSuccess(_loc["DEFAULT_VIEW_SAVED"]);
        }

        private async Task DeleteViewAsync()
        {
            if (string.IsNullOrEmpty(_currentView))
            {
                return;
            }

            var response = await _userProfileService.DeletePreferenceByNameAsync(ViewPrefix + _currentView);
            // With a notifier, its IsOkResponse result decides, given the success text; without
            // one, the HTTP status code alone decides.
            var deleted = notifier != null
                ? await notifier.IsOkResponse(response, _loc["SUCCESSFULLY_DELETED"])
                : response.IsSuccessStatusCode;
            if (!deleted)
            {
                return;
            }

            // Deleting the default view also deletes the default preference, so no default is left
            // naming a view that no longer exists.
            if (_currentView == _defaultView)
            {
                await _userProfileService.DeletePreferenceByNameAsync(SettingsName);
            }

            _currentView = null;
            await LoadViewListAsync();
        }

        /// <summary>Back to the grid without any saved view: no sorting, grouping or filters.</summary>
        private async Task ResetViewAsync()
        {
            _currentView = null;
            if (Grid == null)
            {
                return;
            }

            var state = Grid.GetState();
            // A fresh GridViewState has no sorts, groups or filters; copying the current page size
            // into it keeps the page size unchanged.
            new GridViewState { PageSize = state.PageSize }.ApplyTo(state);
            await Grid.SetStateAsync(state);
        }
    }
}
