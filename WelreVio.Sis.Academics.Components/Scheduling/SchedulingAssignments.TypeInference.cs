namespace __Blazor.WelreVio.Sis.Academics.Components.Scheduling.SchedulingAssignments
{
    /// <summary>
    /// The type-inference helper that SchedulingAssignments.cs calls (the Razor compiler writes one
    /// per generic component in the markup): it opens the assignments grid with TItem taken from
    /// the data passed in. The call site passes the four grid flags in the order its comment gives
    /// (pageable, sortable, groupable, filterable), then the filter mode, the export settings, the
    /// tool bar and the columns.
    /// </summary>
    internal static class TypeInference
    {
        public static void CreateTelerikGrid_0<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> Data, int __seq1, global::System.Boolean Pageable, int __seq2, global::System.Boolean Sortable, int __seq3, global::System.Boolean Groupable, int __seq4, global::System.Boolean Filterable, int __seq5, global::Telerik.Blazor.GridFilterMode FilterMode, int __seq6, global::Microsoft.AspNetCore.Components.RenderFragment GridExport, int __seq7, global::Microsoft.AspNetCore.Components.RenderFragment GridToolBarTemplate, int __seq8, global::Microsoft.AspNetCore.Components.RenderFragment GridColumns)
        {
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikGrid<TItem>>(seq);
            __builder.AddComponentParameter(__seq0, "Data", Data);
            __builder.AddComponentParameter(__seq1, "Pageable", Pageable);
            __builder.AddComponentParameter(__seq2, "Sortable", Sortable);
            __builder.AddComponentParameter(__seq3, "Groupable", Groupable);
            __builder.AddComponentParameter(__seq4, "Filterable", Filterable);
            __builder.AddComponentParameter(__seq5, "FilterMode", FilterMode);
            __builder.AddComponentParameter(__seq6, "GridExport", GridExport);
            __builder.AddComponentParameter(__seq7, "GridToolBarTemplate", GridToolBarTemplate);
            __builder.AddComponentParameter(__seq8, "GridColumns", GridColumns);
            __builder.CloseComponent();
        }
    }
}
