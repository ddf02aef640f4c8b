using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// The application actions of one menu, posted so that roles can be granted against them. A
/// top-level item gives an action named by its text; a child gives "Parent => Child". The action
/// name is the item's path, which the signed-in user's authorizations are matched by.
/// </summary>
public class ApplicationActionsModel
{
    public string AppKey { get; set; } = string.Empty;

    public string ActionType { get; set; } = string.Empty;

    public List<ApplicationAction> Actions { get; set; } = new();

    public static ApplicationActionsModel FromMenuItems(string appKey, string menuType, List<NavMenuItem> items)
    {
        var model = new ApplicationActionsModel { AppKey = appKey, ActionType = menuType };

        foreach (var item in items)
        {
            model.Actions.Add(new ApplicationAction
            {
                AppKey = appKey,
                ActionType = menuType,
                DisplayName = item.Text,
                ActionName = item.NavigatePath
            });

            foreach (var child in item.Children)
            {
                model.Actions.Add(new ApplicationAction
                {
                    AppKey = appKey,
                    ActionType = menuType,
                    DisplayName = $"{item.Text} => {child.Text}",
                    ActionName = child.NavigatePath
                });
            }
        }

        return model;
    }
}
