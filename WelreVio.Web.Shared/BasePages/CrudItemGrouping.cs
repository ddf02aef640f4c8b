namespace WelreVio.Sis.WebApp.Shared.BasePages
{
    /// <summary>
    /// Companion of CrudItemList that list pages import with <c>using static</c>. No list page
    /// uses a member of it, so it holds none.
    /// </summary>
    public static class CrudItemGrouping
    {
    }
}
