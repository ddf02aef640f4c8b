using Bunit;
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Sis.Tests.TestHelpers;

// The app's services keep some state in static fields (the user's cached preferences), as they
// would in one browser tab, so test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelreVio.Sis
{
    /// <summary>
    /// A bUnit context whose JavaScript calls answer with defaults, and whose API calls go to
    /// <see cref="Api"/> once the services are added with AddBlazorServices.
    /// </summary>
    public abstract class BunitTestContext : BunitContext
    {
        protected BunitTestContext()
        {
            JSInterop.Mode = JSRuntimeMode.Loose;
            Services.AddSingleton(Api);
        }

        /// <summary>
        /// Renders the component with the parameters of the builder. Declared here so that a
        /// lambda such as <c>p => { }</c> binds to the parameter builder rather than to the
        /// base class's RenderFragment overload (which would render nothing of the component).
        /// </summary>
        public new IRenderedComponent<TComponent> Render<TComponent>(Action<ComponentParameterCollectionBuilder<TComponent>> parameterBuilder)
            where TComponent : Microsoft.AspNetCore.Components.IComponent
            => base.Render<TComponent>(parameterBuilder);

        /// <summary>The back-end APIs of the app's named clients, as requests and set responses.</summary>
        protected FakeHttpMessageHandler Api { get; } = new();
    }
}
