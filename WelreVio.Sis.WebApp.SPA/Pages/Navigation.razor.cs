/*
 * Renders a routable page that, for an authorized user, shows a Telerik card with a localized
 * heading and help text, and emits a style block after it for every visitor. BuildRenderTree wraps
 * RenderCard in AuthorizeView's Authorized fragment and places the styles outside that view.
 */
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
namespace WelreVio.Sis.WebApp.SPA.Pages;

[Route("/navigation")]
public class Navigation : ComponentBase
{
    /// <summary>
    /// Added as raw markup outside AuthorizeView, so it renders whether or not the user is
    /// authorized.
    /// </summary>
    private const string PageStyle = "<style>\n    .consent-link {\n        cursor: pointer;\n        padding-left: 5px;\n        line-height: 2 !important;\n    }\n\n    .k-card-body .k-form-legend {\n        margin: 0 0 1rem;\n        padding: 0px;\n        border-width: 0 0 2px;\n        border-style: solid;\n        border-color: #dee2e6;\n        width: 100%;\n        font-size: 14px;\n        text-transform: uppercase;\n    }\n\n    .error-message {\n        color: #c00;\n        font-size: 0.8rem;\n    }\n</style>";

    [Inject]
    IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AuthorizeView>(0);
        // The authentication state is ignored. Since no NotAuthorized fragment is given,
        // unauthorized users get no card.
        builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(context => RenderCard));
        builder.CloseComponent();
        // Sequence numbers 0–14 are fixed literals, shared across the nested fragments, which
        // Blazor's diffing uses to match frames between renders.
        builder.AddMarkupContent(13, "\n\n");
        builder.AddMarkupContent(14, PageStyle);
    }

    private void RenderCard(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikCard>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(4);
            card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(6, "span");
                header.AddAttribute(7, "class", "h5");
                header.AddContent(8, _loc["NAVIGATION"].Value);
                header.CloseElement();
            }));
            card.CloseComponent();
            card.AddMarkupContent(9, "\n            ");
            card.OpenComponent<CardBody>(10);
            card.AddAttribute(11, "ChildContent", (RenderFragment)(body =>
            {
                // AddContent encodes the string as text, so any HTML in the resource value is
                // shown literally.
                body.AddContent(12, _loc["CLICK_ON_HELP_ICON_TO_LEARN_MORE_ABOUT_NAVIGATION"].Value);
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
