/*
 * Gives the status list component the document statuses service through injection; this partial
 * class declares nothing else.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using Microsoft.AspNetCore.Components;

namespace WelreVio.Sis.DocumentManagement.Components.Statuses
{
	public partial class StatusList
	{
		[Inject] private IDocumentStatusesService _service { get; set; } = default!;
	}
}
