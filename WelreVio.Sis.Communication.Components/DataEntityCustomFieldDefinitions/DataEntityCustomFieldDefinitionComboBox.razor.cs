/*
 * Shows a searchable combo box of custom field definitions, loaded once from the definitions
 * service when the component initializes. It takes the selected definition id from its parent and
 * reports changes back, so a parent can two-way bind it with SelectedValue and
 * SelectedValueChanged. The list shows each definition's Name and binds its Id.
 */
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Communication.Components.DataEntityCustomFieldDefinitions
{
    public class DataEntityCustomFieldDefinitionComboBox : ComponentBase
    {
        [Parameter]
        public int? SelectedValue { get; set; }

        [Parameter] 
        public EventCallback<int?> SelectedValueChanged { get; set; }

        [Parameter]
        public string Id { get; set; }

        [Inject]
        private IDataEntityCustomFieldDefinitionsService _service { get; set; }

        /// <summary>
        /// Starts as an empty list so the first render, which can happen before the service call
        /// completes, has no null data.
        /// </summary>
        private List<DataEntityCustomFieldDefinitionListModel> Data { get; set; } = new List<DataEntityCustomFieldDefinitionListModel>();

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Replacing the list after the await triggers the follow-up render that fills the
            // drop-down.
            Data = await _service.GetListAsync();
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<TelerikComboBox<DataEntityCustomFieldDefinitionListModel, int?>>(0);
            __builder.AddComponentParameter(1, "Data", (object)Data);
            __builder.AddComponentParameter(2, "Id", (object)Id);
            __builder.AddComponentParameter(3, "TextField", (object)"Name");
            __builder.AddComponentParameter(4, "ValueField", (object)"Id");
            __builder.AddComponentParameter(5, "Value", (object)SelectedValue);
            // Points the Telerik combo box's binding expression at this component's SelectedValue
            // property.
            __builder.AddComponentParameter(6, "ValueExpression", (object)(Expression<Func<int?>>)(() => SelectedValue));
            __builder.AddComponentParameter(7, "ValueChanged", (object)EventCallback.Factory.Create<int?>(this, value => HandleValueChanged(value)));
            __builder.AddComponentParameter(8, "Width", (object)"100%");
            __builder.CloseComponent();
        }

        /// <summary>
        /// Stores the choice locally before notifying the parent, so the combo box keeps showing it
        /// even if the parent does not pass a new value back.
        /// </summary>
        private async Task HandleValueChanged(int? id)
        {
            SelectedValue = id;
            await SelectedValueChanged.InvokeAsync(SelectedValue);
        }
    }
}
