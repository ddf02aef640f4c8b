/*
 * Tests StudentOrganizationList with bUnit. One test checks that its list container renders. The
 * other injects a substituted organization service, pushes three sample organizations into the
 * Telerik grid, and expects their names and type names in the grid markup. The constructor
 * registers the services that both tests share.
 */
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.Academics.Components.StudentOrganizations;
using Bunit;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using NSubstitute;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Academics.Components.Tests.StudentOrganizations
{
    public class StudentOrganizationListTests : BunitTestContext
    {
        public StudentOrganizationListTests()
        {
            Services.AddLocalizationService();
            Services.AddTelerikBlazor();
            Services.AddLoggedInUserAccesor();            
            Services.AddNotificationService();
            Services.AddIdentityAuthorization();
            Services.AddBlazorServices();
        }

        [Fact]
        public void StudentOrganizationList_Renders_ItsContainer()
        {
            // Arrange

            // Act
            var comp = Render<StudentOrganizationList>(p => { });

            // Assert
            Assert.NotNull(comp);
            Assert.NotNull(comp.Find($"[class='q-list_container']"));
        }

        [Fact]
        public void StudentOrganizationList_Renders_Grid()
        {
            // Arrange

            var grid = Substitute.For<IStudentOrganizationsService>();
            // Registering the substitute makes the component's injected service resolve to it
            // instead of a real implementation.
            Services.AddSingleton(grid);
            var items = new List<StudentOrganizationModel>()
            {
                new StudentOrganizationModel() {Name = "Organization 1", Description = "Description 1" , StudentOrganizationTypeName = "Type 1"},
                new StudentOrganizationModel() {Name = "Organization 2", Description = "Description 2" , StudentOrganizationTypeName = "Type 2"},
                new StudentOrganizationModel() {Name = "Organization 3", Description = "Description 3" , StudentOrganizationTypeName = "Type 3"},
            };
            
            // Act
            var comp = Render<StudentOrganizationList>(p => { });
            // Matches only an element whose class attribute is exactly q-t__ctn.
            var actual = comp.Find("[class='q-t__ctn']");
            // FindComponent reaches the grid nested inside CrudItemList and throws if no grid was
            // rendered.
            var dg = comp.FindComponent<TelerikGrid<StudentOrganizationModel>>();
            foreach (var item in items)
            {
                 // Every pass assigns the whole items list, not the single item, as the grid's
                 // Data and re-renders without awaiting.
                 dg.SetParametersAndRenderWithoutAwait(b => b.Add(p => p.Data, items));
            }
            

            // Assert
            Assert.NotNull(comp);
            Assert.NotNull(actual);
            Assert.NotEmpty(actual.InnerHtml);
            Assert.Contains("Organization 1", actual.InnerHtml);
            Assert.Contains("Organization 2", actual.InnerHtml);
            Assert.Contains("Organization 3", actual.InnerHtml);
            // The type names are expected from the StudentOrganizationTypeName column that
            // StudentOrganizationList adds as an additional column.
            Assert.Contains("Type 1", actual.InnerHtml);
            Assert.Contains("Type 2", actual.InnerHtml);
            Assert.Contains("Type 3", actual.InnerHtml);
        }
    }
}
