using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared.Models.Academics.International;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;
using static WelreVio.Sis.WebApp.Shared.Models.ConstantLists.AcademicsConstantListsValues;

namespace WelreVio.Sis.WebApp.Shared.Models.ConstantLists
{
    /// <summary>
    /// Builds the academics option lists on each call, so the names follow the current culture.
    /// The lists of codes that an outside body defines (special program indicators, exchange
    /// visitor codes, SSCR error codes) are not in the app's code and start empty.
    /// </summary>
    public class AcademicsConstantLists(IStringLocalizer<SharedResourceStrings> loc) : IAcademicsConstantLists
    {
        public List<SelectOptionModel> GetAttendanceOptionsList() =>
            Options((AttendanceOptions_Code_Present, "PRESENT"), (AttendanceOptions_Code_Absent, "ABSENT"),
                (AttendanceOptions_Code_Partial, "PARTIAL"), (AttendanceOptions_Code_Unposted, "UNPOSTED"));

        public List<SelectOptionModel> GetHoldProcessesList() =>
            Options((HoldProcesses_Code_Completion, "COMPLETION"), (HoldProcesses_Code_OfficialTranscript, "OFFICIAL_TRANSCRIPT"));

        /// <summary>The codes StudentEnrollment shows for a student's enrollment level.</summary>
        public List<SelectOptionModel> GetEnrollmentLevelsList() =>
            Options(("N", "NONE"), ("F", "FULL_TIME"), ("H", "HALF_TIME"), ("Q", "TIME"), ("L", "LESS_THAN_HALF"));

        public List<SelectOptionModel> GetSSCRBatchStatusList() => FromEnum<BatchProcessStatusEnum>();

        public List<SelectOptionModel> GetSSCRFileTypeList() => FromEnum<SSCRProcessTypeEnum>();

        public List<SelectOptionModel> GetUSInternationStudentTypes() => FromEnum<USInternationalType>();

        public List<SelectOptionModel> GetSpecialProgramsList() => [];

        public List<SSCRErrorCodeModel> GetSSCRSSCRErrorCodeModels() => [];

        public List<SelectOptionModel> GetUSExchangeVisitorCategoryCodesList() => [];

        public List<SelectOptionModel> GetUSExchangeVisitorGovernamentAgencyCodesList() => [];

        public List<SelectOptionModel> GetUSExchangeVisitorInternationalOrgCodesList() => [];

        private List<SelectOptionModel> Options(params (string Code, string Key)[] options) =>
            options.Select((o, index) => new SelectOptionModel { Id = index + 1, Code = o.Code, Name = loc[o.Key] }).ToList();

        /// <summary>One entry per enum value; the upper-case name is the text key, e.g. "IN_PROGRESS" for InProgress.</summary>
        private List<SelectOptionModel> FromEnum<TEnum>() where TEnum : struct, Enum =>
            Enum.GetValues<TEnum>().Select(value => new SelectOptionModel
            {
                Id = Convert.ToInt32(value),
                Code = value.ToString(),
                Name = loc[string.Concat(value.ToString().Select((c, i) => i > 0 && char.IsUpper(c) ? "_" + c : c.ToString())).ToUpperInvariant()]
            }).ToList();
    }
}
