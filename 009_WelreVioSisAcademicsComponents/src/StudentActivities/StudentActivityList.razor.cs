using Microsoft.AspNetCore.Components;

namespace WelreVio.Sis.Academics.Components.StudentActivities
{
    /// <summary>
    /// Renders no markup, because BuildRenderTree is not overridden.
    /// </summary>
    public class StudentActivityList : ComponentBase
    {
       
    }
}
