using Bunit;
using Microsoft.AspNetCore.Components;

namespace WelreVio.Sis
{
    public static class RenderedComponentExtensions
    {
        /// <summary>
        /// Sets the given parameters on the rendered component on the renderer's dispatcher and
        /// lets it render, without waiting for the task its SetParametersAsync returns (so a
        /// component that awaits something that never completes does not hold the test).
        /// </summary>
        public static void SetParametersAndRenderWithoutAwait<TComponent>(
            this IRenderedComponent<TComponent> renderedComponent,
            Action<ComponentParameterCollectionBuilder<TComponent>> parameterBuilder)
            where TComponent : IComponent
        {
            var parameters = new ComponentParameterCollectionBuilder<TComponent>(parameterBuilder).Build();
            var values = parameters
                .Where(p => !p.IsCascadingValue && p.Name != null)
                .ToDictionary(p => p.Name!, p => p.Value);
            _ = renderedComponent.InvokeAsync(() =>
            {
                _ = renderedComponent.Instance.SetParametersAsync(ParameterView.FromDictionary(values));
            });
        }
    }
}
