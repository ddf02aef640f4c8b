using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;

namespace WelreVio.Sis.WebApp.Shared.Models.ConstantLists
{
    /// <summary>
    /// Fixed option lists of the academics module, with localized names.
    /// </summary>
    public interface IAcademicsConstantLists
    {
        /// <summary>
        /// Attendance options of a class day (present, absent, partial, unposted).
        /// </summary>
        List<SelectOptionModel> GetAttendanceOptionsList();

        /// <summary>
        /// Processes a hold can block; the code is the value stored in a hold reason's HoldProcesses.
        /// </summary>
        List<SelectOptionModel> GetHoldProcessesList();

        /// <summary>
        /// Special program indicators a program can carry.
        /// </summary>
        List<SelectOptionModel> GetSpecialProgramsList();

        /// <summary>
        /// SSCR batch statuses; the ids are the values of <see cref="BatchProcessStatusEnum"/>.
        /// </summary>
        List<SelectOptionModel> GetSSCRBatchStatusList();

        /// <summary>
        /// SSCR file types; the ids are the values of <see cref="SSCRProcessTypeEnum"/>.
        /// </summary>
        List<SelectOptionModel> GetSSCRFileTypeList();

        /// <summary>
        /// SSCR error codes with their descriptions; the code is what an error correction row lists.
        /// </summary>
        List<SSCRErrorCodeModel> GetSSCRSSCRErrorCodeModels();

        /// <summary>
        /// Kinds of US international records; the ids are the values of USInternationalType.
        /// </summary>
        List<SelectOptionModel> GetUSInternationStudentTypes();

        /// <summary>
        /// Enrollment levels; the code is the value stored as CurrentEnrollmentLevel.
        /// </summary>
        List<SelectOptionModel> GetEnrollmentLevelsList();

        /// <summary>
        /// Exchange visitor category codes.
        /// </summary>
        List<SelectOptionModel> GetUSExchangeVisitorCategoryCodesList();

        /// <summary>
        /// US government agency codes of an exchange visitor's funding.
        /// </summary>
        List<SelectOptionModel> GetUSExchangeVisitorGovernamentAgencyCodesList();

        /// <summary>
        /// International organization codes of an exchange visitor's funding.
        /// </summary>
        List<SelectOptionModel> GetUSExchangeVisitorInternationalOrgCodesList();
    }
}
