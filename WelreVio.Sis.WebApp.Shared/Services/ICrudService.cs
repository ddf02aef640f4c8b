namespace WelreVio.Sis.WebApp.Shared.Services
{
    /// <summary>
    /// The list, read, add, update and delete calls of one settings entity: lists use
    /// <typeparamref name="TList"/>, edits use <typeparamref name="TEdit"/>.
    /// </summary>
    public interface ICrudService<TList, TEdit>
    {
        Task<List<TList>> GetListAsync();

        Task<List<TList>> GetListAsync(bool activeOnly, int? id = null);

        Task<TEdit> GetAsync(int id);

        Task<HttpResponseMessage> AddAsync(TEdit item);

        Task<HttpResponseMessage> UpdateAsync(TEdit item);

        Task<HttpResponseMessage> DeleteAsync(int id);
    }
}
