/*
 * Builds the application's navigation menus as trees of NavMenuItem written in code, and hands
 * them out either whole or filtered for the signed-in user. Both public getters dispatch by
 * MenuType to one builder per menu. The filtered path checks the profile first, then asks the
 * user-profile service about each parent and child and copies action flags onto the children it
 * keeps. The report builder merges custom reports from the report-definition service into its
 * groups. PersistAllMenuItems builds all four trees unfiltered and posts them to the settings API.
 * The filter looks up action records by the same NavigatePath strings these trees carry.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services;

/// <summary>
/// Menu definitions live in code here. Permission filtering and action flags come from the
/// user-profile service, and custom reports come from the report-definition service.
/// </summary>
public class MenuService : IMenuService
{
    /// <summary>
    /// Holds everything user-specific in this class. It supplies the profile for the inactive and
    /// administrator checks and the preferences for the default institution id. It answers both
    /// UserHasPermission overloads, one asked with a parent and child and one with a parent alone.
    /// GetApplicationActions supplies the IsDenied and IsReadonly values copied onto kept children.
    /// </summary>
    private readonly IUserProfileService _userProfileService;
    /// <summary>
    /// Called from the config and main builders with the default institution id taken from
    /// preferences. GetValueOrDefault turns a missing id into 0 before the call, so the service
    /// always receives a number, never null.
    /// </summary>
    private readonly IInstitutionsService _institutionsService;
    /// <summary>
    /// Read only for its current Uri, which decides whether the system settings include
    /// DATA_MANAGEMENT. Nothing in this class navigates. Because of this field, the config menu's
    /// contents depend on the address the app runs at, not only on code.
    /// </summary>
    private readonly NavigationManager _navigationManager;
    /// <summary>
    /// Only GetCustomReportsAsync is used, once per report-menu build. Every ReportTools request
    /// and every persist therefore fetches the current list anew instead of reusing an earlier
    /// result, and the groups that receive reports are re-sorted each time.
    /// </summary>
    private readonly IReportDefinitionsService _reportDefinitionService;
    /// <summary>
    /// Created once per service instance and shared by the four posts in PersistAllMenuItems. No
    /// other method sends requests through it, so the menu getters never touch the network through
    /// this client.
    /// </summary>
    private readonly HttpClient _client;

    /// <summary>
    /// Dependencies arrive by injection and are only stored. Nothing is called here, so
    /// constructing the service sends no request and reads no profile or preference. The only
    /// object made here is the named HTTP client taken from the factory.
    /// </summary>
    public MenuService(IUserProfileService userProfileService,
        IInstitutionsService institutionsService,
        IHttpClientFactory httpClientFactory,
        NavigationManager navigationManager,
        IReportDefinitionsService reportDefinitionsService)
    {
        _userProfileService = userProfileService;
        _institutionsService = institutionsService;
        // Uses the named client registered as "SystemConfigurationAPI". The relative
        // "ApplicationActions" URIs below resolve against that client's base address.
        _client = httpClientFactory.CreateClient("SystemConfigurationAPI");
        _navigationManager = navigationManager;
        _reportDefinitionService = reportDefinitionsService;
    }

    /// <summary>
    /// Returns every defined item for the menu type with no permission filtering, for example to
    /// list what roles can be granted against.
    /// </summary>
    public async Task<List<NavMenuItem>> GetDefinedMenuItems(MenuType menuType)
    {
        // Callers get objects built for this call alone, never shared with another caller. For
        // Main and Configuration that means fresh preference and institution calls. For
        // ReportTools it means a fresh custom-report fetch and a fresh sort of any group that
        // receives a report. No permission or action lookup happens on this path.
        return await GetAllDefinedMenuItems(menuType);
    }

    /// <summary>
    /// Returns only the items the signed-in user may see. The result can be null for an inactive
    /// profile; see the check inside.
    /// </summary>
    public async Task<List<NavMenuItem>> GetAuthorizedMenuItems(MenuType menuType)
    {
        // Two outcomes look alike but differ. Null means the profile's inactive date had already
        // passed. An empty list means an active, non-administrator user for whom no parent passed
        // either the child checks or the parent-level check.
        return await GetOnlyAuthorizedMenuItems(menuType);
    }

    /// <summary>
    /// Dispatches on the menu type. Any value not listed here returns an empty list, never null.
    /// Every call rebuilds the items from scratch, so callers can change the returned objects
    /// without affecting later calls.
    /// </summary>
    private async Task<List<NavMenuItem>> GetAllDefinedMenuItems(MenuType menuType)
    {
        // For the four listed types this instance is thrown away and replaced by the builder's own
        // list. It is returned only when the switch matches no case.
        List<NavMenuItem> menuItems = new List<NavMenuItem>();

        // Main, Configuration and ReportTools are awaited because their builders call services.
        // Student needs no await because its builder makes no calls. There is no default branch,
        // so a new MenuType value yields an empty list until it gets its own case here.
        switch (menuType)
        {
            case MenuType.Main:
                // Awaits the preference and institution lookups before the first main-menu item is
                // made. If either throws, the exception reaches the caller and no main menu is
                // returned.
                menuItems = await GetMainMenuItems();
                break;
            case MenuType.Configuration:
                // The SYSTEM group carries DATA_MANAGEMENT or not depending on the address the app
                // is running at when this call happens. The same input type can therefore give
                // different trees on different hosts.
                menuItems = await GetConfigMenuItems();
                break;
            case MenuType.Student:
                menuItems = GetStudentMenuItems();
                break;
            case MenuType.ReportTools:
                // Reflects the custom reports as they are at the moment of the call. They are
                // placed into groups by substring matching and may reorder the built-in entries of
                // the groups they join.
                menuItems = await GetReportMenuItems();
                break;
        }

        // The builder's list object is returned as is. Each call builds new objects, so the caller
        // holds the only reference and may change it freely.
        return menuItems;
    }

    /// <summary>
    /// Builds the full definition first and then filters it. Parents are copied, and permitted
    /// children are reused from the fresh definition.
    /// </summary>
    private async Task<List<NavMenuItem>> GetOnlyAuthorizedMenuItems(MenuType menuType)
    {
        // The profile is fetched once and feeds both the inactive-date check and the administrator
        // check. No other profile field is read in this method.
        var profile = await _userProfileService.GetProfileAsync();
        // A profile whose inactive date is already past gets null back, not an empty list, so
        // callers must handle a null menu. The check runs before any menu is built, so an inactive
        // user never causes the report-definition lookup or the permission calls below.
        if (profile.InactiveDate < DateTimeOffset.Now)
            return null;

        // Filled only on the non-administrator path. Each entry is a fresh parent copy, so no
        // top-level object in the result is the definition's own object, while the children inside
        // are.
        List<NavMenuItem> menu = new List<NavMenuItem>();

        // The definition is built after the inactive check but before the administrator check.
        // Administrators and ordinary users go through the same build, including service calls,
        // and administrators receive this exact list.
        var
         definedMenus = await GetAllDefinedMenuItems(menuType);

        // System administrators get every defined item with all of its children, unfiltered. The
        // IsDenied and IsReadonly flags are not set on this path; they keep whatever values the
        // freshly built definitions hold.
        if (profile.IsSystemAdministrator)
            return definedMenus;

        // Only the top level and the level directly below it are examined. A kept child is added
        // with whatever Children it already had, and those grandchildren get no permission or
        // action lookup of their own. The system-level SETTINGS entries under SYSTEM are examined
        // because SYSTEM is a top-level item here.
        foreach (var authMenu in definedMenus)
        {
            // The parent is copied without its children, so only children that pass the checks
            // below are attached. Children is not set here, which relies on NavMenuItem giving it
            // a non-null list by default; the admissions and general config items further down
            // rely on the same default.
            var newItem = new NavMenuItem
            {
                IconColor = authMenu.IconColor,
                IconName = authMenu.IconName,
                NavigatePath = authMenu.NavigatePath,
                NavItemType = authMenu.NavItemType,
                Text = authMenu.Text
            };
            // Children are visited in definition order, so the kept ones stay in that order. Each
            // visit awaits one permission call before the next starts. The institution-level
            // ACADEMICS group in the config menu has 22 children, so it costs up to 22 sequential
            // calls for that parent alone, plus one more if none survives.
            foreach (var child in authMenu.Children)
            {
                // Permission is asked for the copied parent together with the child, so the answer
                // can depend on which parent the child sits under. The same child text can appear
                // under several parents, for example SETTINGS or CUSTOM_FIELDS.
                if (await _userProfileService.UserHasPermission(newItem, child))
                {
                    // Called without await and only for children that already passed the
                    // permission check, so a refused child never causes an action lookup. For
                    // config items the key is the unsubstituted path, for example
                    // "/settings/config/{instid}/academics/schools", the same text the definitions
                    // hold.
                    var actionItem = _userProfileService.GetApplicationActions(child.NavigatePath);
                    // A permitted child is kept only when an application-action record exists for
                    // its NavigatePath. Permission alone is not enough, and a null lookup drops
                    // the child silently. The child object itself is added, not a copy, so the
                    // flags written here travel with it to the caller.
                    if (actionItem != null)
                    {
                        // Both flags come from the action record and replace whatever the freshly
                        // built child held. No builder in this class sets IsDenied or IsReadonly,
                        // so before this step they carry whatever NavMenuItem gives by default.
                        child.IsDenied = actionItem.IsDenied;
                        child.IsReadonly = actionItem.IsReadonly;
                        // The list appended to belongs to the parent copy, so the definition's own
                        // parent list is not changed even though the child object is shared
                        // between them.
                        newItem.Children.Add(child);
                    }
                }
            }

            // this is to allow the user to access parent menus that do not have child menu items
            var hasPermission = newItem.Children.Any();
            // The parent-level permission call is made only when no child survived. A parent with
            // at least one permitted child is shown without asking about the parent itself.
            if (!hasPermission)
            {
                // At this point newItem has no children, so the call sees a bare parent. For
                // example, if all 11 children of the student menu's STUDENT group are refused or
                // lack action records, this single call decides whether an empty STUDENT group is
                // still listed.
                hasPermission = await _userProfileService.UserHasPermission(newItem);
            }
            // A parent kept through the parent-level call has an empty Children list. Code that
            // renders the result must accept such childless groups.
            if (hasPermission)
            {
                // Kept parents are appended in definition order, so the filtered menu keeps the
                // relative order of the full one. Dropped parents leave no placeholder.
                menu.Add(newItem);
            }
        }

        // Never null on this path. It is empty when no parent passed.
        return menu;
    }

    /// <summary>
    /// Builds every settings entry. Institution-level entries use the literal "{instid}" segment
    /// and system-wide entries use 0. This method does not substitute "{instid}"; the text is
    /// stored exactly as written. The same section names, such as ADMISSIONS, ACADEMICS and
    /// AID_TRACKING, appear twice: once at institution level and once at system level. They are
    /// kept apart only by their paths.
    /// </summary>
    private async Task<List<NavMenuItem>> GetConfigMenuItems()
    {
        // Only the default institution id is read from the preferences here.
        var prefs = await _userProfileService.GetPreferencesAsync();
        // Both awaits run before the first item is created. If either call throws, no part of the
        // config menu is returned, neither to the getters nor to PersistAllMenuItems.
        var institution = await _institutionsService.GetAsync(prefs.DefaultInstitutionId.GetValueOrDefault());

        // Top-level order comes from the Add calls: 13 institution-level groups, then SYSTEM, then
        // 7 system-level groups, 21 in all. Several labels repeat in that list, such as
        // ADMISSIONS, COMMUNICATION and FACILITIES. Code that finds a group by Text alone gets the
        // first one.
        List<NavMenuItem> configMenuItems = new List<WelreVio.Sis.WebApp.Shared.Models.NavMenuItem>();

        // ListType and DetailType hold assembly-qualified type names in "Type, Assembly" form.
        // Some entries leave out the space after the comma, as CALENDAR does. CALENDAR is also the
        // only child in the institution-level groups that sets an IconName.
        NavMenuItem instConfig = new NavMenuItem()
        {
            Text = "INSTITUTION",
            NavigatePath = "/settings/config/{instid}/institution/campuses",
            Children = new List<NavMenuItem>()
            {
                new ()
                {
                    // The first child shares its parent's NavigatePath, so opening the parent
                    // lands on this child. The other institution-level groups follow the same
                    // pattern.
                    Text = "CAMPUSES",
                    NavigatePath = "/settings/config/{instid}/institution/campuses",
                    ListType = "WelreVio.Sis.SystemConfiguration.Components.CampusList, WelreVio.Sis.SystemConfiguration.Components",
                    DetailType = "WelreVio.Sis.SystemConfiguration.Components.CampusDetails, WelreVio.Sis.SystemConfiguration.Components"
                },
                new ()
                {
                    Text = "CALENDAR",
                    IconName = "fal fa-calendar",
                    NavigatePath = "/settings/config/{instid}/system/calendaritems",
                    ListType = "WelreVio.Sis.SystemConfiguration.Components.CalendarItemList,WelreVio.Sis.SystemConfiguration.Components",
                    DetailType = "WelreVio.Sis.SystemConfiguration.Components.CalendarItemDetails,WelreVio.Sis.SystemConfiguration.Components"
                }
            }
        };
        // Each group is added right after its initializer, and this run of Add calls sets the
        // display order.
        configMenuItems.Add(instConfig);


        // Four children, all with paths under "/studentportal/". DOCUMENT_INFORMATION_TYPES takes
        // its types from the Academics components assembly rather than the SystemConfiguration
        // one.
        NavMenuItem studentPortal = new NavMenuItem()
        {
            Text = "STUDENT_PORTAL",
            NavigatePath = "/settings/config/{instid}/studentportal/settings",
            Children = new List<NavMenuItem>()
            {
                new ()
                {
                    // List and detail name the same component, so both views resolve to one type.
                    // The SETTINGS children of APPLICANT_PORTAL, LEAD_PORTAL, DOCUMENT_MANAGEMENT,
                    // the institution-level ADMISSIONS and AID_TRACKING follow the same pattern.
                    Text = "SETTINGS",
                    NavigatePath = "/settings/config/{instid}/studentportal/settings",
                    ListType = "WelreVio.Sis.SystemConfiguration.Components.StudentPortalOptions, WelreVio.Sis.SystemConfiguration.Components",
                    DetailType = "WelreVio.Sis.SystemConfiguration.Components.StudentPortalOptions, WelreVio.Sis.SystemConfiguration.Components"
                },
                 new ()
                {
                    Text = "CONTENT_ELEMENTS",
                    NavigatePath = "/settings/config/{instid}/studentportal/content",
                    ListType = "WelreVio.Sis.SystemConfiguration.Components.StudentPortalContentElementList, WelreVio.Sis.SystemConfiguration.Components",
                    DetailType = "WelreVio.Sis.SystemConfiguration.Components.StudentPortalContentElementDetails, WelreVio.Sis.SystemConfiguration.Components"
                },
                  new ()
                {
                    Text = "CONSENT_FORMS",
                    NavigatePath = "/settings/config/{instid}/studentportal/consentforms",
                    ListType = "WelreVio.Sis.SystemConfiguration.Components.TermsOfUseList, WelreVio.Sis.SystemConfiguration.Components",
                    DetailType = "WelreVio.Sis.SystemConfiguration.Components.TermsOfUseDetails, WelreVio.Sis.SystemConfiguration.Components"
                },
                   new ()
                {
                    Text = "DOCUMENT_INFORMATION_TYPES",
                    NavigatePath = "/settings/config/{instid}/studentportal/documentinformationtypes",
                    ListType = "WelreVio.Sis.Academics.Components.DocumentInformationTypes.DocumentInformationTypeList, WelreVio.Sis.Academics.Components",
                    DetailType = "WelreVio.Sis.Academics.Components.DocumentInformationTypes.DocumentInformationTypeDetails, WelreVio.Sis.Academics.Components"
                },
            }
        };
        configMenuItems.Add(studentPortal);

        // Two children, both typed from the Admissions components assembly. Its SETTINGS child is
        // one of several children labelled SETTINGS in this menu, so anything keyed by label must
        // also use the path or the parent.
        NavMenuItem appPortal = new NavMenuItem()
        {
            Text = "APPLICANT_PORTAL",
            NavigatePath = "/settings/config/{instid}/applicantportal/settings",
            Children = new List<NavMenuItem>()
            {
                new ()
                {
                    Text = "SETTINGS",
                    NavigatePath = "/settings/config/{instid}/applicantportal/settings",
                    ListType = "WelreVio.Sis.Admissions.Components.ApplicationPages.ApplicationPortalOptions, WelreVio.Sis.Admissions.Components",
                    DetailType = "WelreVio.Sis.Admissions.Components.ApplicationPages.ApplicationPortalOptions, WelreVio.Sis.Admissions.Components"
                },
                 new ()
                {
                    Text = "APPLICATION_PAGES",
                    NavigatePath = "/settings/config/{instid}/applicantportal/applicationpages",
                    ListType = "WelreVio.Sis.Admissions.Components.ApplicationPages.ProgramApplicationList, WelreVio.Sis.Admissions.Components",
                    DetailType = "WelreVio.Sis.Admissions.Components.ApplicationPages.ProgramApplicationDetails, WelreVio.Sis.Admissions.Components"
                },
            }
        };
        configMenuItems.Add(appPortal);

        // A single child whose path equals the parent's, so the group and its only entry open the
        // same page.
        NavMenuItem leadPortal = new NavMenuItem()
        {
            Text = "LEAD_PORTAL",
            NavigatePath = "/settings/config/{instid}/leadportal/settings",
            Children = new List<NavMenuItem>()
            {
                new ()
                {
                    Text = "SETTINGS",
                    NavigatePath = "/settings/config/{instid}/leadportal/settings",
                    ListType = "WelreVio.Sis.Admissions.Components.LeadApplicationPages.LeadApplication, WelreVio.Sis.Admissions.Components",
                    DetailType = "WelreVio.Sis.Admissions.Components.LeadApplicationPages.LeadApplication, WelreVio.Sis.Admissions.Components"
                }
            }
        };
        configMenuItems.Add(leadPortal);

        // Three children. DOCUMENTATION_REQUESTS uses the path segment "documentationdefinitions",
        // which differs from its label. The path, not the label, is the key the action lookup
        // uses.
        NavMenuItem documentMgtMenuItem = new()
        {
            Text = "DOCUMENT_MANAGEMENT",
            NavigatePath = "/settings/config/{instid}/documentmanagement/settings",
            Children = new List<WelreVio.Sis.WebApp.Shared.Models.NavMenuItem>
             {
                 new ()
                 {
                    Text="SETTINGS",
                    NavigatePath="/settings/config/{instid}/documentmanagement/settings",
                    ListType="WelreVio.Sis.DocumentManagement.Components.DocumentDefinitionOptions.DocumentDefinitionOptions, WelreVio.Sis.DocumentManagement.Components",
                    DetailType="WelreVio.Sis.DocumentManagement.Components.DocumentDefinitionOptions.DocumentDefinitionOptions, WelreVio.Sis.DocumentManagement.Components",
                 },
                 new ()
                 {
                    Text="DOCUMENT_DEFINITIONS",
                    NavigatePath="/settings/config/{instid}/documentmanagement/definitions",
                    ListType="WelreVio.Sis.DocumentManagement.Components.DocumentDefinitions.DocumentDefinitionList, WelreVio.Sis.DocumentManagement.Components",
                    DetailType="WelreVio.Sis.DocumentManagement.Components.DocumentDefinitions.DocumentDefinitionDetails, WelreVio.Sis.DocumentManagement.Components",
                 },
                  new ()
                 {
                    Text="DOCUMENTATION_REQUESTS",
                    NavigatePath="/settings/config/{instid}/documentmanagement/documentationdefinitions",
                    ListType="WelreVio.Sis.DocumentManagement.Components.DocumentationRequestDefinitions.DocumentationRequestDefinitionList, WelreVio.Sis.DocumentManagement.Components",
                    DetailType="WelreVio.Sis.DocumentManagement.Components.DocumentationRequestDefinitions.DocumentationRequestDefinitionDetails, WelreVio.Sis.DocumentManagement.Components",
                 },
             }
        };
        configMenuItems.Add(documentMgtMenuItem);


        // Five children, and the parent opens EMAIL_SMS_TEMPLATES, the first. WORKFLOWS takes its
        // types from the SystemConfiguration components assembly even though it sits in the
        // communication group.
        NavMenuItem communication = new NavMenuItem()
        {
            Text = "COMMUNICATION",
            NavigatePath = "/settings/config/{instid}/communication/emailtemplates",
            Children = new List<NavMenuItem>
             {
                 new ()
                 {
                    Text="EMAIL_SMS_TEMPLATES",
                    NavigatePath="/settings/config/{instid}/communication/emailtemplates",
                    ListType="WelreVio.Sis.Communication.Components.EmailDefinitions.EmailDefinitionList, WelreVio.Sis.Communication.Components",
                    DetailType="WelreVio.Sis.Communication.Components.EmailDefinitions.EmailDefinitionDetails, WelreVio.Sis.Communication.Components",
                 },
                  new ()
                 {
                    Text="INTERACTION_DEFINITIONS",
                    NavigatePath="/settings/config/{instid}/communication/interactiondefinitions",
                    ListType="WelreVio.Sis.Communication.Components.InteractionDefinitions.InteractionDefinitionList, WelreVio.Sis.Communication.Components",
                    DetailType="WelreVio.Sis.Communication.Components.InteractionDefinitions.InteractionDefinitionDetails, WelreVio.Sis.Communication.Components",
                 },
                   new ()
                 {
                    Text="INTERACTION_SEQUENCES",
                    NavigatePath="/settings/config/{instid}/communication/interactionsequences",
                    ListType="WelreVio.Sis.Communication.Components.InteractionSequences.InteractionSequenceList, WelreVio.Sis.Communication.Components",
                    DetailType="WelreVio.Sis.Communication.Components.InteractionSequences.InteractionSequenceDetails, WelreVio.Sis.Communication.Components",
                 },
                    new ()
                 {
                    Text="INTERACTION_RESULTS",
                    NavigatePath="/settings/config/{instid}/communication/interactionresults",
                    ListType="WelreVio.Sis.Communication.Components.InteractionResults.InteractionResultList, WelreVio.Sis.Communication.Components",
                    DetailType="WelreVio.Sis.Communication.Components.InteractionResults.InteractionResultDetails, WelreVio.Sis.Communication.Components",
                 },
                    new ()
                 {
                    Text="WORKFLOWS",
                    NavigatePath="/settings/config/{instid}/communication/workflows",
                    ListType="WelreVio.Sis.SystemConfiguration.Components.Workflows.WorkflowList, WelreVio.Sis.SystemConfiguration.Components",
                    DetailType="WelreVio.Sis.SystemConfiguration.Components.Workflows.WorkflowDetails, WelreVio.Sis.SystemConfiguration.Components",
                 },

             }
        };
        configMenuItems.Add(communication);

        // Here the parent's path matches LEAD_SOURCES, the second child, so opening ADMISSIONS
        // lands on LEAD_SOURCES rather than on SETTINGS. It has four children in all.
        NavMenuItem admissions = new NavMenuItem()
        {
            Text = "ADMISSIONS",
            NavigatePath = "/settings/config/{instid}/admissions/leadsources",
            Children = new List<NavMenuItem>
             {
                 new ()
                 {
                    Text="SETTINGS",
                    NavigatePath="/settings/config/{instid}/admissions/settings",
                    ListType="WelreVio.Sis.Admissions.Components.AdmissionsSettings, WelreVio.Sis.Admissions.Components",
                    DetailType="WelreVio.Sis.Admissions.Components.AdmissionsSettings, WelreVio.Sis.Admissions.Components",
                 },
                  new ()
                 {
                    Text="LEAD_SOURCES",
                    NavigatePath="/settings/config/{instid}/admissions/leadsources",
                    ListType="WelreVio.Sis.Admissions.Components.Configuration.LeadSources.LeadSourceList, WelreVio.Sis.Admissions.Components",
                    DetailType="WelreVio.Sis.Admissions.Components.Configuration.LeadSources.LeadSourceDetails, WelreVio.Sis.Admissions.Components",
                 },
                   new ()
                 {
                    Text="SPONSORS",
                    NavigatePath="/settings/config/{instid}/admissions/sponsors",
                    ListType="WelreVio.Sis.Admissions.Components.Sponsors.SponsorList, WelreVio.Sis.Admissions.Components",
                    DetailType="WelreVio.Sis.Admissions.Components.Sponsors.SponsorDetails, WelreVio.Sis.Admissions.Components",
                 },

                 new ()
                 {
                    Text="TRANSFER_INSTITUTIONS",
                    NavigatePath="/settings/config/{instid}/admissions/transferinstitutions",
                    ListType="WelreVio.Sis.Admissions.Components.TransferInstitutions.TransferInstitutionList, WelreVio.Sis.Admissions.Components",
                    DetailType="WelreVio.Sis.Admissions.Components.TransferInstitutions.TransferInstitutionDetails, WelreVio.Sis.Admissions.Components",
                 },
             }
        };
        configMenuItems.Add(admissions);

        // One child, BUILDINGS_ROOMS, on the parent's path. Room types, features and capacity
        // types sit in the separate system-level FACILITIES group further down.
        NavMenuItem facilities = new NavMenuItem()
        {
            Text = "FACILITIES",
            NavigatePath = "/settings/config/{instid}/facilities/buildings",
            Children = new List<NavMenuItem>
             {
                 new ()
                 {
                    Text="BUILDINGS_ROOMS",
                    NavigatePath="/settings/config/{instid}/facilities/buildings",
                    ListType="WelreVio.Sis.Facilities.Components.Buildings.BuildingList, WelreVio.Sis.Facilities.Components",
                    DetailType="WelreVio.Sis.Facilities.Components.Buildings.BuildingDetails, WelreVio.Sis.Facilities.Components"
                 },
             }
        };

        configMenuItems.Add(facilities);

        // 22 children, the largest institution-level group. CATALOGS is the only entry in the
        // class that sets SupportsSubArea. FVT_GE_REPORTING gives an empty DetailType. The
        // clearing-house, SEVIS and SSCR entries take their types from the SPA assembly itself
        // rather than a components assembly.
        NavMenuItem academics = new NavMenuItem()
        {
            Text = "ACADEMICS",
            NavigatePath = "/settings/config/{instid}/academics/schools",
            Children = new List<NavMenuItem>
             {
                 new ()
                 {
                    Text="SCHOOLS",
                    NavigatePath="/settings/config/{instid}/academics/schools",
                    ListType="WelreVio.Sis.Academics.Components.Schools.SchoolList, WelreVio.Sis.Academics.Components",
                    DetailType="WelreVio.Sis.Academics.Components.Schools.SchoolDetails, WelreVio.Sis.Academics.Components"
                 },
                  new ()
                 {
                    Text="GRADE_SCALES",
                    NavigatePath="/settings/config/{instid}/academics/gradescales",
                    ListType="WelreVio.Sis.Academics.Components.GradeScales.GradeScaleList, WelreVio.Sis.Academics.Components",
                    DetailType="WelreVio.Sis.Academics.Components.GradeScales.GradeScaleDetails, WelreVio.Sis.Academics.Components"
                 },
                 new ()
                 {
                    Text="GPA_CALCULATIONS",
                    NavigatePath="/settings/config/{instid}/academics/gpatypes",
                    ListType="WelreVio.Sis.Academics.Components.GpaTypes.GpaTypeList, WelreVio.Sis.Academics.Components",
                    DetailType="WelreVio.Sis.Academics.Components.GpaTypes.GpaTypeDetails, WelreVio.Sis.Academics.Components"
                 },
                  new ()
                 {
                    Text="PROGRAMS",
                    NavigatePath="/settings/config/{instid}/academics/programs",
                    ListType="WelreVio.Sis.Academics.Components.Programs.ProgramList, WelreVio.Sis.Academics.Components",
                    DetailType="WelreVio.Sis.Academics.Components.Programs.ProgramDetails, WelreVio.Sis.Academics.Components"
                 },
                 new ()
                 {
                    Text="COURSES",
                    NavigatePath="/settings/config/{instid}/academics/courses",
                    ListType="WelreVio.Sis.Academics.Components.Courses.CourseList, WelreVio.Sis.Academics.Components",
                    DetailType="WelreVio.Sis.Academics.Components.Courses.CourseDetails, WelreVio.Sis.Academics.Components"
                 },
                  new ()
                 {
                    Text="COURSE_TEMPLATES",
                    NavigatePath="/settings/config/{instid}/academics/coursetemplates",
                    ListType="WelreVio.Sis.Academics.Components.CourseTemplates.CourseTemplateList, WelreVio.Sis.Academics.Components",
                    DetailType="WelreVio.Sis.Academics.Components.CourseTemplates.CourseTemplateDetails, WelreVio.Sis.Academics.Components"
                 },
                 new ()
                 {
                    Text="ACTIVITY_DEFINITIONS",
                    NavigatePath="/settings/config/{instid}/academics/activitydefinitions",
                    ListType="WelreVio.Sis.Academics.Components.ActivityDefinitions.ActivityDefinitionList, WelreVio.Sis.Academics.Components",
                    DetailType="WelreVio.Sis.Academics.Components.ActivityDefinitions.ActivityDefinitionDetails, WelreVio.Sis.Academics.Components"
                 },
                  new ()
                 {
                    Text="CATALOGS",
                    NavigatePath="/settings/config/{instid}/academics/catalogs",
                    ListType="WelreVio.Web.Shared.Academics.Catalogs.CatalogList, WelreVio.Web.Shared",
                    DetailType="WelreVio.Web.Shared.Academics.Catalogs.CatalogDetails, WelreVio.Web.Shared",
                    SupportsSubArea = true
                 },
                 new ()
                 {
                    Text="TERMS",
                    NavigatePath="/settings/config/{instid}/academics/terms",
                    ListType="WelreVio.Sis.Academics.Components.Terms.TermList, WelreVio.Sis.Academics.Components",
                    DetailType="WelreVio.Sis.Academics.Components.Terms.TermDetails, WelreVio.Sis.Academics.Components"
                 },
                  new ()
                 {
                    Text="GRADE_LEVELS",
                    NavigatePath="/settings/config/{instid}/academics/gradelevels",
                    ListType="WelreVio.Sis.Academics.Components.GradeLevels.GradeLevelList, WelreVio.Sis.Academics.Components",
                    DetailType="WelreVio.Sis.Academics.Components.GradeLevels.GradeLevelDetails, WelreVio.Sis.Academics.Components"
                 },
                 new ()
                 {
                    Text="GRADE_LEVEL_PROGRESSION",
                    NavigatePath="/settings/config/{instid}/academics/gradelevelprogression",
                    ListType="WelreVio.Sis.Academics.Components.GradeLevelProgression.GradeLevelProgressionList, WelreVio.Sis.Academics.Components",
                    DetailType="WelreVio.Sis.Academics.Components.GradeLevelProgression.GradeLevelProgressionDetails, WelreVio.Sis.Academics.Components"
                 },
                 new ()
                 {
                    Text="DESIGNATIONS",
                    NavigatePath="/settings/config/{instid}/academics/designations",
                    ListType="WelreVio.Sis.Academics.Components.Designations.DesignationList, WelreVio.Sis.Academics.Components",
                    DetailType="WelreVio.Sis.Academics.Components.Designations.DesignationDetails, WelreVio.Sis.Academics.Components"
                 },
                  new ()
                 {
                    Text="ACADEMIC_STANDING_POLICIES",
                    NavigatePath="/settings/config/{instid}/academics/academicstandingpolicies",
                    ListType="WelreVio.Sis.Academics.Components.AcademicStandingPolicies.AcademicStandingPolicyList, WelreVio.Sis.Academics.Components",
                    DetailType="WelreVio.Sis.Academics.Components.AcademicStandingPolicies.AcademicStandingPolicyDetails, WelreVio.Sis.Academics.Components"
                 },
                  new ()
                 {
                    Text="GRADUATION_HONORS_POLICIES",
                    NavigatePath="/settings/config/{instid}/academics/graduationhonorpolicies",
                    ListType="WelreVio.Sis.Academics.Components.GraduationHonorPolicies.GraduationHonorPolicyList, WelreVio.Sis.Academics.Components",
                    DetailType="WelreVio.Sis.Academics.Components.GraduationHonorPolicies.GraduationHonorPolicyDetails, WelreVio.Sis.Academics.Components"
                 },
                   new ()
                 {
                    Text="BOOKS_AND_MATERIALS",
                    NavigatePath="/settings/config/{instid}/academics/books",
                    ListType="WelreVio.Sis.Academics.Components.Books.BookList, WelreVio.Sis.Academics.Components",
                    DetailType="WelreVio.Sis.Academics.Components.Books.BookDetails, WelreVio.Sis.Academics.Components"
                 },
                 new ()
                 {
                    Text="EXAMS",
                    NavigatePath="/settings/config/{instid}/admissions/exams",
                    ListType="WelreVio.Sis.Admissions.Components.Configuration.Exams.ExamList, WelreVio.Sis.Admissions.Components",
                    DetailType="WelreVio.Sis.Admissions.Components.Configuration.Exams.ExamDetails, WelreVio.Sis.Admissions.Components"
                 },
                 new ()
                 {
                    Text="CLEARING_HOUSE_CONFIGURATIONS",
                    NavigatePath="/settings/config/{instid}/academics/clearinghouseconfig",
                    ListType="WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.ClearingHouse.ClearingHouseConfigurationList, WelreVio.Sis.WebApp.SPA",
                    DetailType="WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.ClearingHouse.ClearingHouseConfigurationDetails, WelreVio.Sis.WebApp.SPA"
                 },
                 new ()
                 {
                    Text="SEVIS_CONFIGURATIONS",
                    NavigatePath="/settings/config/{instid}/academics/sevisconfig",
                    ListType="WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SEVIS.SevisConfigurationList, WelreVio.Sis.WebApp.SPA",
                    DetailType="WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SEVIS.SevisConfigurationDetails, WelreVio.Sis.WebApp.SPA"
                 },
                   new ()
                 {
                    Text="SCHEDULING_TEMPLATES",
                    NavigatePath="/settings/config/{instid}/academics/schedulingtemplates",
                    ListType="WelreVio.Sis.Academics.Components.SchedulingTemplates.SchedulingTemplateList, WelreVio.Sis.Academics.Components",
                    DetailType="WelreVio.Sis.Academics.Components.SchedulingTemplates.SchedulingTemplateDetails, WelreVio.Sis.Academics.Components"
                 },
                  new ()
                 {
                    Text="STUDENT_ORGANIZATIONS",
                    NavigatePath="/settings/config/{instid}/academics/studentorganizations",
                    ListType="WelreVio.Sis.Academics.Components.StudentOrganizations.StudentOrganizationList, WelreVio.Sis.Academics.Components",
                    DetailType="WelreVio.Sis.Academics.Components.StudentOrganizations.StudentOrganizationDetails, WelreVio.Sis.Academics.Components"
                 },
                     new ()
                 {
                    Text="SSCR_CONFIGURATIONS",
                    NavigatePath="/settings/config/{instid}/academics/sscr",
                    ListType="WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SSCR.SSCRConfigurationList, WelreVio.Sis.WebApp.SPA",
                    DetailType="WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SSCR.SSCRConfigurationDetails, WelreVio.Sis.WebApp.SPA"
                 },
                   new ()
                 {
                    Text="FVT_GE_REPORTING",
                    NavigatePath="/settings/config/{instid}/academics/fvtge",
                    ListType="WelreVio.Sis.Academics.Components.FvtGe.FvtGeReport, WelreVio.Sis.Academics.Components",
                    DetailType=""
                 },
             }
        };
        configMenuItems.Add(academics);
        // One child, CERTIFICATIONS, on the parent's path. The system-level CAREER_SERVICES group
        // later holds the generated reference lists.
        NavMenuItem careerservices = new NavMenuItem()
        {
            Text = "CAREER_SERVICES",
            NavigatePath = "/settings/config/{instid}/careerservices/certificationsubjects",
            Children = new List<NavMenuItem>
             {
                 new ()
                 {
                    Text="CERTIFICATIONS",
                    NavigatePath="/settings/config/{instid}/careerservices/certificationsubjects",
                    ListType="WelreVio.Sis.CareerServices.Components.CertificationSubjects.CertificationSubjectList, WelreVio.Sis.CareerServices.Components",
                    DetailType="WelreVio.Sis.CareerServices.Components.CertificationSubjects.CertificationSubjectDetails, WelreVio.Sis.CareerServices.Components"
                 }
             }
        };
        configMenuItems.Add(careerservices);

        // Five children, opening on SETTINGS. SAP_POLICIES takes its types from the Academics
        // components assembly. SAP status codes sit in the system-level AID_TRACKING group
        // instead.
        NavMenuItem finaid = new()
        {
            Text = "AID_TRACKING",
            NavigatePath = "/settings/config/{instid}/financialaid/settings",
            Children = new List<NavMenuItem>
             {
                 new ()
                 {
                    Text="SETTINGS",
                    NavigatePath="/settings/config/{instid}/financialaid/settings",
                    ListType="WelreVio.Sis.FinancialAid.Components.FinancialAidSystemOptions, WelreVio.Sis.FinancialAid.Components",
                    DetailType="WelreVio.Sis.FinancialAid.Components.FinancialAidSystemOptions, WelreVio.Sis.FinancialAid.Components"
                 },
                 new ()
                 {
                    Text="BUDGETS",
                    NavigatePath="/settings/config/{instid}/financialaid/budgets",
                    ListType="WelreVio.Sis.FinancialAid.Components.Budgets.BudgetList, WelreVio.Sis.FinancialAid.Components",
                    DetailType="WelreVio.Sis.FinancialAid.Components.Budgets.BudgetDetails, WelreVio.Sis.FinancialAid.Components"
                 },
                 new ()
                 {
                    Text="ACADEMIC_CALENDARS",
                    NavigatePath="/settings/config/{instid}/financialaid/academiccalendars",
                    ListType="WelreVio.Sis.FinancialAid.Components.AcademicCalendars.AcademicCalendarList, WelreVio.Sis.FinancialAid.Components",
                    DetailType="WelreVio.Sis.FinancialAid.Components.AcademicCalendars.AcademicCalendarDetails, WelreVio.Sis.FinancialAid.Components"
                 },
                 new ()
                 {
                    Text="SAP_POLICIES",
                    NavigatePath="/settings/config/{instid}/financialaid/satisfactoryprogresspolicies",
                    ListType="WelreVio.Sis.Academics.Components.SatisfactoryProgressPolicies.SatisfactoryProgressPolicyList, WelreVio.Sis.Academics.Components",
                    DetailType="WelreVio.Sis.Academics.Components.SatisfactoryProgressPolicies.SatisfactoryProgressPolicyDetails, WelreVio.Sis.Academics.Components"
                 },
                 new ()
                 {
                    Text="FUNDS",
                    NavigatePath="/settings/config/{instid}/financialaid/funds",
                    ListType="WelreVio.Sis.FinancialAid.Components.Funds.FundList, WelreVio.Sis.FinancialAid.Components",
                    DetailType="WelreVio.Sis.FinancialAid.Components.Funds.FundDetails, WelreVio.Sis.FinancialAid.Components"
                 },
                }
        };
        configMenuItems.Add(finaid);

        // Nine children. The SETTINGS child sets only ListType, so its DetailType keeps whatever
        // NavMenuItem gives by default. G_L_ACCOUNTS_MAPPING names the same type for list and
        // detail.
        NavMenuItem stuacct = new NavMenuItem()
        {
            Text = "STUDENT_ACCOUNTS",
            NavigatePath = "/settings/config/{instid}/studentaccounts/settings",
            Children = new List<NavMenuItem>
             {
                 new ()
                 {
                    Text="SETTINGS",
                    NavigatePath="/settings/config/{instid}/studentaccounts/settings",
                    ListType="WelreVio.Sis.StudentAccounts.Components.SystemOptions, WelreVio.Sis.StudentAccounts.Components"
                 },
                 new ()
                 {
                    Text="TRANSACTION_CODES",
                    NavigatePath="/settings/config/{instid}/studentaccounts/transactioncodes",
                    ListType="WelreVio.Sis.StudentAccounts.Components.TransactionTypeList, WelreVio.Sis.StudentAccounts.Components",
                    DetailType="WelreVio.Sis.StudentAccounts.Components.TransactionTypeDetails, WelreVio.Sis.StudentAccounts.Components"
                 },
                   new ()
                 {
                    Text="TRANSACTION_DESCRIPTIONS",
                    NavigatePath="/settings/config/{instid}/studentaccounts/transactiondescriptions",
                    ListType="WelreVio.Sis.StudentAccounts.Components.TransactionDescriptionList, WelreVio.Sis.StudentAccounts.Components",
                    DetailType="WelreVio.Sis.StudentAccounts.Components.TransactionDescriptionDetails, WelreVio.Sis.StudentAccounts.Components"
                 },
                 new ()
                 {
                    Text="BANK_ACCOUNTS",
                    NavigatePath="/settings/config/{instid}/studentaccounts/bankaccounts",
                    ListType="WelreVio.Sis.StudentAccounts.Components.BankAccountList, WelreVio.Sis.StudentAccounts.Components",
                    DetailType="WelreVio.Sis.StudentAccounts.Components.BankAccountDetails, WelreVio.Sis.StudentAccounts.Components"
                 },

                 new ()
                 {
                    Text="BILLING_METHODS",
                    NavigatePath="/settings/config/{instid}/studentaccounts/billingmethods",
                    ListType="WelreVio.Sis.StudentAccounts.Components.BillingMethodList, WelreVio.Sis.StudentAccounts.Components",
                    DetailType="WelreVio.Sis.StudentAccounts.Components.BillingMethodDetails, WelreVio.Sis.StudentAccounts.Components"
                 },

                    new ()
                 {
                    Text="FEE_SCHEDULES",
                    NavigatePath="/settings/config/{instid}/studentaccounts/feeschedules",
                    ListType="WelreVio.Sis.StudentAccounts.Components.FeeSchedules.FeeScheduleList, WelreVio.Sis.StudentAccounts.Components",
                    DetailType="WelreVio.Sis.StudentAccounts.Components.FeeSchedules.FeeScheduleDetails, WelreVio.Sis.StudentAccounts.Components"
                 },
                 new ()
                 {
                    Text="REFUND_CALCULATION_METHODS",
                    NavigatePath="/settings/config/{instid}/studentaccounts/refundmethods",
                    ListType="WelreVio.Sis.StudentAccounts.Components.RefundMethodList, WelreVio.Sis.StudentAccounts.Components",
                    DetailType="WelreVio.Sis.StudentAccounts.Components.RefundMethodDetails, WelreVio.Sis.StudentAccounts.Components"
                 },
                 new ()
                 {
                    Text="G_L_ACCOUNTS_MAPPING",
                    NavigatePath="/settings/config/{instid}/studentaccounts/glaccountmap",
                    ListType="WelreVio.Sis.StudentAccounts.Components.GLAccountsMap, WelreVio.Sis.StudentAccounts.Components",
                    DetailType="WelreVio.Sis.StudentAccounts.Components.GLAccountsMap, WelreVio.Sis.StudentAccounts.Components"
                 },
                   new ()
                 {
                    Text="PAYMENT_PLAN_TEMPLATES",
                    NavigatePath="/settings/config/{instid}/studentaccounts/paymentplantemplates",
                    ListType="WelreVio.Sis.StudentAccounts.Components.PaymentPlanTemplateList, WelreVio.Sis.StudentAccounts.Components",
                    DetailType="WelreVio.Sis.StudentAccounts.Components.PaymentPlanTemplateDetails, WelreVio.Sis.StudentAccounts.Components"
                 },
             }
        };
        configMenuItems.Add(stuacct);

        // Sixteen children, each setting only ListType from the IntegrationPreferences namespace
        // and none setting DetailType. The labels APPLICANT_PORTAL, AID_TRACKING and
        // CAREER_SERVICES also name top-level groups in this menu. Under this parent they are told
        // apart by their "/integration/" paths.
        NavMenuItem integration = new()
        {
            Text = "INTEGRATION",
            NavigatePath = "/settings/config/{instid}/integration/applicationportal",
            Children = new List<NavMenuItem>
             {
                new ()
                 {
                    Text="APPLICANT_PORTAL",
                    NavigatePath="/settings/config/{instid}/integration/applicationportal",
                    ListType="WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences.ApplicationPortalIntegration, WelreVio.Sis.SystemConfiguration.Components"
                 },
                 new ()
                 {
                    Text="ACCOUNTING",
                    NavigatePath="/settings/config/{instid}/integration/accounting",
                    ListType="WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences.AccountingIntegration, WelreVio.Sis.SystemConfiguration.Components"
                 },
                 new ()
                 {
                    Text="AID_TRACKING",
                    NavigatePath="/settings/config/{instid}/integration/financialaid",
                    ListType="WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences.FinancialAidIntegration, WelreVio.Sis.SystemConfiguration.Components"
                 },
                 new ()
                 {
                    Text="DOCUMENT_SIGNATURE_MANAGEMENT",
                    NavigatePath="/settings/config/{instid}/integration/documentsignaturemanagement",
                    ListType="WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences.DocumentManagementIntegration, WelreVio.Sis.SystemConfiguration.Components"
                 },
                 new ()
                 {
                    Text="CAREER_SERVICES",
                    NavigatePath="/settings/config/{instid}/integration/careerservices",
                    ListType="WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences.CareerServicesIntegration, WelreVio.Sis.SystemConfiguration.Components"
                 },
                 new ()
                 {
                    Text="COLLECTIONS_PAYMENTS",
                    NavigatePath="/settings/config/{instid}/integration/collectionspayments",
                    ListType="WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences.CollectionsPaymentsIntegration, WelreVio.Sis.SystemConfiguration.Components"
                 },
                 new ()
                 {
                    Text="CRM",
                    NavigatePath="/settings/config/{instid}/integration/crm",
                    ListType="WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences.CrmIntegration, WelreVio.Sis.SystemConfiguration.Components"
                 },
                 new ()
                 {
                    Text="EMAIL",
                    NavigatePath="/settings/config/{instid}/integration/email",
                    ListType="WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences.EmailIntegration, WelreVio.Sis.SystemConfiguration.Components"
                 },
                  new ()
                 {
                    Text="SMS",
                    NavigatePath="/settings/config/{instid}/integration/sms",
                    ListType="WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences.SmsIntegration, WelreVio.Sis.SystemConfiguration.Components"
                 },
                  new ()
                 {
                    Text="HOUSING",
                    NavigatePath="/settings/config/{instid}/integration/housing",
                    ListType="WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences.HousingIntegration, WelreVio.Sis.SystemConfiguration.Components"
                 },
                  new ()
                 {
                    Text="LIBRARY",
                    NavigatePath="/settings/config/{instid}/integration/library",
                    ListType="WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences.LibraryIntegration, WelreVio.Sis.SystemConfiguration.Components"
                 },
                  new ()
                 {
                    Text="LMS",
                    NavigatePath="/settings/config/{instid}/integration/lms",
                    ListType="WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences.LmsIntegration, WelreVio.Sis.SystemConfiguration.Components"
                 },
                  new ()
                 {
                    Text="PAYMENT_PROVIDERS",
                    NavigatePath="/settings/config/{instid}/integration/paymentproviders",
                    ListType="WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences.PaymentProvidersIntegration, WelreVio.Sis.SystemConfiguration.Components"
                 },
                  new ()
                 {
                    Text="REGULATORY_AND_COMPLIANCE_US",
                    NavigatePath="/settings/config/{instid}/integration/regulatory",
                    ListType="WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences.RegulatoryComplianceIntegration, WelreVio.Sis.SystemConfiguration.Components"
                 },
                  new ()
                 {
                    Text="SCHEDULING",
                    NavigatePath="/settings/config/{instid}/integration/scheduling",
                    ListType="WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences.SchedulingIntegration, WelreVio.Sis.SystemConfiguration.Components"
                 },
                   new ()
                 {
                    Text="TEST_SCORES",
                    NavigatePath="/settings/config/{instid}/integration/testscores",
                    ListType="WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences.TestScoresIntegration, WelreVio.Sis.SystemConfiguration.Components"
                 }
             }
        };
        // INTEGRATION closes the institution-level part. Everything added after it uses 0 in the
        // segment where those groups carry "{instid}".
        configMenuItems.Add(integration);


        // systemConfigMenuItems is for the system administrator
        List<NavMenuItem> systemConfigMenuItems = new List<NavMenuItem>();
        // The system entries are leaves: none sets Children. ORGANIZATION and ACCOUNT_PROVISIONING
        // give an empty DetailType, leaving only a list view.
        NavMenuItem organization = new NavMenuItem()
        {
            Text = "ORGANIZATION",
            IconName = "fal fa-sitemap",
            NavigatePath = "/settings/config/0/system/organization",
            ListType = "WelreVio.Sis.SystemConfiguration.Components.Organization,WelreVio.Sis.SystemConfiguration.Components",
            DetailType = "",
        };

        systemConfigMenuItems.Add(organization);

        var institutions = new NavMenuItem()
        {
            Text = "INSTITUTIONS",
            IconName = "fal fa-sitemap",
            NavigatePath = "/settings/config/0/system/institutions",
            ListType = "WelreVio.Sis.SystemConfiguration.Components.InstitutionList,WelreVio.Sis.SystemConfiguration.Components",
            DetailType = "WelreVio.Sis.SystemConfiguration.Components.InstitutionDetails,WelreVio.Sis.SystemConfiguration.Components"
        };
        systemConfigMenuItems.Add(institutions);

        var roles = new NavMenuItem()
        {
            Text = "ROLES",
            IconName = "fal fa-users-cog",
            NavigatePath = "/settings/config/0/system/roles",
            ListType = "WelreVio.Sis.SystemConfiguration.Components.RolesList,WelreVio.Sis.SystemConfiguration.Components",
            DetailType = "WelreVio.Sis.SystemConfiguration.Components.RoleDetails,WelreVio.Sis.SystemConfiguration.Components",
        };
        systemConfigMenuItems.Add(roles);

        var users = new NavMenuItem()
        {
            Text = "USERS",
            IconName = "fal fa-users",
            NavigatePath = "/settings/config/0/system/users",
            ListType = "WelreVio.Sis.SystemConfiguration.Components.UsersList,WelreVio.Sis.SystemConfiguration.Components",
            DetailType = "WelreVio.Sis.SystemConfiguration.Components.UserDetails,WelreVio.Sis.SystemConfiguration.Components",
        };
        systemConfigMenuItems.Add(users);

        var announcements = new NavMenuItem()
        {
            Text = "ANNOUNCEMENTS",
            IconName = "fal fa-newspaper",
            NavigatePath = "/settings/config/0/system/announcements",
            ListType = "WelreVio.Sis.SystemConfiguration.Components.AnnouncementList,WelreVio.Sis.SystemConfiguration.Components",
            DetailType = "WelreVio.Sis.SystemConfiguration.Components.AnnouncementDetails,WelreVio.Sis.SystemConfiguration.Components",
        };
        systemConfigMenuItems.Add(announcements);

        // Unlike its siblings it has no IconName. Its path sits under "0/integration" rather than
        // "0/system", though it still belongs to SYSTEM.
        NavMenuItem sysIntegration = new NavMenuItem()
        {
            Text = "INTEGRATION_SETTINGS",
            NavigatePath = "/settings/config/0/integration/settings",
            ListType = "WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences.Settings, WelreVio.Sis.SystemConfiguration.Components"
        };
        systemConfigMenuItems.Add(sysIntegration);

        var accountProvisioning = new NavMenuItem()
        {
            Text = "ACCOUNT_PROVISIONING",
            IconName = "fal fa-id-card",
            NavigatePath = "/settings/config/0/system/accountprovisioning",
            ListType = "WelreVio.Sis.SystemConfiguration.Components.AccountProvisioning,WelreVio.Sis.SystemConfiguration.Components",
            DetailType = "",
        };
        systemConfigMenuItems.Add(accountProvisioning);

        // DATA_MANAGEMENT is added only when the current address, lower-cased, contains this host
        // string. Because PersistAllMenuItems builds the config menu through this method, whether
        // this entry is saved to the settings service depends on the address the app was opened
        // from when persisting.
        if (_navigationManager.Uri.ToLower().Contains("demo.portal.example"))
        {
            // Created inside the branch, so on any other address neither the object nor the list
            // entry exists. SYSTEM then has seven children instead of eight.
            var dataManagement = new NavMenuItem()
            {
                Text = "DATA_MANAGEMENT",
                IconName = "fal fa-table",
                NavigatePath = "/settings/config/0/system/data",
                ListType = "WelreVio.Sis.WebApp.SPA.Shared.DataNavigator,WelreVio.Sis.WebApp.SPA",
                DetailType = "",
            };
            systemConfigMenuItems.Add(dataManagement);
        }

        // SYSTEM takes the list built above as its Children, so anything appended to
        // systemConfigMenuItems before this point is included.
        NavMenuItem systemMenuItem = new NavMenuItem()
        {
            Text = "SYSTEM",
            NavigatePath = "/settings/config/0/system/organization",
            Children = systemConfigMenuItems
        };

        // SYSTEM sits between the institution-level and system-level groups. Its path equals
        // ORGANIZATION's, so opening it lands on that child.
        configMenuItems.Add(systemMenuItem);

        // admissions
        List<Dictionary<string, string>> lst = new List<Dictionary<string, string>>
        {
         new Dictionary<string, string> { { "ADMISSIONS_TYPES", "AdmissionsTypes" } },
         new Dictionary<string, string> { { "APPLICANT_TYPES", "ApplicantTypes" } },
         new Dictionary<string, string> { { "LEAD_SOURCE_CATEGORIES", "LeadCategories" } },
         new Dictionary<string, string> { { "DISCOUNT_TYPES", "DiscountTypes" } },
         new Dictionary<string, string> { { "INTERESTS", "Interests" } },
         new Dictionary<string, string> { { "MILITARY_SERVICE", "MilitaryTypes" } },
         new Dictionary<string, string> { { "APPLICANT_NOTE_STATUSES", "ApplicantNoteStatuses" } }
        };

        // Nested menu items
        NavMenuItem admissionsMenuItem = new NavMenuItem
        {
            Text = "ADMISSIONS",
            NavigatePath = "/settings/config/0/admissions/ApplicantStatusChangeReasons"
        };

        // Each dictionary holds exactly one pair: the key is the menu label and the value is the
        // reference type. The path uses the value in lower case, while ReferenceItemType keeps its
        // original case. For example, "LeadCategories" becomes the path
        // ".../0/admissions/leadcategories" with ReferenceItemType "LeadCategories". Adding a
        // second pair to one of these dictionaries would be ignored, because only the first key
        // and value are read.
        foreach (var item in lst)
        {
            // For example, the entry for "MILITARY_SERVICE" and "MilitaryTypes" becomes Text
            // "MILITARY_SERVICE" and path ".../0/admissions/militarytypes", with ModuleName
            // "Admissions" and ReferenceItemType "MilitaryTypes". Seven entries result, in list
            // order.
            admissionsMenuItem.Children.Add(new NavMenuItem
            {
                Text = item.Keys.FirstOrDefault(),
                NavigatePath = $"/settings/config/0/admissions/{item.Values.FirstOrDefault().ToLower()}",
                ListType = "WelreVio.Sis.SystemConfiguration.Components.GeneralReferenceItem, WelreVio.Sis.SystemConfiguration.Components",
                ListTypeParameters = new Dictionary<string, object>
                {
                    { "ModuleName", "Admissions" },
                    { "ReferenceItemType", item.Values.FirstOrDefault() }
                },
                DetailType = ""
            });
        }

        // Fixed entries are added after the reference-item loop, so they always follow the
        // generated admissions entries.
        admissionsMenuItem.Children.Add(new NavMenuItem
        {
            Text = "EXAM_TYPES",
            NavigatePath = "/settings/config/0/admissions/examtypes",
            ListType = "WelreVio.Sis.Admissions.Components.ExamTypes.ExamTypeList,WelreVio.Sis.Admissions.Components",
            DetailType = "WelreVio.Sis.Admissions.Components.ExamTypes.ExamTypeDetails,WelreVio.Sis.Admissions.Components"
        });

        // HIGH_SCHOOLS is the last of nine children: seven generated reference items, then
        // EXAM_TYPES, then HIGH_SCHOOLS.
        admissionsMenuItem.Children.Add(new NavMenuItem
        {
            Text = "HIGH_SCHOOLS",
            NavigatePath = "/settings/config/0/admissions/highschools",
            ListType = "WelreVio.Sis.Admissions.Components.HighSchools.HighSchoolList,WelreVio.Sis.Admissions.Components",
            DetailType = "WelreVio.Sis.Admissions.Components.HighSchools.HighSchoolDetails,WelreVio.Sis.Admissions.Components"
        });

        // This second ADMISSIONS group is separate from the institution-level one. Under filtering
        // each is copied and checked on its own, with its own parent passed to the permission
        // calls, so a user may see either, both or neither.
        configMenuItems.Add(admissionsMenuItem);

        // career services
        var lst1 = new List<Dictionary<string, string>>
        {
         new Dictionary<string, string> { { "JOB_STATUSES", "JobStatuses" } },
         new Dictionary<string, string> { { "PLACEMENT_STATUSES", "PlacementStatuses" } },
         new Dictionary<string, string> { { "VERIFICATION_STATUSES", "VerificationStatuses" } },
         new Dictionary<string, string> { { "WAIVERS", "Waivers" } },
         new Dictionary<string, string> { { "GRADES", "Grades" } },
         new Dictionary<string, string> { { "JOB_TYPES", "JobTypes" } }
        };

        // Nested menu items
        var careerServicesMenuItem = new NavMenuItem
        {
            Text = "CAREER_SERVICES",
            NavigatePath = "/settings/config/0/careerservices/JobStatuses",
            Children = new List<NavMenuItem>()
        };

        // Same single-pair rule as the admissions list above, with ModuleName "CareerServices".
        // For example, "JobStatuses" becomes ".../careerservices/jobstatuses".
        foreach (var item in lst1)
        {
            // For example, the entry for "GRADES" and "Grades" gives path
            // ".../careerservices/grades" with ModuleName "CareerServices". Its GRADES label is
            // told apart from academic grade entries only by path and parent. Six entries result.
            careerServicesMenuItem.Children.Add(new NavMenuItem
            {
                Text = item.Keys.FirstOrDefault(),
                NavigatePath = $"/settings/config/0/careerservices/{item.Values.FirstOrDefault().ToLower()}",
                ListType = "WelreVio.Sis.SystemConfiguration.Components.GeneralReferenceItem, WelreVio.Sis.SystemConfiguration.Components",
                ListTypeParameters = new Dictionary<string, object>
                {
                    { "ModuleName", "CareerServices" },
                    { "ReferenceItemType", item.Values.FirstOrDefault() }
                },
                DetailType = ""
            });
        }

        // This parent sets its own empty Children list instead of relying on the type's default.
        // The loop above filled that list before the group is added here.
        configMenuItems.Add(careerServicesMenuItem);

        // communication

        var communicationMenuItem = new NavMenuItem
        {
            Text = "COMMUNICATION",
            NavigatePath = "/settings/config/0/communication/customfields",
            Children = new List<NavMenuItem>()
        };

        // The system-level COMMUNICATION group holds one child whose path equals the parent's, so
        // both open the custom field definitions.
        communicationMenuItem.Children.Add(new NavMenuItem
        {
            Text = "CUSTOM_FIELD_DEFINITIONS",
            NavigatePath = "/settings/config/0/communication/customfields",
            ListType = "WelreVio.Sis.Communication.Components.DataEntityCustomFieldDefinitions.DataEntityCustomFieldDefinitionList, WelreVio.Sis.Communication.Components",
            DetailType = "WelreVio.Sis.Communication.Components.DataEntityCustomFieldDefinitions.DataEntityCustomFieldDefinitionDetails, WelreVio.Sis.Communication.Components"
        });

        configMenuItems.Add(communicationMenuItem);

        // facilities
        var facilitiesMenuItem = new NavMenuItem
        {
            Text = "FACILITIES",
            NavigatePath = "/settings/config/0/facilities/roomtypes",
            Children = new List<NavMenuItem>()
        };

        // Three fixed children in this order: ROOM_TYPES, FEATURES and CAPACITY_TYPES. The
        // parent's path equals the first.
        facilitiesMenuItem.Children.Add(new NavMenuItem
        {
            Text = "ROOM_TYPES",
            NavigatePath = "/settings/config/0/facilities/roomtypes",
            ListType = "WelreVio.Sis.Facilities.Components.RoomTypes.RoomTypeList, WelreVio.Sis.Facilities.Components",
            DetailType = "WelreVio.Sis.Facilities.Components.RoomTypes.RoomTypeDetails, WelreVio.Sis.Facilities.Components"
        });

        facilitiesMenuItem.Children.Add(new NavMenuItem
        {
            Text = "FEATURES",
            NavigatePath = "/settings/config/0/facilities/features",
            ListType = "WelreVio.Sis.Facilities.Components.Features.FeatureList, WelreVio.Sis.Facilities.Components",
            DetailType = "WelreVio.Sis.Facilities.Components.Features.FeatureDetails, WelreVio.Sis.Facilities.Components"
        });

        facilitiesMenuItem.Children.Add(new NavMenuItem
        {
            Text = "CAPACITY_TYPES",
            NavigatePath = "/settings/config/0/facilities/capacitytypes",
            ListType = "WelreVio.Sis.Facilities.Components.CapacityTypes.CapacityTypeList, WelreVio.Sis.Facilities.Components",
            DetailType = "WelreVio.Sis.Facilities.Components.CapacityTypes.CapacityTypeDetails, WelreVio.Sis.Facilities.Components"
        });

        configMenuItems.Add(facilitiesMenuItem);

        // academics
        // Nested menu items
        NavMenuItem academicsMenuItem = new NavMenuItem
        {
            Text = "ACADEMICS",
            NavigatePath = "/settings/config/0/academics/catalogyears",
            Children = new List<NavMenuItem>()
        };

        // CATALOG_YEARS uses the generic reference-item list with module "Academics" instead of a
        // dedicated component.
        academicsMenuItem.Children.Add(new NavMenuItem
        {
            Text = "CATALOG_YEARS",
            NavigatePath = "/settings/config/0/academics/catalogyears",
            ListType = "WelreVio.Sis.SystemConfiguration.Components.GeneralReferenceItem, WelreVio.Sis.SystemConfiguration.Components",
            ListTypeParameters = new Dictionary<string, object>
            {
                { "ModuleName", "Academics" },
                { "ReferenceItemType", "CatalogYears" }
            },
            DetailType = ""
        });

        academicsMenuItem.Children.Add(new NavMenuItem
        {
            Text = "COURSE_ATTRIBUTES",
            NavigatePath = "/settings/config/0/academics/attributes",
            ListType = "WelreVio.Sis.Academics.Components.Attributes.AttributeList, WelreVio.Sis.Academics.Components",
            DetailType = "WelreVio.Sis.Academics.Components.Attributes.AttributeDetails, WelreVio.Sis.Academics.Components"
        });

        academicsMenuItem.Children.Add(new NavMenuItem
        {
            Text = "DEGREES",
            NavigatePath = "/settings/config/0/academics/degrees",
            ListType = "WelreVio.Sis.Academics.Components.Degrees.DegreeList, WelreVio.Sis.Academics.Components",
            DetailType = "WelreVio.Sis.Academics.Components.Degrees.DegreeDetails, WelreVio.Sis.Academics.Components"
        });

        academicsMenuItem.Children.Add(new NavMenuItem
        {
            Text = "SUBJECT_AREAS",
            NavigatePath = "/settings/config/0/academics/subjectareas",
            ListType = "WelreVio.Sis.Academics.Components.SubjectAreas.SubjectAreaList, WelreVio.Sis.Academics.Components",
            DetailType = "WelreVio.Sis.Academics.Components.SubjectAreas.SubjectAreaDetails, WelreVio.Sis.Academics.Components"
        });

        academicsMenuItem.Children.Add(new NavMenuItem
        {
            Text = "FACULTY_TYPES",
            NavigatePath = "/settings/config/0/academics/facultytypes",
            ListType = "WelreVio.Sis.Academics.Components.FacultyTypes.FacultyTypeList, WelreVio.Sis.Academics.Components",
            DetailType = "WelreVio.Sis.Academics.Components.FacultyTypes.FacultyTypeDetails, WelreVio.Sis.Academics.Components"
        });

        academicsMenuItem.Children.Add(new NavMenuItem
        {
            Text = "HOLD_REASONS",
            NavigatePath = "/settings/config/0/academics/holdreasons",
            ListType = "WelreVio.Sis.Academics.Components.HoldReasons.HoldReasonList, WelreVio.Sis.Academics.Components",
            DetailType = "WelreVio.Sis.Academics.Components.HoldReasons.HoldReasonDetails, WelreVio.Sis.Academics.Components"
        });

        academicsMenuItem.Children.Add(new NavMenuItem
        {
            Text = "ACADEMIC_STANDING_STATUS_CODES",
            NavigatePath = "/settings/config/0/academics/academicstandingstatuses",
            ListType = "WelreVio.Sis.Academics.Components.AcademicStandingStatuses.AcademicStandingStatusList, WelreVio.Sis.Academics.Components",
            DetailType = "WelreVio.Sis.Academics.Components.AcademicStandingStatuses.AcademicStandingStatusDetails, WelreVio.Sis.Academics.Components"
        });

        academicsMenuItem.Children.Add(new NavMenuItem
        {
            Text = "SHIFTS",
            NavigatePath = "/settings/config/0/academics/shifts",
            ListType = "WelreVio.Sis.Academics.Components.Shifts.ShiftList, WelreVio.Sis.Academics.Components",
            DetailType = "WelreVio.Sis.Academics.Components.Shifts.ShiftDetails, WelreVio.Sis.Academics.Components"
        });

        academicsMenuItem.Children.Add(new NavMenuItem
        {
            Text = "STUDENT_ORGANIZATION_TYPES",
            NavigatePath = "/settings/config/0/academics/studentorganiztiontypes",
            ListType = "WelreVio.Sis.Academics.Components.StudentOrganizationTypes.StudentOrganizationTypeList, WelreVio.Sis.Academics.Components",
            DetailType = "WelreVio.Sis.Academics.Components.StudentOrganizationTypes.StudentOrganizationTypeDetails, WelreVio.Sis.Academics.Components"
        });

        // The system-level ACADEMICS group ends with nine children. Only CATALOG_YEARS uses the
        // generic reference-item list; the other eight name dedicated list and detail components.
        configMenuItems.Add(academicsMenuItem);

        // financial aid
        // Nested menu items
        var finaidMenuItem = new NavMenuItem
        {
            Text = "AID_TRACKING",
            NavigatePath = "/settings/config/0/financialaid/sapstatuses",
            Children = new List<NavMenuItem>()
        };

        // The parent's path points to SAP_STATUS_CODES, the second child, so opening AID_TRACKING
        // lands there rather than on AWARDING_STATUSES. SAP_STATUS_CODES takes its types from the
        // Academics components assembly.
        finaidMenuItem.Children.Add(new NavMenuItem
        {
            Text = "AWARDING_STATUSES",
            NavigatePath = "/settings/config/0/financialaid/awardingstatuses",
            ListType = "WelreVio.Sis.FinancialAid.Components.AcademicYearAwardingStatuses.AcademicYearAwardingStatusList, WelreVio.Sis.FinancialAid.Components",
            DetailType = "WelreVio.Sis.FinancialAid.Components.AcademicYearAwardingStatuses.AcademicYearAwardingStatusDetails, WelreVio.Sis.FinancialAid.Components"
        });

        finaidMenuItem.Children.Add(new NavMenuItem
        {
            Text = "SAP_STATUS_CODES",
            NavigatePath = "/settings/config/0/financialaid/sapstatuses",
            ListType = "WelreVio.Sis.Academics.Components.SapStatuses.SapStatusList, WelreVio.Sis.Academics.Components",
            DetailType = "WelreVio.Sis.Academics.Components.SapStatuses.SapStatusDetails, WelreVio.Sis.Academics.Components"
        });

        // AID_TRACKING at system level has two children. It is the second top-level group with
        // that label in this menu.
        configMenuItems.Add(finaidMenuItem);

        // general
        var generalMenuItem = new NavMenuItem
        {
            Text = "GENERAL",
            NavigatePath = "/settings/config/0/general/personidentification",
            Children = new List<NavMenuItem>()
        };

        // First of the fixed GENERAL children and the parent's landing page. Its empty DetailType
        // leaves only the list view.
        generalMenuItem.Children.Add(new NavMenuItem
        {
            Text = "PERSONAL_IDENTIFICATION",
            NavigatePath = "/settings/config/0/general/personidentification",
            ListType = "WelreVio.Sis.SystemConfiguration.Components.PersonalIdentification, WelreVio.Sis.SystemConfiguration.Components",
            DetailType = ""
        });

        generalMenuItem.Children.Add(new NavMenuItem
        {
            Text = "STUDENT_STATUS_CODES",
            NavigatePath = "/settings/config/0/general/studentstatuses",
            ListType = "WelreVio.Sis.SystemConfiguration.Components.Statuses.StatusList, WelreVio.Sis.SystemConfiguration.Components",
            DetailType = "WelreVio.Sis.SystemConfiguration.Components.Statuses.StatusDetails, WelreVio.Sis.SystemConfiguration.Components"
        });

        generalMenuItem.Children.Add(new NavMenuItem
        {
            Text = "STUDENT_STATUS_TYPES",
            NavigatePath = "/settings/config/0/general/studentstatusTypes",
            ListType = "WelreVio.Sis.SystemConfiguration.Components.Statuses.StatusTypeList, WelreVio.Sis.SystemConfiguration.Components",
            DetailType = "WelreVio.Sis.SystemConfiguration.Components.Statuses.StatusTypeDetails, WelreVio.Sis.SystemConfiguration.Components"
        });

        generalMenuItem.Children.Add(new NavMenuItem
        {
            Text = "STATUS_CHANGE_REASONS",
            NavigatePath = "/settings/config/0/general/studentstatuschangereasons",
            ListType = "WelreVio.Sis.Academics.Components.StatusChangeReasons.StatusChangeReasonsList, WelreVio.Sis.Academics.Components",
            DetailType = "WelreVio.Sis.Academics.Components.StatusChangeReasons.StatusChangeReasonsDetails, WelreVio.Sis.Academics.Components"
        });

        // Listed under GENERAL, though its path is under "0/documentmanagement" and its types come
        // from the DocumentManagement components assembly.
        generalMenuItem.Children.Add(new NavMenuItem
        {
            Text = "DOCUMENT_STATUS_CODES",
            NavigatePath = "/settings/config/0/documentmanagement/statuses",
            ListType = "WelreVio.Sis.DocumentManagement.Components.Statuses.StatusList, WelreVio.Sis.DocumentManagement.Components",
            DetailType = "WelreVio.Sis.DocumentManagement.Components.Statuses.StatusDetails, WelreVio.Sis.DocumentManagement.Components"
        });

        generalMenuItem.Children.Add(new NavMenuItem
        {
            Text = "RELATIONSHIP_TYPES",
            NavigatePath = "/settings/config/0/general/relationships",
            ListType = "WelreVio.Sis.SystemConfiguration.Components.RelationshipTypes.RelationshipTypeList, WelreVio.Sis.SystemConfiguration.Components",
            DetailType = "WelreVio.Sis.SystemConfiguration.Components.RelationshipTypes.RelationshipTypeDetails, WelreVio.Sis.SystemConfiguration.Components"
        });

        // The same component serves as list and detail.
        generalMenuItem.Children.Add(new NavMenuItem
        {
            Text = "GEOGRAPHIC_LOCATIONS",
            NavigatePath = "/settings/config/0/general/geographiclocations",
            ListType = "WelreVio.Sis.SystemConfiguration.Components.GeographicLocations, WelreVio.Sis.SystemConfiguration.Components",
            DetailType = "WelreVio.Sis.SystemConfiguration.Components.GeographicLocations, WelreVio.Sis.SystemConfiguration.Components"
        });

        // VISA_STATUSES is a generic reference item under the "SystemConfiguration" module, like
        // the items generated below.
        generalMenuItem.Children.Add(new NavMenuItem
        {
            Text = "VISA_STATUSES",
            NavigatePath = "/settings/config/0/general/visastatuses",
            ListType = "WelreVio.Sis.SystemConfiguration.Components.GeneralReferenceItem, WelreVio.Sis.SystemConfiguration.Components",
            ListTypeParameters = new Dictionary<string, object>
            {
                { "ModuleName", "SystemConfiguration" },
                { "ReferenceItemType", "VisaStatuses" }
            },
            DetailType = ""
        });

        configMenuItems.Add(generalMenuItem);

        // Seven more entries. With the eight fixed children, GENERAL ends with 15, the largest
        // system-level group.
        List<Dictionary<string, string>> lst2 = new List<Dictionary<string, string>>
            {
             new Dictionary<string, string> { { "CITIZENSHIP_TYPES", "Citizenships" } },
             new Dictionary<string, string> { { "RACES", "Races" } },
             new Dictionary<string, string> { { "ETHNICITIES", "Ethnicities" } },
             new Dictionary<string, string> { { "MARITAL_STATUSES", "MaritalStatuses" } },
             new Dictionary<string, string> { { "NATIONALITIES", "Nationalities" } },
             new Dictionary<string, string> { { "DEPARTMENTS", "Departments" } },
             new Dictionary<string, string> { { "JOB_TITLES", "JobTitles" } }
            };

        // These reference items are appended after the fixed GENERAL children already added above,
        // so they always appear after VISA_STATUSES. They land in the same list object that was
        // added to configMenuItems earlier, so adding them after that Add still affects the
        // returned menu.
        foreach (var item in lst2)
        {
            // The path lower-cases the value and the parameter keeps its case. For example,
            // "MaritalStatuses" becomes ".../general/maritalstatuses" with ReferenceItemType
            // "MaritalStatuses".
            generalMenuItem.Children.Add(new NavMenuItem
            {
                Text = item.Keys.FirstOrDefault(),
                NavigatePath = $"/settings/config/0/general/{item.Values.FirstOrDefault().ToLower()}",
                ListType = "WelreVio.Sis.SystemConfiguration.Components.GeneralReferenceItem, WelreVio.Sis.SystemConfiguration.Components",
                ListTypeParameters = new Dictionary<string, object>
                {
                    { "ModuleName", "SystemConfiguration" },
                    { "ReferenceItemType", item.Values.FirstOrDefault() }
                },
                DetailType = ""
            });
        }

        // Returns 21 top-level groups. Every list inside is newly built in this call, including
        // the systemConfigMenuItems list that became SYSTEM's Children.
        return configMenuItems;

    }

    /// <summary>
    /// Builds the reporting-tools menu. Group nodes have an empty second constructor argument and
    /// no path. Leaf entries set NavigatePath under "/reportingtools/".
    /// </summary>
    private async Task<List<NavMenuItem>> GetReportMenuItems()
    {
        // Filled by one AddRange once all groups exist, and given at most one more group at the
        // end.
        List<NavMenuItem> reportsMenuItems = new List<WelreVio.Sis.WebApp.Shared.Models.NavMenuItem>();

        // Two built-in entries. STUDENT is listed first, so its Text, the shortest group name, is
        // the first one the custom-report matching tests.
        var studentMenu = new NavMenuItem("STUDENT", "")
        {
            Children = new List<NavMenuItem>
            {
                new NavMenuItem("STUDENT_ENROLLMENTS", "students")
                {
                    // Paths must stay unique and stable. The filtering looks up action records by
                    // NavigatePath, and persisting stores these items as the actions that roles
                    // are granted against.
                    NavigatePath = "/reportingtools/students",
                    IconName = "k-icon k-font-icon k-i-table",
                    IconColor = "#0B8250"
                },
                 new NavMenuItem("STUDENT_ORGANIZATIONS", "studentorganizations")
                {
                    NavigatePath = "/reportingtools/studentorganizations",
                    IconName = "k-icon k-font-icon k-i-table",
                    IconColor = "#0B8250"
                }
            }
        };

        // COMMUNICATIONS, ADMISSIONS and HOUSING start with no built-in reports. They exist so
        // custom reports whose path names those modules have a group to attach to.
        var communicationsMenu = new NavMenuItem("COMMUNICATIONS", "")
        {
            Children = new List<NavMenuItem>()
        };

        var admissionsMenu = new NavMenuItem("ADMISSIONS", "")
        {
            Children = new List<NavMenuItem>()
        };

        // 13 built-in entries. When a custom report lands here, the sort mixes it in by Text. A
        // report titled "Cohort Retention" would sit between CLEARING_HOUSE_ENROLLMENT_REPORTING
        // and GRADES_TRACKING, and ATTENDANCE_ROSTER would move ahead of ATTENDANCE_TRACKING.
        var academicsMenu = new NavMenuItem("ACADEMICS", "")
        {
            Children = new List<NavMenuItem>
            {
                new NavMenuItem("ATTENDANCE_TRACKING", "attendance")
                {
                    NavigatePath = "/reportingtools/attendance",
                    IconName = "k-icon k-font-icon k-i-table",
                    IconColor = "#0B8250"
                },
                new NavMenuItem("ATTENDANCE_ROSTER", "attendanceroster")
                {
                    NavigatePath = "/reportingtools/attendanceroster",
                    IconName = "k-icon k-font-icon k-i-report-header-section",
                    IconColor = "#C286FF"
                },
                new NavMenuItem("CLEARING_HOUSE_ENROLLMENT_REPORTING", "clearinghouse")
                {
                    NavigatePath = "/reportingtools/clearinghouse",
                    IconName = "k-icon k-font-icon k-i-align-items-end-alt",
                    IconColor = "#5277b8"
                },
                new NavMenuItem("GRADES_TRACKING", "grades")
                {
                    NavigatePath = "/reportingtools/grades",
                    IconName = "k-icon k-font-icon k-i-table",
                    IconColor = "#0B8250"
                },
                new NavMenuItem("IPEDS", "ipeds")
                {
                    NavigatePath = "/reportingtools/ipeds",
                    IconName = "k-icon k-font-icon k-i-align-items-end-alt",
                    IconColor = "#5277b8"
                },
                new NavMenuItem("SEVIS", "sevis")
                {
                    NavigatePath = "/reportingtools/sevis",
                    IconName = "k-icon k-font-icon k-i-align-items-end-alt",
                    IconColor = "#5277b8"
                },
                new NavMenuItem("SSCR_PROCESSES", "sscr")
                {
                    NavigatePath = "/reportingtools/sscr",
                    IconName = "k-icon k-font-icon k-i-align-items-end-alt",
                    IconColor = "#5277b8"
                },
                new NavMenuItem("STUDENT_REGISTRATION_SUMMARY", "studentsummary")
                {
                    NavigatePath = "/reportingtools/studentsummary",
                    IconName = "k-icon k-font-icon k-i-table",
                    IconColor = "#0B8250"
                },
                new NavMenuItem("STUDENT_REGISTRATION_DETAILS", "studentdetails")
                {
                    NavigatePath = "/reportingtools/studentdetails",
                    IconName = "k-icon k-font-icon k-i-table",
                    IconColor = "#0B8250"
                },
                new NavMenuItem("STUDENT_SCHEDULES", "studentschedules")
                {
                    NavigatePath = "/reportingtools/studentschedules",
                    IconName = "k-icon k-font-icon k-i-report-header-section",
                    IconColor = "#C286FF"
                },
                 new NavMenuItem("STATE_BOARD_ATTENDANCE", "stateboard")
                {
                    NavigatePath = "/reportingtools/stateboard",
                    IconName = "k-icon k-font-icon k-i-report-header-section",
                    IconColor = "#C286FF"
                },
                  new NavMenuItem("TRANSCRIPT_REPORTS", "transcripts")
                {
                    NavigatePath = "/reportingtools/transcripts",
                    IconName = "k-icon k-font-icon k-i-report-header-section",
                    IconColor = "#C286FF"
                },
                  new NavMenuItem("REPORT_CARD", "reportcards")
                {
                    NavigatePath = "/reportingtools/reportcards",
                    IconName = "k-icon k-font-icon k-i-report-header-section",
                    IconColor = "#C286FF"
                },
            }
        };

        // Six entries, mixing the two-argument constructor with plain initializers. BALANCES,
        // PAYMENT_PLANS and TRANSACTIONS set Text and NavItemType inside the initializer.
        var acctsMenu = new NavMenuItem("STUDENT_ACCOUNTS", "")
        {
            Children = new List<NavMenuItem>
            {
                new NavMenuItem("9010", "9010")
                {
                    // Its Text is the digit string "9010". If this group is ever sorted, that
                    // label comes before every letter-led entry.
                    NavigatePath = "/reportingtools/9010",
                    IconName = "k-icon k-font-icon k-i-align-items-end-alt",
                    IconColor = "#5277b8"
                },
                new NavMenuItem
                {
                    Text = "BALANCES",
                    NavItemType = "balances",
                    IconName = "k-icon k-font-icon k-i-table",
                    IconColor = "#0B8250",
                    NavigatePath = "/reportingtools/balances"
                },

                new NavMenuItem("FUNDING_DETAILS", "funding")
                {
                    NavigatePath = "/reportingtools/funding",
                    IconName = "k-icon k-font-icon k-i-table",
                    IconColor = "#0B8250"
                },
                new NavMenuItem
                {
                    Text = "PAYMENT_PLANS",
                    NavItemType = "paymentplans",
                    IconName = "k-icon k-font-icon k-i-table",
                    IconColor = "#0B8250",
                    NavigatePath = "/reportingtools/paymentplans"
                },
                 new NavMenuItem
                {
                    Text = "TRANSACTIONS",
                    NavItemType = "transactions",
                    IconName = "k-icon k-font-icon k-i-table",
                    IconColor = "#0B8250",
                    NavigatePath = "/reportingtools/transactions"
                },
                new NavMenuItem("TITLE_IV_CREDIT_BALANCE", "titleiv")
                {
                    NavigatePath = "/reportingtools/titleiv",
                    IconName = "k-icon k-font-icon k-i-report-header-section",
                    IconColor = "#C286FF"
                }
            }
        };

        // Two entries. The group's Text is "AID_TRACKING", so only a report path containing
        // "aid_tracking", in any case, lands here. A path such as "reports/financialaid/x"
        // contains none of the nine group names and goes to CUSTOM_REPORTS.
        var finaidMenu = new NavMenuItem("AID_TRACKING", "")
        {
            Children = new List<NavMenuItem>
            {
                 new NavMenuItem("PROJECTED_CASH_FLOW_BY_FUND", "projectedcashflowbyfund")
                {
                    // Both aid-tracking entries use the colour "#5277b8" with the table icon.
                    // Other groups pair that colour with a different icon.
                    NavigatePath = "/reportingtools/projectedcashflowbyfund",
                    IconName = "k-icon k-font-icon k-i-table",
                    IconColor = "#5277b8"
                },
                   new NavMenuItem("SCHEDULED_FUNDS_OVERDUE", "scheduledfundsoverdue")
                {
                    NavigatePath = "/reportingtools/scheduledfundsoverdue",
                    IconName = "k-icon k-font-icon k-i-table",
                    IconColor = "#5277b8"
                }
            }
        };

        var housingMenu = new NavMenuItem("HOUSING", "")
        {
            Children = new List<NavMenuItem>()
        };

        // One entry, PLACEMENT_ANALYSIS. Its NavItemType "reports" and its path
        // "/reportingtools/reports" are generic, not named after the label.
        var careerSvcMenu = new NavMenuItem("CAREER_SERVICES", "")
        {
            Children = new List<NavMenuItem>
            {
                new NavMenuItem
                {
                    Text = "PLACEMENT_ANALYSIS",
                    NavItemType = "reports",
                    NavigatePath = "/reportingtools/reports",
                    IconName = "k-icon k-font-icon k-i-table",
                    IconColor = "#0B8250"
                }
            }
        };
        // SETTINGS is also a match target for custom reports, because the matching tests every
        // group's Text.
        var settingsMenu = new NavMenuItem("SETTINGS", "")
        {
            Children = new List<NavMenuItem>
            {
                new NavMenuItem("REPORT_DESIGNER", "reportdesigner")
                {
                    // REPORT_DESIGNER is the only built-in entry under SETTINGS. Its colour is the
                    // name "black" rather than a hex code like the others.
                    NavigatePath = "/reportingtools/reportdesigner",
                    IconName = "k-icon k-font-icon k-i-image-edit",
                    IconColor = "black"
                }
            }
        };

        // This order is the display order of the reporting groups, and it is also the order the
        // custom-report matching below searches in. Change it only with that matching in mind.
        reportsMenuItems.AddRange(new List<NavMenuItem>() { studentMenu, communicationsMenu, admissionsMenu, finaidMenu, housingMenu, acctsMenu, academicsMenu, careerSvcMenu, settingsMenu });

        #region Custom Reports
        // Created up front so unmatched reports have somewhere to go. It is added to the result
        // only at the end, if it has any children.
        var customReportMenu = new NavMenuItem("CUSTOM_REPORTS", "");
        // Only non-standard reports flagged for the reporting tools are placed. The array is
        // evaluated once, so the loop below sees a fixed snapshot of the report list.
        var customReports = (await _reportDefinitionService.GetCustomReportsAsync()).Where(w => !w.IsStandard && w.AddToReportingTools).ToArray();
        // An index loop over the snapshot. Each report is placed on its own, so placing one never
        // changes which group the next one goes to. It only changes the order inside a group.
        for (int i = 0; i < customReports.Length; i++)
        {
            // ReportPath is lower-cased and ReportTitle becomes Text without a null check, so each
            // custom report is expected to carry both. Text is the report's own title, not an
            // upper-case label like the built-in entries.
            var customReport = customReports[i];

            // Both the nav type and the path carry the report Id. Two custom reports with the same
            // title stay distinct in routing and in the persisted actions, but they sort next to
            // each other.
            var custMenu = new NavMenuItem
            {
                Text = customReport.ReportTitle,
                NavItemType = $"customreports/{customReport.Id}",
                NavigatePath = $"/reportingtools/customreports/{customReport.Id}",
                IconName = "k-icon k-font-icon k-i-js",
                IconColor = "#FFBF44"
            };

            // A custom report goes under the first top-level report group whose Text appears
            // anywhere in its ReportPath, compared in lower case. The match is a substring test in
            // the order set by the AddRange above, so a shorter group name listed earlier wins.
            // For example, a path such as "reports/student_accounts/x" contains "student", so it
            // lands under STUDENT, which comes first, and not under STUDENT_ACCOUNTS. Reordering
            // the groups or renaming a group's Text changes where existing custom reports appear.
            var modName = reportsMenuItems.FirstOrDefault(w => customReport.ReportPath.ToLower().Contains(w.Text.ToLower()));
            // For example, a ReportPath of "Reports/Housing/Occupancy" lowers to
            // "reports/housing/occupancy". STUDENT, COMMUNICATIONS, ADMISSIONS and AID_TRACKING
            // fail, HOUSING matches, and the report joins the otherwise empty HOUSING group.
            // CUSTOM_REPORTS is not in reportsMenuItems during the loop, so it is never a match
            // target.
            if (modName != null)
            {
                // Appends to the group's current list, which after an earlier insert is the sorted
                // list assigned just below.
                modName.Children.Add(custMenu);
                // The array copy gives OrderBy a fixed sequence. The sorted result then replaces
                // the group's Children with a new list object on every insert.
                var children = modName.Children.ToArray();
                // Each insert re-sorts the whole group by Text with the default string comparer.
                // The built-in entries of a group that receives a custom report therefore lose
                // their hand-written order and become alphabetical. Groups that receive no custom
                // report keep their listed order.
                modName.Children = children.OrderBy(o => o.Text).ToList();
            }
            else
            {
                // Unmatched reports keep snapshot order, because this group is never sorted.
                customReportMenu.Children.Add(custMenu);
            }
        }

        // The CUSTOM_REPORTS group is added last and only when at least one report matched no
        // module. With no unmatched reports the group is absent rather than empty.
        if (customReportMenu.Children.Any())
            reportsMenuItems.Add(customReportMenu);
        #endregion
        // The result holds the nine fixed groups in the AddRange order, plus CUSTOM_REPORTS last
        // when present, so ten groups at most.
        return reportsMenuItems;
    }

    /// <summary>
    /// Builds the student-record menu. Paths carry 0 in the student segment. The list is built
    /// synchronously, with no service calls.
    /// </summary>
    private List<NavMenuItem> GetStudentMenuItems()
    {

        // Eight groups, none with a NavigatePath of its own. Under filtering, each group shows
        // only through a kept child or through the parent-level permission call.
        List<NavMenuItem> studentMenu = new List<WelreVio.Sis.WebApp.Shared.Models.NavMenuItem>();

        // Eleven entries. Labels such as STUDENT_ORGANIZATIONS also appear in the report menu. The
        // two are told apart by path, "/students/0/..." here and "/reportingtools/..." there.
        var overviewMenu = new NavMenuItem("STUDENT", "")
        {
            Children = new List<NavMenuItem>
            {
                new NavMenuItem("OVERVIEW", "summary") { NavigatePath = "/students/0/summary" },
                new NavMenuItem("PRIVACY", "privacy") { NavigatePath = "/students/0/privacy" },
                new NavMenuItem("DETAIL", "detail") { NavigatePath = "/students/0/detail" },
                new NavMenuItem("STATUS_CHANGES", "statuses") { NavigatePath = "/students/0/statuses"},
                new NavMenuItem("INTERNATIONAL", "international") { NavigatePath = "/students/0/international" },
                new NavMenuItem("GROUPS", "studentgroups") { NavigatePath = "/students/0/studentgroups" },
                new NavMenuItem("HOLDS", "holds") { NavigatePath = "/students/0/holds" },
                new NavMenuItem("ADVISORS", "advisors") { NavigatePath = "/students/0/advisors" },
                new NavMenuItem("CHANGE_LOG", "changelog") { NavigatePath = "/students/0/changelog" },
                new NavMenuItem("STUDENT_ORGANIZATIONS", "studentorganizations") { NavigatePath = "/students/0/studentorganizations" },
                new NavMenuItem("STUDENT_DUP_MERGE", "duplicatemerges") { NavigatePath = "/students/0/duplicatemerges" }
            }
        };

        // Eight entries. INTERACTIONS uses the NavItemType "interactionslist", longer than its
        // label, so code keyed on NavItemType must use that string.
        var communicationsMenu = new NavMenuItem("COMMUNICATIONS", "")
        {
            Children = new List<NavMenuItem>
            {
                new NavMenuItem("CONTACT_METHODS", "contact") { NavigatePath = "/students/0/contact" },
                new NavMenuItem("DOCUMENTS", "documents") { NavigatePath = "/students/0/documents" },
                 new NavMenuItem("DOCUMENTATION_REQUESTS", "documentrequests") { NavigatePath = "/students/0/documentrequests" },
                new NavMenuItem("MESSAGES", "messages") { NavigatePath = "/students/0/messages" },
                new NavMenuItem("EMAILS_SMS", "emails") { NavigatePath = "/students/0/emails" },
                 new NavMenuItem("INTERACTIONS", "interactionslist") { NavigatePath = "/students/0/interactionslist" },
                new NavMenuItem("NOTES", "notes") { NavigatePath = "/students/0/notes" },
                new NavMenuItem("PORTAL_LOGINS", "portallogins") { NavigatePath = "/students/0/portallogins" }
            }
        };

        // Five entries. CUSTOM_FIELDS appears in four groups of this menu, ADMISSIONS, ACADEMICS,
        // AID_TRACKING and CAREER_SERVICES. Each has its own NavItemType and path, such as
        // "amcustom" here.
        var admissionsMenu = new NavMenuItem("ADMISSIONS", "")
        {
            Children = new List<NavMenuItem>
            {
                new NavMenuItem("APPLICATION", "application") { NavigatePath = "/students/0/application" },
                new NavMenuItem("EDUCATION", "education") { NavigatePath = "/students/0/education" },
                new NavMenuItem("TRANSFERS", "transfers") { NavigatePath = "/students/0/transfers" },
                new NavMenuItem("EXAMS", "exams") { NavigatePath = "/students/0/exams" },
                new NavMenuItem("CUSTOM_FIELDS", "amcustom") { NavigatePath = "/student/0/amcustom" }
            }
        };

        // Eleven entries, ending with CUSTOM_FIELDS, whose NavItemType is "adcustom".
        var academicsMenu = new NavMenuItem("ACADEMICS", "")
        {
            Children = new List<NavMenuItem>
            {
                new NavMenuItem("ENROLLMENT", "enrollment") { NavigatePath = "/students/0/enrollment"  },
                new NavMenuItem("REQUIREMENTS", "programrequirements") { NavigatePath = "/students/0/programrequirements"  },
                new NavMenuItem("TERMS", "terms") { NavigatePath = "/students/0/terms"  },
                new NavMenuItem("COURSES", "courses") { NavigatePath = "/students/0/courses"},
                new NavMenuItem("DEGREE_PLANNING", "degreeplanning") { NavigatePath = "/students/0/degreeplanning" },
                new NavMenuItem("REGISTRATION", "registration") { NavigatePath = "/students/0/registration" },
                new NavMenuItem("ACTIVITIES", "activities") { NavigatePath = "/students/0/activities" },
                new NavMenuItem("ATTENDANCE", "attendance") { NavigatePath = "/students/0/attendance" },
                new NavMenuItem("GRADES", "grades") { NavigatePath = "/students/0/grades"  },
                new NavMenuItem("DESIGNATIONS", "designations") { NavigatePath = "/students/0/designations"  },
                new NavMenuItem("CUSTOM_FIELDS", "adcustom")  { NavigatePath = "/student/0/adcustom" }
            }
        };

        // Four entries. The NavItemType often differs from the label; TRANSACTIONS uses "account"
        // and PAYMENT_PLANS uses "paymentplan", so code must not assume NavItemType matches Text.
        var acctsMenu = new NavMenuItem("STUDENT_ACCOUNT","")
        {
            Children = new List<NavMenuItem>
            {
                new NavMenuItem("TRANSACTIONS", "account")
                {
                    NavigatePath = "/students/0/account"
                },
                new NavMenuItem("PAYMENT_PLANS", "paymentplan")
                {
                    NavigatePath = "/students/0/paymentplan"
                },
                new NavMenuItem("EARNINGS", "earnings")
                {
                    NavigatePath = "/students/0/earnings"
                },
                new NavMenuItem("REFUND_CALCULATIONS", "refunds")
                {
                    NavigatePath = "/students/0/refunds"
                }
            }
        };

        // Four entries. ENROLLMENT_INFO uses "fastudent" and ACADEMIC_YEARS uses "financialaid" as
        // their NavItemType and path segment.
        var finaidMenu = new NavMenuItem("AID_TRACKING", "")
        {
            Children = new List<NavMenuItem>
            {
                new NavMenuItem("ENROLLMENT_INFO", "fastudent") { NavigatePath = "/students/0/fastudent" },
                new NavMenuItem("ACADEMIC_YEARS", "financialaid") { NavigatePath = "/students/0/financialaid" },
                new NavMenuItem("AWARDS", "awards") { NavigatePath = "/students/0/awards" },
                new NavMenuItem("CUSTOM_FIELDS", "facustom") { NavigatePath = "/student/0/facustom" },
            }
        };

        // HOUSING has a single entry, PREFERENCES, whose NavItemType is "housing".
        var housingMenu = new NavMenuItem("HOUSING", "")
        {
            Children = new List<NavMenuItem>
            {
                new NavMenuItem("PREFERENCES", "housing") { NavigatePath = "/students/0/housing" }
            }
        };


        // Five entries. OVERVIEW and EXAMS reuse labels from the STUDENT and ADMISSIONS groups but
        // point to "graduate" and "graduateexams", so a label alone does not identify an entry.
        var careerSvcMenu = new NavMenuItem("CAREER_SERVICES", "")
        {
            Children = new List<NavMenuItem>
            {
                new NavMenuItem("OVERVIEW", "graduate") { NavigatePath = "/students/0/graduate" },
                new NavMenuItem("EXAMS", "graduateexams") { NavigatePath = "/students/0/graduateexams" },
                new NavMenuItem("PLACEMENTS", "graduateplacements") { NavigatePath = "/students/0/graduateplacements" },
                new NavMenuItem("CERTIFICATIONS", "certifications") { NavigatePath = "/students/0/certifications" },
                new NavMenuItem("CUSTOM_FIELDS", "cscustom") { NavigatePath = "/student/0/cscustom" },
            }
        };

        // Display order of the student-record groups. The order differs from the order in which
        // the groups are declared above.
        studentMenu.AddRange(new List<NavMenuItem>() { overviewMenu, communicationsMenu, admissionsMenu, finaidMenu, housingMenu, acctsMenu, academicsMenu, careerSvcMenu });

        // The result is STUDENT, COMMUNICATIONS, ADMISSIONS, AID_TRACKING, HOUSING,
        // STUDENT_ACCOUNT, ACADEMICS and CAREER_SERVICES, in that order.
        return studentMenu;
    }

    /// <summary>
    /// Builds the main menu. Top-level entries with children have no NavigatePath of their own.
    /// REPORTING_TOOLS, DATA_MANAGEMENT and SETTINGS are leaves or near-leaves, so under filtering
    /// they depend on the parent-level permission check.
    /// </summary>
    private async Task<List<NavMenuItem>> GetMainMenuItems()
    {
        // Eleven top-level entries, each added directly in display order. Children and
        // REPORTING_TOOLS use paths without a leading slash, such as "home/summary".
        // DATA_MANAGEMENT and SETTINGS start with "/".
        List<NavMenuItem> mainMenuItems = new List<NavMenuItem>();

        // Runs before any item is created, as in the config builder. If this call or the
        // institution lookup throws, no main menu is returned.
        var prefs = await _userProfileService.GetPreferencesAsync();
        var institution = await _institutionsService.GetAsync(prefs.DefaultInstitutionId.GetValueOrDefault());

        // Home    
        mainMenuItems.Add(new NavMenuItem()
        {
            Text = "HOME",
            IconName = "fas fa-home green-icon",
            Children = new List<NavMenuItem>()
            {
                new() { Text = "SUMMARY", IconName = "fal fa-chalkboard", NavigatePath = "home/summary" },
                new() { Text = "MY_DASHBOARDS", IconName = "fal fa-chart-line", NavigatePath = "home/mydashboards" }
            }
        });

        // Students 
        mainMenuItems.Add(new NavMenuItem()
        {
            Text = "STUDENTS",
            IconName = "fas fa-users blue-icon",
            Children = new List<NavMenuItem>()
            {
                new() { Text = "STUDENT_ENROLLMENTS", IconName = "fal fa-list-alt", NavigatePath = "main/studentlist" },
                new() { Text = "GROUPS", IconName = "fal fa-users", NavigatePath = "main/studentgrouplist" },
                new() { Text = "INTERACTIONS", IconName = "fal fa-comments", NavigatePath = "main/interactionslist" },
                new() { Text = "DOCUMENTATION_REQUESTS", IconName = "fal fa-file-alt", NavigatePath = "main/documentrequests" },
                new() { Text = "BATCH_STATUS_CHANGE", IconName = "fal fa-user-edit", NavigatePath = "main/batchstatuschange" },
                new() { Text = "HOLDS", IconName = "fal fa-pause", NavigatePath = "main/studentholdslist" },
            }
        });

        // Admissions
        mainMenuItems.Add(new NavMenuItem()
        {
            Text = "ADMISSIONS",
            IconName = "fas fa-university purple-icon",
            Children = new List<NavMenuItem>()
            {
                new() { Text = "APPLICANTS", IconName = "fal fa-star", NavigatePath = "admissions/applicants" },
                new() { Text = "SUMMARY", IconName = "fal fa-chart-line", NavigatePath = "admissions/summary" },
                new() { Text = "INTERACTIONS", IconName = "fal fa-people-arrows", NavigatePath = "admissions/interactionslist" },
                new() { Text = "DOCUMENTS", IconName = "fal fa-file-alt", NavigatePath = "Admissions/Application/documentmanagement" },
                new() { Text = "ENTRANCE_EXAMS", IconName = "fal fa-list-ol", NavigatePath = "admissions/exams"},
                new() { Text = "NAVMENU_LEADS", IconName = "fal fa-headset", NavigatePath = "admissions/leads"}
            }
        });

        // Financial Aid
        mainMenuItems.Add(new NavMenuItem()
        {
            Text = "AID_TRACKING",
            IconName = "fas fa-file-contract cyan-icon",
            Children = new List<NavMenuItem>()
            {
                new() { Text = "ISIR_REVIEW", IconName = "fal fa-file-invoice", NavigatePath = "financialaid/isirreview" },
                new() { Text = "EVALUATE_SAP", IconName = "fal fa-calendar-check", NavigatePath = "financialaid/sap" },
            }
        });

        // Housing
        mainMenuItems.Add(new NavMenuItem()
        {
            Text = "HOUSING",
            IconName = "fas fa-building green-icon",
            Children = new List<NavMenuItem>()
            {
                new() { Text = "ROOM_ASSIGNMENTS", IconName = "fal fa-door-open", NavigatePath = "facilities/housing/termrooms" },
                new() { Text = "INCIDENT_REPORTS", IconName = "fal fa-exclamation-square", NavigatePath = "facilities/housing/incidents" },
                new() { Text = "MOVE_IN_OUT_REPORTS", IconName = "fal fa-truck-loading", NavigatePath = "facilities/housing/movingreports" },
            }
        });

        // Student Accounts
        mainMenuItems.Add(new NavMenuItem()
        {
            Text = "STUDENT_ACCOUNTS",
            IconName = "fas fa-file-invoice-dollar orange-icon",
            Children = new List<NavMenuItem>()
            {
                new() { Text = "MISCELLANEOUS_RECEIPTS", IconName = "fal fa-file-invoice-dollar", NavigatePath = "studentaccounts/misccash" },
                new() { Text = "BANK_DEPOSITS", IconName = "fal fa-landmark", NavigatePath = "studentaccounts/deposits" },
                new() { Text = "BATCH_CHARGES", IconName = "fal fa-coins", NavigatePath = "studentaccounts/transactions/batchcharge" },
                new() { Text = "BATCH_PAYMENTS", IconName = "fal fa-wallet", NavigatePath = "studentaccounts/transactions/batchpayment" },
                new() { Text = "BATCH_PAYMENT_PLANS", IconName = "fal fa-wallet", NavigatePath = "studentaccounts/batchpaymentplan" },
                new() { Text = "REGISTRATION_BILLING", IconName = "fal fa-file-invoice", NavigatePath = "studentaccounts/registrationbilling" },
                new() { Text = "PENDING_CHARGES", IconName = "fal fa-file-invoice", NavigatePath = "studentaccounts/pendingcharges" },
                new() { Text = "STATEMENT_PROCESSING", IconName = "fal fa-money-check-alt", NavigatePath = "studentaccounts/statementprocessing" },
                new() { Text = "REVENUE_RECOGNITION", IconName = "fal fa-file-invoice-dollar", NavigatePath = "studentaccounts/revenuerecognition" },
                new() { Text = "EXPORT_TO_G_L", IconName = "fal fa-file-export", NavigatePath = "studentaccounts/glexport" },
                new() { Text = "T_PROCESSING_1098", IconName = "fal fa-file-invoice", NavigatePath = "studentaccounts/ten98t" },
                new() { Text = "T_PROCESSING_2202", IconName = "fal fa-file-invoice", NavigatePath = "studentaccounts/t2202" },
                new() { Text = "T_A_PROCESSING", IconName = "fal fa-file-invoice", NavigatePath = "studentaccounts/t4a" },
            }
        });

        // Academics
        mainMenuItems.Add(new NavMenuItem()
        {
            Text = "ACADEMICS",
            IconName = "fas fa-user-graduate yellow-icon",
            Children = new List<NavMenuItem>()
            {
                new() { Text = "SUMMARY", IconName = "fal fa-chart-line", NavigatePath = "academics/summary" },
                new() { Text = "SCHEDULING", IconName = "fal fa-calendar-alt", NavigatePath = "academics/scheduling" },
                new() { Text = "REGISTRATION", IconName = "fal fa-chalkboard-teacher", NavigatePath = "academics/registration" },
                new() { Text = "ATTENDANCE_RECORDING", IconName = "fal fa-clipboard-user", NavigatePath = "academics/attendance" },
                new() { Text = "GRADE_PROCESSING", IconName = "fal fa-ballot", NavigatePath = "academics/grades" },
                new() { Text = "EVALUATE_ACADEMIC_STANDING", IconName = "fal fa-calendar-check", NavigatePath = "academics/academicstanding" },
                new() { Text = "GRADUATION_PROCESSING", IconName = "fal fa-user-graduate", NavigatePath = "academics/graduationprocessing" },
                new() { Text = "ACTIVITIES", IconName = "fal fa-tasks", NavigatePath = "academics/activities" },
                new() { Text = "FACULTY", NavigatePath = "academics/faculty", IconName = "fal fa-users-class", ListType = "WelreVio.Sis.Academics.Components.Faculties.FacultyList, WelreVio.Sis.Academics.Components", DetailType = "WelreVio.Sis.Academics.Components.Faculties.FacultyDetails, WelreVio.Sis.Academics.Components" },
                new() { Text = "DOCUMENTS", IconName = "fal fa-file-alt", NavigatePath = "Academics/Students/documentmanagement" },
            }
        });

        // Career Services
        mainMenuItems.Add(new NavMenuItem()
        {
            Text = "CAREER_SERVICES",
            IconName = "fas fa-cubes red-icon",
            Children = new List<NavMenuItem>()
            {
                new () { Text = "CERTIFICATIONS", NavigatePath =  "careerservices/certifications", IconName = "fal fa-certificate" },
                new () { Text = "EMPLOYERS", NavigatePath =  "careerservices/employers", IconName = "fal fa-building" },
                new () { Text = "EMPLOYER_JOBS", NavigatePath =  "careerservices/employerjobs", IconName = "fal fa-building" },
                new () { Text = "GRADUATES", NavigatePath =  "careerservices/graduates", IconName = "fal fa-user-graduate" },
                new () { Text = "INTERACTIONS", NavigatePath =  "careerservices/interactionemployers", IconName = "fal fa-comments" },
            }
        });

        // Reporting Tools
        mainMenuItems.Add(new NavMenuItem()
        {
            Text = "REPORTING_TOOLS",
            IconName = "fas fa-file-spreadsheet orange-icon",
            NavigatePath = "reportingtools",
            Children = new List<NavMenuItem>()
        });

        // Data Management
        mainMenuItems.Add(new NavMenuItem()
        {
            Text = "DATA_MANAGEMENT",
            IconName = "fas fa-file-import lime-icon",
            NavigatePath = "/datamanagement",
        });

        // Settings
        mainMenuItems.Add(new NavMenuItem()
        {
            Text = "SETTINGS",
            IconName = "fas fa-cogs lime-icon",
            NavigatePath = "/settings/config",
        });

        // STUDENT_ACCOUNTS is the largest group with 13 children, so under filtering it can cost
        // 13 permission calls before the parent is decided. FACULTY is the only main-menu child
        // that carries ListType and DetailType.
        return mainMenuItems;
    }

    /// <summary>
    /// Rebuilds all four menus from their definitions, independent of the signed-in user's
    /// permissions, and posts each one to the ApplicationActions endpoint of the settings API
    /// client. The posts run one after another in this order, and each is awaited before the next
    /// starts.
    /// </summary>
    public async Task PersistAllMenuItems()
    {

        // All four builds finish before the first post, so if any build throws, nothing is posted.
        // The builders are the same ones the getters use, so what is stored matches the unfiltered
        // getters' output at that moment.
        var mainMenu = await GetMainMenuItems();
        var configMenu = await GetConfigMenuItems();
        var studentMenu = GetStudentMenuItems();
        // Includes whichever custom reports are flagged for the reporting tools at this moment,
        // each under the group the matching chooses. Custom reports added later appear in stored
        // actions only after another persist.
        var reportMenu = await GetReportMenuItems();

        // The menu-type strings "mainmenu", "config", "student" and "report" are the keys the
        // stored actions are grouped under. They are not the MenuType enum names, so keep them
        // stable: renaming one stores actions under a new key.
        await _client.PostAsJsonAsync("ApplicationActions", BuildAppActionsRequest(mainMenu, "mainmenu"));
        // Each post is awaited in turn. PostAsJsonAsync does not throw on an error status code and
        // the responses are not read, so a rejected post does not stop the ones after it. An
        // exception from the send itself does stop them.
        await _client.PostAsJsonAsync("ApplicationActions", BuildAppActionsRequest(configMenu, "config"));
        await _client.PostAsJsonAsync("ApplicationActions", BuildAppActionsRequest(studentMenu, "student"));
        await _client.PostAsJsonAsync("ApplicationActions", BuildAppActionsRequest(reportMenu, "report"));


    }

    /// <summary>
    /// Wraps one menu's items in the request model for a single post. The arguments are passed
    /// through unchanged.
    /// </summary>
    private object BuildAppActionsRequest(List<WelreVio.Sis.WebApp.Shared.Models.NavMenuItem> items, string menuType)
    {
        // The first argument is the fixed string "admin" for every menu; only menuType and items
        // change between the four calls. The declared return type is object, and System.Text.Json
        // writes the properties of the runtime type when PostAsJsonAsync serializes it.
        return WelreVio.Sis.WebApp.Shared.Models.ApplicationActionsModel.FromMenuItems("admin", menuType, items);
    }
}
