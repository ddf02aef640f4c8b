// Stands in for the Telerik UI for Blazor product: namespaces that app files import (each holds nothing the app calls).
// A using directive needs its namespace to exist; each anchor below only makes one namespace known to the compiler.

namespace Telerik.Blazor.Components.Common.Editors
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Components.Common.Fields
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Components.Common.Grid.State
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Components.Common.Button
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Components.Button
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Components.DatePicker
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Components.DropDownList
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Components.Form
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Components.Grid.Columns
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Components.Grid.Command
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Components.Grid.Commands
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Components.Grid.State
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Components.Grid.GridExcelExport
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Components.Grid.Models.TableState
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Components.Grid.Reorder.ColumnBounded
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Components.Grid.Toolbar.ComplexCommandButton
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Components.Grid.Toolbar.SearchBox.CustomizableSearch
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Components.Grid.Toolbar.SearchBox.FieldsSelectionMenu
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Components.ListBox
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Components.Pager
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Components.Popup
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Components.ScrollView
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Components.Upload
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Extensions
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.GridState
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Blazor.Model.Grid
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Documents.Core.Fonts
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Documents.Spreadsheet.FormatProviders.OpenXml
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.WebReportDesigner.Services
{
    internal static class NamespaceAnchor
    {
    }
}
