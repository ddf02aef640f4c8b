using WelreVio.Sis.WebApp.Shared.Models;

namespace WelreVio.Sis.WebApp.Shared.Services
{
    /// <summary>
    /// Builds the menus of the app: every defined item, or only those the signed-in user may see.
    /// </summary>
    public interface IMenuService
    {
        Task<List<NavMenuItem>> GetDefinedMenuItems(MenuType menuType);

        Task<List<NavMenuItem>> GetAuthorizedMenuItems(MenuType menuType);

        Task PersistAllMenuItems();
    }
}
