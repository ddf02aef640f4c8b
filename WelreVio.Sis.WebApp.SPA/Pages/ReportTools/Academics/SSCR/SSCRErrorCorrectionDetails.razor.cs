/*
 * Renders one error-correction record as a grid of its errors (code, field name and message),
 * followed by a detail editor picked by the runtime type of the record's new-data model. When that
 * editor raises OnDataUpdated, HandleUpdateData puts the edited model back on the record and sends
 * the record and id to the service's put call. It then shows a localized success or error notice
 * built from the response message, invokes the parent's grid callback and re-renders. Both the
 * grid and the editor read id and _entity, so these parameters need values before the first
 * render.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SSCR
{
    public class SSCRErrorCorrectionDetails : ComponentBase
    {
        /// <summary>
        /// Passed to whichever detail editor is shown, and used as the key for the update call.
        /// </summary>
        [Parameter] public int id { get; set; }
        [CascadingParameter] private bool isReadonly { get; set; }
        [CascadingParameter] public NotificationComponent? notifier { get; set; }

        [Inject] private IStringLocalizer<WebApp.Shared.SharedResourceStrings>? _loc { get; set; }
        [Inject] private ISSCRProcessesService? _service { get; set; }
        /// <summary>
        /// Supplies the grid's error list and the NewDataModel that selects the editor;
        /// HandleUpdateData replaces NewDataModel on this same instance.
        /// </summary>
        [Parameter] public SSCRErrorCorrectionModel? _entity { get; set; }
        /// <summary>
        /// Invoked after every save attempt, whether it succeeded or failed, with the updated
        /// record.
        /// </summary>
        [Parameter] public EventCallback<SSCRErrorCorrectionModel> UpdateSSCRErrorCorrectionGrid { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so Blazor's diffing can match frames between
            // renders; they must stay unique within the method, but gaps such as 9 to 11 are fine.
            builder.OpenComponent<TelerikGrid<SSCRErrorCodeModel>>(0);
            builder.AddComponentParameter(1, "Class", "mb-2");
            builder.AddComponentParameter(2, "Data", _entity.ListOfErrorsModel);
            builder.AddComponentParameter(3, "Pageable", false);
            builder.AddComponentParameter(4, "PageSize", 5);
            builder.AddComponentParameter(5, "GridColumns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridColumn>(6);
                columns.AddComponentParameter(7, "Width", "20px");
                columns.AddComponentParameter(8, "Field", "Code");
                columns.AddComponentParameter(9, "Title", _loc["CODE"].Value);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(11);
                columns.AddComponentParameter(12, "Width", "100px");
                columns.AddComponentParameter(13, "Field", "FieldName");
                columns.AddComponentParameter(14, "Title", _loc["FIELD_NAME"].Value);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(16);
                columns.AddComponentParameter(17, "Width", "200px");
                columns.AddComponentParameter(18, "Field", "ErrorMessage");
                columns.AddComponentParameter(19, "Title", _loc["ERROR_MESSAGE"].Value);
                columns.CloseComponent();
            }));
            builder.CloseComponent();

            // Each check tests NewDataModel's runtime type: an SSCR001Model gets SSCR001Details,
            // and a model of none of the four types leaves only the grid. Every editor is wired to
            // the same HandleUpdateData.
            if (_entity.NewDataModel is SSCR001Model model001)
            {
                builder.OpenComponent<SSCR001Details>(20);
                builder.AddComponentParameter(21, "id", id);
                builder.AddComponentParameter(22, "_entity", model001);
                builder.AddComponentParameter(23, "OnDataUpdated", EventCallback.Factory.Create<SSCRModel>(this, HandleUpdateData));
                builder.CloseComponent();
            }

            if (_entity.NewDataModel is SSCR002Model model002)
            {
                builder.OpenComponent<SSCR002Details>(24);
                builder.AddComponentParameter(25, "id", id);
                builder.AddComponentParameter(26, "_entity", model002);
                builder.AddComponentParameter(27, "OnDataUpdated", EventCallback.Factory.Create<SSCRModel>(this, HandleUpdateData));
                builder.CloseComponent();
            }

            if (_entity.NewDataModel is SSCR003Model model003)
            {
                builder.OpenComponent<SSCR003Details>(28);
                builder.AddComponentParameter(29, "id", id);
                builder.AddComponentParameter(30, "_entity", model003);
                builder.AddComponentParameter(31, "OnDataUpdated", EventCallback.Factory.Create<SSCRModel>(this, HandleUpdateData));
                builder.CloseComponent();
            }

            if (_entity.NewDataModel is SSCR004Model model004)
            {
                builder.OpenComponent<SSCR004Details>(32);
                builder.AddComponentParameter(33, "id", id);
                builder.AddComponentParameter(34, "_entity", model004);
                builder.AddComponentParameter(35, "OnDataUpdated", EventCallback.Factory.Create<SSCRModel>(this, HandleUpdateData));
                builder.CloseComponent();
            }
        }

        public async Task HandleUpdateData(SSCRModel newData)
        {
            // The editor's model replaces NewDataModel before the save, so the service gets the
            // edits together with the rest of the record.
            _entity.NewDataModel = newData;
            var response = await _service.PutSSCRErrorCorrectionAsync(id, _entity);
            // The body is read before the status check, so the server's message can be used in
            // either branch; with no result, the error branch falls back to the "Failed to update"
            // key.
            var result = await response.Content.ReadFromJsonOrDefaultAsync<GenericCommandResponse>();

            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc[result?.Message ?? ""]);
            }
            else
            {
                notifier.ShowError(_loc[result?.Message ?? "Failed to update"]);
            }

            // The parent is notified regardless of outcome; StateHasChanged then re-renders this
            // component with the new model.
            await UpdateSSCRErrorCorrectionGrid.InvokeAsync(_entity);
            StateHasChanged();
        }

    }
}
