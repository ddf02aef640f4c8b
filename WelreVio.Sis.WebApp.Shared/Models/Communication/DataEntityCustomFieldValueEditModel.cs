namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    public class DataEntityCustomFieldValueEditModel
    {
        public int Id { get; set; }
    }
}
