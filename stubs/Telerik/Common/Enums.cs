// Stands in for the Telerik UI for Blazor product: the option enums the app's markup sets.
namespace Telerik.Blazor
{
    /// <summary>Which filter menus show a list of values; with BooleanList false, yes/no columns filter through the text box.</summary>
    public class GridFilterMenuWhiteList
    {
        public bool BooleanList { get; set; } = true;
    }

    public enum GridSelectionMode { None, Single, Multiple }
    public enum GridFilterMode { None, FilterRow, FilterMenu }
    public enum GridEditMode { None, Incell, Inline, Popup }
    public enum GridScrollMode { Scrollable, Virtual }
    public enum GridSelectAllMode { Current, All }
    /// <summary>
    /// Only Sum is here; the product also has Average, Count, Max and Min.
    /// </summary>
    public enum GridAggregateType { Sum }
    public enum SortMode { Single, Multiple }
    public enum FilterMenuType { Menu, CheckBoxList, CheckBox, StringOperators }
    public enum ColumnTextAlign { Left, Center, Right }
    public enum PagerInputType { Input, DropDownList, Dropdown }
    public enum FormOrientation { Vertical, Horizontal }
    public enum FormEditorType { TextArea }
    public enum FormButtonsLayout { Stretch }
    public enum ButtonType { Button, Submit }
    public enum ButtonSize { Small }
    public enum ButtonGroupSelectionMode { Single, Multiple }
    public enum AnimationType { PushDown, PushUp, SlideDown, Zoom, ZoomOut }
    public enum NotificationVerticalPosition { Top }
    public enum RadioGroupLayout { Vertical, Horizontal }
    public enum TextAreaResizeMode { Auto, Both, Vertical }
    public enum TabAlignment { Justified }
    public enum TabPosition { Start }
    public enum SplitterOrientation { Horizontal }
    public enum StackLayoutOrientation { Vertical }
    public enum StackLayoutHorizontalAlign { Left }
    public enum TooltipPosition { Bottom, Right }
    public enum TooltipShowEvent { Hover }
    /// <summary>
    /// The product has more chart types than these, such as Area, Scatter and Bubble.
    /// </summary>
    public enum ChartSeriesType { Bar, Column, Donut, Funnel, Heatmap, Line, Pie }
    public enum ChartLegendPosition { Bottom, Right, Top }
    public enum ChartSeriesMarkersType { RoundedRect }
    public enum MultiSelectTagMode { Multiple }
    public enum ListBoxSelectionMode { Multiple }
    public enum DrawerMode { Push }
    /// <summary>
    /// Empty here, while the product offers Image, Icon and Text.
    /// </summary>
    public enum AvatarType { }
    public enum PopupAnchorHorizontalAlign { Center }
    public enum PopupAnchorVerticalAlign { Center }
    public enum PopupHorizontalAlign { Center }
    public enum PopupVerticalAlign { Center }
    public enum CardActionsLayout { Auto }
    public enum GanttView { Year }
    public enum ProgressBarLabelPosition { Start }
    public enum StringFilterOperator { Contains, Equal }
}

namespace Telerik.Blazor.Components
{
    // The product keeps its loader enums with the components (compiled pages name them Telerik.Blazor.Components.LoaderType).
    public enum LoaderType { InfiniteSpinner, ConvergingSpinner, Pulsing }
    public enum LoaderPosition { Top, Start, Center, Middle }
}
