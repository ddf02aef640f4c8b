/*
 * Renders the shared CrudItemList page for funds, using FundListModel rows and FundEditModel
 * edits. The injected funds service is handed to that page as its entity service.
 */
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.FinancialAid.Components.Funds;

public class FundList : ComponentBase
{
    [Inject]
    private IFundsService _service { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::WelreVio.Sis.WebApp.Shared.BasePages.CrudItemList<global::WelreVio.Sis.WebApp.Shared.Models.FinancialAid.FundListModel, global::WelreVio.Sis.WebApp.Shared.Models.FinancialAid.FundEditModel>>(0);
        // The explicit cast throws InvalidCastException at render if the injected service does not
        // implement ICrudService for these two fund models.
        __builder.AddComponentParameter(1, "EntityService", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::WelreVio.Sis.WebApp.Shared.Services.ICrudService<global::WelreVio.Sis.WebApp.Shared.Models.FinancialAid.FundListModel, global::WelreVio.Sis.WebApp.Shared.Models.FinancialAid.FundEditModel>>(((global::WelreVio.Sis.WebApp.Shared.Services.ICrudService<global::WelreVio.Sis.WebApp.Shared.Models.FinancialAid.FundListModel, global::WelreVio.Sis.WebApp.Shared.Models.FinancialAid.FundEditModel>)(_service))));
        __builder.CloseComponent();
    }
}
