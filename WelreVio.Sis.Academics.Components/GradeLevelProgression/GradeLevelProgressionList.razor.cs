/*
 * Partial Razor component class that holds one dependency-injected grade-level progressions
 * service.
 */
using Microsoft.AspNetCore.Components;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.Academics.Components.GradeLevelProgression;

public partial class GradeLevelProgressionList
{   
    /// <summary>
    /// Blazor assigns this before initialization; null! only suppresses nullable warnings.
    /// </summary>
    [Inject] private IGradeLevelProgressionsService _service { get; set; } = null!;
}
