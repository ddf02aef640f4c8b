namespace __Blazor.WelreVio.Sis.Academics.Components.Scheduling.SchedulingAssignmentDetail
{
    /// <summary>
    /// The type-inference helper that SchedulingAssignmentDetail.cs calls (the Razor compiler writes
    /// one per generic component in the markup): it opens the date-time picker with TValue taken
    /// from the bound value passed in.
    /// </summary>
    internal static class TypeInference
    {
        public static void CreateTelerikDateTimePicker_0<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String Format, int __seq1, TValue Value, int __seq2, global::Microsoft.AspNetCore.Components.EventCallback<TValue> ValueChanged, int __seq3, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> ValueExpression)
        {
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikDateTimePicker<TValue>>(seq);
            __builder.AddComponentParameter(__seq0, "Format", Format);
            __builder.AddComponentParameter(__seq1, "Value", Value);
            __builder.AddComponentParameter(__seq2, "ValueChanged", ValueChanged);
            __builder.AddComponentParameter(__seq3, "ValueExpression", ValueExpression);
            __builder.CloseComponent();
        }
    }
}
