/*
 * Shows geographic reference data as five tabs (countries, states or regions, counties,
 * municipalities and zip codes) to signed-in users, and a localized login prompt to everyone else.
 * AuthorizeView picks one of the two fragments from the cascaded authentication state, and each
 * tab only hosts its own list component. A style block for the btn-link class follows the view, so
 * it is rendered in both states.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using ComponentBase = Microsoft.AspNetCore.Components.ComponentBase;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Classes;
using Telerik.Blazor.Components.Form;
using System.Linq.Expressions;

namespace WelreVio.Sis.SystemConfiguration.Components
{
    public class GeographicLocations : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // AuthorizeView hands the authentication state to both fragments as their context;
            // neither fragment reads it, because being signed in is the only test.
            builder.OpenComponent<AuthorizeView>(0);
            builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(context => authorized =>
            {
                // Tabs appear in the order they are opened inside ChildContent, so moving a block
                // here reorders the strip the user sees.
                authorized.OpenComponent<TelerikTabStrip>(2);
                authorized.AddAttribute(3, "ChildContent", (RenderFragment)(tabs =>
                {
                    tabs.OpenComponent<TabStripTab>(4);
                    // The localizer's indexer returns the key itself when no resource is found, so
                    // a missing entry shows up as the raw text COUNTRIES instead of failing.
                    tabs.AddComponentParameter(5, "Title", _loc["COUNTRIES"].Value);
                    tabs.AddAttribute(6, "ChildContent", (RenderFragment)(tab =>
                    {
                        tab.OpenComponent<CountriesList>(7);
                        tab.CloseComponent();
                    }));
                    tabs.CloseComponent();
                    // Sequence numbers are fixed literals so Blazor's diff can match each frame
                    // between renders; a new frame needs its own unused number instead of
                    // renumbering the existing ones.
                    tabs.AddMarkupContent(8, "\n            ");

                    tabs.OpenComponent<TabStripTab>(9);
                    tabs.AddComponentParameter(10, "Title", _loc["STATES_REGIONS"].Value);
                    tabs.AddAttribute(11, "ChildContent", (RenderFragment)(tab =>
                    {
                        tab.OpenComponent<StatesList>(12);
                        tab.CloseComponent();
                    }));
                    tabs.CloseComponent();
                    tabs.AddMarkupContent(13, "\n            ");

                    tabs.OpenComponent<TabStripTab>(14);
                    tabs.AddComponentParameter(15, "Title", _loc["COUNTIES"].Value);
                    tabs.AddAttribute(16, "ChildContent", (RenderFragment)(tab =>
                    {
                        tab.OpenComponent<CountiesList>(17);
                        tab.CloseComponent();
                    }));
                    tabs.CloseComponent();
                    tabs.AddMarkupContent(18, "\n            ");

                    tabs.OpenComponent<TabStripTab>(19);
                    tabs.AddComponentParameter(20, "Title", _loc["MUNICIPALITIES"].Value);
                    tabs.AddAttribute(21, "ChildContent", (RenderFragment)(tab =>
                    {
                        tab.OpenComponent<MunicipalitiesList>(22);
                        tab.CloseComponent();
                    }));
                    tabs.CloseComponent();
                    tabs.AddMarkupContent(23, "\n            ");

                    tabs.OpenComponent<TabStripTab>(24);
                    tabs.AddComponentParameter(25, "Title", _loc["ZIP_CODES"].Value);
                    tabs.AddAttribute(26, "ChildContent", (RenderFragment)(tab =>
                    {
                        tab.OpenComponent<ZipcodesList>(27);
                        tab.CloseComponent();
                    }));
                    tabs.CloseComponent();
                }));
                authorized.CloseComponent();
            }));
            // Signed-out users get only this localized text, with no redirect to a sign-in page.
            builder.AddAttribute(28, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized =>
            {
                notAuthorized.OpenElement(29, "span");
                notAuthorized.AddContent(30, _loc["PLEASE_LOGIN_FIRST"].Value);
                notAuthorized.CloseElement();
            }));
            builder.CloseComponent();
            // Markup added after CloseComponent sits outside AuthorizeView, so it renders whatever
            // the authentication state is.
            builder.AddMarkupContent(31, "\n\n\n\n");
            // A plain style element is not scoped to this component, so these btn-link rules apply
            // to every matching element on the page while this component is rendered.
            builder.AddMarkupContent(32, "<style>\n    .btn-link {\n        cursor: pointer;\n        color: #0366d6;\n        text-align: left;\n        white-space: nowrap;\n        overflow-x: hidden;\n    }\n</style>");
        }

        /// <summary>
        /// Supplies the localized text for the tab titles and for the login prompt.
        /// </summary>
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// Blazor fills injected properties when it creates the component and throws if no
        /// ICountriesService is registered.
        /// </summary>
        [Inject]
        private ICountriesService _countriesService { get; set; }
    }
}
