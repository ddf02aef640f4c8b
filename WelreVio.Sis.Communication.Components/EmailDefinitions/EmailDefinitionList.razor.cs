/*
 * Shows the email definitions in the shared CRUD list, which is given the email definitions
 * service to load and edit entries. It adds SubjectLine and Sender as extra columns and hides the
 * code column.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Collections.Generic;
using System.Reflection;

namespace WelreVio.Sis.Communication.Components.EmailDefinitions
{
    public class EmailDefinitionList : ComponentBase
    {
        [Inject]
        private IEmailDefinitionsService _service { get; set; }

        /// <summary>
        /// Property lookups are by name, so renaming either model property makes GetProperty return
        /// null here.
        /// </summary>
        public List<PropertyInfo> AdditionalColNames = new List<PropertyInfo>
        {
            typeof(EmailDefinitionListModel).GetProperty("SubjectLine"),
            typeof(EmailDefinitionListModel).GetProperty("Sender")
        };

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<CrudItemList<EmailDefinitionListModel, EmailDefinitionEditModel>>(0);
            __builder.AddComponentParameter(1, "AdditionalColumns", (object)AdditionalColNames);
            __builder.AddComponentParameter(2, "HideCode", (object)true);
            // The service is passed as the generic CRUD interface; the cast fails at runtime if
            // the injected service does not implement it.
            __builder.AddComponentParameter(3, "EntityService", (object)(ICrudService<EmailDefinitionListModel, EmailDefinitionEditModel>)_service);
            __builder.CloseComponent();
        }
    }
}
