/*
 * Shows student portal content elements fetched from the institutions service and lets a row be
 * opened in a detail form. The list loads on initialization and reloads after a grid refresh or
 * when the form closes. Editing stores the selected id and hides the grid through a CSS class.
 * Closing reverses both and shows a success notification only when the form reports a save.
 */
namespace WelreVio.Sis.SystemConfiguration.Components;

using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

using System.Reflection;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared;


public partial class StudentPortalContentElementList : ComponentBase
{
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
    [Inject] private IInstitutionsService _service { get; set; } = null!;

    private List<StudentPortalContentElementListModel> _data = new();

    private TelerikNotification? notifier { get; set; }

    private bool _showDetailForm { get; set; }
    private int _selectedId { get; set; }
    private string _gridDivClass { get; set; } = "";
    protected override async Task OnInitializedAsync()
    {
        await RefreshTheList();
    }

    /// <summary>
    /// Undoes HandleGridEditItem's visibility changes whatever the outcome, and reloads the list
    /// even when nothing was saved.
    /// </summary>
    private async Task HandleDetailFormClosing(bool saved)
    {
        _showDetailForm = false;
        _gridDivClass = "";

        if (saved)
        {
            notifier!.Show(_loc["PORTAL_CONTENT_SAVED"], "success");
        }

        await RefreshTheList();
    }

    private void HandleGridEditItem(int id)
    {
        _selectedId = id;
        _showDetailForm = true;
        _gridDivClass = "gridDivHidden";
    }

    private async Task HandleGridRefresh()
    {
        await RefreshTheList();
    }

    public async Task RefreshTheList()
    {
        _data = await _service.GetStudentPortalContentElementsAsync();
    }

    /// <summary>
    /// Picks model properties by reflection, dropping the fixed names and any name ending in Id
    /// except SourceSystemRecordId, which is kept; a property named InstitutionId would be dropped.
    /// </summary>
    private List<PropertyInfo> GetAdditionalGridColumnNames()
    {
        var ignoreNames = new string[] { "Name", "Code", "Id", "DateEffective", "DateObsolete", "Body", "RenderLocation", "BodyFormat" };
        return typeof(StudentPortalContentElementListModel).GetProperties()
            .Where(w => !ignoreNames.Contains(w.Name)
                && (!w.Name.EndsWith("Id") || w.Name == "SourceSystemRecordId"))
            .ToList();
    }

}
