/*
 * Renders a student organization list by handing all work to the generic CrudItemList component,
 * with StudentOrganizationModel as both of its type arguments. It passes the injected service as
 * the entity source, sets HideCode, and adds the organization type name as an extra column
 * described by reflection metadata.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Reflection;

namespace WelreVio.Sis.Academics.Components.StudentOrganizations
{
    public class StudentOrganizationList : ComponentBase
    {
        [Inject]
        private IStudentOrganizationsService _service { get; set; }

        /// <summary>
        /// Using nameof keeps the looked-up property name tied to the model, so a rename fails at
        /// compile time instead of yielding a null PropertyInfo.
        /// </summary>
        public List<PropertyInfo> AdditionalColNames = new List<PropertyInfo>
        {
            typeof(StudentOrganizationModel).GetProperty(nameof(StudentOrganizationModel.StudentOrganizationTypeName))
        };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CrudItemList<StudentOrganizationModel, StudentOrganizationModel>>(0);
            builder.AddComponentParameter(1, "HideCode", true);
            builder.AddComponentParameter(2, "EntityService", _service);
            builder.AddComponentParameter(3, "AdditionalColumns", AdditionalColNames);
            builder.CloseComponent();
        }
    }
}
