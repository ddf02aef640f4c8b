namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// The body of a save request: the data to store.
    /// </summary>
    public class SaveInfo<T>
    {
        public SaveInfo(T data)
        {
            Data = data;
        }

        public T Data { get; set; }
    }
}
