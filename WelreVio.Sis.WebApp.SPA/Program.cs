/*
 * Starts the Blazor WebAssembly client by registering the service, controller and message-handler
 * types its components inject, then deciding how authentication works from the host's base address
 * and the EnableDevMode and DevUiOnly settings. Outside developer authentication it fetches
 * startup settings anonymously from an operations endpoint. The resulting policy, API base
 * endpoint and StartupInfo drive three things: the URLs of the named HttpClients, whether their
 * authorization handlers are attached, and whether MSAL or the local providers handle sign-in.
 * After the host is built it reconciles the culture with the browser and stores startup values in
 * the browser session through JavaScript before rendering starts. Every registration has to
 * precede Build, so the order of the phases matters.
 */
using WelreVio.Sis.WebApp.Shared.Models.CareerServices.StaticLists;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.CareerServices;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Services.Communications;
using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid.Dja;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.WorkflowService;
using WelreVio.Sis.WebApp.Shared.Services.Facilities;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts.TaxStudent;
using WelreVio.Sis.WebApp.SPA.MessageHandlers;
using WelreVio.Sis.WebApp.SPA.Models;
using WelreVio.Sis.WebApp.SPA.Services;
using WelreVio.Sis.WebApp.SPA.Services.Academics;
using WelreVio.Sis.WebApp.SPA.Services.Admissions;
using WelreVio.Sis.WebApp.SPA.Services.CareerServices;
using WelreVio.Sis.WebApp.SPA.Services.Communication;
using WelreVio.Sis.WebApp.SPA.Services.Communications;
using WelreVio.Sis.WebApp.SPA.Services.DocumentManagement;
using WelreVio.Sis.WebApp.SPA.Services.Facilities;
using WelreVio.Sis.WebApp.SPA.Services.FinancialAid;
using WelreVio.Sis.WebApp.SPA.Services.FinancialAid.Dja;
using WelreVio.Sis.WebApp.SPA.Services.StudentAccounts;
using WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration.WorkflowService;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Authentication.WebAssembly.Msal.Models;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using Blazored.LocalStorage;
using System.Globalization;
using System.Net.Http.Json;
using Telerik.Blazor.Services;

namespace WelreVio.Sis.WebApp.SPA
{
    public class Program
    {
        /// <summary>
        /// Fallback sign-in policy name. It is used only when the startup-settings request succeeds
        /// but returns an empty AuthPolicy; a failed or skipped request leaves the policy empty
        /// instead.
        /// </summary>
        const string DefaultPolicy = "B2C_1_welrevio_signupsignin";

