/*
 * Lets the user pick several custom field definitions by id in a Telerik multi-select, showing
 * each one by its Name. The option list starts empty and is filled once from the injected service
 * during initialization, after which Blazor renders again with the loaded items. Edits reach the
 * parent in two steps: ValueChanged stores the new id list locally, then OnChange passes that
 * stored list on through SelectedValuesChanged.
 */
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq.Expressions;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Communication.Components.DataEntityCustomFieldDefinitions
{
    public class DataEntityCustomFieldDefinitionMultiSelect : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikMultiSelect<DataEntityCustomFieldDefinitionListModel, int>>(0);
            builder.AddComponentParameter(1, "Id", Id);
            builder.AddComponentParameter(2, "OnChange", EventCallback.Factory.Create<object>(this, HandleSelectedValuesChanged));
            builder.AddComponentParameter(3, "TextField", "Name");
            builder.AddComponentParameter(4, "ValueField", "Id");
            builder.AddComponentParameter(5, "Data", Data);
            builder.AddComponentParameter(6, "Value", SelectedValues);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, value => SelectedValues = value));
            // The expression points at SelectedValues so the control can tie itself to that
            // property, as Blazor's bound inputs require.
            builder.AddComponentParameter(8, "ValueExpression", (Expression<Func<List<int>>>)(() => SelectedValues));
            builder.CloseComponent();
        }

        [Inject]
        private IDataEntityCustomFieldDefinitionsService _service { get; set; } = default!;

        [Parameter]
        public List<int> SelectedValues { get; set; } = new();

        [Parameter]
        public EventCallback<List<int>> SelectedValuesChanged { get; set; }

        [Parameter]
        public string Id { get; set; } = default!;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Data = await _service.GetListAsync();
        }

        private List<DataEntityCustomFieldDefinitionListModel> Data { get; set; } = new();

        /// <summary>
        /// Takes no argument and reads SelectedValues, so it relies on ValueChanged having already
        /// stored the latest list.
        /// </summary>
        private async Task HandleSelectedValuesChanged()
        {
            await SelectedValuesChanged.InvokeAsync(SelectedValues);
        }
    }
}
