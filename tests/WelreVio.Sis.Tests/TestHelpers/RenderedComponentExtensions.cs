using System.Reflection;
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
            // bUnit 2 keeps the builder's Build and the parameter type internal; Build is what
            // its own Render overloads use, and each parameter has Name, Value and IsCascadingValue.
            var builder = new ComponentParameterCollectionBuilder<TComponent>(parameterBuilder);
            var parameters = (System.Collections.IEnumerable)typeof(ComponentParameterCollectionBuilder<TComponent>)
                .GetMethod("Build", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)!
                .Invoke(builder, null)!;
            var values = new Dictionary<string, object?>();
            foreach (var parameter in parameters)
            {
                var type = parameter.GetType();
                var name = (string?)type.GetProperty("Name")!.GetValue(parameter);
                if (name != null && type.GetProperty("IsCascadingValue")!.GetValue(parameter) is false)
                {
                    values[name] = type.GetProperty("Value")!.GetValue(parameter);
                }
            }

            _ = renderedComponent.InvokeAsync(() =>
            {
                _ = renderedComponent.Instance.SetParametersAsync(ParameterView.FromDictionary(values));
            });
        }
    }
}
