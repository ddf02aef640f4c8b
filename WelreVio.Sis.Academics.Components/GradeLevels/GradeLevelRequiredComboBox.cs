/*
 * Wraps a Telerik combo box that picks a grade level by its integer Id and shows its Name. The
 * list loads once in OnInitializedAsync through GetListAsync. A new selection updates the local
 * SelectedValue and then raises SelectedValueChanged, so a parent can use the Value/ValueChanged
 * binding pattern on SelectedValue.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Academics.Components.GradeLevels
{
    public class GradeLevelRequiredComboBox : ComponentBase
    {
        [Parameter]
        public int SelectedValue { get; set; }

        [Parameter]
        public EventCallback<int> SelectedValueChanged { get; set; }

        [Parameter]
        public string Id { get; set; }

        [Parameter]
        public bool Enabled { get; set; } = true;

        [Inject]
        private IGradeLevelsService _service { get; set; }

        /// <summary>
        /// Starts empty, so the first render shows an empty box until the service call completes.
        /// </summary>
        private List<GradeLevelListModel> Data { get; set; } = new List<GradeLevelListModel>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikComboBox<GradeLevelListModel, int>>(0);
            builder.AddComponentParameter(1, "Data", Data);
            builder.AddComponentParameter(2, "Id", Id);
            builder.AddComponentParameter(3, "TextField", "Name");
            builder.AddComponentParameter(4, "ValueField", "Id");
            builder.AddComponentParameter(5, "Enabled", Enabled);
            builder.AddComponentParameter(6, "Value", SelectedValue);
            // The expression tells the combo box which field it edits, so validation inside an
            // enclosing EditContext can attach messages to it.
            builder.AddComponentParameter(7, "ValueExpression", (Expression<Func<int>>)(() => SelectedValue));
            builder.AddComponentParameter(8, "ValueChanged",
                EventCallback.Factory.Create<int>(this, (int value) => HandleValueChanged(value)));
            builder.AddComponentParameter(9, "Width", "100%");
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // SelectedValue is read only here at initialization, so a later change from the parent
            // does not reload the list.
            Data = await _service.GetListAsync(true, SelectedValue);
        }

        private async Task HandleValueChanged(int id)
        {
            // The value is stored locally before notifying, so the box keeps showing the new
            // choice even when the parent does not bind it back.
            SelectedValue = id;
            await SelectedValueChanged.InvokeAsync(SelectedValue);
        }
    }
}
