/*
 * Shows the signed-in user's incoming messages in a sortable, single-selection Telerik grid inside
 * a card. On initialization the user's profile is loaded, and its Id selects the incoming requests
 * fetched from the people service. Paging turns on only when that list is longer than the page
 * size. The sender column is a link-style button that opens the sender's student message page, the
 * date renders through the local date-time helper, and the text is HTML-decoded before display.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages;

using Shared = WelreVio.Sis.WebApp.Shared;

[Route("/messages")]
public class MessageCenter : ComponentBase
{
    /// <summary>
    /// Starts as an empty list, so the grid has data to bind when it renders before
    /// OnInitializedAsync finishes loading.
    /// </summary>
    private List<Shared.Models.Communication.MessageModel> Data { get; set; } = new List<Shared.Models.Communication.MessageModel>();
    private int pagesize { get; set; } = 15;
    /// <summary>
    /// Set once after loading and never reset, so the pager shows only when the initial list
    /// exceeds pagesize.
    /// </summary>
    private bool pageable { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikCard>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(2);
            card.AddAttribute(3, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(4, "span");
                header.AddAttribute(5, "class", "h5");
                header.AddContent(6, (string)_loc["MESSAGES"]);
                header.CloseElement();
            }));
            card.CloseComponent();

            card.OpenComponent<CardBody>(7);
            card.AddAttribute(8, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenComponent<TelerikGrid<MessageModel>>(9);
                body.AddAttribute(10, "Data", Data);
                body.AddAttribute(11, "Sortable", true);
                body.AddAttribute(12, "Resizable", true);
                body.AddAttribute(13, "PageSize", pagesize);
                body.AddAttribute(14, "Pageable", pageable);
                body.AddAttribute(15, "Navigable", true);
                body.AddAttribute(16, "SelectionMode", GridSelectionMode.Single);
                body.AddAttribute(17, "GridColumns", (RenderFragment)(columns =>
                {
                    // Each template receives the row as object and casts it to MessageModel. Its
                    // cell builder is a separate fragment, so its sequence numbers restart at 0.
                    AddColumn(columns, 18, "SenderName", (string)_loc["FROM"], context => cell =>
                    {
                        var item = context as MessageModel;
                        cell.OpenElement(0, "button");
                        cell.AddAttribute(1, "class", "btn btn-link");
                        // The lambda captures this row's item, so each button navigates for the
                        // sender shown in its own row.
                        cell.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleItemLinkClick(item)));
                        cell.OpenElement(3, "span");
                        cell.AddContent(4, item.SenderName);
                        cell.CloseElement();
                        cell.CloseElement();
                    });
                    AddColumn(columns, 19, "DateAdded", (string)_loc["DATE_TIME"], context => cell =>
                    {
                        var item = context as MessageModel;
                        cell.OpenElement(0, "span");
                        cell.AddContent(1, item.DateAdded.ToLocalDateTimeString());
                        cell.CloseElement();
                    });
                    AddColumn(columns, 20, "Text", (string)_loc["MESSAGE"], context => cell =>
                    {
                        var item = context as MessageModel;
                        cell.OpenElement(0, "span");
                        // The stored text is HTML-decoded for display. AddContent encodes it
                        // again, so entities like "&amp;" show as "&" and the text is not rendered
                        // as markup.
                        cell.AddContent(1, HttpUtility.HtmlDecode(item.Text));
                        cell.CloseElement();
                    });
                }));
                body.CloseComponent();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private static void AddColumn(RenderTreeBuilder builder, int sequence, string field, string title, RenderFragment<object> template)
    {
        // The region gives each column its own sequence space, so the fixed inner numbers 0 to 3
        // do not clash across the three calls.
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridColumn>(0);
        builder.AddAttribute(1, "Field", field);
        builder.AddAttribute(2, "Title", title);
        builder.AddAttribute(3, "Template", template);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    protected override async Task OnInitializedAsync()
    {
        // The profile is fetched first because its Id selects the messages to load.
        var profile = (await _userProfileService.GetProfileAsync());
        Data = await _personService.GetIncomingWebRequestsAsync(profile.Id);

        // With 20 messages and a pagesize of 15 the pager is shown; with exactly 15 it is not.
        pageable = Data.Count > pagesize;
    }

    private void HandleItemLinkClick(Shared.Models.Communication.MessageModel item)
    {
        // The sender's entity id forms the route; an id of 42 navigates to
        // "/students/42/messages".
        _navigationManager.NavigateTo($"/students/{item.SenderEntityId}/messages");
    }

    [Inject] private NavigationManager _navigationManager { get; set; }

    [Inject] private IPeopleService _personService { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject] private IUserProfileService _userProfileService { get; set; }
}
