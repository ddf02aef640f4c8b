/*
 * Renders a padded Telerik card whose header shows the localized course templates title and whose
 * body hosts a generic CRUD list driven by the injected course templates service. The markup is
 * built by hand: BuildRenderTree opens the card and passes RenderCard as its child content, which
 * in turn hands RenderHeader and RenderBody to the card's header and body.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.Academics.Components.CourseTemplates;

public class CourseTemplateList : ComponentBase
{
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject] private ICourseTemplatesService _service { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.OpenComponent<TelerikCard>(2);
        // Sequence numbers continue across the nested fragments, from 0 to 14, so each frame keeps
        // a fixed position when renders are compared.
        builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderCard);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderCard(RenderTreeBuilder card)
    {
        card.OpenComponent<CardHeader>(4);
        card.AddAttribute(5, "ChildContent", (RenderFragment)RenderHeader);
        card.CloseComponent();
        card.AddMarkupContent(9, "\n        ");
        card.OpenComponent<CardBody>(10);
        card.AddAttribute(11, "ChildContent", (RenderFragment)RenderBody);
        card.CloseComponent();
    }

    private void RenderHeader(RenderTreeBuilder header)
    {
        header.OpenElement(6, "span");
        header.AddAttribute(7, "class", "h5");
        header.AddContent(8, _loc["COURSE_TEMPLATES"].Value);
        header.CloseElement();
    }

    private void RenderBody(RenderTreeBuilder body)
    {
        body.OpenComponent<CrudItemList<CourseTemplateModel, CourseTemplateModel>>(12);
        body.AddComponentParameter(13, "WidthOffset", 42);
        // The explicit cast requires the injected service to implement ICrudService for the model
        // type, or rendering throws InvalidCastException.
        body.AddComponentParameter(14, "EntityService", (ICrudService<CourseTemplateModel, CourseTemplateModel>)_service);
        body.CloseComponent();
    }
}
