/*
 * Renders a drop-down list of the cultures in supportedCultures, with the current culture
 * selected. Choosing a different culture passes its name to the JavaScript function
 * setBlazorCulture and then reloads the current page in full.
 */
using System.Globalization;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace WelreVio.Sis.WebApp.SPA.Shared
{
    public class CultureSelector : ComponentBase
    {
        [Inject]
        private NavigationManager Nav { get; set; }

        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        // Make this list match the localized languages your app supports
        System.Globalization.CultureInfo[] supportedCultures = new CultureInfo[]
        {
        new CultureInfo("en-US"),
        new CultureInfo("en-CA"),
        new CultureInfo("es"),
        };

        /// <summary>
        /// The getter reads the current thread culture. The setter does nothing when the chosen
        /// culture equals the current one, so choosing the selected option again causes no reload.
        /// The cast to IJSInProcessRuntime throws an InvalidCastException if the injected runtime
        /// is not in-process.
        /// </summary>
        private CultureInfo Culture
        {
            get => CultureInfo.CurrentCulture;
            set
            {
                if (CultureInfo.CurrentCulture != value)
                {
                    ((IJSInProcessRuntime)JSRuntime).InvokeVoid(
                        "setBlazorCulture", value.Name);

                    // forceLoad makes the browser request the same URI again instead of routing
                    // within the running app, so the app starts over.
                    Nav.NavigateTo(Nav.Uri, forceLoad: true);
                }
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "select");
            builder.AddAttribute(1, "value", BindConverter.FormatValue(Culture));
            // The binder parses the option's string value back into a CultureInfo and assigns it
            // through the Culture setter.
            builder.AddAttribute(2, "onchange", EventCallback.Factory.CreateBinder<CultureInfo>(this, value => Culture = value, Culture));
            builder.SetUpdatesAttributeName("value");
            foreach (var supportedCulture in supportedCultures)
            {
                builder.OpenElement(3, "option");
                // The CultureInfo is written as a string, giving a name such as "en-CA", which the
                // binder above parses back.
                builder.AddAttribute(4, "value", (object)supportedCulture);
                builder.AddContent(5, supportedCulture.DisplayName);
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }
}
