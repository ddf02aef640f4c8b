using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using Telerik.FontIcons;

namespace WelreVio.Sis.Academics.Components.Holds
{
    public partial class HoldList : ComponentBase
    {
        private void HandleGridStateChanged(GridStateEventArgs<HoldGridModel> args)
        {
            OnResultsGridStateChangedHandler(args);
        }

        private void HandleSelectedItemsChanged(IEnumerable<HoldGridModel> list)
        {
            OnSelect(list);
        }

        private void HandlePageSizeChanged(int value)
        {
            pageSize = value;
        }

        /// <summary>
        /// Pager with a typed page-number input; the page-size choices come from _gridPageSizes.
        /// </summary>
        private void BuildPagerSettings(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridPagerSettings>(42);
            builder.AddComponentParameter(43, "InputType", PagerInputType.Input);
            builder.AddComponentParameter(44, "PageSizes", _gridPageSizes);
            builder.CloseComponent();
        }

        private void BuildToolbar(RenderTreeBuilder builder)
        {
            // A non-null cts means a load is in flight. The toolbar then shows only the loading
            // notice and the cancel button, and the early return hides add, search, export and
            // refresh until cts is cleared.
            if (cts != null)
            {
                builder.OpenElement(50, "span");
                builder.AddContent(51, _loc["LOADING"].Value);
                // The non-breaking space keeps a gap between the loading text and the spinner,
                // which a plain trailing space in an inline span would not guarantee.
                builder.AddContent(52, " \u00A0");
                builder.CloseElement();
                builder.AddMarkupContent(53, "\n                            ");
                builder.OpenComponent<TelerikLoader>(54);
                builder.CloseComponent();
                builder.AddMarkupContent(55, "\n                            ");
                builder.OpenComponent<TelerikButton>(56);
                builder.AddComponentParameter(57, "OnClick",
                    EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelSearchClick));
                builder.AddAttribute(58, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(59, "<i style=\"cursor: pointer; color: red;\" class=\"fas fa-1x fa-stop-circle\"></i>&nbsp; ");
                    content.AddContent(60, _loc["CANCEL"].Value);
                }));
                builder.CloseComponent();
                return;
            }

            // The add button needs both a writable page and HasAddNewProspect; either one alone
            // hides it.
            if (!isReadonly && HasAddNewProspect)
            {
                builder.OpenComponent<GridCommandButton>(61);
                builder.AddComponentParameter(62, "Icon", (object)FontIcon.Plus);
                builder.AddComponentParameter(63, "OnClick",
                    EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddNewProspectClick));
                builder.AddAttribute(64, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(65, _loc["ADD_NEW"].Value);
                }));
                builder.CloseComponent();
            }

            // The spacer pushes the search box, export and refresh to the far end of the toolbar,
            // after the optional add button.
            builder.AddMarkupContent(66, "<span class=\"k-toolbar-spacer\"></span>");
            builder.OpenComponent<GridSearchBox>(67);
            builder.AddComponentParameter(68, "Fields", (IList<string>)searchFields);
            // Search waits for 1000 ms without typing before it applies, so each keystroke does
            // not trigger a new search.
            builder.AddComponentParameter(69, "DebounceDelay", 1000);
            builder.CloseComponent();
            builder.AddMarkupContent(70, "\n                            ");
            builder.OpenComponent<GridCommandButton>(71);
            // Export stays visible on a read-only page but is disabled, unlike the add button,
            // which is removed.
            builder.AddComponentParameter(72, "Enabled", !isReadonly);
            // "ExcelExport" is the built-in grid command name, so no OnClick handler is attached
            // here.
            builder.AddComponentParameter(73, "Command", "ExcelExport");
            builder.AddAttribute(74, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(75, "i");
                content.AddAttribute(76, "title", _loc["EXPORT_TO_EXCEL"].Value);
                content.AddAttribute(77, "style", "color: green;");
                content.AddAttribute(78, "class", "far fa-file-excel");
                content.CloseElement();
            }));
            builder.CloseComponent();
            // Refresh has no text, only the icon, so the Title is its only readable label.
            builder.OpenComponent<GridCommandButton>(79);
            builder.AddComponentParameter(80, "Title", _loc["REFRESH"].Value);
            builder.AddComponentParameter(81, "OnClick",
                EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            builder.AddAttribute(82, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(83, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
            }));
            builder.CloseComponent();
        }
    }
}
