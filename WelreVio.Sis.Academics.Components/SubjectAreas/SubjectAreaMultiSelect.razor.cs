/*
 * Multi-select picker of subject areas whose selected ids are bound two-way with the parent. The
 * option list is loaded once from the service during initialization. Selections update
 * SelectedValues locally as they change, while the parent is told through SelectedValuesChanged
 * only when the control raises OnChange.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq.Expressions;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Academics.Components.SubjectAreas
{
    public class SubjectAreaMultiSelect : ComponentBase
    {

        [Inject]
        ISubjectAreasService _service { get; set; } = null!;


        [Parameter]
        public List<int> SelectedValues { get; set; } = new List<int>();
        [Parameter]
        public EventCallback<List<int>> SelectedValuesChanged { get; set; }

        [Parameter] public string Id { get; set; } = null!;


        [CascadingParameter] private bool isReadonly { get; set; }

        /// <summary>
        /// Empty until OnInitializedAsync finishes, so a render before the load completes shows no
        /// options.
        /// </summary>
        private List<SubjectAreaListModel> Data { get; set; } = new();

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<TelerikMultiSelect<SubjectAreaListModel, int>>(0);
            __builder.AddComponentParameter(1, "Id", Id);
            // OnChange, not ValueChanged, forwards the list to the parent; ValueChanged below only
            // replaces SelectedValues locally, and HandleSelectedValuesChanged then sends that
            // current list.
            __builder.AddComponentParameter(2, "OnChange", EventCallback.Factory.Create<object>(this, HandleSelectedValuesChanged));
            __builder.AddComponentParameter(3, "TextField", "Name");
            __builder.AddComponentParameter(4, "ValueField", "Id");
            __builder.AddComponentParameter(5, "Data", Data);
            // Read-only mode is cascaded from an ancestor; without one it is false and the picker
            // stays enabled.
            __builder.AddComponentParameter(6, "Enabled", !isReadonly);
            __builder.AddComponentParameter(7, "Value", SelectedValues);
            __builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, (List<int> __value) => { SelectedValues = __value; }));
            __builder.AddComponentParameter(9, "ValueExpression", (Expression<Func<List<int>>>)(() => SelectedValues));
            __builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Data = await _service.GetListAsync();
        }

        private async Task HandleSelectedValuesChanged()
        {
            await SelectedValuesChanged.InvokeAsync(SelectedValues);
        }
    }
}
