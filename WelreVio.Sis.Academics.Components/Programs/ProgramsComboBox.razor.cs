/*
 * Wraps a Telerik combo box around a program list supplied by the parent, bound two-way through Id
 * and IdChanged. On each parameter update and on each pick, the component looks up the
 * ProgramListModel whose Id matches and keeps it in selectedItem. HandleValueChanged then raises
 * IdChanged so the parent learns the new Id.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Common.Editors;
using Telerik.Blazor.Components.DropDownList;

namespace WelreVio.Sis.Academics.Components.Programs;
public class ProgramsComboBox : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<TelerikComboBox<ProgramListModel, int>>(0);
        __builder.AddComponentParameter(1, "Value", Id);
        __builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<int>(this, id => HandleValueChanged(id)));
        __builder.AddComponentParameter(3, "ValueExpression", (Expression<Func<int>>)(() => Id));
        __builder.AddComponentParameter(4, "Data", Data);
        __builder.AddComponentParameter(5, "ValueField", "Id");
        __builder.AddComponentParameter(6, "TextField", "Name");
        __builder.CloseComponent();
    }

    #region Parameters
    [Parameter]
    public List<ProgramListModel> Data { get; set; } = new();

    [Parameter]
    public int Id { get; set; }
    [Parameter]
    public EventCallback<int> IdChanged { get; set; }
    #endregion
    public ProgramListModel selectedItem { get; set; } = new();
    protected override void OnParametersSet()
    {
        // An Id of zero or less counts as no selection, so selectedItem keeps whatever it held
        // before.
        if (Id > 0)
        {
            selectedItem = Data.FirstOrDefault(w => w.Id == Id);
        }
    }
    private async Task HandleValueChanged(int value)
    {
        Id = value;
        // The item is looked up before IdChanged is raised, so selectedItem already matches the
        // new Id when the parent reacts. If no item in Data has that Id, selectedItem becomes
        // null.
        selectedItem = Data.FirstOrDefault(w => w.Id == Id);
        await IdChanged.InvokeAsync(Id);
    }
}