        /// <summary>
        /// The main.
        /// </summary>
        /// <param name="args">The args<see cref="string[]"/></param>
        /// <returns>The <see cref="Task"/></returns>
        public static async Task Main(string[] args)
        {
            // CreateDefault loads the app's appsettings files into builder.Configuration, which
            // later supplies EnableDevMode, DevUiOnly and the AzureAdB2C section.
            WebAssemblyHostBuilder builder = WebAssemblyHostBuilder.CreateDefault(args);
            // App renders into the element matching the "#app" CSS selector on the host page, and
            // HeadOutlet is appended after the head element so components can contribute page
            // title and head content.
            builder.RootComponents.Add<App>("#app");
            builder.RootComponents.Add<HeadOutlet>("head::after");

            // The base URL the app was served from. It is passed to ApiUrlProvider and also tested
            // for localhost and development host names below.
            string baseAddress = builder.HostEnvironment.BaseAddress;

            // Transient registrations give each injecting component or service its own new
            // instance. Every one of these is resolved from the container built at Build, so
            // adding a page that injects a new service means adding its registration here.
            builder.Services.AddTransient<IActivityDefinitionsService, ActivityDefinitionsService>();
            builder.Services.AddTransient<IAttributesService, AttributesService>();
            builder.Services.AddTransient<ICatalogsService, CatalogsService>();
            builder.Services.AddTransient<ISubjectAreasService, SubjectAreasService>();
            builder.Services.AddTransient<IStudentOrganizationTypesService, StudentOrganizationTypesService>();
            builder.Services.AddTransient<IStudentOrganizationsService, StudentOrganizationsService>();
            builder.Services.AddTransient<ICoursesService, CoursesService>();
            builder.Services.AddTransient<ICourseTemplatesService, CourseTemplatesService>();
            builder.Services.AddTransient<IFacultiesService, FacultiesService>();
            builder.Services.AddTransient<IFacultyTypesService, FacultyTypesService>();
            builder.Services.AddTransient<IHoldReasonsService, HoldReasonsService>();
            // Several contracts share a simple name across modules, such as IProgramsService in
            // Academics and in Admissions. Both sides are fully qualified so each module's
            // interface is bound to the matching module's implementation rather than to whichever
            // namespace import wins.
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.Academics.IProgramsService, WelreVio.Sis.WebApp.SPA.Services.Academics.ProgramsService>();
            builder.Services.AddTransient<ISapStatusesService, SapStatusesService>();
            builder.Services.AddTransient<ISapStatusTypesService, SapStatusTypesService>();
            builder.Services.AddTransient<IAcademicStandingStatusesService, AcademicStandingStatusesService>();
            builder.Services.AddTransient<IGraduationHonorPoliciesService, GraduationHonorPoliciesService>();
            builder.Services.AddTransient<IDesignationsService, DesignationsService>();
            builder.Services.AddTransient<ISatisfactoryProgressPoliciesService, SatisfactoryProgressPoliciesService>();
            builder.Services.AddTransient<IAcademicStandingPoliciesService, AcademicStandingPoliciesService>();
            builder.Services.AddTransient<IShiftsService, ShiftsService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.Academics.IStudentsService, WelreVio.Sis.WebApp.SPA.Services.Academics.StudentsService>();
            builder.Services.AddTransient<IStudentGroupsService, StudentGroupsService>();
            builder.Services.AddTransient<ITermCourseSectionsService, TermCourseSectionsService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.Academics.ITermsService, WelreVio.Sis.WebApp.SPA.Services.Academics.TermsService>();
            builder.Services.AddTransient<IGradeScalesService, GradeScalesService>();
            builder.Services.AddTransient<IGpaTypesService, GpaTypesService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.Academics.IGradeLevelsService, WelreVio.Sis.WebApp.SPA.Services.Academics.GradeLevelsService>();
            builder.Services.AddTransient<IDegreesService, DegreesService>();
            builder.Services.AddTransient<IDocumentInformationTypesService, DocumentInformationTypesService>();
            builder.Services.AddTransient<IBooksService, BooksService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.Academics.IAdvisorsService, WelreVio.Sis.WebApp.SPA.Services.Academics.AdvisorsService>();
            // Services the student holds list injects (Common).
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.Common.IAcademicConfigurationsService, WelreVio.Sis.WebApp.SPA.Services.Common.AcademicConfigurationsService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.Common.IConstantListsServices, WelreVio.Sis.WebApp.SPA.Services.Common.ConstantListsServices>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.Common.ISettingsService, WelreVio.Sis.WebApp.SPA.Services.Common.SettingsService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.Common.ISchoolCatalogServices, WelreVio.Sis.WebApp.SPA.Services.Common.SchoolCatalogServices>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.Common.IToDoTasksService, WelreVio.Sis.WebApp.SPA.Services.Common.ToDoTasksService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.Common.IPostApplicationDocumentService, WelreVio.Sis.WebApp.SPA.Services.Common.PostApplicationDocumentService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.Common.IProcessStateService, WelreVio.Sis.WebApp.SPA.Services.Common.ProcessStateService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.Common.ISignatureService, WelreVio.Sis.WebApp.SPA.Services.Common.SignatureService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.Common.IGraduationLetterGeneration, WelreVio.Sis.WebApp.SPA.Services.Common.GraduationLetterGeneration>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.Common.IStudentLetterGeneration, WelreVio.Sis.WebApp.SPA.Services.Common.StudentLetterGeneration>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.Common.IGradingPeriodService, WelreVio.Sis.WebApp.SPA.Services.Common.GradingPeriodService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.Common.IStudentEarnedDegreesService, WelreVio.Sis.WebApp.SPA.Services.Common.StudentEarnedDegreesService>();
            builder.Services.AddTransient<ISapEvaluationsService, SapEvaluationsService>();
            builder.Services.AddTransient<IAcademicStandingEvaluationsService, AcademicStandingEvaluationsService>();
            builder.Services.AddTransient<IGraduationProcessingService, GraduationProcessingService>();
            builder.Services.AddTransient<ISchoolsService, SchoolsService>();
            builder.Services.AddTransient<ICatalogProgramsService, CatalogProgramsService>();
            builder.Services.AddTransient<IHoldsService, HoldsService>();
			builder.Services.AddTransient<ICourseGroupTemplatesService, CourseGroupTemplatesService>();
			builder.Services.AddTransient<IClearingHouseReportsService, ClearingHouseReportsService>();
            builder.Services.AddTransient<IStudentInternationalInformationsService, StudentInternationalInformationsService>();
            builder.Services.AddTransient<ISevisService, SevisService>();
            builder.Services.AddTransient<IScheduleTemplatesService, ScheduleTemplatesService>();
            builder.Services.AddTransient<IGradeLevelProgressionsService, GradeLevelProgressionsService>();
            builder.Services.AddTransient<ISSCRProcessesService, SSCRProcessesService>();
            builder.Services.AddTransient<IFvtGeReportsService, FvtGeReportsService>();

            builder.Services.AddTransient<IApplicantsService, ApplicantsService>();
            builder.Services.AddTransient<ILeadsService, LeadsService>();
            builder.Services.AddTransient<IExamsService, ExamsService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.Admissions.IProgramsService, WelreVio.Sis.WebApp.SPA.Services.Admissions.ProgramsService>();
            builder.Services.AddTransient<ILeadSourcesService, LeadSourcesService>();
            builder.Services.AddTransient<ISponsorsService, SponsorsService>();
            builder.Services.AddTransient<IProgramApplicationsService, ProgramApplicationsService>();
            builder.Services.AddTransient<ILeadApplicationsService, LeadApplicationsService>();
            builder.Services.AddTransient<ITransferInstitutionsService, TransferInstitutionsService>();
            builder.Services.AddTransient<ISelectListService, SelectListService>();
            builder.Services.AddTransient<IApplicantNoteStatusesService, ApplicantNoteStatusesService>();
            builder.Services.AddTransient<IApplicantGroupsService, ApplicantGroupsService>();
            builder.Services.AddTransient<IExamTypesService, ExamTypesService>();
            builder.Services.AddTransient<IStudentIdService, StudentIdService>();
            builder.Services.AddTransient<IHighSchoolsService, HighSchoolsService>();
			builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.Admissions.ICountriesService, WelreVio.Sis.WebApp.SPA.Services.Admissions.CountriesService>();

			builder.Services.AddTransient<IEmployersService, EmployersService>();
            builder.Services.AddTransient<IPlacementReportsService, PlacementReportsService>();
            builder.Services.AddTransient<IGraduatesService, GraduatesService>();
            builder.Services.AddTransient<IEmployerJobsService, EmployerJobsService>();
            builder.Services.AddTransient<ICertificationsService, CertificationsService>();
            builder.Services.AddTransient<ICertificationSubjectsService, CertificationSubjectsService>();
            builder.Services.AddTransient<ICareerServicesConstantsLists, CareerServicesConstantLists>();
            builder.Services.AddTransient<IJobTypesService, JobTypesService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.CareerServices.IReferenceTypesService, WelreVio.Sis.WebApp.SPA.Services.CareerServices.ReferenceTypesService>();

            builder.Services.AddTransient<IEmailDefinitionsService, EmailDefinitionsService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.Communication.IPeopleService, WelreVio.Sis.WebApp.SPA.Services.Communication.PeopleService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.Communication.IInstitutionsService, WelreVio.Sis.WebApp.SPA.Services.Communication.InstitutionsService>();
            builder.Services.AddTransient<IInteractionStudentsService, InteractionStudentsService>();
            builder.Services.AddTransient<IInteractionDefinitionsService, InteractionDefinitionsService>();
            builder.Services.AddTransient<IInteractionResultsService, InteractionResultsService>();
            builder.Services.AddTransient<IInteractionSequencesService, InteractionSequencesService>();
            builder.Services.AddTransient<IDataEntityCustomFieldDefinitionsService, DataEntityCustomFieldDefinitionsService>();
            builder.Services.AddTransient<IDataEntityCustomFieldValuesService, DataEntityCustomFieldValuesService>();
            builder.Services.AddTransient<IInteractionEmployersService, InteractionEmployersService>();

            builder.Services.AddTransient<IDocumentDefinitionsService, DocumentDefinitionsService>();
            builder.Services.AddTransient<IDocumentationRequestDefinitionsService, DocumentationRequestDefinitionsService>();
            builder.Services.AddTransient<IDocumentStatusesService, DocumentStatusesService>();
            builder.Services.AddTransient<IDocumentsService, DocumentsService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.DocumentManagement.IPeopleService, WelreVio.Sis.WebApp.SPA.Services.DocumentManagement.PeopleService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.DocumentManagement.IInstitutionsService, WelreVio.Sis.WebApp.SPA.Services.DocumentManagement.InstitutionsService>();
            // The generic contract is registered closed over DocumentationRequestModel, so a
            // consumer must inject exactly
            // IDocumentationRequestsService<DocumentationRequestModel> to receive
            // DocumentationRequestsService.
            builder.Services.AddTransient<IDocumentationRequestsService<DocumentationRequestModel>, DocumentationRequestsService>();
            builder.Services.AddTransient<IStateBoardDocumentsService, StateBoardDocumentsService>();

            builder.Services.AddTransient<INewLeafIntegrationService, NewLeafIntegrationService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.FinancialAid.IInstitutionsService, WelreVio.Sis.WebApp.SPA.Services.FinancialAid.InstitutionsService>();
            builder.Services.AddTransient<IBudgetsService, BudgetsService>();
            builder.Services.AddTransient<IFundsService, FundsService>();
            builder.Services.AddTransient<IFundTypesService, FundTypesService>();
            builder.Services.AddTransient<ICostTypesService, CostTypesService>();
            builder.Services.AddTransient<IStudentLivesWithTypesService, StudentLivesWithTypesService>();
            builder.Services.AddTransient<IAcademicCalendarsService, AcademicCalendarsService>();
            builder.Services.AddTransient<IAcademicCalendarTypesService, AcademicCalendarTypesService>();
            builder.Services.AddTransient<IAwardingMethodsService, AwardingMethodsService>();
            builder.Services.AddTransient<IPaymentMethodologyTypesService, PaymentMethodologyTypesService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.FinancialAid.ICampusesService, WelreVio.Sis.WebApp.SPA.Services.FinancialAid.CampusesService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.FinancialAid.IStudentsService, WelreVio.Sis.WebApp.SPA.Services.FinancialAid.StudentsService>();
            builder.Services.AddTransient<IStudentAcademicYearsService, StudentAcademicYearsService>();
            builder.Services.AddTransient<IAcademicCalendarTypesService, AcademicCalendarTypesService>();
            builder.Services.AddTransient<IAwardingStatusTypesService, AwardingStatusTypesService>();
            builder.Services.AddTransient<IAcademicYearAwardingStatusesService, AcademicYearAwardingStatusesService>();
            builder.Services.AddTransient<IAidYearsService, AidYearsService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.FinancialAid.IGradeLevelsService, WelreVio.Sis.WebApp.SPA.Services.FinancialAid.GradeLevelsService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.FinancialAid.IAdvisorsService, WelreVio.Sis.WebApp.SPA.Services.FinancialAid.AdvisorsService>();
            builder.Services.AddTransient<IAwardingPropertyTypesService, AwardingPropertyTypesService>();
            builder.Services.AddTransient<IFinancialAidReportsService, FinancialAidReportsService>();

            builder.Services.AddTransient<IBuildingsService, BuildingsService>();
            builder.Services.AddTransient<IFeaturesService, FeaturesService>();
            builder.Services.AddTransient<IRoomTypesService, RoomTypesService>();
            builder.Services.AddTransient<ICapacityTypesService, CapacityTypesService>();
            builder.Services.AddTransient<IRoomsService, RoomsService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.Facilities.ITermsService, WelreVio.Sis.WebApp.SPA.Services.Facilities.TermsService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.Facilities.IPeopleService, WelreVio.Sis.WebApp.SPA.Services.Facilities.PeopleService>();

            builder.Services.AddTransient<IFeeSchedulesService, FeeSchedulesService>();
            builder.Services.AddTransient<ITransactionTypesService, TransactionTypesService>();
            builder.Services.AddTransient<IBankAccountsService, BankAccountsService>();
            builder.Services.AddTransient<IBillingMethodsService, BillingMethodsService>();
            builder.Services.AddTransient<IBusinessProcessConfigurationsService, BusinessProcessConfigurationsService>();
            builder.Services.AddTransient<IRefundMethodsService, RefundMethodsService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.StudentAccounts.IStudentsService, WelreVio.Sis.WebApp.SPA.Services.StudentAccounts.StudentsService>();
            builder.Services.AddTransient<ITransactionsService, TransactionsService>();
            builder.Services.AddTransient<IPaymentBatchesService, PaymentBatchesService>();
            builder.Services.AddTransient<IChargeBatchesService, ChargeBatchesService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.StudentAccounts.IReferenceTypesService, WelreVio.Sis.WebApp.SPA.Services.StudentAccounts.ReferenceTypesService>();
            builder.Services.AddTransient<IMiscReceiptTransactionsService, MiscReceiptTransactionsService>();

            builder.Services.AddTransient<ITaxStudentService, TaxStudentSerivce>();
            builder.Services.AddTransient<ITransactionDescriptionsService, TransactionDescriptionsService>();
            builder.Services.AddTransient<IPaymentPlanTemplatesService, PaymentPlanTemplatesService>();
            builder.Services.AddTransient<IPaymentPlanBatchesService, PaymentPlanBatchesService>();

            builder.Services.AddTransient<ISA9010ReportService, SA9010ReportService>();

            builder.Services.AddTransient<IProjectsService, ProjectsService>();
            builder.Services.AddTransient<IGrantsService, GrantsService>();
            builder.Services.AddTransient<IPendingChargesService, PendingChargesService>();
            builder.Services.AddTransient<IMenuService, MenuService>();

            // What the student account page (StudentAccount.razor) injects besides its services.
            builder.Services.AddTransient<IReportHelperService, ReportHelperService>();
            // These controller classes are registered as their own concrete types with no
            // interface, so a component must inject the exact class to get one.
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Controllers.StudentAccounts.AccountLedgerTransactionsController>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Controllers.StudentAccounts.AccountLedgerTransactionAuditController>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Controllers.StudentAccounts.TransactionCodesController>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Controllers.StudentAccounts.StatementsController>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Controllers.StudentAccounts.BankAccountsController>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Controllers.StudentAccounts.StudentAccountsAdvisorsController>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Controllers.Academics.ProgramsController>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Controllers.Academics.StudentsController>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Controllers.Academics.TermsController>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Controllers.Academics.AdvisorsController>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Controllers.FinancialAid.FundSourcesController>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Controllers.FinancialAid.StudentAwardsController>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Controllers.FinancialAid.AwardLetterController>();

            builder.Services.AddTransient<IAnnouncementsService, AnnouncementsService>();
            builder.Services.AddTransient<ICalendarItemsService, CalendarItemsService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.IInstitutionsService, WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration.InstitutionsService>();
            builder.Services.AddTransient<IOrganizationsService, OrganizationsService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.ICampusesService, WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration.CampusesService>();
            builder.Services.AddTransient<IRolesService, RolesService>();
            builder.Services.AddTransient<IUsersService, UsersService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.IPeopleService, WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration.PeopleService>();
            builder.Services.AddTransient<ITermsOfUseService, TermsOfUseService>();
            builder.Services.AddTransient<IStatusesService, StatusesService>();
            builder.Services.AddTransient<IRelationshipTypesService, RelationshipTypesService>();
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.ICountriesService, WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration.CountriesService>();
            builder.Services.AddTransient<IIntegrationSectionsService, IntegrationSectionsService>();
            builder.Services.AddTransient<ISourceDatabaseConnectionsService, SourceDatabaseConnectionsService>();
            builder.Services.AddTransient<IScriptTemplatesService, ScriptTemplatesService>();
            builder.Services.AddTransient<IReportDefinitionsService, ReportDefinitionsService>();
            builder.Services.AddTransient<IUserProfileService, UserProfileService>();
            // The SystemConfiguration contract is bound to an implementation from the Academics
            // services namespace. Callers depend only on the interface, so the implementation's
            // location does not affect them.
            builder.Services.AddTransient<WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.ILMSService, WelreVio.Sis.WebApp.SPA.Services.Academics.LMSService>();
            builder.Services.AddTransient<IBatchImportService, BatchImportService>();
            builder.Services.AddTransient<ISupportService, SupportService>();
            builder.Services.AddTransient<IWorkflowsService, WorkflowsService>();
            builder.Services.AddTransient<IEnumTypesService, EnumTypesService>();
            builder.Services.AddTransient<IActionTypeLocationService, ActionTypeLocationService>();
            // The only singleton among the services, so every component resolving
            // INotificationService shares one instance and any state it holds for the life of the
            // app.
            builder.Services.AddSingleton<INotificationService, NotificationService>();

            builder.Services.AddTransient<IAcademicsConstantLists, AcademicsConstantLists>();
            builder.Services.AddTransient<ICommunicationsConstantLists, CommunicationsConstantLists>();
            builder.Services.AddTransient<IStudentAccountsConstantLists, StudentAccountsConstantLists>();
            builder.Services.AddTransient<ISystemConfigurationConstantLists, SystemConfigurationConstantLists>();

            #region  "Add MS Message Handlers"

            // Message handlers must be in the container because AddHttpMessageHandler<T> below
            // resolves them from it when a named client's pipeline is created. A handler type
            // attached to a client but missing here fails at client creation, not at startup.
            builder.Services.AddScoped<HttpClientAddRequestHeaderMessageHandler>();
            builder.Services.AddScoped<AdmissionsAPIAuthorizationMessageHandler>();
            builder.Services.AddScoped<CareerServicesAPIAuthorizationMessageHandler>();
            builder.Services.AddScoped<CommunicationsAPIAuthorizationMessageHandler>();
            builder.Services.AddScoped<FacilitiesAPIAuthorizationMessageHandler>();
            builder.Services.AddScoped<DocumentManagementAPIAuthorizationMessageHandler>();
            builder.Services.AddScoped<FinancialAidAPIAuthorizationMessageHandler>();
            builder.Services.AddScoped<SystemConfigurationAPIAuthorizationMessageHandler>();
            builder.Services.AddScoped<AcademicsAPIAuthorizationMessageHandler>();
            builder.Services.AddScoped<StudentAccountsAPIAuthorizationMessageHandler>();
            builder.Services.AddScoped<StudentPortalAPIAuthorizationMessageHandler>();
            builder.Services.AddScoped<ReportsAuthorizationMessageHandler>();
            builder.Services.AddScoped<TenantsAuthorizationMessageHandler>();
            builder.Services.AddScoped<QueryAPIAuthorizationMessageHandler>();
            builder.Services.AddScoped<OperationsAPIAuthorizationMessageHandler>();

            #endregion

            // Registers Blazored's local-storage service so components can inject it to read and
            // write the browser's localStorage.
            builder.Services.AddBlazoredLocalStorage();

            // Default base for the anonymous startup-settings request. The localhost check below
            // can replace it, and it is only used when developer authentication is off.
            var operationsUriString = "https://operations.example/api/";
            var signInSignUpPolicy = string.Empty;
            var apiBaseEndpoint = string.Empty;
            var enableDevModeSetting = builder.Configuration["EnableDevMode"];
            var devUiOnlySetting = builder.Configuration["DevUiOnly"];
            // Only a case-insensitive "true" turns UI-only mode on. A missing value, "1" or "yes"
            // all leave it off.
            var devUiOnly = devUiOnlySetting != null && devUiOnlySetting.Equals("true", StringComparison.InvariantCultureIgnoreCase);
            // Inverted default compared with DevUiOnly: a missing EnableDevMode counts as enabled,
            // and only an explicit value other than "true", such as "false", disables it.
            var devModeEnabled = enableDevModeSetting == null || enableDevModeSetting.Equals("true", StringComparison.InvariantCultureIgnoreCase);
            var useDevAuthentication = false;
            var useApiKey = false;
            // Stays null when the startup-settings request fails or returns a non-success status.
            // The session-setting calls after Build use null-conditional access for that case.
            StartupInfo? startupInfo = null;
            // The address is upper-cased before a case-sensitive Contains, so any casing of the
            // development host name matches.
            var isStudentFirstDevelopmentDeployment = builder.HostEnvironment.BaseAddress.ToUpper().Contains(".DEV.EXAMPLE");

            // Developer authentication requires both a dev-mode build and a non-UI-only run.
            // Example: served from localhost with neither setting present, devUiOnly is false and
            // devModeEnabled is true, so useDevAuthentication becomes true.
            if (!devUiOnly && devModeEnabled)
            {
                useDevAuthentication = builder.HostEnvironment.BaseAddress.ToUpper().Contains("LOCALHOST", StringComparison.InvariantCultureIgnoreCase);
            }

            // Local runs send the startup-settings request to a local operations port. UI-only
            // runs keep the default so a local UI can use deployed settings. Under developer
            // authentication the value is set but the request is never made.
            if (builder.HostEnvironment.BaseAddress.Contains("LOCALHOST", StringComparison.CurrentCultureIgnoreCase) && !devUiOnly)
            {
                operationsUriString = "https://localhost:44292";
            }

            // The developer branch skips the network entirely. It swaps in Dev providers for
            // tokens, policies, authorization and authentication state and uses fixed startup
            // values. useApiKey set here is what later leaves the authorization handlers off every
            // named client.
            if (useDevAuthentication)
            {
                useApiKey = true;
                builder.Services.AddTransient<IAccessTokenProvider, DevAccessTokenProvider>();
                builder.Services.AddTransient<IAuthorizationPolicyProvider, DevAuthorizationPolicyProvider>();
                builder.Services.AddTransient<IAuthorizationService, DevAuthorizationService>();
                builder.Services.AddTransient<AuthenticationStateProvider, DevAuthenticationStateProvider>();
                apiBaseEndpoint = "https://localhost";
                // Fixed startup values for local developer runs. signInSignUpPolicy stays empty on
                // this path, so the MSAL authority below is bound without a policy suffix.
                startupInfo = new StartupInfo
                {
                    UniqueKey = "QA2",
                    StudentPortalUrl = "https://localhost:5011",
                    ReportDesignerUrl = "https://localhost:7179",
                    TenantId = 2020,
                    DeveloperMode = true
                };
            }
            else
            {
                // A standalone HttpClient is used because the container, its named clients and
                // their authorization handlers do not exist until Build. The request therefore
                // carries no token. The using block disposes the client once the settings are
                // read.
                using (var httpClient = new HttpClient { BaseAddress = new Uri(operationsUriString) })
                {
                    try
                    {
                        // The relative path is resolved against BaseAddress. With a base whose
                        // path ends in a slash, it is appended after that path. Without a trailing
                        // slash, the last path segment would be replaced.
                        var response = await httpClient.GetAsync("AuthSettings/AuthPolicy");
                        // A non-success status throws nothing. It simply leaves startupInfo null
                        // and the policy and endpoint empty, the same outcome as the catch block
                        // below.
                        if (response.IsSuccessStatusCode)
                        {
                            // ReadFromJsonAsync uses the web serializer defaults, so camelCase
                            // JSON properties match the PascalCase StartupInfo members. A JSON
                            // null body yields null and makes the next line throw, which the catch
                            // below absorbs.
                            startupInfo = await response.Content.ReadFromJsonAsync<StartupInfo>();
                            signInSignUpPolicy = startupInfo.AuthPolicy;
                            apiBaseEndpoint = startupInfo.ApiBaseEndpoint;

                            // Development deployments are forced into developer mode whatever the
                            // server returned. These Local provider registrations only happen when
                            // this request succeeds. The later isStudentFirstDevelopmentDeployment
                            // block registers its own services regardless.
                            if (isStudentFirstDevelopmentDeployment)
                            {
                                startupInfo.DeveloperMode = true;
                                builder.Services.AddScoped<LocalAuthenticationStateProvider>();
                                builder.Services.AddScoped<IAccessTokenProvider, LocalAccessTokenProvider>();
                                builder.Services.AddScoped<IAuthorizationPolicyProvider, LocalAuthorizationPolicyProvider>();
                                builder.Services.AddScoped<IAuthorizationService, LocalAuthorizationService>();
                                // A forwarding factory, so resolving AuthenticationStateProvider
                                // returns the same scoped LocalAuthenticationStateProvider
                                // instance that components receive when injecting the concrete
                                // type, keeping both views of the auth state in sync.
                                builder.Services.AddScoped<AuthenticationStateProvider>(provider => provider.GetRequiredService<LocalAuthenticationStateProvider>());
                            }

                            // Only a successful response reaches this default. Example: a response
                            // with an empty AuthPolicy gives DefaultPolicy, while a failed request
                            // leaves the policy empty.
                            if (string.IsNullOrEmpty(signInSignUpPolicy))
                            {
                                signInSignUpPolicy = DefaultPolicy;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

            // One provider instance is built eagerly so the URLs below can be computed before the
            // container exists. The factory registration hands that same object to every later
            // consumer. apiBaseEndpoint may be empty here when the startup request failed.
            var apiUrlProvider = new ApiUrlProvider(baseAddress, apiBaseEndpoint, devUiOnly);
            builder.Services.AddSingleton<IApiUrlProvider>(sp => apiUrlProvider);

            // These strings become the named clients' base addresses. Each is parsed with new Uri
            // inside a configure callback that runs when a client is created, so a value that is
            // not an absolute URI throws at first use of that client, not here.
            string AdmissionsUriString = apiUrlProvider.GetApiUrl("Admissions");
            apiUrlProvider.GetApiUrl("AdmissionsReports");
            string facilitiesUriString = apiUrlProvider.GetApiUrl("Facilities");
            string communicationsUriString = apiUrlProvider.GetApiUrl("Communications");
            string careerServicesUriString = apiUrlProvider.GetApiUrl("CareerServices");
            string documentManagementUriString = apiUrlProvider.GetApiUrl("DocumentManagement");
            string financialAidUriString = apiUrlProvider.GetApiUrl("FinancialAid");
            string systemConfigurationUriString = apiUrlProvider.GetApiUrl("SystemConfiguration");
            string academicsUriString = apiUrlProvider.GetApiUrl("Academics");
            string studentAccountsUriString = apiUrlProvider.GetApiUrl("StudentAccounts");
            string studentPortalUriString = apiUrlProvider.GetApiUrl("StudentPortal");
            string reportsUriString = apiUrlProvider.GetApiUrl("Reports");
            string tenantsUriString = apiUrlProvider.GetApiUrl("Tenants");
            string queryUriString = apiUrlProvider.GetApiUrl("Query");

            // The name is the key IHttpClientFactory uses to find this configuration. A consumer
            // creating a client under any other string gets an unconfigured client. The header
            // handler is added first, so it is the outer handler and runs before the authorization
            // handler on each request.
            var admissionsClientBuilder = builder.Services
                .AddHttpClient("AdmissionsAPI", client =>
                {
                    client.BaseAddress = new Uri(AdmissionsUriString);
                })
                .AddHttpMessageHandler<HttpClientAddRequestHeaderMessageHandler>();
            // Authorization handlers are attached only when useApiKey is false, which is every
            // path except developer authentication. Under developer authentication the clients
            // send requests with only the header handler.
            if (!useApiKey)
                admissionsClientBuilder.AddHttpMessageHandler<AdmissionsAPIAuthorizationMessageHandler>();

            var communicationsClientBuilder = builder.Services
                .AddHttpClient("CommunicationsAPI", client => {
                    client.BaseAddress = new Uri(communicationsUriString);
                })
                .AddHttpMessageHandler<HttpClientAddRequestHeaderMessageHandler>();
            if (!useApiKey)
                communicationsClientBuilder.AddHttpMessageHandler<CommunicationsAPIAuthorizationMessageHandler>();

            var facilitiesClientBuilder = builder.Services
                .AddHttpClient("FacilitiesAPI", client => {
                    client.BaseAddress = new Uri(facilitiesUriString);
                })
                .AddHttpMessageHandler<HttpClientAddRequestHeaderMessageHandler>();
            if (!useApiKey)
                facilitiesClientBuilder.AddHttpMessageHandler<FacilitiesAPIAuthorizationMessageHandler>();

            var careerServicesClientBuilder = builder.Services
                .AddHttpClient("CareerServicesAPI", client => {
                    client.BaseAddress = new Uri(careerServicesUriString);
                })
                .AddHttpMessageHandler<HttpClientAddRequestHeaderMessageHandler>();
            if (!useApiKey)
                careerServicesClientBuilder.AddHttpMessageHandler<CareerServicesAPIAuthorizationMessageHandler>();

            var documentManagementClientBuilder = builder.Services
                .AddHttpClient("DocumentManagementAPI", client => {
                    client.BaseAddress = new Uri(documentManagementUriString);
                })
                .AddHttpMessageHandler<HttpClientAddRequestHeaderMessageHandler>();
            if (!useApiKey)
                documentManagementClientBuilder.AddHttpMessageHandler<DocumentManagementAPIAuthorizationMessageHandler>();

            var financialAidClientBuilder = builder.Services
                .AddHttpClient("FinancialAidAPI", client => {
                    client.BaseAddress = new Uri(financialAidUriString);
                })
                .AddHttpMessageHandler<HttpClientAddRequestHeaderMessageHandler>();
            if (!useApiKey)
                financialAidClientBuilder.AddHttpMessageHandler<FinancialAidAPIAuthorizationMessageHandler>();

            var systemConfigurationClientBuilder = builder.Services
                .AddHttpClient("SystemConfigurationAPI", client => {
                    client.BaseAddress = new Uri(systemConfigurationUriString);
                })
                .AddHttpMessageHandler<HttpClientAddRequestHeaderMessageHandler>();
            if (!useApiKey)
                systemConfigurationClientBuilder.AddHttpMessageHandler<SystemConfigurationAPIAuthorizationMessageHandler>();


            var academicsClientBuilder = builder.Services
                .AddHttpClient("AcademicsAPI", client => {
                    client.BaseAddress = new Uri(academicsUriString);
                })
                .AddHttpMessageHandler<HttpClientAddRequestHeaderMessageHandler>();
            if (!useApiKey)
                academicsClientBuilder.AddHttpMessageHandler<AcademicsAPIAuthorizationMessageHandler>();

            var studentAccountsClientBuilder = builder.Services
                .AddHttpClient("StudentAccountsAPI", client => {
                    client.BaseAddress = new Uri(studentAccountsUriString);
                })
                .AddHttpMessageHandler<HttpClientAddRequestHeaderMessageHandler>();
            if (!useApiKey)
                studentAccountsClientBuilder.AddHttpMessageHandler<StudentAccountsAPIAuthorizationMessageHandler>();

            var studentPortalClientBuilder = builder.Services
                .AddHttpClient("StudentPortalAPI", client => {
                    client.BaseAddress = new Uri(studentPortalUriString);
                })
                .AddHttpMessageHandler<HttpClientAddRequestHeaderMessageHandler>();
            if (!useApiKey)
                studentPortalClientBuilder.AddHttpMessageHandler<StudentPortalAPIAuthorizationMessageHandler>();

            // The Reports, Tenants and later Operations clients are registered without the "API"
            // suffix the others carry (Operations uses "OperationsAPI"), so consumers must use
            // these exact names.
            var reportsClientBuilder = builder.Services
                .AddHttpClient("Reports", client => {
                    client.BaseAddress = new Uri(reportsUriString);
                })
                .AddHttpMessageHandler<HttpClientAddRequestHeaderMessageHandler>();
            if (!useApiKey)
                reportsClientBuilder.AddHttpMessageHandler<ReportsAuthorizationMessageHandler>();

            var tenantsClientBuilder = builder.Services
                .AddHttpClient("Tenants", client => {
                    client.BaseAddress = new Uri(tenantsUriString);
                })
                .AddHttpMessageHandler<HttpClientAddRequestHeaderMessageHandler>();
            if (!useApiKey)
                tenantsClientBuilder.AddHttpMessageHandler<TenantsAuthorizationMessageHandler>();

            var queryClientBuilder = builder.Services
                .AddHttpClient("QueryAPI", client => {
                    client.BaseAddress = new Uri(queryUriString);
                })
                .AddHttpMessageHandler<HttpClientAddRequestHeaderMessageHandler>();
            if (!useApiKey)
                queryClientBuilder.AddHttpMessageHandler<QueryAPIAuthorizationMessageHandler>();

            var operationsClientBuilder = builder.Services
                .AddHttpClient("OperationsAPI", client => {
                    client.BaseAddress = new Uri("https://operations.example/api/");
                })
                .AddHttpMessageHandler<HttpClientAddRequestHeaderMessageHandler>();
            if (!useApiKey)
                operationsClientBuilder.AddHttpMessageHandler<OperationsAPIAuthorizationMessageHandler>();


            // Registers the localization services that IStringLocalizer injection relies on.
            // AddTelerikBlazor registers the services the Telerik components need at render time.
            builder.Services.AddLocalization();
            builder.Services.AddTelerikBlazor();

            // On development deployments MSAL is never registered. The "LOCAL" policy replaces
            // whatever the server returned and is what gets saved to the session below.
            if (isStudentFirstDevelopmentDeployment)
            {                   
                signInSignUpPolicy = "LOCAL";

                builder.Services.AddScoped<AuthService>();
                builder.Services.AddAuthorizationCore();
                // An unnamed scoped HttpClient aimed at the tenants API. Components injecting
                // HttpClient directly on this path receive it instead of a factory-named client.
                builder.Services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(tenantsUriString) });
                builder.Services.AddScoped<LocalAuthorizationService>();
            }
            else
            {

                // The MSAL callback runs when options are first requested, after Main has finished
                // setting signInSignUpPolicy. It binds the AzureAdB2C configuration section onto
                // the authentication options before modifying them.
                builder.Services.AddMsalAuthentication(options =>
                {
                    builder.Configuration.Bind("AzureAdB2C", options.ProviderOptions.Authentication);
                    // The policy name is appended to the configured authority as plain text, so
                    // the configured authority must end where the policy segment belongs. An empty
                    // policy leaves the authority unchanged.
                    options.ProviderOptions.Authentication.Authority += signInSignUpPolicy;
                    options.ProviderOptions.DefaultAccessTokenScopes.Add("https://b2ctenant.example/00000000-0000-0000-0000-000000000000/API.Access");
                    // "redirect" makes sign-in navigate the whole page to the identity provider
                    // and back, instead of opening a popup.
                    options.ProviderOptions.LoginMode = "redirect";
                });
            }

            // Build freezes the container, so every registration above must precede it. IJSRuntime
            // is only resolvable from host.Services after this point.
            var host = builder.Build();

            var js = host.Services.GetRequiredService<IJSRuntime>();
            // The called function must exist in the host page's JavaScript or the call throws and
            // startup stops. A null result means no culture has been stored yet.
            var cultureName = await js.InvokeAsync<string>("getBlazorCulture");

            CultureInfo culture;
            // A culture name the runtime does not recognise makes the CultureInfo constructor
            // throw. With no stored name, en-US is used and written back through setBlazorCulture
            // so the next load takes the first branch.
            if (cultureName != null)
                culture = new CultureInfo(cultureName);
            else
            {
                culture = new CultureInfo("en-US");
                await js.InvokeVoidAsync("setBlazorCulture", "en-US");
            }

            // Startup values are handed to the page's JavaScript session store. When startupInfo
            // is null, the tenant key, tenant id and developer mode are passed as null, while the
            // two URLs fall back to empty strings.
            await js.InvokeVoidAsync("saveUserSessionSetting", "UniqueTenantKey", startupInfo?.UniqueKey);           
            await js.InvokeVoidAsync("saveUserSessionSetting", "PortalUrlKey", startupInfo?.StudentPortalUrl ?? "");
            await js.InvokeVoidAsync("saveUserSessionSetting", "ReportUrlKey", startupInfo?.ReportDesignerUrl ?? "");           

            // TenantId is passed as a number and serialized to JSON by JS interop rather than
            // converted to a string like the flags.
            await js.InvokeVoidAsync("saveUserSessionSetting", "TenantIdKey", startupInfo?.TenantId);            
            await js.InvokeVoidAsync("saveUserSessionSetting", "DeveloperMode", startupInfo?.DeveloperMode.ToString());
            // Stores the policy actually used: "LOCAL" on development deployments, the fetched or
            // default policy otherwise, or empty under developer authentication or after a failed
            // fetch.
            await js.InvokeVoidAsync("saveUserSessionSetting", "AuthPolicy", signInSignUpPolicy);
            await js.InvokeVoidAsync("saveUserSessionSetting", "isStudentFirstDevelopmentDeployment", isStudentFirstDevelopmentDeployment.ToString());

            // needed in Blazor Telerik components
            var culture1 = new CultureInfo("en-US");
            // Only the number format is replaced, so dates and names keep the browser culture.
            // Example: for de-DE, dates stay German but 1234.5 formats with en-US separators.
            culture.NumberFormat = culture1.NumberFormat;
            // The defaults are set after all JS calls and before RunAsync, so every component
            // rendered afterwards uses this culture.
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;

            // Starts rendering the root components. The returned task completes only when the app
            // shuts down.
            await host.RunAsync();
        }
    }
}
