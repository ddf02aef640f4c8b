/*
 * Checks with bUnit that StudentActivityList renders its list container.
 */
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Sis.Academics.Components.StudentActivities;
using Bunit;
using NSubstitute;
using NSubstitute.ReturnsExtensions;

namespace WelreVio.Sis.Academics.Components.Tests.StudentActivities
{
    public class StudentActivityListTests : BunitTestContext
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so these registrations run before every
        /// render.
        /// </summary>
        public StudentActivityListTests()
        {
            Services.AddLocalizationService();
            Services.AddTelerikBlazor();
            Services.AddLoggedInUserAccesor();            
            Services.AddNotificationService();
            Services.AddIdentityAuthorization();
            Services.AddBlazorServices();
        }

        [Fact]
        public void StudentActivityList_Renders_ItsContainer()
        {
            // Arrange

            // Act
            var comp = Render<StudentActivityList>(p => { });

            // Assert
            Assert.NotNull(comp);
            // Find throws when nothing matches. The attribute selector needs the class value to be
            // exactly q-list_container, so an extra class on that element would fail the test.
            Assert.NotNull(comp.Find($"[class='q-list_container']"));
        }
    }
}
