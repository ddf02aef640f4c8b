/*
 * Renders a Telerik combo box of campuses that binds two ways to an integer campus id. The campus
 * list is fetched once in OnInitializedAsync, so until that call completes the box has an empty
 * list. Picking an item stores the id in SelectedValue and raises SelectedValueChanged, so a
 * parent using bind on SelectedValue gets the new id.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using System.Linq.Expressions;

using Telerik.Blazor.Components;

namespace WelreVio.Sis.SystemConfiguration.Components.Campuses
{
    public class CampusRequiredComboBox : ComponentBase
    {
        [Inject]
        private ICampusesService _service { get; set; }

        private List<CampusListModel> Data { get; set; } = [];

        [Parameter]
        public int SelectedValue { get; set; }
        [Parameter]
        public EventCallback<int> SelectedValueChanged { get; set; }
        [Parameter]
        public string Id { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikComboBox<CampusListModel, int>>(0);
            // TextField and ValueField name properties of CampusListModel as strings, so renaming
            // Name or Id on that model breaks the mapping without a compile error.
            builder.AddComponentParameter(1, "Data", Data);
            builder.AddComponentParameter(2, "Id", Id);
            builder.AddComponentParameter(3, "TextField", "Name");
            builder.AddComponentParameter(4, "ValueField", "Id");
            builder.AddComponentParameter(5, "Value", SelectedValue);
            // Gives the combo box an expression for the bound value, which Blazor input components
            // use to tie their value to an edit context for validation.
            builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<int>>)(() => SelectedValue));
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int>(this, HandleValueChanged));
            builder.AddComponentParameter(8, "Width", "100%");
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Data = await _service.GetListAsync();
        }

        async Task HandleValueChanged(int id)
        {
            SelectedValue = id;
            // Raising the callback after updating the local value keeps this component and its
            // parent on the same id.
            await SelectedValueChanged.InvokeAsync(SelectedValue);
        }
    }
}
