/*
 * Edits one course in a hand-built Blazor render tree: its definition, hour ranges, requirements,
 * description, learning objectives, attributes, prerequisites, linked and child courses, books,
 * billing and enabled state. OnInitializedAsync loads the lookup lists and then either a blank
 * model or the stored course. From then on, the editors, grids and list view read and write that
 * single _entity, plus a separate objectiveData list. Grid handlers add rows with temporary
 * negative ids, copy edits back by id, and remove rows, swapping in a new list instance each time.
 * On a valid submit, SaveItem writes the objectives into the entity and fills empty hour bounds.
 * It then saves the course, its links, its books and its transaction types in that order, stopping
 * at the first failure.
 */
using WelreVio.Sis.Academics.Components.Attributes;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Academics;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Text.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.Academics.Components.Courses
{
    /// <summary>
    /// Keeps the edited course and its lookup lists as component state, and every render reads that
    /// state afresh. Handlers therefore only change fields and rely on Blazor re-rendering after an
    /// EventCallback to show the result.
    /// </summary>
    public class CourseDetails : ComponentBase
    {
        /// <summary>
        /// A value of 0 starts a new course, and any other value is fetched with GetAsync. Positive
        /// values are also removed from the list of courses a link row can point to.
        /// </summary>
        [Parameter]
        public int id { get; set; }
        /// <summary>
        /// Supplied by an ancestor component. The save path reports success and every failure
        /// through it, so it has to be present by the time SaveItem runs.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; } = null!;

        /// <summary>
        /// When true, several things happen: the fieldset gets the disabled attribute, Telerik
        /// editors are rendered with Enabled false, and the add, delete and objective command
        /// buttons are left out. A separate Close button also appears under the form.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }

        /// <summary>
        /// One flag serves both link grids. ValidateLinkedCourses and ValidateChildCourses both
        /// write it, both grids show their error label while it is false, and SaveItem returns
        /// early while it is false.
        /// </summary>
        private bool _isValidLinkedCourse { get; set; } = true;
        private bool _isValidChildCourse { get; set; } = true;

        /// <summary>
        /// Set by the reference capture in BuildRenderTree once the form has rendered; before the
        /// first render it holds no form.
        /// </summary>
        private TelerikForm CourseForm { get; set; } = null!;

        /// <summary>
        /// Every editor binds here. OnInitializedAsync replaces it with a new instance or the
        /// stored course, so this initial value only serves renders that happen while loading is
        /// still pending.
        /// </summary>
        private CourseEditModel _entity { get; set; } = new();
        private List<SubjectAreaListModel> _subjectAreaData { get; set; } = new List<SubjectAreaListModel>();

        /// <summary>
        /// Candidate courses for link and child rows, sorted by code, and without the course itself
        /// when editing an existing one. The code and name display templates also look courses up
        /// here by LinkedCourseId.
        /// </summary>
        private List<CourseListModel> _coursesData { get; set; } = new List<CourseListModel>();

        private List<BookListModel> _booksData { get; set; } = new List<BookListModel>();

        private List<GradeScaleListModel> _gradeScales { get; set; } = new List<GradeScaleListModel>();
        Dictionary<string, TermCourseSectionBookModel> _termCourseSectionBookModel = new Dictionary<string, TermCourseSectionBookModel>();

        /// <summary>
        /// Source of temporary ids for rows added in the grids. Post-increment hands out -100, then
        /// -99 and so on, so each row added in a session has its own Id for the OnUpdate handlers
        /// to match on. Linked and child rows share one list, and both of their add handlers draw
        /// from this counter.
        /// </summary>
        private int _nextLinkedCourseId = -100;
        private int _nextChildCourseId = -100;
        /// <summary>
        /// Book rows live in their own list, so they get their own counter, starting at the same
        /// -100.
        /// </summary>
        private int _nextBookId = -100;
        /// <summary>
        /// Learning objectives are kept apart from the entity while editing. They are parsed from
        /// _entity.LearningObjectives on load and written back into it as JSON at the start of
        /// SaveItem.
        /// </summary>
        List<LearningObjectiveItem> objectiveData = new List<LearningObjectiveItem>();

        //Linked Course Types

        const string Corequisite = "C";
        /// <summary>
        /// Link type codes stored in CourseLinkListModel.LinkType. The two grids split the shared
        /// LinkedCourses list on whether LinkType equals Child, and the type dropdown only offers
        /// the first two codes.
        /// </summary>
        const string Equivalent = "E";
        const string Child = "H";
        /// <summary>
        /// Options for the type column of the linked-course grid. It stays empty until
        /// OnInitializedAsync fills it with localized names.
        /// </summary>
        SelectOptionModel[] _linkedCourseTypes = Array.Empty<SelectOptionModel>();

        /// <summary>
        /// Wired to both the form's cancel event and the read-only Close button. It leaves the page
        /// by navigating up one level, with no save.
        /// </summary>
        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        #region Services
        [Inject] private IGradeScalesService _gradeScalesService { get; set; } = null!;
        [Inject] private IBooksService _bookService { get; set; } = null!;
        [Inject] private ISubjectAreasService _subjectAreaService { get; set; } = null!;
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
        [Inject] private ICoursesService _courseService { get; set; } = null!;
        [Inject] private NavigationManager _navigationManager { get; set; } = null!;
        #endregion

        /// <summary>
        /// Loads in a fixed order: link types, courses, books and grade scales first, then the
        /// entity, then subject areas. The subject area request takes the entity's SubjectAreaId,
        /// so it must come last. Renders can run while these awaits are pending, which is why every
        /// list field starts as a non-null empty value.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _linkedCourseTypes = new SelectOptionModel[]
            {
                new SelectOptionModel() { Name = _loc["COREQUISITE"], Code = Corequisite },
                new SelectOptionModel() {Name = _loc["EQUIVALENT"], Code = Equivalent }
            };

            // Sorting uses the localized display names, so the order follows the current culture's
            // text rather than the codes.
            _linkedCourseTypes = _linkedCourseTypes.OrderBy(x => x.Name).ToArray();
            _coursesData = await _courseService.GetListAsync();
            _coursesData = _coursesData.OrderBy(x => x.Code).ToList();

            //Filter out ourselves
            if (id > 0)
            {
                // Stops a course from being linked to itself. If no entry matches, FirstOrDefault
                // gives null, List.Remove returns false and the list is unchanged.
                _coursesData.Remove(_coursesData.Where(x => x.Id == id).FirstOrDefault());
            }
            _booksData = await _bookService.GetListAsync();
            _gradeScales = await _gradeScalesService.GetListAsync();

            // A new course starts with exactly one prerequisite group already in
            // CoursePrerequisiteGroups. An existing course keeps whatever groups the service
            // returns.
            if (id == 0)
            {
                _entity = new CourseEditModel();

                //add in Prereq group
                _entity.CoursePrerequisiteGroups.Add(new CourseRuleGroup(1, null, false));
            }
            else
            {
                // The returned model replaces _entity as a whole, so editors bound earlier to the
                // blank instance pick up the loaded values on the next render.
                _entity = await _courseService.GetAsync(id);
            }

            // Populate objectives
            if (String.IsNullOrEmpty(_entity.LearningObjectives))
            {
                // A null or empty stored value gives an empty list instead of being handed to the
                // JSON parser.
                objectiveData = new List<LearningObjectiveItem>();
            }
            else
            {
                // The stored text is read as a JSON array of objects with Id and Name, the same
                // shape SaveItem writes back from objectiveData.
                objectiveData = System.Text.Json.JsonSerializer.Deserialize<List<LearningObjectiveItem>>(_entity.LearningObjectives);
            }
            // Passes true together with the entity's current SubjectAreaId, so this call has to
            // wait until _entity has been assigned above.
            _subjectAreaData = await _subjectAreaService.GetListAsync(true, _entity.SubjectAreaId);
        }

        /// <summary>
        /// Runs only from the form's OnValidSubmit, so the data annotation validators have already
        /// passed. The four service calls are nested, and each runs only after the previous one
        /// returned a success status. The success message and navigation happen only when all four
        /// succeed.
        /// </summary>
        private async Task SaveItem()
        {
            // While a course is both a linked and a child course, the save stops here without a
            // message. The grids already show the error label driven by the same flag.
            if (!_isValidLinkedCourse)
            {
                return;
            }

            //update learning objectives
            _entity.LearningObjectives = System.Text.Json.JsonSerializer.Serialize(objectiveData);
            // The objectives were written into the entity just above, and the empty hour bounds
            // are filled here, so both are in _entity before SaveAsync sends it.
            SetHoursRange();

            // The course itself is saved first. Links, books and transaction types follow in
            // separate calls that each pass _entity.Id and the whole entity.
            var response = await _courseService.SaveAsync(_entity);

            if (response.IsSuccessStatusCode)
            {
                // Each helper shows its own localized error on failure. This method therefore just
                // stops and leaves the user on the page with the edits intact.
                var courseLinkResponse = await SaveCourseLinks(_entity.Id);

                if (courseLinkResponse.IsSuccessStatusCode)
                {
                    var courseBookResponse = await SaveCourseBooks(_entity.Id);

                    if (courseBookResponse.IsSuccessStatusCode)
                    {
                        var courseTransactionTypesResponse = await SaveCourseTransactionTypes(_entity.Id);
                        if (courseTransactionTypesResponse.IsSuccessStatusCode)
                        {
                            // Reached only when the course, links, books and transaction types all
                            // reported success.
                            notifier.ShowSuccess(_loc["COURSE_SAVED"]);
                            _navigationManager.NavigateUpOneLevel();
                        }
                    }
                }
            }
            else
            {
                //show save failed
                var content = await response.Content.ReadAsStringAsync();
                // Only a failed course save is reported here. The raw response body becomes the
                // detail text, and the title is a literal rather than a localized string.
                notifier.ShowError("Save failed.",  content);
            }
        }


        /// <summary>
        /// Same pattern in all three save helpers: call the service with _entity.Id and the entity,
        /// show a localized error plus the response body on a non-success status, and return the
        /// response so SaveItem can decide whether to go on.
        /// </summary>
        private async Task<HttpResponseMessage> SaveCourseLinks(int courseId)
        {
            var response = await _courseService.SaveCourseLinksAsync(_entity.Id, _entity);
            if (!response.IsSuccessStatusCode)
            {
                notifier.ShowError(_loc["COURSE_LINKS_FAILED_TO_SAVE"], await response.Content.ReadAsStringAsync());
            }
            return response;
        }

        /// <summary>
        /// Sends the entity's CourseBooks list as it stands after grid edits, including rows added
        /// with temporary negative ids.
        /// </summary>
        private async Task<HttpResponseMessage> SaveCourseBooks(int courseId)
        {
            var response = await _courseService.SaveCourseBooksAsync(_entity.Id, _entity);
            if (!response.IsSuccessStatusCode)
            {
                notifier.ShowError(_loc["COURSE_BOOKS_FAILED_TO_SAVE"], await response.Content.ReadAsStringAsync());
            }
            return response;
        }

        /// <summary>
        /// Runs even when BillByCourse is false. In that case the transaction types grid is hidden,
        /// but the list on the entity is still sent.
        /// </summary>
        private async Task<HttpResponseMessage> SaveCourseTransactionTypes(int courseId)
        {
            var response = await _courseService.SaveCourseTransactionTypesAsync(_entity.Id, _entity);
            if (!response.IsSuccessStatusCode)
            {
                notifier.ShowError(_loc["COURSE_TRANSACTION_TYPES_FAILED_TO_SAVE"], await response.Content.ReadAsStringAsync());
            }
            return response;
        }

        /// <summary>
        /// OnUpdate handler for both link grids, since both edit rows of _entity.LinkedCourses. It
        /// finds the row by Id, which the temporary negative ids keep distinct, and copies
        /// LinkType, CourseId, LinkedCourseId and PercentOfGrade onto it. If no row has that Id,
        /// nothing changes.
        /// </summary>
        private void UpdateLInkedCourseDetailItem(GridCommandEventArgs args)
        {
            var model = (args.Item as CourseLinkListModel)!;
            var existingModel =  _entity.LinkedCourses.Where(w => w.Id == model.Id).FirstOrDefault();

            if (existingModel != null)
            {
                existingModel.LinkType = model.LinkType;
                existingModel.CourseId = model.CourseId;
                existingModel.LinkedCourseId = model.LinkedCourseId;
                existingModel.PercentOfGrade = model.PercentOfGrade;
            }
        }

        /// <summary>
        /// OnUpdate handler for the books grid. It finds the row in CourseBooks by Id and copies
        /// the edited values onto it. Id is copied as well, but it equals the value just matched;
        /// if no row matches, nothing changes.
        /// </summary>
        private void UpdateCourseBookItem(GridCommandEventArgs args)
        {
            var model = (args.Item as BookListModel)!;
            var existingModel = _entity.CourseBooks.Where(w => w.Id == model.Id).FirstOrDefault();
            if (existingModel != null)
            {
                existingModel.Id = model.Id;
                existingModel.Code = model.Code;
                existingModel.Name = model.Name;
                existingModel.BookId = model.BookId;
            }
        }

        /// <summary>
        /// Delete handler for both link grids. It removes the first row with the same
        /// LinkedCourseId and LinkType, swaps in a new list instance, then recomputes the shared
        /// validity flag for that course. If no row matches, Remove gets null and the list keeps
        /// its rows.
        /// </summary>
        private void RemoveLinkedCourseRange(CourseLinkListModel item)
        {
            var itemToRemove = _entity.LinkedCourses.Where(w => w.LinkedCourseId == item.LinkedCourseId && w.LinkType == item.LinkType).FirstOrDefault();
            _entity.LinkedCourses.Remove(itemToRemove);
            // Building a new list gives the grids a new Data reference, which Telerik grids use to
            // notice a change in a plain list.
            var linkedCourses = _entity.LinkedCourses.ToArray();
            _entity.LinkedCourses = linkedCourses.ToList();


            //Delete took care of the linkage...but we also need to update to see if the child is still valid os not.
            if (item.LinkType == Child)
            {
                // Deleting a child row re-runs the linked check, and deleting any other row
                // re-runs the child check, for the same course. Example: course 7 is an equivalent
                // and also a child. Deleting the child row leaves no child row for 7, so
                // ValidateLinkedCourses(7) sets the flag back to true.
                ValidateLinkedCourses(item.LinkedCourseId);
            }
            else
            {
                //Update to see if child is valid still
                ValidateChildCourses(item.LinkedCourseId);
                
            }

        }

        /// <summary>
        /// Removes the first row whose BookId matches the clicked row, not the row itself. When
        /// several rows share a BookId, including new rows where no book has been picked yet, the
        /// earliest of them is removed. A new list instance then replaces the old one for the grid.
        /// </summary>
        private void RemoveBookRange(BookListModel item)
        {
            var itemToRemove = _entity.CourseBooks.Where(w => w.BookId == item.BookId).FirstOrDefault();
            _entity.CourseBooks.Remove(itemToRemove);
            var courseBooks = _entity.CourseBooks.ToArray();
            _entity.CourseBooks = courseBooks.ToList();

        }
        /// <summary>
        /// Fills each empty minimum or maximum with the matching base value and leaves bounds that
        /// are already set alone. Example: CreditHours 3, MinimumCreditHours null and
        /// MaximumCreditHours 4 give a range of 3 to 4. A null base value leaves an empty bound
        /// null.
        /// </summary>
        private void SetHoursRange()
        {
            _entity.MinimumClockHours = _entity.MinimumClockHours ?? _entity.ClockHours;
            _entity.MaximumClockHours = _entity.MaximumClockHours ?? _entity.ClockHours;
            _entity.MinimumCreditHours = _entity.MinimumCreditHours ?? _entity.CreditHours;
            _entity.MaximumCreditHours = _entity.MaximumCreditHours ?? _entity.CreditHours;
            _entity.MinimumContinuingEdUnits = _entity.MinimumContinuingEdUnits ?? _entity.ContinuingEdUnits;
            _entity.MaximumContinuingEdUnits = _entity.MaximumContinuingEdUnits ?? _entity.ContinuingEdUnits;
        }


        #region "Linked Course Grid Specifi Handlers"
        /// <summary>Add new linked course</summary>
        void HandleAddNewLinkedCourseClick()
        {
            // Post-increment: the first click takes -100 and leaves -99 for the next row.
            var nextId = _nextLinkedCourseId++;

            // The new row points at the current entity through CourseId. Unlike the child handler,
            // it sets no LinkType; the user picks one in the type column.
            var newCourseLinkListModel = new CourseLinkListModel
            {
                Id = nextId,
                CourseId = _entity.Id
            };

            _entity.LinkedCourses.Add(newCourseLinkListModel);
            // Swapping in a new list instance makes the grid see a changed Data reference and show
            // the added row.
            var linkedCourses = _entity.LinkedCourses.ToArray();
            _entity.LinkedCourses = linkedCourses.ToList();
        }

        /// <summary>
        /// Runs from the linked grid's course combo box via OnChange, and after a child row is
        /// deleted. The flag turns false when any child row already uses the course. The (int)
        /// unboxing matches the int-valued combo box that raises OnChange.
        /// </summary>
        private void ValidateLinkedCourses(object value)
        {
            _isValidLinkedCourse = !_entity.LinkedCourses.Any(x => x.LinkedCourseId == (int)value && x.LinkType == Child);
        }
        #endregion
        #region "Child Course Handlers"

        /// <summary>
        /// Mirror check for the child grid: false when any non-child row uses the course. It writes
        /// the same _isValidLinkedCourse flag, so the most recent check decides what both grids and
        /// SaveItem see.
        /// </summary>
        private void ValidateChildCourses(object value)
        {
            _isValidLinkedCourse = !_entity.LinkedCourses.Any(x => x.LinkedCourseId == (int)value && x.LinkType != Child);
        }
        void HandleAddNewChildCourseClick()
        {
            // Draws from the linked-course counter, so child and linked rows in the shared list
            // never get the same temporary Id.
            var nextId = _nextLinkedCourseId++;

            // LinkType is set to Child only here. The child grid has no type column, so this is
            // where a row's membership in that grid is decided.
            var newCourseLinkListModel = new CourseLinkListModel
            {
                Id = nextId,
                CourseId = _entity.Id,
                LinkType = Child
                
            };

            _entity.LinkedCourses.Add(newCourseLinkListModel);
            var linkedCourses = _entity.LinkedCourses.ToArray();
            _entity.LinkedCourses = linkedCourses.ToList();
        }
        #endregion

        #region "Book Grid Specific Handles"
        /// <summary>Add new Books</summary>
        void HandleAddNewBookClick()
        {
            // New book rows start without a chosen book, so their BookId keeps the model's default
            // until a book is picked in the editor.
            var nextId = _nextBookId++;

            var newBookModel = new BookListModel
            {
                Id = nextId
            };

            // The row goes straight into CourseBooks, and the new list instance below lets the
            // grid show it.
            _entity.CourseBooks.Add(newBookModel);
            var courseBooks = _entity.CourseBooks.ToArray();
            _entity.CourseBooks = courseBooks.ToList();
        }

        #endregion

        #region Learning objectives event handlers
        /// <summary>
        /// Removes by reference. If the item isn't in the list, List.Remove returns false and
        /// nothing changes.
        /// </summary>
        void DeleteObjectiveHandler(ListViewCommandEventArgs args)
        {
            var item = args.Item as LearningObjectiveItem;

            objectiveData.Remove(item);
        }

        /// <summary>
        /// A new objective's Id is one more than the current highest Id, or 1 when the list is
        /// empty. Only Name is taken from the edited item.
        /// </summary>
        void CreateObjectiveHandler(ListViewCommandEventArgs args)
        {
            var modifiedItem = args.Item as LearningObjectiveItem;

            var nextId = 0;
            if (objectiveData.Any())
            {
                // Example: existing ids 1 and 4 give a maximum of 4, so the pre-increment below
                // assigns 5. Gaps left by deletions are not reused.
                nextId = objectiveData.Max(m => m.Id);
            }
            var newItem = new LearningObjectiveItem
            {
                Id = ++nextId,
                Name = modifiedItem.Name
            };

            objectiveData.Add(newItem);
        }
        void UpdateObjectiveHandler(ListViewCommandEventArgs args)
        {
            var editItem = args.Item as LearningObjectiveItem;
        }

        /// <summary>
        /// One learning objective as stored in the course's JSON text. Under the default serializer
        /// settings, its property names Id and Name become the JSON keys.
        /// </summary>
        private class LearningObjectiveItem
        {
            public int Id { get; set; }
            public string? Name { get; set; }
        }

        #endregion

        #region Layout
        /// <summary>
        /// Builds the page by hand: a page title, a scrolling container with a fieldset around the
        /// Telerik form, a Close button in read-only mode, and a style block for the objective
        /// cards. Each call site uses a fixed literal sequence number for Blazor's diffing. The
        /// helpers take a base number and use a fixed block after it.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, $"StudentFirst - {_loc["COURSE_DETAILS"]}")));
            builder.CloseComponent();

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "p-4");
            builder.AddAttribute(5, "style", "height: calc(100vh - 6rem); overflow-y: scroll; scroll-behavior: auto;");
            builder.OpenElement(6, "fieldset");
            // Blazor renders disabled on the fieldset when the value is true and omits it when
            // false, so native inputs inside are disabled only in read-only mode.
            builder.AddAttribute(7, "disabled", isReadonly);
            builder.OpenComponent<TelerikForm>(8);
            builder.AddComponentParameter(9, "Model", _entity);
            builder.AddComponentParameter(10, "ColumnSpacing", "20px");
            // SaveItem is bound to valid submit only, so it runs after the
            // DataAnnotationsValidator from RenderFormValidation reports no errors.
            builder.AddComponentParameter(11, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            builder.AddComponentParameter(12, "FormValidation", (RenderFragment)RenderFormValidation);
            builder.AddComponentParameter(13, "FormItems", (RenderFragment)RenderFormItems);
            builder.AddComponentParameter(14, "FormButtons", (RenderFragment)RenderFormButtons);
            builder.AddComponentReferenceCapture(15, form => CourseForm = (TelerikForm)form);
            builder.CloseComponent();
            builder.CloseElement();

            // The Close button sits outside the fieldset, so the disabled attribute above doesn't
            // reach it. It calls the same OnClear as the form's cancel event.
            if (isReadonly)
            {
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(18);
                builder.AddComponentParameter(19, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(20, "Icon", FontIcon.Cancel);
                builder.AddComponentParameter(21, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                builder.AddComponentParameter(22, "ChildContent", (RenderFragment)(content => content.AddContent(23, _loc["CLOSE"].Value)));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();

            // Defines the product-group and editor-label classes used by the objective display and
            // edit card templates.
            builder.AddMarkupContent(24, "<style>\n\n\n    .product-group {\n        min-width: 45%;\n        margin-right: 16px;\n        padding: 5px 0;\n    }\n\n    .editor-label {\n        margin: 0;\n        font-size: .875em;\n        display: block;\n    }\n</style>");
        }

        private void RenderFormValidation(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenComponent<TelerikValidationSummary>(1);
            builder.CloseComponent();
        }

        /// <summary>
        /// FormButtonsComponent receives the read-only state and the same OnClear handler that the
        /// Close button uses.
        /// </summary>
        private void RenderFormButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormButtonsComponent>(0);
            builder.AddComponentParameter(1, "isReadonly", isReadonly);
            builder.AddComponentParameter(2, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out the sections in display order, with base sequence numbers ten apart. That
        /// leaves room for the four numbers AddFormGroup and the one number AddCollapseItem use
        /// after their base.
        /// </summary>
        private void RenderFormItems(RenderTreeBuilder builder)
        {
            AddFormGroup(builder, 0, "COURSE_DEFINITION", 3, RenderCourseDefinition);
            AddFormGroup(builder, 10, "REQUIREMENTS", 2, RenderRequirements);
            AddFormGroup(builder, 20, "INSTRUCTIONAL_HOURS", 4, RenderInstructionalHours);
            AddFormGroup(builder, 30, "DETAILS", 2, RenderDetails);
            AddCollapseItem(builder, 40, "ATTRIBUTES", RenderAttributes);
            AddCollapseItem(builder, 50, "PREREQUISITES", RenderPrerequisites);
            AddCollapseItem(builder, 60, "LINKED_COURSES_COREQUISITES_AND_EQUIVALENCIES", RenderLinkedCourses);
            AddCollapseItem(builder, 70, "CHILD_COURSES", RenderChildCourses);
            AddCollapseItem(builder, 80, "BOOKS_AND_MATERIALS", RenderBooks);

            builder.OpenComponent<FormGroup>(90);
            builder.AddComponentParameter(91, "Columns", 1);
            builder.AddComponentParameter(92, "LabelText", _loc["BILLING_SET_UP"].Value);
            builder.AddComponentParameter(93, "ChildContent", (RenderFragment)RenderBilling);
            builder.CloseComponent();

            builder.OpenComponent<FormGroup>(100);
            builder.AddComponentParameter(101, "LabelText", _loc["SET_ENABLED_VISIBLITY"].Value);
            builder.AddComponentParameter(102, "ChildContent", (RenderFragment)RenderEnabled);
            builder.CloseComponent();
        }

        /// <summary>
        /// Takes sequence to sequence+4. The content fragment is its own render tree, so its
        /// numbers start again from 0.
        /// </summary>
        private void AddFormGroup(RenderTreeBuilder builder, int sequence, string labelKey, int columns, RenderFragment content)
        {
            builder.OpenComponent<FormGroup>(sequence);
            builder.AddComponentParameter(sequence + 1, "LabelText", _loc[labelKey].Value);
            builder.AddComponentParameter(sequence + 2, "Columns", columns);
            builder.AddComponentParameter(sequence + 3, "ColumnSpacing", "20px");
            builder.AddComponentParameter(sequence + 4, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// Takes sequence to sequence+2, so callers step by three. Field names the model property,
        /// and the Telerik form renders its default editor for that property's type.
        /// </summary>
        private void AddFormItem(RenderTreeBuilder builder, int sequence, string field, string labelKey)
        {
            builder.OpenComponent<FormItem>(sequence);
            builder.AddComponentParameter(sequence + 1, "Field", field);
            builder.AddComponentParameter(sequence + 2, "LabelText", _loc[labelKey].Value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Same three-number block as AddFormItem, but with a custom Template in place of the
        /// default editor. The template supplies its own label.
        /// </summary>
        private void AddTemplateItem(RenderTreeBuilder builder, int sequence, string field, RenderFragment template)
        {
            builder.OpenComponent<FormItem>(sequence);
            builder.AddComponentParameter(sequence + 1, "Field", field);
            builder.AddComponentParameter(sequence + 2, "Template", template);
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps body in a CollapseFormGroup inside a FormItem template. The outer builder uses
        /// sequence and sequence+1, and the inner template numbers from 0 because it is a separate
        /// fragment.
        /// </summary>
        private void AddCollapseItem(RenderTreeBuilder builder, int sequence, string labelKey, RenderFragment body)
        {
            builder.OpenComponent<FormItem>(sequence);
            builder.AddComponentParameter(sequence + 1, "Template", (RenderFragment)(template =>
            {
                template.OpenComponent<CollapseFormGroup>(0);
                template.AddComponentParameter(1, "LabelText", _loc[labelKey].Value);
                template.AddComponentParameter(2, "BodyContent", body);
                template.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Takes sequence to sequence+3. Callers continue at sequence+4, as RenderSubjectArea and
        /// the checkbox templates do.
        /// </summary>
        private void AddLabel(RenderTreeBuilder builder, int sequence, string forId, string text)
        {
            builder.OpenElement(sequence, "label");
            builder.AddAttribute(sequence + 1, "for", forId);
            builder.AddAttribute(sequence + 2, "class", "k-label k-form-label");
            builder.AddContent(sequence + 3, text);
            builder.CloseElement();
        }

        /// <summary>
        /// Takes sequence to sequence+5. The ValueExpression tells the form's validation which
        /// model property the checkbox edits, and Enabled follows the read-only state.
        /// </summary>
        private void AddCheckBox(RenderTreeBuilder builder, int sequence, string checkBoxId, bool value, Action<bool> valueChanged, Expression<Func<bool>> valueExpression)
        {
            builder.OpenComponent<TelerikCheckBox<bool>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Id", checkBoxId);
            builder.AddComponentParameter(sequence + 2, "Enabled", !isReadonly);
            builder.AddComponentParameter(sequence + 3, "Value", value);
            builder.AddComponentParameter(sequence + 4, "ValueChanged", EventCallback.Factory.Create<bool>(this, valueChanged));
            builder.AddComponentParameter(sequence + 5, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Bases step by three to match AddFormItem and AddTemplateItem, which each take three
        /// numbers.
        /// </summary>
        private void RenderCourseDefinition(RenderTreeBuilder builder)
        {
            AddFormItem(builder, 0, "Name", "NAME");
            AddFormItem(builder, 3, "Code", "CODE");
            AddTemplateItem(builder, 6, "SubjectAreaId", RenderSubjectArea);
            AddFormItem(builder, 9, "CreditHours", "CREDIT_HOURS");
            AddFormItem(builder, 12, "MinimumCreditHours", "MIN_CREDIT_HOURS");
            AddFormItem(builder, 15, "MaximumCreditHours", "MAX_CREDIT_HOURS");
            AddFormItem(builder, 18, "ClockHours", "CLOCK_HOURS");
            AddFormItem(builder, 21, "MinimumClockHours", "MIN_CLOCK_HOURS");
            AddFormItem(builder, 24, "MaximumClockHours", "MAX_CLOCK_HOURS");
            AddFormItem(builder, 27, "ContinuingEdUnits", "CONTINUING_EDUCATION_UNITS");
            AddFormItem(builder, 30, "MinimumContinuingEdUnits", "MIN_CONTINUING_EDUCATION_UNITS");
            AddFormItem(builder, 33, "MaximumContinuingEdUnits", "MAX_CONTINUING_EDUCATION_UNITS");
            AddFormItem(builder, 36, "MaximumRetakes", "MAXIMUM_RETAKES");
            AddTemplateItem(builder, 39, "ExcludeFromRetakeLogic", RenderExcludeFromRetakeLogic);
            AddTemplateItem(builder, 42, "GradeScaleId", RenderGradeScale);
        }

        /// <summary>
        /// The combo box is typed int?, so SubjectAreaId can stay empty. Its data comes from the
        /// list loaded with the entity's current id in OnInitializedAsync.
        /// </summary>
        private void RenderSubjectArea(RenderTreeBuilder builder)
        {
            AddLabel(builder, 0, "subjectAreaId", $"{_loc["SUBJECT_AREA"]}:");
            builder.OpenComponent<TelerikComboBox<SubjectAreaListModel, int?>>(4);
            builder.AddComponentParameter(5, "Data", _subjectAreaData);
            builder.AddComponentParameter(6, "Id", "subjectAreaId");
            builder.AddComponentParameter(7, "Enabled", !isReadonly);
            builder.AddComponentParameter(8, "TextField", "Name");
            builder.AddComponentParameter(9, "ValueField", "Id");
            builder.AddComponentParameter(10, "Width", "100%");
            builder.AddComponentParameter(11, "Value", _entity.SubjectAreaId);
            // Writes the selection straight onto the entity. Nothing else runs on change.
            builder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<int?>(this, (int? value) => _entity.SubjectAreaId = value));
            builder.AddComponentParameter(13, "ValueExpression", (Expression<Func<int?>>)(() => _entity.SubjectAreaId));
            builder.CloseComponent();
        }

        /// <summary>
        /// The label and checkbox share the id, so clicking the label toggles the box. The checkbox
        /// block starts at 4 because AddLabel takes 0 to 3.
        /// </summary>
        private void RenderExcludeFromRetakeLogic(RenderTreeBuilder builder)
        {
            AddLabel(builder, 0, "excludefromretakelogic", _loc["EXCLUDE_FROM_RETAKE_LOGIC"].Value);
            AddCheckBox(builder, 4, "excludefromretakelogic", _entity.ExcludeFromRetakeLogic, value => _entity.ExcludeFromRetakeLogic = value, () => _entity.ExcludeFromRetakeLogic);
        }

        /// <summary>
        /// SetupLabel gets the combo box id, the route passed as written, and the localized name,
        /// followed by an int? combo box over the loaded grade scales.
        /// </summary>
        private void RenderGradeScale(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SetupLabel>(0);
            builder.AddComponentParameter(1, "For", "gradescales");
            builder.AddComponentParameter(2, "Route", "/settings/config/{instid}/academics/gradescales");
            builder.AddComponentParameter(3, "Name", _loc["GRADE_SCALE"].Value);
            builder.CloseComponent();

            builder.OpenComponent<TelerikComboBox<GradeScaleListModel, int?>>(4);
            builder.AddComponentParameter(5, "Data", _gradeScales);
            builder.AddComponentParameter(6, "Id", "gradescales");
            builder.AddComponentParameter(7, "Enabled", !isReadonly);
            builder.AddComponentParameter(8, "TextField", "Name");
            builder.AddComponentParameter(9, "ValueField", "Id");
            builder.AddComponentParameter(10, "Width", "100%");
            builder.AddComponentParameter(11, "Value", _entity.GradeScaleId);
            builder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<int?>(this, (int? value) => _entity.GradeScaleId = value));
            builder.AddComponentParameter(13, "ValueExpression", (Expression<Func<int?>>)(() => _entity.GradeScaleId));
            builder.CloseComponent();
        }

        /// <summary>
        /// Four plain model fields, each rendered by the form's default editor for its type.
        /// </summary>
        private void RenderRequirements(RenderTreeBuilder builder)
        {
            AddFormItem(builder, 0, "MinimumGradeLevel", "MINIMUM_GRADE_LEVEL");
            AddFormItem(builder, 3, "MaximumGradeLevel", "MAXIMUM_GRADE_LEVEL");
            AddFormItem(builder, 6, "MinimumCreditsComplete", "MINIMUM_CREDITS_COMPLETE");
            AddFormItem(builder, 9, "MinimumHoursComplete", "MINIMUM_HOURS_COMPLETE");
        }

        /// <summary>
        /// Four plain model fields, each rendered by the form's default editor for its type.
        /// </summary>
        private void RenderInstructionalHours(RenderTreeBuilder builder)
        {
            AddFormItem(builder, 0, "LectureHours", "LECTURE_HOURS");
            AddFormItem(builder, 3, "LabHours", "LAB_HOURS");
            AddFormItem(builder, 6, "ExternshipHours", "EXTERNSHIP_HOURS");
            AddFormItem(builder, 9, "ClassHoursPerWeek", "NUMBER_OF_CLASS_HOURS_PER_WEEK");
        }

        /// <summary>
        /// Both items span two columns. Only the description item names a Field; the objectives
        /// item is a pure template.
        /// </summary>
        private void RenderDetails(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(0);
            builder.AddComponentParameter(1, "ColSpan", 2);
            builder.AddComponentParameter(2, "Field", "Description");
            builder.AddComponentParameter(3, "Template", (RenderFragment)RenderDescription);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(4);
            builder.AddComponentParameter(5, "ColSpan", 2);
            builder.AddComponentParameter(6, "Template", (RenderFragment)RenderLearningObjectives);
            builder.CloseComponent();
        }

        /// <summary>
        /// The textarea only resizes vertically, and its ValueExpression lets validation messages
        /// attach to Description.
        /// </summary>
        private void RenderDescription(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-relative");
            AddLabel(builder, 2, "description", _loc["DESCRIPTION"].Value);
            builder.OpenComponent<TelerikTextArea>(6);
            builder.AddComponentParameter(7, "Id", "description");
            builder.AddComponentParameter(8, "ResizeMode", TextAreaResizeMode.Vertical);
            builder.AddComponentParameter(9, "Enabled", !isReadonly);
            builder.AddComponentParameter(10, "Value", _entity.Description);
            builder.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => _entity.Description = value));
            builder.AddComponentParameter(12, "ValueExpression", (Expression<Func<string>>)(() => _entity.Description));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Binds the list view to objectiveData, not to the entity. Edits reach
        /// _entity.LearningObjectives only when SaveItem serialises the list.
        /// </summary>
        private void RenderLearningObjectives(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", "k-label k-form-label");
            builder.AddContent(2, $"{_loc["LEARNING_OBJECTIVES"]}:");
            builder.CloseElement();

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "style", "border: 1px solid #ced4da; padding: 1em; border-radius: 5px;");
            builder.OpenComponent<TelerikListView<LearningObjectiveItem>>(5);
            builder.AddComponentParameter(6, "Data", objectiveData);
            builder.AddComponentParameter(7, "OnUpdate", EventCallback.Factory.Create<ListViewCommandEventArgs>(this, UpdateObjectiveHandler));
            builder.AddComponentParameter(8, "OnDelete", EventCallback.Factory.Create<ListViewCommandEventArgs>(this, DeleteObjectiveHandler));
            builder.AddComponentParameter(9, "OnCreate", EventCallback.Factory.Create<ListViewCommandEventArgs>(this, CreateObjectiveHandler));
            builder.AddComponentParameter(10, "HeaderTemplate", (RenderFragment)RenderObjectivesHeader);
            builder.AddComponentParameter(11, "Template", (RenderFragment<LearningObjectiveItem>)RenderObjective);
            builder.AddComponentParameter(12, "EditTemplate", (RenderFragment<LearningObjectiveItem>)RenderObjectiveEditor);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// The Add command button appears only when the page is editable. Its create goes to
        /// CreateObjectiveHandler.
        /// </summary>
        private void RenderObjectivesHeader(RenderTreeBuilder builder)
        {
            if (!isReadonly)
            {
                AddObjectiveCommandButton(builder, 0, "Add", null, content => content.AddContent(0, _loc["ADD"].Value));
            }
        }

        /// <summary>
        /// Class at sequence+2 is optional, while ChildContent stays at sequence+3 either way, so
        /// the numbers hold steady whether a class is passed or not. Callers therefore reserve four
        /// numbers.
        /// </summary>
        private void AddObjectiveCommandButton(RenderTreeBuilder builder, int sequence, string command, string? cssClass, RenderFragment content)
        {
            builder.OpenComponent<ListViewCommandButton>(sequence);
            builder.AddComponentParameter(sequence + 1, "Command", command);
            if (cssClass != null)
            {
                builder.AddComponentParameter(sequence + 2, "Class", cssClass);
            }
            builder.AddComponentParameter(sequence + 3, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// Opens four nested divs using 0 to 7 and leaves them open. Each caller starts at 8,
        /// closes the inner three after its content, adds its action block inside the outer card
        /// div, and then closes that div.
        /// </summary>
        private void OpenObjectiveCard(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-card k-card-horizontal");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "k-card-body");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "k-hbox k-justify-content-between k-flex-wrap mr-sm");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "product-group");
        }

        /// <summary>
        /// Display card: the objective's name as a title, plus a Delete command in editable mode
        /// that goes to DeleteObjectiveHandler.
        /// </summary>
        private RenderFragment RenderObjective(LearningObjectiveItem item) => builder =>
        {
            OpenObjectiveCard(builder);
            builder.OpenElement(8, "h4");
            builder.AddAttribute(9, "class", "k-card-title");
            builder.AddContent(10, item.Name);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The action block sits inside the outer card div that is still open; the last
            // CloseElement below closes it.
            if (!isReadonly)
            {
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "product-actions");
                builder.AddMarkupContent(13, "<label class=\"editor-label\">&nbsp;</label>");
                AddObjectiveCommandButton(builder, 14, "Delete", "mb-sm", content => content.AddMarkupContent(0, "<i title=\"Delete\" class=\"fas fa-trash\"></i>"));
                builder.CloseElement();
            }
            builder.CloseElement();
        };

        /// <summary>
        /// Edit card used while the list view is creating or editing an item. The textarea writes
        /// typed text straight onto the item's Name.
        /// </summary>
        private RenderFragment RenderObjectiveEditor(LearningObjectiveItem item) => builder =>
        {
            OpenObjectiveCard(builder);
            builder.OpenElement(8, "label");
            builder.AddAttribute(9, "class", "editor-label");
            builder.AddContent(10, _loc["OBJECTIVE"].Value);
            builder.CloseElement();
            builder.OpenComponent<TelerikTextArea>(11);
            builder.AddComponentParameter(12, "ResizeMode", TextAreaResizeMode.Vertical);
            builder.AddComponentParameter(13, "Class", "mb-md");
            builder.AddComponentParameter(14, "Value", item.Name);
            builder.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => item.Name = value));
            builder.AddComponentParameter(16, "ValueExpression", (Expression<Func<string?>>)(() => item.Name));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            if (!isReadonly)
            {
                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "class", "product-actions");
                builder.AddMarkupContent(19, "<label class=\"editor-label\">&nbsp;</label>");
                // Save and Cancel start at 20 and 24 because each button takes a four-number
                // block.
                AddObjectiveCommandButton(builder, 20, "Save", "mb-sm", content => content.AddContent(0, _loc["SAVE"].Value));
                AddObjectiveCommandButton(builder, 24, "Cancel", "mb-sm", content => content.AddContent(0, _loc["CANCEL"].Value));
                builder.CloseElement();
            }
            builder.CloseElement();
        };

        /// <summary>
        /// The component hands back a whole new list of selected ids, which replaces
        /// SelectedCourseAttributes on the entity.
        /// </summary>
        private void RenderAttributes(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AttributeMultiSelect>(0);
            builder.AddComponentParameter(1, "SelectedValues", _entity.SelectedCourseAttributes);
            builder.AddComponentParameter(2, "SelectedValuesChanged", EventCallback.Factory.Create<List<int>>(this, (List<int> value) => _entity.SelectedCourseAttributes = value));
            builder.CloseComponent();
        }

        /// <summary>
        /// Passes the entity's prerequisite group list and the route id to the child component. No
        /// change callback is wired here.
        /// </summary>
        private void RenderPrerequisites(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CoursePrerequisites>(0);
            builder.AddComponentParameter(1, "CourseRuleGroups", _entity.CoursePrerequisiteGroups);
            builder.AddComponentParameter(2, "Id", id);
            builder.CloseComponent();
        }

        /// <summary>
        /// Shared setup for the three grids: single selection, in-cell editing, no paging, sorting,
        /// resizing, reordering, filter menus, and Excel export of all rows. It takes sequence to
        /// sequence+12, which is why the link sections place their error label at 13.
        /// </summary>
        private void AddGrid<TItem>(RenderTreeBuilder builder, int sequence, IEnumerable<TItem> data, Action<GridCommandEventArgs> onUpdate, Action onAddNew, RenderFragment columns)
        {
            builder.OpenComponent<TelerikGrid<TItem>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Data", data);
            builder.AddComponentParameter(sequence + 2, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(sequence + 3, "EditMode", GridEditMode.Incell);
            builder.AddComponentParameter(sequence + 4, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, onUpdate));
            builder.AddComponentParameter(sequence + 5, "Pageable", false);
            builder.AddComponentParameter(sequence + 6, "Sortable", true);
            builder.AddComponentParameter(sequence + 7, "Resizable", true);
            builder.AddComponentParameter(sequence + 8, "Reorderable", true);
            builder.AddComponentParameter(sequence + 9, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(sequence + 10, "GridExport", (RenderFragment)RenderGridExport);
            // The toolbar fragment captures onAddNew, so each grid's Add New button calls that
            // grid's own add handler.
            builder.AddComponentParameter(sequence + 11, "GridToolBarTemplate", RenderGridToolBar(onAddNew));
            builder.AddComponentParameter(sequence + 12, "GridColumns", columns);
            builder.CloseComponent();
        }

        private void RenderGridExport(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridExcelExport>(0);
            builder.AddComponentParameter(1, "FileName", "course-export");
            builder.AddComponentParameter(2, "AllPages", true);
            builder.CloseComponent();
        }

        /// <summary>
        /// The Add New button shows only when editable. The spacer and the Excel export button are
        /// always rendered, so read-only users can still export.
        /// </summary>
        private RenderFragment RenderGridToolBar(Action onAddNew) => builder =>
        {
            if (!isReadonly)
            {
                builder.OpenComponent<TelerikButton>(0);
                builder.AddComponentParameter(1, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onAddNew));
                builder.AddComponentParameter(3, "Icon", FontIcon.Plus);
                builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["ADDNEW"].Value)));
                builder.CloseComponent();
            }
            builder.AddMarkupContent(5, "<span class=\"k-toolbar-spacer\"></span>");
            builder.OpenComponent<GridCommandButton>(6);
            builder.AddComponentParameter(7, "Command", "ExcelExport");
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(0, "i");
                content.AddAttribute(1, "title", _loc["EXPORT_TO_EXCEL"].Value);
                content.AddAttribute(2, "style", "color: green;");
                content.AddAttribute(3, "class", "far fa-file-excel");
                content.CloseElement();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// The cell template receives the row as object. Rows of any other type get an empty cell,
        /// and a click passes the typed row to remove.
        /// </summary>
        private void AddDeleteColumn<TItem>(RenderTreeBuilder builder, int sequence, Action<TItem> remove) where TItem : class
        {
            builder.OpenComponent<GridColumn>(sequence);
            builder.AddComponentParameter(sequence + 1, "Width", "50px");
            builder.AddComponentParameter(sequence + 2, "Template", (RenderFragment<object>)(context => cell =>
            {
                if (context is TItem item)
                {
                    cell.OpenElement(0, "span");
                    cell.AddAttribute(1, "style", "cursor: pointer;");
                    cell.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => remove(item)));
                    cell.AddMarkupContent(3, "<i title=\"Delete\" class=\"fas fa-trash\"></i>");
                    cell.CloseElement();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Shared by the linked and child grids. The display shows the code of the course matching
        /// LinkedCourseId, or the select prompt when none matches. The editor writes the picked id
        /// through ValueChanged and also passes it to onChange, which is the matching validation
        /// method.
        /// </summary>
        private void AddCourseCodeColumn(RenderTreeBuilder builder, int sequence, string titleKey, Action<object> onChange)
        {
            builder.OpenComponent<GridColumn>(sequence);
            builder.AddComponentParameter(sequence + 1, "Field", "Code");
            builder.AddComponentParameter(sequence + 2, "Title", _loc[titleKey].Value);
            builder.AddComponentParameter(sequence + 3, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = (context as CourseLinkListModel)!;
                // No match happens for new rows and for ids absent from _coursesData, such as the
                // course being edited, which was removed on load.
                var course = _coursesData.FirstOrDefault(w => w.Id == item.LinkedCourseId);
                cell.OpenElement(0, "span");
                cell.AddContent(1, course?.Code ?? _loc["SELECT_A_COURSE"].Value);
                cell.CloseElement();
            }));
            builder.AddComponentParameter(sequence + 4, "EditorTemplate", (RenderFragment<object>)(context => cell =>
            {
                var item = (context as CourseLinkListModel)!;
                cell.OpenComponent<TelerikComboBox<CourseListModel, int>>(0);
                cell.AddComponentParameter(1, "Data", _coursesData);
                cell.AddComponentParameter(2, "Placeholder", _loc["SELECT_A_COURSE"].Value);
                cell.AddComponentParameter(3, "Width", "100%");
                cell.AddComponentParameter(4, "TextField", "Code");
                cell.AddComponentParameter(5, "ValueField", "Id");
                // OnChange hands the combo box value to the validation method as object;
                // ValidateLinkedCourses and ValidateChildCourses unbox it as int.
                cell.AddComponentParameter(6, "OnChange", EventCallback.Factory.Create<object>(this, onChange));
                cell.AddComponentParameter(7, "Value", item.LinkedCourseId);
                cell.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => item.LinkedCourseId = value));
                cell.AddComponentParameter(9, "ValueExpression", (Expression<Func<int>>)(() => item.LinkedCourseId));
                cell.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Read-only column that shows the name of the course matching LinkedCourseId. The cell is
        /// empty when no course matches.
        /// </summary>
        private void AddCourseNameColumn(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenComponent<GridColumn>(sequence);
            builder.AddComponentParameter(sequence + 1, "Editable", false);
            builder.AddComponentParameter(sequence + 2, "Field", "Name");
            builder.AddComponentParameter(sequence + 3, "Title", _loc["NAME"].Value);
            builder.AddComponentParameter(sequence + 4, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = (context as CourseLinkListModel)!;
                var course = _coursesData.FirstOrDefault(w => w.Id == item.LinkedCourseId);
                cell.OpenElement(0, "span");
                cell.AddContent(1, course?.Name);
                cell.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Shows rows whose LinkType is anything other than Child, including rows whose type has
        /// not been chosen yet.
        /// </summary>
        private void RenderLinkedCourses(RenderTreeBuilder builder)
        {
            AddGrid(builder, 0, _entity.LinkedCourses.Where(x => x.LinkType != Child), UpdateLInkedCourseDetailItem, HandleAddNewLinkedCourseClick, RenderLinkedCourseColumns);

            // The error label follows the grid's block, which ends at 12, and shows while the
            // shared flag is false.
            if (!_isValidLinkedCourse)
            {
                builder.OpenElement(13, "label");
                builder.AddAttribute(14, "class", "k-form-error");
                builder.AddContent(15, _loc["A_LINKED_COURSE_CANNOT_BE_A_CHILD_COURSE_AS_WELL"].Value);
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Column bases sit ten apart, leaving room for the helpers' blocks of up to five numbers.
        /// </summary>
        private void RenderLinkedCourseColumns(RenderTreeBuilder builder)
        {
            AddCourseCodeColumn(builder, 0, "LINKED_COURSE", ValidateLinkedCourses);
            AddCourseNameColumn(builder, 10);

            builder.OpenComponent<GridColumn>(20);
            builder.AddComponentParameter(21, "Field", "Name");
            builder.AddComponentParameter(22, "Title", _loc["COURSE_TYPE"].Value);
            builder.AddComponentParameter(23, "FilterMenuType", FilterMenuType.CheckBoxList);
            builder.AddComponentParameter(24, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = (context as CourseLinkListModel)!;
                // Looks up the localized name for the row's code. A row with no type chosen shows
                // the prompt.
                var linkType = _linkedCourseTypes.FirstOrDefault(w => w.Code == item.LinkType);
                cell.OpenElement(0, "span");
                cell.AddContent(1, linkType?.Name ?? _loc["SELECT_A_COURSE_TYPE"].Value);
                cell.CloseElement();
            }));
            // The editor offers only the two entries of _linkedCourseTypes, so a row can't be
            // turned into a child row here.
            builder.AddComponentParameter(25, "EditorTemplate", (RenderFragment<object>)(context => cell =>
            {
                var item = (context as CourseLinkListModel)!;
                cell.OpenComponent<TelerikComboBox<SelectOptionModel, string>>(0);
                cell.AddComponentParameter(1, "Data", _linkedCourseTypes);
                cell.AddComponentParameter(2, "Placeholder", _loc["SELECT_A_COURSE_TYPE"].Value);
                cell.AddComponentParameter(3, "Width", "100%");
                cell.AddComponentParameter(4, "TextField", "Name");
                cell.AddComponentParameter(5, "ValueField", "Code");
                cell.AddComponentParameter(6, "Value", item.LinkType);
                cell.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => item.LinkType = value));
                cell.AddComponentParameter(8, "ValueExpression", (Expression<Func<string>>)(() => item.LinkType));
                cell.CloseComponent();
            }));
            builder.CloseComponent();

            if (!isReadonly)
            {
                AddDeleteColumn<CourseLinkListModel>(builder, 30, RemoveLinkedCourseRange);
            }
        }

        /// <summary>
        /// Shows only Child rows. It reuses the linked grid's OnUpdate handler because both grids
        /// edit the same LinkedCourses list.
        /// </summary>
        private void RenderChildCourses(RenderTreeBuilder builder)
        {
            AddGrid(builder, 0, _entity.LinkedCourses.Where(x => x.LinkType == Child), UpdateLInkedCourseDetailItem, HandleAddNewChildCourseClick, RenderChildCourseColumns);

            if (!_isValidLinkedCourse)
            {
                builder.OpenElement(13, "label");
                builder.AddAttribute(14, "class", "k-form-error");
                builder.AddContent(15, _loc["A_CHILD_COURSE_CANNOT_BE_A_LINKED_COURSE_AS_WELL"].Value);
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Same course code and name columns as the linked grid, but course selection runs
        /// ValidateChildCourses, and a percent-of-grade column replaces the type column.
        /// </summary>
        private void RenderChildCourseColumns(RenderTreeBuilder builder)
        {
            AddCourseCodeColumn(builder, 0, "CHILD_COURSE", ValidateChildCourses);
            AddCourseNameColumn(builder, 10);

            builder.OpenComponent<GridColumn>(20);
            builder.AddComponentParameter(21, "Sortable", false);
            builder.AddComponentParameter(22, "Field", "PercentOfGrade");
            builder.AddComponentParameter(23, "Title", _loc["PERCENT_OF_GRADE"].Value);
            builder.AddComponentParameter(24, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = (context as CourseLinkListModel)!;
                // Rows without a percent show an empty cell rather than zero.
                if (item.PercentOfGrade.HasValue)
                {
                    cell.OpenElement(0, "span");
                    cell.AddContent(1, item.PercentOfGrade.Value.ToString());
                    cell.CloseElement();
                }
            }));
            builder.AddComponentParameter(25, "EditorTemplate", (RenderFragment<object>)(context => cell =>
            {
                var item = (context as CourseLinkListModel)!;
                // Plain int? box with arrows off and no minimum or maximum set here. Clearing it
                // stores null.
                cell.OpenComponent<TelerikNumericTextBox<int?>>(0);
                cell.AddComponentParameter(1, "Arrows", false);
                cell.AddComponentParameter(2, "Value", item.PercentOfGrade);
                cell.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<int?>(this, (int? value) => item.PercentOfGrade = value));
                cell.AddComponentParameter(4, "ValueExpression", (Expression<Func<int?>>)(() => item.PercentOfGrade));
                cell.CloseComponent();
            }));
            builder.CloseComponent();

            if (!isReadonly)
            {
                AddDeleteColumn<CourseLinkListModel>(builder, 30, RemoveLinkedCourseRange);
            }
        }

        /// <summary>
        /// The books grid binds directly to CourseBooks, so rows added by HandleAddNewBookClick
        /// show up once the list is swapped.
        /// </summary>
        private void RenderBooks(RenderTreeBuilder builder)
        {
            AddGrid(builder, 0, _entity.CourseBooks, UpdateCourseBookItem, HandleAddNewBookClick, RenderBookColumns);
        }

        /// <summary>
        /// Columns at bases 0, 10 and 20: a book picker, a read-only description, and a delete
        /// column.
        /// </summary>
        private void RenderBookColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Field", "Name");
            builder.AddComponentParameter(2, "Title", _loc["BOOK_NAME"].Value);
            builder.AddComponentParameter(3, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = (context as BookListModel)!;
                // Resolves the row's BookId against the loaded book list and shows the select
                // prompt when no book matches.
                var book = _booksData.FirstOrDefault(w => w.Id == item.BookId);
                cell.OpenElement(0, "span");
                cell.AddContent(1, book?.Name ?? _loc["SELECT_A_BOOK"].Value);
                cell.CloseElement();
            }));
            builder.AddComponentParameter(4, "EditorTemplate", (RenderFragment<object>)(context => cell =>
            {
                var item = (context as BookListModel)!;
                cell.OpenComponent<TelerikComboBox<BookListModel, int>>(0);
                cell.AddComponentParameter(1, "Data", _booksData);
                cell.AddComponentParameter(2, "Placeholder", _loc["SELECT_A_BOOK"].Value);
                cell.AddComponentParameter(3, "Width", "100%");
                cell.AddComponentParameter(4, "TextField", "Name");
                cell.AddComponentParameter(5, "ValueField", "Id");
                cell.AddComponentParameter(6, "Value", item.BookId);
                cell.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => item.BookId = value));
                cell.AddComponentParameter(8, "ValueExpression", (Expression<Func<int>>)(() => item.BookId));
                cell.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(10);
            builder.AddComponentParameter(11, "Editable", false);
            builder.AddComponentParameter(12, "Field", "Description");
            builder.AddComponentParameter(13, "Title", _loc["DESCRIPTION"].Value);
            builder.AddComponentParameter(14, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = (context as BookListModel)!;
                var book = _booksData.FirstOrDefault(w => w.Id == item.BookId);
                cell.OpenElement(0, "span");
                cell.AddContent(1, book?.Description);
                cell.CloseElement();
            }));
            builder.CloseComponent();

            // Deleting goes through RemoveBookRange, which matches rows by BookId.
            AddDeleteColumn<BookListModel>(builder, 20, RemoveBookRange);
        }

        /// <summary>
        /// A two-column checkbox for BillByCourse, followed by the transaction types editor, which
        /// only appears while that box is ticked.
        /// </summary>
        private void RenderBilling(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(0);
            builder.AddComponentParameter(1, "ColSpan", 2);
            builder.AddComponentParameter(2, "Field", "BillByCourse");
            builder.AddComponentParameter(3, "Template", (RenderFragment)(template =>
            {
                AddLabel(template, 0, "billbycourse", _loc["BILL_BY_COURSE"].Value);
                AddCheckBox(template, 4, "billbycourse", _entity.BillByCourse, value => _entity.BillByCourse = value, () => _entity.BillByCourse);
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(4);
            builder.AddComponentParameter(5, "ColSpan", 2);
            builder.AddComponentParameter(6, "Template", (RenderFragment)(template =>
            {
                // Checked on every render, so ticking or clearing the box shows or hides the grid.
                // The transaction types stay on the entity and are sent by SaveItem either way.
                if (_entity.BillByCourse)
                {
                    template.OpenComponent<CourseTransactionTypesGrid>(0);
                    template.AddComponentParameter(1, "TransactionTypes", _entity.CourseTransactionTypes);
                    // The grid hands back a whole list, which replaces CourseTransactionTypes on
                    // the entity.
                    template.AddComponentParameter(2, "TransactionTypesChanged", EventCallback.Factory.Create<List<TransactionTypeModel>>(this, (List<TransactionTypeModel> value) => _entity.CourseTransactionTypes = value));
                    template.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// A switch bound to IsActive, followed by a short hint under it.
        /// </summary>
        private void RenderEnabled(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(0);
            builder.AddComponentParameter(1, "Field", "IsActive");
            builder.AddComponentParameter(2, "Template", (RenderFragment)(template =>
            {
                template.OpenElement(0, "label");
                template.AddAttribute(1, "for", "isactive");
                template.AddContent(2, _loc["IS_THIS_COURSE_ENABLED"].Value);
                template.CloseElement();

                // The label's for attribute matches this Id, and Enabled follows the read-only
                // state like the other editors.
                template.OpenComponent<TelerikSwitch<bool>>(3);
                template.AddComponentParameter(4, "Id", "isactive");
                template.AddComponentParameter(5, "Enabled", !isReadonly);
                template.AddComponentParameter(6, "Value", _entity.IsActive);
                template.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => _entity.IsActive = value));
                template.AddComponentParameter(8, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsActive));
                template.CloseComponent();

                template.AddMarkupContent(9, "<br>");
                template.OpenElement(10, "small");
                template.AddContent(11, _loc["ONLY_ENABLED_COURSES_WILL_BE_AVAILABLE_IN_DROP_DOWN_LISTS"].Value);
                template.CloseElement();
            }));
            builder.CloseComponent();
        }
        #endregion
    }
}
