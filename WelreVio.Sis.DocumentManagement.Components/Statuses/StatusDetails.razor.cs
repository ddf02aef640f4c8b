/*
 * Edits one document status: when id is 0 it starts from a blank model, otherwise it loads the
 * record through the document statuses service. It then builds the three status-type choices.
 * SaveItem sends the model to the same service, using add or update by the same id test. On
 * success it notifies and navigates up one level; otherwise it shows the response body as an
 * error.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Localization;
using System.Net;

namespace WelreVio.Sis.DocumentManagement.Components.Statuses
{
	public partial class StatusDetails
	{
		[CascadingParameter] public NotificationComponent? notifier { get; set; }

		[CascadingParameter] private bool isReadonly { get; set; }

		[Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

		[Inject] private IDocumentStatusesService _documentStatusService { get; set; } = default!;

		[Inject] private IAccessTokenProvider TokenProvider { get; set; } = default!;

		[Inject] private IHttpClientFactory _httpClientFactory { get; set; } = default!;

		[Inject] private NavigationManager NavigationManager { get; set; } = default!;

		// Enumerations
		private const int PendingStatusType = 1;
		private const int NotRequiredStatusType = 2;
		private const int OnFileStatusType = 3;

		/// <summary>
		/// Only 0 means a new record, both when loading and when saving, so any other value,
		/// including this default of -1, is fetched and later updated.
		/// </summary>
		[Parameter] public int id { get; set; } = -1;

		// Private Properties
		private DocumentStatusEditModel entity = new();
		/// <summary>
		/// Starts empty so the markup can render before initialization fills in the options.
		/// </summary>
		private SelectOptionModel[] _statusTypes = Array.Empty<SelectOptionModel>();

		protected override async Task OnInitializedAsync()
		{
			var httpClient = _httpClientFactory.CreateClient("DocumentDefinitionAPI");

			if (id == 0)
			{
				entity = new DocumentStatusEditModel();
			}
			else
			{
				entity = await _documentStatusService.GetAsync(id);
			}

			// The options are sorted by their localized names, so display order follows the
			// current culture's text rather than the ids 1, 2 and 3.
			_statusTypes = new List<SelectOptionModel>()
			{
				new() { Id = PendingStatusType, Name = _loc["PENDING"] },
				new() { Id = NotRequiredStatusType, Name = _loc["NOT_REQUIRED"] },
				new() { Id = OnFileStatusType, Name = _loc["ON_FILE"] }
			}.OrderBy(x => x.Name).ToArray();
		}

		/// <summary>
		/// Leaves without saving, so unsaved edits to the entity are dropped.
		/// </summary>
		private void OnClear()
		{
			NavigationManager.NavigateUpOneLevel();
		}

		private async Task SaveItem()
		{
			HttpResponseMessage response;

			// If we don't have an id, we must be creating new.
			if (id == 0)
			{
				response = await _documentStatusService.AddAsync(entity);
			}
			else
			{
				response = await _documentStatusService.UpdateAsync(entity);
			}

			// Check for success
			if (response.StatusCode == HttpStatusCode.OK)
			{
				// This branch runs only on exactly 200 OK; any other status code, including other
				// 2xx codes such as 201, goes to the error branch.
				notifier?.ShowSuccess("Document Status Saved");
				// Navigate back up.
				NavigationManager.NavigateUpOneLevel();
			}
			else
			{
				// The raw body, whatever its format, becomes the error detail.
				var contentAsString = await response.Content.ReadAsStringAsync();
				notifier?.ShowError("Save Failed", contentAsString);
			}
		}
	}
}
