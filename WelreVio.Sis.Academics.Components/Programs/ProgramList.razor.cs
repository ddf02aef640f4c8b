/*
 * Shows the program list by rendering a generic CrudItemList typed with ProgramListModel for rows
 * and ProgramEditModel for editing. The injected programs service is passed to it as its
 * EntityService parameter.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

using Microsoft.AspNetCore.Components;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Common.Editors;
using Telerik.Blazor.Components.DropDownList;

namespace WelreVio.Sis.Academics.Components.Programs;

public class ProgramList : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<CrudItemList<ProgramListModel, ProgramEditModel>>(0);
        __builder.AddComponentParameter(1, "EntityService", _service);
        __builder.CloseComponent();
    }

    /// <summary>
    /// Blazor's dependency injection sets this before BuildRenderTree runs, so it can be passed
    /// straight to the child.
    /// </summary>
    [Inject]
    private IProgramsService _service { get; set; } = default!;
}
