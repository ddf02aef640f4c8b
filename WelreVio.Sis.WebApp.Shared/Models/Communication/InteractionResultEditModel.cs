namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    public class InteractionResultEditModel : BaseCrudModel
    {
        public int InteractionTypeId { get; set; }
    }
}
