using WelreVio.Sis.Academics.Components.Services;
using WelreVio.Sis.EntityModels.Academics;
using WelreVio.Sis.EntityModels.Contacts;
using WelreVio.Sis.ODin;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Web.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;

namespace WelreVio.Sis.Academics.Components.Registration
{
    public partial class CourseRegistrationProcess
    {
        /// <summary>
        /// Export file name shared by both roster grids, so exports from either grid are saved
        /// under the same name.
        /// </summary>
        private const string RosterExportFileName = "studentfirst-coursesection-roster-export";
        /// <summary>
        /// Milliseconds the search box waits after the last keystroke before it filters, so typing
        /// a word filters once instead of on every key.
        /// </summary>
        private const int SearchDebounceDelay = 200;

        // Toolbar of the first section roster grid: Excel export button and search box.
        private static readonly RenderFragment SectionRosterToolbar = builder =>
        {
            // The spacer takes up the free toolbar width, which pushes the export button and
            // search box to the right-hand end.
            builder.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>");
            builder.OpenComponent<GridCommandButton>(1);
            builder.AddComponentParameter(2, "Command", "ExcelExport");
            // ChildContent replaces the button's content with a green Excel icon and no text
            // label.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(4, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>");
            }));
            builder.CloseComponent();
            builder.OpenComponent<GridSearchBox>(5);
            builder.AddComponentParameter(6, "DebounceDelay", SearchDebounceDelay);
            builder.CloseComponent();
        };

        // Excel export settings of the first section roster grid.
        private static readonly RenderFragment SectionRosterExcelExport = builder =>
        {
            builder.OpenComponent<GridExcelExport>(0);
            builder.AddComponentParameter(1, "FileName", RosterExportFileName);
            // AllPages exports every row the grid holds rather than only the page on screen.
            builder.AddComponentParameter(2, "AllPages", true);
            builder.CloseComponent();
        };

        // Toolbar of the second section roster grid: Excel export button and search box.
        private static readonly RenderFragment SecondSectionRosterToolbar = builder =>
        {
            // This builder repeats the first toolbar exactly, so a change to one toolbar has to be
            // made to the other as well.
            builder.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>");
            builder.OpenComponent<GridCommandButton>(1);
            builder.AddComponentParameter(2, "Command", "ExcelExport");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(4, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>");
            }));
            builder.CloseComponent();
            builder.OpenComponent<GridSearchBox>(5);
            builder.AddComponentParameter(6, "DebounceDelay", SearchDebounceDelay);
            builder.CloseComponent();
        };

        // Excel export settings of the second section roster grid.
        private static readonly RenderFragment SecondSectionRosterExcelExport = builder =>
        {
            // This builder matches the first export settings, so both grids export all pages under
            // one shared file name.
            builder.OpenComponent<GridExcelExport>(0);
            builder.AddComponentParameter(1, "FileName", RosterExportFileName);
            builder.AddComponentParameter(2, "AllPages", true);
            builder.CloseComponent();
        };
    }
}
