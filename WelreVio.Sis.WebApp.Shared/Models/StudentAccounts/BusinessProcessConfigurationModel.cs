/*
 * Holds one named setting of a business process as text. All three strings start empty rather than
 * null.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    public class BusinessProcessConfigurationModel
    {
        public string ProcessName { get; set; } = string.Empty;

        public string Name { get; set; } = string.Empty;

        public string Value { get; set; } = string.Empty;
    }
}
