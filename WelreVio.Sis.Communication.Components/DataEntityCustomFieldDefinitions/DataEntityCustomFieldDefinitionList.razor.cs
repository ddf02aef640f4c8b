/*
 * Shows custom field definitions in a shared create, read, update and delete list component, built
 * in code rather than markup. The render tree passes that list the injected definitions service
 * for its data operations, a flag that hides the code column, and three list model properties to
 * show as extra columns.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Reflection;

namespace WelreVio.Sis.Communication.Components.DataEntityCustomFieldDefinitions
{
    public class DataEntityCustomFieldDefinitionList : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The sequence numbers must stay constant literals so Blazor's diffing can match each
            // parameter across renders.
            builder.OpenComponent<CrudItemList<DataEntityCustomFieldDefinitionListModel, DataEntityCustomFieldDefinitionEditModel>>(0);
            builder.AddComponentParameter(1, "AdditionalColumns", AdditionalColNames);
            builder.AddComponentParameter(2, "HideCode", true);
            builder.AddComponentParameter(3, "EntityService", _service);
            builder.CloseComponent();
        }

        [Inject]
        private IDataEntityCustomFieldDefinitionsService _service { get; set; } = default!;

        /// <summary>
        /// Each lookup uses nameof, so renaming one of these model properties fails at compile time
        /// instead of leaving a null entry in the list.
        /// </summary>
        public List<PropertyInfo> AdditionalColNames = new() 
        {
            typeof(DataEntityCustomFieldDefinitionListModel).GetProperty(nameof(DataEntityCustomFieldDefinitionListModel.FieldType))!,
            typeof(DataEntityCustomFieldDefinitionListModel).GetProperty(nameof(DataEntityCustomFieldDefinitionListModel.FieldLength))!,
            typeof(DataEntityCustomFieldDefinitionListModel).GetProperty(nameof(DataEntityCustomFieldDefinitionListModel.DisplayOrder))!,
        };
    }
}
