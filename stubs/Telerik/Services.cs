// Stands in for the Telerik UI for Blazor product: its service registration.
using Microsoft.Extensions.DependencyInjection;

namespace Telerik.Blazor.Services
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>The stand-in components need no services of their own; kept so Program.cs registers as it does.</summary>
        public static IServiceCollection AddTelerikBlazor(this IServiceCollection services) => services;
    }
}
