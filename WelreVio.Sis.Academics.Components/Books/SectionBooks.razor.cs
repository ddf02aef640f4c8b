/*
 * Shows a course section's books in an inline-editing Telerik grid, built by hand with a
 * RenderTreeBuilder, and applies the grid's add, edit and delete commands straight to the parent's
 * Model collection. On initialization it loads the book catalogue from the books service and keeps
 * a filtered copy. That copy supplies the names shown in the grid, the choices in the edit-mode
 * picker and the prices applied on save. Property changes on Model items are gathered into
 * DirtyFields, which is pushed back to the parent through DirtyFieldsChanged. The cascading
 * isReadonly flag removes the Add button and the command column, which leaves viewing and Excel
 * export.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Common;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.Academics.Components.Books
{
    public class SectionBooks : ComponentBase
    {
        [Inject] IBooksService _service { get; set; }
        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] IHttpClientFactory _httpClientFactory { get; set; }

        /// <summary>
        /// Shared with the parent: the handlers add to, remove from and update this same
        /// collection, so the parent sees changes without a separate callback.
        /// </summary>
        [Parameter] public ICollection<TermCourseSectionBookModel> Model { get; set; } = new List<TermCourseSectionBookModel>();
        /// <summary>
        /// Must be non-null by the time any Model item raises PropertyChanged, because the handler
        /// reads and appends to it directly.
        /// </summary>
        [Parameter] public List<string> DirtyFields { get; set; }
        [Parameter] public EventCallback<List<string>> DirtyFieldsChanged { get; set; }

        [CascadingParameter] bool isReadonly { get; set; }

        ICollection<BookListModel> _booksData { get; set; } = new List<BookListModel>();

        /// <summary>
        /// Read only by IsValid, where a null or empty dictionary counts as valid.
        /// </summary>
        Dictionary<string, SectionBook> _bookForms = new();
        /// <summary>
        /// Supplies temporary Ids for rows added through the grid: the first added row gets -100,
        /// the next -99, and so on.
        /// </summary>
        private int _nextBookId = -100;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<TermCourseSectionBookModel>>(0);
            // A fresh List copy is passed on every render, and the add and remove handlers rely on
            // this for the redraw; the copy holds the same item objects as Model.
            builder.AddAttribute(1, "Data", Model.ToList());
            builder.AddAttribute(2, "SelectionMode", GridSelectionMode.Single);
            builder.AddAttribute(3, "EditMode", GridEditMode.Inline);
            builder.AddAttribute(4, "Pageable", false);
            builder.AddAttribute(5, "Sortable", false);
            builder.AddAttribute(6, "Groupable", false);
            builder.AddAttribute(7, "Resizable", true);
            builder.AddAttribute(8, "OnDelete", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRemoveBook));
            builder.AddAttribute(9, "OnCreate", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddBookClick));
            builder.AddAttribute(10, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, UpdateBookItem));
            builder.AddAttribute(11, "GridExport", (RenderFragment)BuildExport);
            builder.AddAttribute(15, "GridToolBarTemplate", (RenderFragment)BuildToolBar);
            builder.AddAttribute(29, "GridColumns", (RenderFragment)BuildColumns);
            builder.CloseComponent();
        }

        private void BuildExport(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridExcelExport>(12);
            builder.AddAttribute(13, "FileName", "books-export");
            builder.AddAttribute(14, "AllPages", true);
            builder.CloseComponent();
        }

        private void BuildToolBar(RenderTreeBuilder builder)
        {
            if (!isReadonly)
            {
                builder.OpenComponent<GridCommandButton>(16);
                builder.AddAttribute(17, "Command", "Add");
                builder.AddAttribute(18, "Icon", (object)FontIcon.Plus);
                builder.AddAttribute(19, "ChildContent", (RenderFragment)(content => content.AddContent(20, (string)_loc["ADD"])));
                builder.CloseComponent();
            }

            builder.AddMarkupContent(21, "<span class=\"k-toolbar-spacer\"></span>\n        ");

            builder.OpenComponent<GridCommandButton>(22);
            builder.AddAttribute(23, "Command", "ExcelExport");
            builder.AddAttribute(24, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(25, "i");
                content.AddAttribute(26, "title", (string)_loc["EXPORT_TO_EXCEL"]);
                content.AddAttribute(27, "style", "color: green;");
                content.AddAttribute(28, "class", "far fa-file-excel");
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        private void BuildColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(30);
            builder.AddAttribute(31, "Field", "Name");
            builder.AddAttribute(32, "Title", (string)_loc["NAME"]);
            builder.AddAttribute(33, "Template", (RenderFragment<object>)(context => content =>
            {
                var item = context as TermCourseSectionBookModel;
                // A row whose BookId is not in the filtered catalogue renders an empty span,
                // because book is null there.
                var book = _booksData.FirstOrDefault(x => x.Id == item.BookId);
                content.OpenElement(34, "span");
                content.AddContent(35, book?.Name);
                content.CloseElement();
            }));
            builder.AddAttribute(36, "EditorTemplate", (RenderFragment<object>)(context => content =>
            {
                var item = context as TermCourseSectionBookModel;
                content.OpenComponent<TelerikComboBox<BookListModel, int>>(37);
                content.AddAttribute(38, "Data", _booksData);
                content.AddAttribute(39, "Placeholder", (string)_loc["SELECT_A_BOOK"]);
                content.AddAttribute(40, "Width", "100%");
                content.AddAttribute(41, "TextField", "Name");
                content.AddAttribute(42, "ValueField", "Id");
                content.AddAttribute(43, "Value", item.BookId);
                // The chosen Id is written into the item the grid is editing, which UpdateBookItem
                // later receives as args.Item.
                content.AddAttribute(44, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { item.BookId = value; }));
                content.AddAttribute(45, "ValueExpression", (Expression<Func<int>>)(() => item.BookId));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(47);
            builder.AddAttribute(48, "Editable", true);
            builder.AddAttribute(49, "Field", "AddToRegistrationBilling");
            builder.AddAttribute(50, "Title", (string)_loc["ADD_TO_REG_BILL"]);
            builder.CloseComponent();

            // Price cannot be edited in the grid; UpdateBookItem refills it from the catalogue on
            // save.
            builder.OpenComponent<GridColumn>(52);
            builder.AddAttribute(53, "Editable", false);
            builder.AddAttribute(54, "Field", "Price");
            builder.AddAttribute(55, "Title", (string)_loc["PRICE"]);
            builder.AddAttribute(56, "Template", (RenderFragment<object>)(context => content =>
            {
                var item = context as TermCourseSectionBookModel;
                content.OpenElement(57, "span");
                // Formatted as currency in the current culture, so 12.5 shows as $12.50 under
                // en-US.
                content.AddContent(58, item.Price.ToString("C"));
                content.CloseElement();
            }));
            builder.CloseComponent();

            // In read-only mode the whole command column is left out, so rows cannot be edited or
            // deleted.
            if (!isReadonly)
            {
                builder.OpenComponent<GridCommandColumn>(59);
                builder.AddAttribute(60, "ChildContent", (RenderFragment<object>)(context => BuildCommandButtons));
                builder.CloseComponent();
            }
        }

        private void BuildCommandButtons(RenderTreeBuilder builder)
        {
            // Each button uses six sequence numbers from its start value (start to start+5), so
            // the starts 61, 68, 74 and 80 do not overlap. Save and Cancel are the buttons flagged
            // ShowInEdit.
            AddCommandButton(builder, 61, "Save", FontIcon.Save, true, "UPDATE");
            AddCommandButton(builder, 68, "Edit", FontIcon.Pencil, false, "EDIT");
            AddCommandButton(builder, 74, "Delete", FontIcon.Trash, false, "DELETE");
            AddCommandButton(builder, 80, "Cancel", FontIcon.Cancel, true, "CANCEL");
        }

        private void AddCommandButton(RenderTreeBuilder builder, int sequence, string command, FontIcon icon, bool showInEdit, string textKey)
        {
            builder.OpenComponent<GridCommandButton>(sequence);
            builder.AddAttribute(sequence + 1, "Command", command);
            builder.AddAttribute(sequence + 2, "Icon", (object)icon);
            if (showInEdit)
            {
                // When showInEdit is false, this attribute and its sequence number are skipped and
                // the grid's default applies.
                builder.AddAttribute(sequence + 3, "ShowInEdit", true);
            }
            builder.AddAttribute(sequence + 4, "ChildContent", (RenderFragment)(content => content.AddContent(sequence + 5, (string)_loc[textKey])));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            var books = await _service.GetListAsync();
            // only show active books and inactive books that are already in the model
            _booksData = books.Where(w => w.IsActive || Model.Any(i => i.BookId == w.Id)).ToList();

            foreach (var item in Model)
            {
                // Only items in Model at this point get the handler; rows added later through the
                // grid are not subscribed.
                item.PropertyChanged += async (s, e) =>
                {
                    // Each property name is recorded once, however often it changes.
                    if (!DirtyFields.Contains(e.PropertyName))
                    {
                        DirtyFields.Add(e.PropertyName);
                    }
                    // The parent is notified on every change, even when the name was already in
                    // the list.
                    await DirtyFieldsChanged.InvokeAsync(DirtyFields);
                    StateHasChanged();
                };
            }
            StateHasChanged();
        }

        private void HandleAddBookClick(GridCommandEventArgs args)
        {
            // Takes the current counter value before incrementing, so the first row added in this
            // component's life gets -100 and the counter moves to -99.
            int newId = _nextBookId;
            _nextBookId++;

            var item = args.Item as TermCourseSectionBookModel;
            item.Id = newId;

            // The grid's new item is added as it is, with the BookId and AddToRegistrationBilling
            // set in the editor. Its Price is not filled in here.
            Model.Add(item);

            // force re-draw
            // The grid is given a new list instance on every render, so it sees a changed Data
            // reference and redraws with the added row while Model stays the parent's collection.
        }

        public bool IsValid()
        {
            if (_bookForms == null) return true;
            foreach (var bookForm in _bookForms)
            {
                // Stops at the first form that reports invalid; later forms are not checked.
                if (!bookForm.Value.IsValid())
                {
                    return false;
                }
            }

            return true;
        }

        private void HandleRemoveBook(GridCommandEventArgs args)
        {
            // remove the item/row from the model
            var item = (TermCourseSectionBookModel)args.Item;
            // The match is by BookId, not by row Id, so when two rows share a book, the first such
            // row in Model is removed.
            var section = Model.FirstOrDefault(w => w.BookId == item.BookId);
            Model.Remove(section);

            // force re-draw
            // As when adding, the grid gets a new list instance on render so it redraws without
            // the removed row.
        }

        private void UpdateBookItem(GridCommandEventArgs args)
        {
            var item = args.Item as TermCourseSectionBookModel;

            // The match is by row Id, so rows with temporary negative Ids from HandleAddBookClick
            // are found as well.
            var bookitem = Model.FirstOrDefault(w => w.Id == item.Id);
            var book = _booksData.FirstOrDefault(w => w.Id == item.BookId);

            // If no Model row has this Id, the edit is discarded without error.
            if (bookitem != null)
            {
                bookitem.BookId = item.BookId;
                bookitem.AddToRegistrationBilling = item.AddToRegistrationBilling;
                // The price always comes from the catalogue, not from the grid, and falls back to
                // 0.00 when the chosen BookId is not in the filtered list.
                bookitem.Price = book?.Price ?? 0.00M;
            }
        }
    }
}
