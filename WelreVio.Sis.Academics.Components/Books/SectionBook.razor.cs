/*
 * Renders one bordered card for a book assigned to a course section, with a one-column Telerik
 * form bound to the Model parameter and a combo box for choosing the book. The book list is loaded
 * once when the component initializes, and picking a book writes its Id and Name into Model. The
 * trash icon raises OnRemove with this card's Index so the parent can drop it. The parent can call
 * IsValid, which validates through the captured form reference.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Linq.Expressions;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Academics.Components.Books;

public class SectionBook : ComponentBase
{
    [Inject]
    IBooksService _bookService { get; set; }
    [Inject]
    IHttpClientFactory _httpClientFactory { get; set; }

    /// <summary>
    /// HandleBookChange changes this object in place, so a parent that passes its own instance sees
    /// the chosen BookId and Name without a callback.
    /// </summary>
    [Parameter]
    public TermCourseSectionBookModel Model { get; set; } = new TermCourseSectionBookModel();
    TelerikForm _form { get; set; } = new TelerikForm();

    [Parameter]
    public EventCallback<int> OnRemove { get; set; }

    /// <summary>
    /// Set by the parent and handed back through OnRemove so the parent knows which card asked to
    /// be removed.
    /// </summary>
    [Parameter]
    public int Index { get; set; }

    /// <summary>
    /// Empty until OnInitializedAsync finishes, so the combo box has no options until then.
    /// </summary>
    private IEnumerable<BookListModel> _booksData = new List<BookListModel>();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pb-4");
        builder.AddAttribute(2, "style", "border: 1px solid gray; border-radius: 5px; padding: 1.2rem;");

        builder.OpenComponent<TelerikForm>(3);
        builder.AddComponentParameter(4, "Model", Model);
        builder.AddComponentParameter(5, "Columns", 1);
        builder.AddComponentParameter(6, "ColumnSpacing", "20px");
        builder.AddAttribute(7, "FormValidation", (RenderFragment)(validation =>
        {
            validation.OpenComponent<DataAnnotationsValidator>(8);
            validation.CloseComponent();
        }));
        builder.AddAttribute(9, "FormItems", (RenderFragment)(items =>
        {
            items.OpenElement(10, "div");
            items.AddAttribute(11, "style", "float: right;");
            items.OpenElement(12, "span");
            items.AddAttribute(13, "title", "remove");
            items.AddAttribute(14, "style", "float: right; cursor: pointer;");
            // Blazor calls HandleRemoveClick when the icon is clicked, and that in turn raises
            // OnRemove.
            items.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleRemoveClick));
            items.AddAttribute(16, "class", "far fa-trash");
            items.CloseElement();
            items.CloseElement();
            items.AddMarkupContent(17, "\n                ");

            items.OpenComponent<FormItem>(18);
            items.AddComponentParameter(19, "Field", "BookId");
            items.AddAttribute(20, "Template", (RenderFragment)(template =>
            {
                template.AddMarkupContent(21, "<label for=\"bookId\" class=\"k-label k-form-label\">Book*:</label>\n                        ");

                // The combo box shows each book's Name and stores its Id; ValueExpression ties its
                // validation state and the message below to Model.BookId.
                template.OpenComponent<TelerikComboBox<BookListModel, int>>(22);
                template.AddComponentParameter(23, "Id", "bookId");
                template.AddComponentParameter(24, "Width", "100%");
                template.AddComponentParameter(25, "Data", _booksData);
                template.AddComponentParameter(26, "TextField", "Name");
                template.AddComponentParameter(27, "ValueField", "Id");
                template.AddComponentParameter(28, "Value", Model.BookId);
                template.AddComponentParameter(29, "ValueExpression", (Expression<Func<int>>)(() => Model.BookId));
                // Changes go through HandleBookChange instead of plain two-way binding so that the
                // book's name is copied along with its Id.
                template.AddComponentParameter(30, "ValueChanged", EventCallback.Factory.Create<int>(this, v => HandleBookChange(v)));
                template.CloseComponent();
                template.AddMarkupContent(31, "\n                        ");

                template.OpenComponent<ValidationMessage<int>>(32);
                template.AddAttribute(33, "class", "k-form-error k-invalid-msg");
                template.AddComponentParameter(34, "For", (Expression<Func<int>>)(() => Model.BookId));
                template.CloseComponent();
            }));
            items.CloseComponent();
        }));
        // An empty fragment takes the place of Telerik's default submit button, so this form is
        // checked only through IsValid.
        builder.AddAttribute(35, "FormButtons", (RenderFragment)(buttons => { }));
        builder.AddComponentReferenceCapture(36, form => _form = (TelerikForm)form);
        builder.CloseComponent();

        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // Loaded once per component instance; a later change to Model does not reload the list.
        _booksData = await _bookService.GetListAsync(true, null);
    }

    /// <summary>
    /// Picking the book with Id 5 sets BookId to 5 and copies that book's Name; a value with no
    /// match in _booksData still sets BookId, but Name keeps its previous value.
    /// </summary>
    private void HandleBookChange(int value)
    {
        Model.BookId = value;
        var selectedData = _booksData.FirstOrDefault(w => w.Id == value);

        if (selectedData != null)
        {
            Model.Name = selectedData.Name;
        }
    }

    private async Task HandleRemoveClick()
    {
        await OnRemove.InvokeAsync(Index);
    }

    /// <summary>
    /// Validates the form captured during rendering against Model's data annotations.
    /// </summary>
    public bool IsValid()
    {
        return _form.IsValid();
    }
}
