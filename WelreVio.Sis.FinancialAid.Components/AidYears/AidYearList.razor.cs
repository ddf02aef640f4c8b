/*
 * Renders the shared CrudItemList for aid year list and edit models, passing it the injected aid
 * years service, and adds nothing else of its own.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace WelreVio.Sis.FinancialAid.Components.AidYears
{
    public class AidYearList : ComponentBase
    {
        [Inject] private IAidYearsService _service { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CrudItemList<AidYearListModel, AidYearEditModel>>(0);
            builder.AddComponentParameter(1, "EntityService", _service);
            builder.CloseComponent();
        }
    }
}
