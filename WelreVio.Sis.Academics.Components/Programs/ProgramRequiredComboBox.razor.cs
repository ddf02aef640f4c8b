/*
 * Renders a Telerik combo box for choosing one program by Id. The parent binds to it two-way
 * through SelectedValue and SelectedValueChanged. When the component first initializes, it fills
 * Data in one of two ways. With no CatalogId, it takes the active programs from the programs
 * service. With a CatalogId, it takes that catalog's programs and keeps only the active ones. Each
 * pick goes through HandleValueChanged, which updates the local value and then notifies the
 * parent.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Common.Editors;
using Telerik.Blazor.Components.DropDownList;

namespace WelreVio.Sis.Academics.Components.Programs;

public class ProgramRequiredComboBox : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<TelerikComboBox<ProgramListModel, int>>(0);
        __builder.AddComponentParameter(1, "Data", Data);
        __builder.AddComponentParameter(2, "Id", Id);
        __builder.AddComponentParameter(3, "TextField", "Name");
        __builder.AddComponentParameter(4, "ValueField", "Id");
        __builder.AddComponentParameter(5, "Value", SelectedValue);
        // The ValueExpression tells the combo box which property it is bound to, which Blazor form
        // validation needs to match messages to the field.
        __builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<int>>)(() => SelectedValue));
        __builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int>(this, value => HandleValueChanged(value)));
        __builder.AddComponentParameter(8, "Width", "100%");
        __builder.CloseComponent();
    }

    #region Dependency Injection

    [Inject]
    private IProgramsService _service { get; set; } = default!;

    [Inject]
    private ICatalogsService _catalogService { get; set; } = default!;
    #endregion

    #region Parameters

    [Parameter]
    public int SelectedValue { get; set; }

    [Parameter]
    public EventCallback<int> SelectedValueChanged { get; set; }

    [Parameter]

    public string? Id { get; set; }

    [Parameter]
    public int? CatalogId { get; set; }

    #endregion

    #region Methods

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // A null CatalogId means no catalog filter, so the full active program list is used.
        if (CatalogId == null)
        {
            Data = await _service.GetListAsync(activeOnly: true, id: null);
        }
        else
        {
            var programs = await _catalogService.GetProgramsAsync(CatalogId.Value);

            // The catalog's programs are copied into list models with only Id, Name, Code and
            // IsActive, and then the inactive ones are dropped. For example, if a catalog returns
            // three programs and one is inactive, the box offers two.
            Data = programs
            .Select(s => new ProgramListModel { Id = s.Id, Name = s.Name, Code = s.Code, IsActive = s.IsActive })
            .Where(w => w.IsActive)
            .ToList();
        }
    }

    private async Task HandleValueChanged(int id)
    {
        // The local value is set first so the next render passes the new Id to the combo box. The
        // callback then lets a parent using @bind-SelectedValue update its own field.
        SelectedValue = id;
        await SelectedValueChanged.InvokeAsync(SelectedValue);
    }

    #endregion

    #region Data

    List<ProgramListModel> Data { get; set; } = new();
    #endregion
}
