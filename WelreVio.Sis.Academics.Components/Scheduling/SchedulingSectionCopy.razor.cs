namespace WelreVio.Sis.Academics.Components.Scheduling;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;

/// <summary>
/// A Blazor component for copying term data from one term to another.
/// Inherits from ComponentBase.
/// </summary>
public partial class SchedulingSectionCopy : ComponentBase
{
    // Parameters from the parent component
    [Parameter]
    public int FromId { get; set; } // ID of the source term
    [Parameter]
    public int ToId { get; set; } // ID of the destination term
    [Parameter]
    public bool ViewCopyTerm { get; set; } // Visibility of the copy term component
    [Parameter]
    public EventCallback<bool> ViewCopyTermChanged { get; set; } // Event callback to update visibility

    // Injected services
    [Inject]
    private ITermsService _service { get; set; } // Service for term operations
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; } // Localization service
    
    // Component state
    private TermCopyModel _entity { get; set; } = new TermCopyModel(); // Holds the term data for copying
    private TelerikForm _form { get; set; } = new TelerikForm(); // Reference to the Telerik form

    // Cascading parameters
    [CascadingParameter]
    private bool isReadonly { get; set; } // Indicates if the form is in read-only mode
    [CascadingParameter]
    public NotificationComponent notifier { get; set; } // Reference to the notification component

    /// <summary>
    /// Initializes the component and sets default values.
    /// </summary>
    protected override void OnInitialized()
    {
        // Active sections are on by default; every other option starts off until the user turns it
        // on.
        _entity.IncludeActive = true;
    }

    /// <summary>
    /// Saves the copied term data.
    /// </summary>
    private async Task SaveItem()
    {
        // The copy options go as one request; which sections and details are carried over depends
        // only on the switches bound to _entity.
        var response = await _service.CopyAsync(FromId, ToId, _entity);
        // Both 200 and 201 count as success, so the panel closes for either.
        if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
        {
            // Closing first lets the parent hide the panel before the success message shows.
            await ViewCopyTermChanged.InvokeAsync(false);
            notifier.ShowSuccess(_loc["TERM_COPIED"]);
        }
        else
        {
            // On failure the panel stays open with its choices kept, and the response body is
            // shown next to the message.
            var result = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["SAVE_FAILED"], result);
        }
    }
    
    /// <summary>
    /// Hides the copy term component.
    /// </summary>
    private async Task OnClear()
    {
        // Cancel only hides the panel; nothing is sent.
        await ViewCopyTermChanged.InvokeAsync(false);
    }
}
