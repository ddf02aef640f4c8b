using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.WebApp.SPA.Services
{
    /// <summary>
    /// CRUD calls over the named client of the service's module and the controller its name
    /// gives: WelreVio.Sis.WebApp.SPA.Services.Academics.TermsService calls "Terms" through the
    /// "AcademicsAPI" client.
    /// </summary>
    public abstract class CrudServiceBase<TList, TEdit> : ICrudService<TList, TEdit>
    {
        protected readonly HttpClient HttpClient;
        protected string ControllerName;

        /// <summary>
        /// Set in the constructor of a service whose controller also accepts collections of items;
        /// services read it before they use such routes.
        /// </summary>
        protected bool ControllerSupportsCollections { get; set; }

        protected CrudServiceBase(IHttpClientFactory httpClientFactory)
        {
            HttpClient = httpClientFactory.CreateClient(GetClientName(GetType()));
            ControllerName = GetControllerName(GetType());
        }

        /// <summary>
        /// The module is the namespace segment after "Services"; Communication and
        /// Communications share one API.
        /// </summary>
        protected virtual string GetClientName(Type serviceType)
        {
            var segments = (serviceType.Namespace ?? string.Empty).Split('.');
            var index = Array.IndexOf(segments, "Services");
            var module = index >= 0 && index + 1 < segments.Length ? segments[index + 1] : string.Empty;
            return (module == "Communication" ? "Communications" : module) + "API";
        }

        protected virtual string GetControllerName(Type serviceType)
        {
            var name = serviceType.Name;
            return name.EndsWith("Service") ? name[..^"Service".Length] : name;
        }

        public virtual async Task<List<TList>> GetListAsync()
        {
            return (await HttpClient.GetFromJsonAsync<List<TList>>(ControllerName)) ?? [];
        }

        public virtual async Task<List<TList>> GetListAsync(bool activeOnly, int? id = null)
        {
            var query = $"{ControllerName}?activeOnly={activeOnly}";
            if (id.HasValue)
            {
                query += $"&id={id.Value}";
            }
            return (await HttpClient.GetFromJsonAsync<List<TList>>(query)) ?? [];
        }

        public virtual async Task<TEdit> GetAsync(int id)
        {
            return (await HttpClient.GetFromJsonAsync<TEdit>($"{ControllerName}/{id}"))!;
        }

        public virtual async Task<HttpResponseMessage> AddAsync(TEdit item)
        {
            return await HttpClient.PostAsJsonAsync(ControllerName, item);
        }

        public virtual async Task<HttpResponseMessage> UpdateAsync(TEdit item)
        {
            return await HttpClient.PutAsJsonAsync(ControllerName, item);
        }

        public virtual async Task<HttpResponseMessage> DeleteAsync(int id)
        {
            return await HttpClient.DeleteAsync($"{ControllerName}/{id}");
        }
    }
}
