using WelreVio.Sis.Academics.Components.Holds;
using WelreVio.Sis.WebApp.Shared.Common;
using WelreVio.Sis.WebApp.Shared.Components.Administration;
using WelreVio.Sis.WebApp.Shared.Components.StudentProfile;
using WelreVio.Sis.WebApp.Shared.Dtos;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Academics.Settings;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Models.Immunizations;
using WelreVio.Sis.WebApp.Shared.Requests.Graduation;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Common;
using WelreVio.Web.Shared;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Grid.Command;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;

namespace WelreVio.Sis.Academics.Components.Holds
{
    [Route("/main/studentholdslist")]
    public partial class HoldList
    {
        /// <summary>
        /// Each service is resolved from DI when the component is created. A service that is not
        /// registered makes rendering fail before any markup runs.
        /// </summary>
        [Inject] private IAcademicsConstantLists _constantLists { get; set; } = null!;
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
        [Inject] private IAcademicConfigurationsService _academicConfigurationsService { get; set; } = null!;
        [Inject] private IHoldReasonsService _holdReasonsService { get; set; } = null!;
        [Inject] private IConstantListsServices _constantListsServices { get; set; } = null!;
        [Inject] private IAdvisorsService _advisorService { get; set; } = null!;
        [Inject] private ICountriesService _countriesService { get; set; } = null!;
        [Inject] private IDegreesService _degreesService { get; set; } = null!;
        [Inject] private IGradeLevelsService _gradeLevelsService { get; set; } = null!;
        [Inject] private IShiftsService _shiftsService { get; set; } = null!;
        [Inject] private ISettingsService _settingsService { get; set; } = null!;
        [Inject] private ISchoolCatalogServices _schoolCatalogServices { get; set; } = null!;
        [Inject] private IJSRuntime _js { get; set; } = null!;
        [Inject] private IStudentsService _studentService { get; set; } = null!;
        [Inject] IAdvisorsService _AdvisorListsService { get; set; } = null!;
        [Inject] IToDoTasksService _toDoTasksService { get; set; } = null!;
        [Inject] IPostApplicationDocumentService _postApplicationDocumentService { get; set; } = null!;
        [Inject] IProcessStateService _processStateService { get; set; } = null!;
        [Inject] ISignatureService _signatureService { get; set; } = null!;
        [Inject] private IGraduationLetterGeneration _graduationLetterService { get; set; } = null!;
        [Inject] private IStudentLetterGeneration _letterService { get; set; } = null!;
        [Inject] private IGradingPeriodService _gradingPeriodService { get; set; } = null!;
        [Inject] private IStudentEarnedDegreesService _studentEarnedDegreesService { get; set; } = null!;

        /// <summary>
        /// Static template that adds a Telerik Excel export to a grid. Because it is static, every
        /// instance shares it, and it captures no instance state.
        /// </summary>
        private static readonly RenderFragment _excelExportTemplate = builder =>
        {
            // The sequence numbers 0, 1, 2 must stay fixed literals so Blazor's diff can match
            // frames between renders. Reordering them or computing them breaks that matching.
            builder.OpenComponent<GridExcelExport>(0);
            // Telerik appends the file extension to this name. The name is the same on every
            // export.
            builder.AddComponentParameter(1, "FileName", "studentfirst-studentsearch-export");
            // With AllPages set to true, the export covers every row that matches the current
            // filter, not only the visible page, so large lists can produce large files.
            builder.AddComponentParameter(2, "AllPages", true);
            builder.CloseComponent();
        };
    }
}
