/*
 * Code-behind for the transaction description list, holding only the injected descriptions
 * service.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Models.Common;
using Microsoft.AspNetCore.Components;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.StudentAccounts.Components;

public partial class TransactionDescriptionList : ComponentBase
{
    /// <summary>
    /// Set by dependency injection; the null! initializer only silences the nullable warning.
    /// </summary>
    [Inject]
    private ITransactionDescriptionsService _service { get; set; } = null!;
}
