/*
 * Declares an empty component class deriving from ComponentBase.
 */
namespace WelreVio.Sis.DataManagement.Components
{
    using Microsoft.AspNetCore.Components;
    
    public class _Imports : ComponentBase
    {
    }
}
