/*
 * Renders a scrolling, padded container holding a generic CrudItemList typed by the certification
 * subject list and edit models, and hands it the injected subjects service as its data source.
 */
using WelreVio.Sis.WebApp.Shared.Models.CareerServices;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.CareerServices;
using WelreVio.Sis.WebApp.Shared.BasePages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Net.Http.Json;

namespace WelreVio.Sis.CareerServices.Components.CertificationSubjects;

public class CertificationSubjectList : ComponentBase
{
    [Inject] ICertificationSubjectsService _service { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.AddAttribute(2, "style", "height: calc(100vh - 6rem); overflow-y: scroll; scroll-behavior: auto;");
        builder.OpenComponent<CrudItemList<CertificationSubjectListModel, CertificationSubjectEditModel>>(3);
        // An explicit cast is used here, so at render time it throws InvalidCastException if the
        // injected service does not implement this ICrudService.
        builder.AddComponentParameter(4, "EntityService", (ICrudService<CertificationSubjectListModel, CertificationSubjectEditModel>)_service);
        builder.CloseComponent();
        builder.CloseElement();
    }
}
