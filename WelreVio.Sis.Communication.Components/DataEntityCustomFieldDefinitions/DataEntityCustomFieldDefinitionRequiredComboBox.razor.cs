/*
 * Lets the user pick one custom field definition id from a full-width Telerik combo box, showing
 * each definition by its Name. Options load once from the injected service during initialization,
 * and until then Data is an empty list. Because the value is a non-nullable int, SelectedValue
 * starts at 0 unless the parent supplies one. Each selection goes through HandleValueChanged,
 * which updates the local value and then notifies the parent.
 */
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq.Expressions;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Communication.Components.DataEntityCustomFieldDefinitions
{
    public class DataEntityCustomFieldDefinitionRequiredComboBox : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikComboBox<DataEntityCustomFieldDefinitionListModel, int>>(0);
            builder.AddComponentParameter(1, "Data", Data);
            builder.AddComponentParameter(2, "Id", Id);
            builder.AddComponentParameter(3, "TextField", "Name");
            builder.AddComponentParameter(4, "ValueField", "Id");
            builder.AddComponentParameter(5, "Value", SelectedValue);
            builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<int>>)(() => SelectedValue));
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int>(this, HandleValueChanged));
            builder.AddComponentParameter(8, "Width", "100%");
            builder.CloseComponent();
        }

        [Inject]
        private IDataEntityCustomFieldDefinitionsService _service { get; set; } = default!;

        [Parameter]
        public int SelectedValue { get; set; }

        [Parameter]
        public EventCallback<int> SelectedValueChanged { get; set; }

        [Parameter]
        public string Id { get; set; } = default!;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Data = await _service.GetListAsync();
        }

        private List<DataEntityCustomFieldDefinitionListModel> Data { get; set; } = new List<DataEntityCustomFieldDefinitionListModel>();

        /// <summary>
        /// Storing the id before invoking keeps the combo box showing the new choice on the next
        /// render even when no parent binds SelectedValueChanged, since invoking an unset callback
        /// does nothing.
        /// </summary>
        private async Task HandleValueChanged(int id)
        {
            SelectedValue = id;
            await SelectedValueChanged.InvokeAsync(SelectedValue);
        }
    }
}
