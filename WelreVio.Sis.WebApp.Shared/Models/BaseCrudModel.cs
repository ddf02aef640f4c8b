namespace WelreVio.Sis.WebApp.Shared.Models
{
    /// <summary>
    /// Base of the list and edit models of settings entities: an id, a name, a code and whether
    /// the item is active.
    /// </summary>
    public class BaseCrudModel : ICrudModel
    {
        public int Id { get; set; }

        public virtual string? Name { get; set; }

        public virtual string? Code { get; set; }

        public bool IsActive { get; set; }
    }
}
