/*
 * Runs one theory row per Academics settings list, giving the list's component type, the API path
 * it reads and an item name. The test answers that path with a single item, renders the list by
 * type inside a cascading NotificationComponent, and waits for the name to appear. A new row's
 * path must match exactly what the list requests, including any query string, as the academic
 * standing policies row shows.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using WelreVio.Sis.Academics.Components;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Tests.Academics;

/// <summary>Each settings list of the Academics menu shows what its service returns.</summary>
public class SettingsListsTests : AcademicsTestContext
{
    [Theory]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.Schools.SchoolList), "/api/AcademicsAPI/Schools", "Main campus school")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.GradeScales.GradeScaleList), "/api/AcademicsAPI/GradeScales", "Letter grades")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.GpaTypes.GpaTypeList), "/api/AcademicsAPI/GpaTypes", "Cumulative GPA")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.Programs.ProgramList), "/api/AcademicsAPI/Programs", "Nursing")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.Courses.CourseList), "/api/AcademicsAPI/Courses", "Anatomy I")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.CourseTemplates.CourseTemplateList), "/api/AcademicsAPI/CourseTemplates", "First term block")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.ActivityDefinitions.ActivityDefinitionList), "/api/AcademicsAPI/ActivityDefinitions", "Clinical rotation")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.GradeLevels.GradeLevelList), "/api/AcademicsAPI/GradeLevels", "Freshman")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.GradeLevelProgression.GradeLevelProgressionList), "/api/AcademicsAPI/GradeLevelProgressions", "By credits")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.Designations.DesignationList), "/api/AcademicsAPI/Designations", "Dean's list")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.AcademicStandingPolicies.AcademicStandingPolicyList), "/api/AcademicsAPI/AcademicStandingPolicies?activeOnly=False", "Probation policy")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.Books.BookList), "/api/AcademicsAPI/Books", "Lab manual")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.SchedulingTemplates.SchedulingTemplateList), "/api/AcademicsAPI/ScheduleTemplates", "Evening pattern")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.StudentOrganizationTypes.StudentOrganizationTypeList), "/api/AcademicsAPI/StudentOrganizationTypes", "Honor society")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.StudentOrganizations.StudentOrganizationList), "/api/AcademicsAPI/StudentOrganizations", "Chess club")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.Attributes.AttributeList), "/api/AcademicsAPI/Attributes", "Writing intensive")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.Degrees.DegreeList), "/api/AcademicsAPI/Degrees", "Associate of Science")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.SubjectAreas.SubjectAreaList), "/api/AcademicsAPI/SubjectAreas", "Mathematics")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.FacultyTypes.FacultyTypeList), "/api/AcademicsAPI/FacultyTypes", "Adjunct")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.HoldReasons.HoldReasonList), "/api/AcademicsAPI/HoldReasons", "Unpaid balance")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.Shifts.ShiftList), "/api/AcademicsAPI/Shifts", "Evening shift")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.StatusChangeReasons.StatusChangeReasonsList), "/api/AcademicsAPI/StudentStatusChangeReasons", "Moved away")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.SatisfactoryProgressPolicies.SatisfactoryProgressPolicyList), "/api/AcademicsAPI/SatisfactoryProgressPolicies", "Standard SAP")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.SapStatuses.SapStatusList), "/api/AcademicsAPI/SapStatuses", "Warning")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.AcademicStandingStatuses.AcademicStandingStatusList), "/api/AcademicsAPI/AcademicStandingStatuses", "Good standing")]
    [InlineData(typeof(WelreVio.Sis.Academics.Components.DocumentInformationTypes.DocumentInformationTypeList), "/api/AcademicsAPI/DocumentInformationTypes", "Transcript")]
    public void A_settings_list_shows_the_items_of_its_api(Type list, string path, string name)
    {
        // A single item carrying the fields the lists show. policyType is A because policy lists
        // can filter on that field, as the graduation honor list test shows, and the academic
        // standing policy row must still see this item.
        Api.Respond(path, new[] { new { id = 7, name, code = "C7", isActive = true, policyType = "A" } });
        // A NotificationComponent is rendered on its own only to obtain a live instance to cascade
        // to the list.
        var notifier = Render<NotificationComponent>().Instance;

        // The tree is built by hand because the list's type is known only at run time, while
        // Render<T> needs it at compile time. CascadingValue wraps the list so that it receives
        // the notifier as a cascading parameter.
        var cut = Render(new RenderFragment(b =>
        {
            b.OpenComponent<CascadingValue<NotificationComponent>>(0);
            b.AddAttribute(1, "Value", notifier);
            b.AddAttribute(2, "ChildContent", (RenderFragment)(c =>
            {
                // OpenComponent with a Type creates the list without parameters; sequence numbers
                // start again at 0 in this child fragment.
                c.OpenComponent(0, list);
                c.CloseComponent();
            }));
            b.CloseComponent();
        }));

        // Waiting covers the list's fetch, because the name appears only once the answer has
        // rendered.
        cut.WaitForAssertion(() => Assert.Contains(name, cut.Markup));
    }
}
