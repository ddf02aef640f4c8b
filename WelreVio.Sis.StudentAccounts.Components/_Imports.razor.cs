namespace WelreVio.Sis.StudentAccounts.Components
{
    using Microsoft.AspNetCore.Components;

    /// <summary>
    /// Empty component class; it carries no members.
    /// </summary>
    public partial class _Imports : ComponentBase
    {

    }
}
