/*
 * Edits a single book and saves it through the books service. When id is 0 the form starts with a
 * blank model; any other id loads that book each time parameters are set. The render tree builds a
 * two-column Telerik form bound to that model and checked by data-annotation validation. A valid
 * submit calls SaveItem, which updates the book when the model's Id is positive and adds it
 * otherwise, then either navigates up one level or shows the response body through the cascaded
 * notifier. The cascaded isReadonly flag disables the inputs, is passed to the button component,
 * and adds a separate Close button.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Net;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Web.Shared.Framework;
using Telerik.FontIcons;

namespace WelreVio.Sis.Academics.Components.Books;

public class BookDetails : ComponentBase
{
    /// <summary>
    /// The key of the book to edit, where 0 means a new book; OnParametersSetAsync reads it to
    /// decide between a blank model and a fetch.
    /// </summary>
    [Parameter]
    public int id { get; set; }

    [Parameter]
    public EventCallback OnFormClosing { get; set; }
    
    /// <summary>
    /// Supplied by an ancestor; it drives both fieldsets' disabled state, is passed to
    /// FormButtonsComponent, and decides whether the Close button under the form is rendered.
    /// </summary>
    [CascadingParameter]
    private bool isReadonly { get; set; }
    /// <summary>
    /// Used only when a save fails, so an ancestor must cascade it for the error to be shown.
    /// </summary>
    [CascadingParameter]
    public NotificationComponent notifier { get; set; }
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    
    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }

    [Inject]
    private IBooksService _service { get; set; }
    [Inject]
    private NavigationManager _navigationManager { get; set; }

    /// <summary>
    /// The form's model, replaced as a whole when parameters are set and when the active switch
    /// reports a changed item; the form edits this instance in place.
    /// </summary>
    private BookEditModel _entity =  new BookEditModel();
    TelerikForm _form { get; set; } = new TelerikForm();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The sequence numbers are fixed constants that Blazor's diffing matches between renders,
        // so each must stay unique and tied to its position in the code rather than computed.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.AddAttribute(2, "style", "height: calc(100vh - 6rem); overflow-y: scroll; scroll-behavior: auto;");
        builder.OpenElement(3, "fieldset");
        // With a bool value Blazor writes the disabled attribute when true and leaves it out when
        // false, so every control inside the fieldset follows isReadonly.
        builder.AddAttribute(4, "disabled", isReadonly);

        builder.OpenComponent<TelerikForm>(5);
        builder.AddComponentParameter(6, "Model", _entity);
        builder.AddComponentParameter(7, "Columns", 2);
        builder.AddComponentParameter(8, "ColumnSpacing", "20px");
        // Fires only after the DataAnnotationsValidator finds the model valid, so SaveItem never
        // sees a model that fails its annotations.
        builder.AddComponentParameter(9, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
        builder.AddAttribute(10, "FormValidation", (RenderFragment)(validation =>
        {
            validation.OpenComponent<DataAnnotationsValidator>(11);
            validation.CloseComponent();
            validation.AddMarkupContent(12, "\n                ");
            validation.OpenComponent<TelerikValidationSummary>(13);
            validation.CloseComponent();
        }));
        // Each FormItem names its BookEditModel property as a string, so renaming a property on
        // the model means changing the matching Field value here.
        builder.AddAttribute(14, "FormItems", (RenderFragment)(items =>
        {
            items.OpenElement(15, "fieldset");
            items.AddAttribute(16, "disabled", isReadonly);
            items.OpenComponent<FormGroup>(17);
            items.AddComponentParameter(18, "LabelText", $"{_loc["BOOKS_AND_MATERIALS"]}");
            items.AddAttribute(19, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(20);
                group.AddComponentParameter(21, "Field", "Name");
                group.AddComponentParameter(22, "LabelText", _loc["NAME"].Value);
                group.CloseComponent();
                group.AddMarkupContent(23, "\n                        ");

                group.OpenComponent<FormItem>(24);
                group.AddComponentParameter(25, "Field", "Code");
                group.AddComponentParameter(26, "LabelText", _loc["CODE"].Value);
                group.CloseComponent();
                group.AddMarkupContent(27, "\n                        ");

                group.OpenComponent<FormItem>(28);
                group.AddComponentParameter(29, "Field", "Description");
                group.AddComponentParameter(30, "LabelText", _loc["DESCRIPTION"].Value);
                group.CloseComponent();
                group.AddMarkupContent(31, "\n                        ");

                group.OpenComponent<FormItem>(32);
                group.AddComponentParameter(33, "Field", "Price");
                group.AddComponentParameter(34, "LabelText", _loc["PRICE"].Value);
                group.CloseComponent();
                group.AddMarkupContent(35, "\n                        ");

                group.OpenComponent<FormItem>(36);
                group.AddComponentParameter(37, "Field", "SKU");
                group.AddComponentParameter(38, "LabelText", _loc["SKU"].Value);
                group.CloseComponent();
                group.AddMarkupContent(39, "\n                        ");

                group.OpenComponent<FormItem>(40);
                group.AddComponentParameter(41, "Field", "ProductNumber");
                group.AddComponentParameter(42, "LabelText", _loc["PRODUCT_NUMBER"].Value);
                group.CloseComponent();
                group.AddMarkupContent(43, "\n                        ");

                group.OpenComponent<FormItem>(44);
                group.AddComponentParameter(45, "Field", "IsActive");
                group.AddComponentParameter(46, "LabelText", _loc["ENABLED"].Value);
                // The Template replaces the default editor for IsActive with a label and the
                // shared active switch.
                group.AddAttribute(47, "Template", (RenderFragment)(template =>
                {
                    template.OpenElement(48, "label");
                    template.AddContent(49, _loc["IS_THIS_ITEM_ACTIVE"].Value);
                    template.CloseElement();
                    template.AddMarkupContent(50, "\n                                ");
                    template.OpenComponent<ActiveItemSwitch<BookEditModel>>(51);
                    template.AddComponentParameter(52, "Item", _entity);
                    // The switch hands back an item and this callback makes it the form's model,
                    // so later edits and the save act on that returned instance.
                    template.AddComponentParameter(53, "ItemChanged", EventCallback.Factory.Create<BookEditModel>(this, value =>
                    {
                        _entity = value;
                    }));
                    template.CloseComponent();
                }));
                group.CloseComponent();
            }));
            items.CloseComponent();
            items.CloseElement();
        }));
        builder.AddAttribute(54, "FormButtons", (RenderFragment)(buttons =>
        {
            buttons.OpenComponent<FormButtonsComponent>(55);
            buttons.AddComponentParameter(56, "isReadonly", isReadonly);
            buttons.AddComponentParameter(57, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            buttons.CloseComponent();
        }));
        // Stores the rendered form instance in _form, replacing the placeholder created with the
        // field.
        builder.AddComponentReferenceCapture(58, form => _form = (TelerikForm)form);
        builder.CloseComponent();
        builder.CloseElement();

        // Rendered after the form only when read-only; ButtonType.Button keeps it from submitting
        // the form, and it leaves through OnClear like Cancel does.
        if (isReadonly)
        {
            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "class", "pt-2");
            builder.OpenComponent<TelerikButton>(61);
            builder.AddComponentParameter(62, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(63, "Icon", FontIcon.Cancel);
            builder.AddComponentParameter(64, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            builder.AddAttribute(65, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(66, _loc["CLOSE"].Value);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Shared by Cancel and Close; it leaves without saving, so any unsaved edits are dropped.
    /// </summary>
    private void OnClear()
    {
        // Navigate to the parent URL
        _navigationManager.NavigateUpOneLevel();
    }

    /// <summary>
    /// Runs each time parameters are set, so a new id swaps the model; for a non-zero id the book
    /// is fetched again and replaces whatever was being edited.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        if(this.id == 0)
        {
            _entity = new BookEditModel();
        }
        else
        {
            _entity = await _service.GetAsync(this.id);
        }
    }

    private async Task SaveItem()
    {
        HttpResponseMessage response;
        // A positive Id means the book already exists and is updated; any other Id sends it to
        // AddAsync as a new book.
        if (_entity.Id > 0)
        {
            response = await _service.UpdateAsync(_entity);
        }
        else
        {
            response = await _service.AddAsync(_entity);
        }

        // Only 200 or 201 leaves the page; any other status keeps the user on the form with their
        // edits intact and shows the response body as the error detail.
        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
        {
            _navigationManager.NavigateUpOneLevel();
        }
        else
        {
            notifier.ShowError(_loc["SAVE_FAILED"], await response.Content.ReadAsStringAsync());
        }
    }
}
