/*
 * Shows the document information types by handing the injected service to the shared CrudItemList
 * component, with both of its type arguments set to DocumentInformationTypeModel.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared;

using WelreVio.Web.Shared.Framework.HttpClientFactory;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using static WelreVio.Sis.WebApp.Shared.BasePages.CrudItemList<WelreVio.Sis.WebApp.Shared.Models.Academics.DocumentInformationTypeModel,
                                                                   WelreVio.Sis.WebApp.Shared.Models.Academics.DocumentInformationTypeModel>;

namespace WelreVio.Sis.Academics.Components.DocumentInformationTypes
{
    public class DocumentInformationTypeList : ComponentBase
    {
        //=======================================================
        //Service injection
        //-
        // Inject services used by this module
        //=======================================================

        [Inject] IDocumentInformationTypesService _service { get; set; } = null!;

        //=======================================================
        //BuildRenderTree - generic item list bound to the
        //document information type service
        //=======================================================
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // CrudItemList does the listing itself; this component only supplies its parameters,
            // with HideCode set to true.
            builder.OpenComponent<CrudItemList<DocumentInformationTypeModel, DocumentInformationTypeModel>>(0);
            builder.AddComponentParameter(1, "HideCode", true);
            // The explicit cast to ICrudService with the same model types means the injected
            // implementation must also implement that interface, or the cast throws
            // InvalidCastException while the tree is built.
            builder.AddComponentParameter(2, "EntityService", (ICrudService<DocumentInformationTypeModel, DocumentInformationTypeModel>)_service);
            builder.CloseComponent();
        }
    }
}
