/*
 * Offers the attributes returned by the service as a multi-select that shows names and stores ids,
 * and reports the chosen ids to the parent through the SelectedValues and SelectedValuesChanged
 * pair. The list loads once at initialization, and the control has no options until that finishes.
 * Each change from the control replaces SelectedValues locally through ValueChanged. The parent is
 * told only when the control raises OnChange, at which point HandleSelectedValuesChanged passes
 * the current list on. The cascaded read-only flag turns the control off.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq.Expressions;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Academics.Components.Attributes
{


    public class AttributeMultiSelect : ComponentBase
    {
        [Inject] private IAttributesService _service { get; set; }

        [Parameter]
        public List<int> SelectedValues { get; set; } = new List<int>();

        [Parameter]
        public EventCallback<List<int>> SelectedValuesChanged { get; set; }

        [Parameter]
        public string Id { get; set; }

        [CascadingParameter] private bool isReadonly { get; set; }

        private List<AttributeModel> Data { get; set; } = new List<AttributeModel>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikMultiSelect<AttributeModel, int>>(0);
            builder.AddComponentParameter(1, "Id", Id);
            builder.AddComponentParameter(2, "OnChange", EventCallback.Factory.Create<object>(this, HandleSelectedValuesChanged));
            builder.AddComponentParameter(3, "TextField", "Name");
            builder.AddComponentParameter(4, "ValueField", "Id");
            builder.AddComponentParameter(5, "Data", Data);
            builder.AddComponentParameter(6, "Enabled", !isReadonly);
            builder.AddComponentParameter(7, "Value", SelectedValues);
            // This replaces the whole list reference instead of changing the parent's list in
            // place.
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, value => SelectedValues = value));
            builder.AddComponentParameter(9, "ValueExpression", (Expression<Func<List<int>>>)(() => SelectedValues));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            Data = await _service.GetListAsync();
        }

        private async Task HandleSelectedValuesChanged()
        {
            // Sends the list last stored by ValueChanged, so the parent receives the same list
            // instance this component now holds.
            await SelectedValuesChanged.InvokeAsync(SelectedValues);
        }


    }
}
