/*
 * Loads the active student statuses and the pending awarding statuses that are offered for
 * selection, then reads the institution's stored default awarding and student status ids into a
 * settings model. On commit, each default is written back as its own institution setting, and a
 * success or error notice is shown for each one. The two saves run one after the other, and both
 * are always sent in the same order. The settings model is filled at load and read at save, so it
 * carries the chosen ids between the two steps.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using IInstitutionsService = WelreVio.Sis.WebApp.Shared.Services.FinancialAid.IInstitutionsService;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
namespace WelreVio.Sis.FinancialAid.Components;

public partial class FinancialAidSystemOptions
{
    [Inject] IStatusesService _statusService { get; set; } = default!;
    [Inject] IInstitutionsService _institutionService { get; set; } = default!;
    [Inject] IAcademicYearAwardingStatusesService _awardingStatusService { get; set; } = default!;
    [Inject] IStringLocalizer<Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; } = default!;
    [CascadingParameter] NotificationComponent notifier { get; set; } = default!;
    List<StatusModel> studentStatusData { get; set; } = new List<StatusModel>();
    [CascadingParameter] bool isReadonly { get; set; }
    List<AcademicYearAwardingStatusListModel> awardingStatusData { get; set; } = new List<AcademicYearAwardingStatusListModel>();
    GeneralSettingsModel _settings { get; set; } = new();

    protected override async Task OnInitializedAsync()
    {
        var result = await _statusService.GetListAsync();
        // Only active statuses with a type id under 20 are offered, so a status of type 20 or
        // above is left out, and the rest are sorted by name.
        studentStatusData = result.Where(w => w.StatusTypeId < 20 && w.IsActive)
                              .OrderBy(o => o.Name)
                              .ToList();

        var awardingStatuses =  await _awardingStatusService.GetListAsync();
        // The type name must match "Pending" exactly, case included, so any other spelling is
        // filtered out.
        awardingStatusData = awardingStatuses.Where(w => w.AwardingStatusTypeName=="Pending" && w.IsActive)
                              .OrderBy(o => o.Name)
                              .ToList();

        var defaultStatus = await _institutionService.GetInstitutionSettingsAsync();
        // Settings with other names, or with values that are not whole numbers, are skipped, and
        // the id keeps whatever the new model holds. If a name repeats, the last value that parses
        // wins.
        foreach (var setting in defaultStatus)
        {
            int id;
            if (setting.Name == "DefaultAwardingStatus" && int.TryParse(setting.Value, out id))
            {
                _settings.DefaultAwardingStatusId = id;
            }

            int sid;
            if (setting.Name == "DefaultStudentStatus" && int.TryParse(setting.Value, out sid))
            {
                _settings.DefaultStudentStatusId = sid;
            }
        }
    }

    /// <summary>
    /// Each default is saved in a separate call so it gets its own notice, and a non-success
    /// response for the awarding status does not skip the student status save.
    /// </summary>
    private async Task HandleSettingsFormCommit()
    {

        //Default Awarding Status
        var response =  await _institutionService.SaveInstitutionSettingsAsync(new List<SystemSettingModel>
        {
            new SystemSettingModel
            {
                AppName="S1S",
                Name="DefaultAwardingStatus",
                Value=_settings.DefaultAwardingStatusId.ToString()
            }
        });
        if (response.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["AWARDING_STATUS_SETTING_SAVED"]);
        }
        else
        {
            notifier.ShowError(_loc["AWARDING_STATUS_SETTING_FAILED_TO_SAVE"]);
        }


        //Default Student Status
        response = await _institutionService.SaveInstitutionSettingsAsync(new List<SystemSettingModel>
        {
            new SystemSettingModel
            {
                AppName="S1S",
                Name="DefaultStudentStatus",
                Value=_settings.DefaultStudentStatusId.ToString()
            }
        });
        if (response.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["STUDENT_STATUS_SETTING_SAVED"]);
        }
        else
        {
            notifier.ShowError(_loc["STUDENT_STATUS_SETTING_FAILED_TO_SAVE"]);
        }
    }
}
