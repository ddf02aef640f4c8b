using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.DependencyInjection.Extensions;
using WelreVio.Sis.Tests.TestHelpers;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.SPA.Services;

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// The registrations of Program.cs that components need, for tests: the app's own services on
    /// the development sign-in path, with the named API clients going to a fake handler.
    /// </summary>
    public static class TestServiceCollectionExtensions
    {
        public static IServiceCollection AddLocalizationService(this IServiceCollection services) =>
            services.AddLocalization();

        public static IServiceCollection AddTelerikBlazor(this IServiceCollection services) =>
            Telerik.Blazor.Services.ServiceCollectionExtensions.AddTelerikBlazor(services);

        /// <summary>The signed-in user's access token, as the development path gives it.</summary>
        public static IServiceCollection AddLoggedInUserAccesor(this IServiceCollection services) =>
            services.AddTransient<IAccessTokenProvider, DevAccessTokenProvider>();

        public static IServiceCollection AddNotificationService(this IServiceCollection services) =>
            services.AddSingleton<INotificationService, NotificationService>();

        /// <summary>The development user and its authorization, as Program.cs registers them on localhost.</summary>
        public static IServiceCollection AddIdentityAuthorization(this IServiceCollection services)
        {
            services.AddAuthorizationCore();
            services.AddTransient<IAuthorizationPolicyProvider, DevAuthorizationPolicyProvider>();
            services.AddTransient<IAuthorizationService, DevAuthorizationService>();
            services.AddTransient<AuthenticationStateProvider, DevAuthenticationStateProvider>();
            return services;
        }

        /// <summary>
        /// Every service class of the app for each WelreVio.Sis.WebApp.Shared.Services interface it
        /// implements (as Program.cs registers them), the named clients over the test's handler,
        /// and the browser storage.
        /// </summary>
        public static IServiceCollection AddBlazorServices(this IServiceCollection services)
        {
            var sharedAssembly = typeof(ICrudService<,>).Assembly;
            foreach (var type in typeof(CrudServiceBase<,>).Assembly.GetTypes()
                         .Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition
                                     && t.Namespace?.StartsWith("WelreVio.Sis.WebApp.SPA.Services") == true))
            {
                foreach (var contract in type.GetInterfaces().Where(i => i.Assembly == sharedAssembly && !i.IsGenericType || i.IsGenericType && i.Assembly == sharedAssembly && i.GetGenericTypeDefinition() != typeof(ICrudService<,>)))
                {
                    services.TryAddTransient(contract, type);
                }
            }
            // The controller types a page injects (Program.cs registers them by their own type).
            foreach (var type in sharedAssembly.GetTypes()
                         .Where(t => t.IsClass && !t.IsAbstract && t.Namespace?.StartsWith("WelreVio.Sis.WebApp.Shared.Controllers") == true))
            {
                services.AddTransient(type);
            }
            services.AddSingleton<IHttpClientFactory>(sp => sp.GetRequiredService<FakeHttpMessageHandler>().Factory());
            services.AddSingleton<IApiUrlProvider>(new ApiUrlProvider("http://localhost/", "http://localhost", false));
            services.AddBlazoredLocalStorage();
            return services;
        }
    }
}
