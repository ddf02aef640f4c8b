/*
 * Provides a required combo box for picking a shift by Id, bound two-way through SelectedValue and
 * SelectedValueChanged. The shift list is fetched once at initialization, and each pick updates
 * SelectedValue before notifying the parent.
 */
namespace WelreVio.Sis.Academics.Components.Shifts
{
    using WelreVio.Sis.WebApp.Shared.Models.Academics;
    using WelreVio.Sis.WebApp.Shared.Services.Academics;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using Telerik.Blazor.Components;

    public class ShiftRequiredComboBox : ComponentBase
    {
        [Inject]
        IShiftsService _service { get; set; }

        [Parameter] public int SelectedValue { get; set; }
        [Parameter] public EventCallback<int> SelectedValueChanged { get; set; }
        [Parameter] public string Id { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;

        /// <summary>
        /// Starts empty so the combo box can render before the list has loaded.
        /// </summary>
        List<ShiftModel> Data { get; set; } = [];

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Fetched once, using the SelectedValue present at initialization; later changes to
            // SelectedValue do not reload the list.
            Data = await _service.GetListAsync(true, SelectedValue);
        }

        /// <summary>
        /// Sets the local value first, so this component's next render shows the pick even if the
        /// parent does not pass it back.
        /// </summary>
        async Task HandleValueChanged(int id)
        {
            SelectedValue = id;
            await SelectedValueChanged.InvokeAsync(SelectedValue);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikComboBox<ShiftModel, int>>(0);
            builder.AddComponentParameter(1, "Data", Data);
            builder.AddComponentParameter(2, "Id", Id);
            // Each option shows its Name and yields its Id as the selected value.
            builder.AddComponentParameter(3, "TextField", "Name");
            builder.AddComponentParameter(4, "ValueField", "Id");
            builder.AddComponentParameter(5, "Value", SelectedValue);
            builder.AddComponentParameter(6, "Enabled", Enabled);
            builder.AddComponentParameter(7, "ValueExpression", (Expression<Func<int>>)(() => SelectedValue));
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<int>(this, HandleValueChanged));
            builder.AddComponentParameter(9, "Width", "100%");
            builder.CloseComponent();
        }
    }

}
