/*
 * Holds no members or state, and builds only while IProcessStateService requires none.
 */
using WelreVio.Sis.WebApp.Shared.Services.Common;

namespace WelreVio.Sis.WebApp.SPA.Services.Common;

public class ProcessStateService : IProcessStateService
{
}
