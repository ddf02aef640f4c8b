/*
 * Builds, by hand, the render tree of a Blazor page that shows one student's course record inside
 * a Telerik card. From this page staff can register the course, post or drop a grade, edit units
 * and grade scale, or remove a grade. BuildRenderTree lays out the card, a modal remove-grade
 * window and a loading overlay. RenderCardBody then picks one of three forms from the
 * showRegistrationForm and showPostGradeForm flags, and each form picks its sections from
 * Model.Status codes such as "AS", "AC", "CG", "PC", a leading "I" or blank. Inputs write into
 * Model or component fields through ValueChanged callbacks, and buttons reach the Handle...
 * methods through ClickCallback, so every render reads the state the last event changed. The
 * Add... helpers put their output in a region, directly or through AddFormGroup, so callers can
 * pass any sequence number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Web.Shared.Academics;
using WelreVio.Web.Shared.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using FontIcon = Telerik.FontIcons.FontIcon;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Academics
{
    public partial class StudentCourseDetails : ComponentBase
    {
        /// <summary>
        /// Renders the whole page. Sequence numbers are fixed per source position, as Blazor's
        /// diffing expects. Each RenderFragment lambda numbers its own frames from 0 again, which
        /// is why the card's header and body reuse small numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Outer wrapper adds top padding; it is closed by the second of the two CloseElement
            // calls after the loader.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pt-4");
            builder.OpenElement(2, "div");
            // Fixed-height scroll box sized to the viewport minus 14rem. It holds the card, the
            // remove-grade window and the loader container.
            builder.AddAttribute(3, "style", "height: calc(100vh - 14rem); overflow-y: scroll; scroll-behavior: auto;");

            // Card header shows the localized title plus the course code and name from Model; the
            // body is chosen on every render by RenderCardBody.
            builder.OpenComponent<TelerikCard>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(0);
                card.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(0, "span");
                    header.AddAttribute(1, "class", "h5");
                    header.AddContent(2, Loc("COURSE_DETAILS"));
                    header.AddContent(3, " - ");
                    header.AddContent(4, Model.CourseCode);
                    // Two spaces, not a dash, separate the code from the name, so the header reads
                    // like "Course Details - ABC101  Intro".
                    header.AddContent(5, "  ");
                    header.AddContent(6, Model.CourseName);
                    header.CloseElement();
                }));
                card.CloseComponent();

                card.OpenComponent<CardBody>(2);
                // The method group is cast to RenderFragment, so RenderCardBody runs each time the
                // card body renders and picks up flag changes from the handlers.
                card.AddAttribute(3, "ChildContent", (RenderFragment)RenderCardBody);
                card.CloseComponent();
            }));
            builder.CloseComponent();

            // The region lets RenderRemoveGradeWindow number its frames from 0 without clashing
            // with the numbers 0 to 15 used here.
            builder.OpenRegion(6);
            RenderRemoveGradeWindow(builder);
            builder.CloseRegion();

            // The overlay is visible while loadingTcs is true. The same flag disables the grid's
            // past-terms toggle and refresh buttons, so a reload cannot be started twice from
            // them.
            builder.OpenComponent<TelerikLoaderContainer>(7);
            builder.AddComponentParameter(8, "Size", "md");
            builder.AddComponentParameter(9, "Visible", loadingTcs);
            builder.AddComponentParameter(10, "ThemeColor", "primary");
            builder.AddComponentParameter(11, "OverlayThemeColor", "dark");
            builder.AddComponentParameter(12, "LoaderPosition", LoaderPosition.Start);
            builder.AddComponentParameter(13, "Text", Loc("LOADING_PLEASE_WAIT"));
            builder.AddComponentParameter(14, "LoaderType", LoaderType.InfiniteSpinner);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();

            // Global style block for disabled Telerik widgets. Disabled widgets take no pointer
            // events, but their inner input text is set back to black, full opacity and pointer
            // events. Read-only values stay readable and selectable, with a coloured selection
            // highlight.
            builder.AddMarkupContent(15, "<style>\n    .k-state-disabled,\n    .k-disabled,\n    .k-widget[disabled],\n    .k-disabled {\n        outline: none;\n        cursor: default;\n        opacity: 0.90;\n        pointer-events: none;\n        box-shadow: none;\n    }\n\n        .k-input-inner.k-disabled,\n        .k-disabled > .k-input-inner,\n        input.k-textbox[disabled] {\n            pointer-events: initial;\n            color: #000;\n            opacity: 1;\n            cursor: pointer;\n        }\n\n    .k-input-inner[disabled]::selection {\n        color: #fff;\n        background-color: #ff6358;\n    }\n</style>");
        }

        /// <summary>
        /// Chooses one form by flag priority. The registration form wins over the post-grade form,
        /// which wins over the default course form. For example, with both flags true only the
        /// registration form renders. Each branch uses its own region number (0, 1, 2), so
        /// switching forms replaces the subtree instead of patching one form into another.
        /// </summary>
        private void RenderCardBody(RenderTreeBuilder builder)
        {
            if (showRegistrationForm)
            {
                builder.OpenRegion(0);
                RenderRegistrationForm(builder);
                builder.CloseRegion();
            }
            else if (showPostGradeForm)
            {
                builder.OpenRegion(1);
                RenderPostGradeForm(builder);
                builder.CloseRegion();
            }
            else
            {
                builder.OpenRegion(2);
                RenderCourseForm(builder);
                builder.CloseRegion();
            }
        }

        /// <summary>
        /// Registration form bound to Model. Validation runs through the DataAnnotations validator
        /// and a summary, and the form is completed by HandleCompleteRegisterCourseClick.
        /// </summary>
        private void RenderRegistrationForm(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pb-4");
            builder.OpenComponent<TelerikForm>(2);
            builder.AddComponentParameter(3, "Model", Model);
            // OnValidSubmit only fires when the form's EditContext validates. Only the Register
            // button below is a Submit button, so only it triggers validation.
            builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleCompleteRegisterCourseClick));
            builder.AddAttribute(5, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<ValidationSummary>(0);
                validation.CloseComponent();
                validation.OpenComponent<DataAnnotationsValidator>(1);
                validation.CloseComponent();
            }));
            builder.AddAttribute(6, "FormItems", (RenderFragment)RenderRegistrationFormItems);
            builder.AddAttribute(7, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<TelerikButton>(0);
                // Register is disabled while the student is on registration hold; the override
                // path in the form items is then the only way to register from this form.
                buttons.AddComponentParameter(1, "Enabled", !isOnRegistrationHold);
                buttons.AddComponentParameter(2, "ButtonType", ButtonType.Submit);
                buttons.AddComponentParameter(3, "ThemeColor", "primary");
                buttons.AddComponentParameter(4, "Icon", FontIcon.PlusCircle);
                buttons.AddAttribute(5, "ChildContent", TextContent(Loc("REGISTER")));
                buttons.CloseComponent();

                // View-prerequisites and Cancel are plain Button types, so clicking them never
                // submits or validates the form. Cancel shares HandleCancelPostClick with the
                // post-grade form.
                AddButton(buttons, 6, Loc("VIEW_PREREQUISITES"), ClickCallback(HandleViewPrerequisitesClick), buttonType: ButtonType.Button);
                AddButton(buttons, 7, Loc("CANCEL"), ClickCallback(HandleCancelPostClick), themeColor: "base", buttonType: ButtonType.Button);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Registration items: course status with grade scale, optional term and section, the
        /// hold-override block, the section grid, then the optional prerequisites panel.
        /// </summary>
        private void RenderRegistrationFormItems(RenderTreeBuilder builder)
        {
            AddCourseStatusGroup(builder, 0, includeGradeScale: true);

            // Term and section are only shown when the course is already in status "AS" or "AC".
            if (Model.Status == "AS" || Model.Status == "AC")
            {
                AddTermSectionGroup(builder, 1);
            }

            // This group gets a null column count, so AddFormGroup leaves the FormGroup's column
            // layout at its defaults.
            AddFormGroup(builder, 2, Loc("REGISTER"), null, group =>
            {
                // The hold-override comment and button appear only when the student is on hold and
                // override is allowed. With the hold set and no override allowed, the user sees
                // the disabled Register button and no override.
                if (isOnRegistrationHold && _allowRegHoldOverride)
                {
                    group.OpenComponent<FormItem>(0);
                    group.AddAttribute(1, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(0, "div");
                        template.OpenElement(1, "div");
                        template.AddAttribute(2, "class", "h6");
                        template.AddContent(3, Loc("STUDENT_IS_ON_REGISTRATION_HOLD"));
                        template.CloseElement();
                        template.OpenElement(4, "label");
                        template.AddContent(5, Loc("PROVIDE_REGHOLD_OVERRIDE_COMMENT"));
                        template.CloseElement();
                        // The red asterisk only marks the comment as required visually; this
                        // markup does not enforce it.
                        template.AddMarkupContent(6, " <i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>");
                        // Override comment is bound to Model.Comment; the button runs
                        // HoldOverrideRegHoldAndRegisterClick.
                        AddOverrideComment(template, 7, HoldOverrideRegHoldAndRegisterClick, "OVERRIDE_REGHOLD_AND_REGISTER");
                        template.CloseElement();
                    }));
                    group.CloseComponent();
                }

                // The section grid always renders in this group, after the optional override
                // block, so the user picks a section whether or not a hold applies.
                group.OpenComponent<FormItem>(2);
                group.AddAttribute(3, "Template", (RenderFragment)RenderCourseSectionGrid);
                group.CloseComponent();
            });

            // In the registration form, the prerequisites panel may offer an override, depending
            // on _allowReqOverride. The course form passes false instead.
            if (showPrerequisites)
            {
                AddPrerequisitesItem(builder, 3, _allowReqOverride);
            }
        }

        /// <summary>
        /// Single-select, sortable, searchable grid of term course sections for the course. A
        /// toolbar toggles past terms and refreshes the list.
        /// </summary>
        private void RenderCourseSectionGrid(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // Grid height tracks the viewport minus 32rem; the grid fills this box at 100% width
            // and height.
            builder.AddAttribute(1, "style", "height: calc(100vh - 32rem);");
            builder.OpenComponent<TelerikGrid<TermCourseSectionModel>>(2);
            builder.AddComponentParameter(3, "Sortable", true);
            builder.AddComponentParameter(4, "Height", "100%");
            builder.AddComponentParameter(5, "Width", "100%");
            builder.AddComponentParameter(6, "ScrollMode", GridScrollMode.Scrollable);
            builder.AddComponentParameter(7, "SelectionMode", GridSelectionMode.Single);
            // Grid state changes, including selection, are passed to
            // HandleCourseSectionSelectionChanged.
            builder.AddComponentParameter(8, "OnStateChanged", EventCallback.Factory.Create<GridStateEventArgs<TermCourseSectionModel>>(this, HandleCourseSectionSelectionChanged));
            // Audit filter: when Model.IsAudit is true, only sections with AllowAudits remain;
            // when it is false, every section is shown. For example, with IsAudit true, a section
            // with AllowAudits false is hidden. The filter is recomputed each render, so flipping
            // the audit switch changes the grid on the next render.
            builder.AddComponentParameter(9, "Data", termCourseSections.Where(x => x.AllowAudits || !Model.IsAudit));
            builder.AddComponentParameter(10, "SelectedItems", selectedTermCourseSections);
            // Two-way selection binding. Storing the selection matters beyond the grid:
            // AddCourseStatusGroup enables the grade-scale combo only when
            // selectedTermCourseSections has an item.
            builder.AddComponentParameter(11, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<TermCourseSectionModel>>(this, value => selectedTermCourseSections = value));
            builder.AddAttribute(12, "GridToolBarTemplate", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<TelerikButton>(0);
                toolbar.AddComponentParameter(1, "Enabled", !loadingTcs);
                toolbar.AddComponentParameter(2, "ButtonType", ButtonType.Button);
                // Flips includePastTerms first and then awaits the refresh, so the reload sees the
                // new setting.
                toolbar.AddComponentParameter(3, "OnClick", ClickCallback(async () =>
                {
                    includePastTerms = !includePastTerms;
                    await HandleRefreshClick();
                }));
                // The label names the action the next click will take: "exclude" while past terms
                // are included, "include" otherwise.
                toolbar.AddAttribute(4, "ChildContent", TextContent(includePastTerms ? Loc("EXCLUDE_PAST_TERMS") : Loc("INCLUDE_PAST_TERMS")));
                toolbar.CloseComponent();

                // The spacer pushes the search box and refresh button to the right end of the
                // toolbar.
                toolbar.AddMarkupContent(5, "<span class=\"k-toolbar-spacer\"></span>");

                toolbar.OpenComponent<GridSearchBox>(6);
                // The search box waits 200 ms after typing stops before filtering.
                toolbar.AddComponentParameter(7, "DebounceDelay", 200);
                toolbar.CloseComponent();

                toolbar.OpenComponent<GridCommandButton>(8);
                toolbar.AddComponentParameter(9, "Enabled", !loadingTcs);
                toolbar.AddComponentParameter(10, "Title", Loc("REFRESH"));
                // Refresh shares HandleRefreshClick with the past-terms toggle; the grid command
                // arguments are not needed by the callback.
                toolbar.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
                toolbar.AddAttribute(12, "ChildContent", (RenderFragment)(icon =>
                    icon.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
                toolbar.CloseComponent();
            }));
            builder.AddAttribute(13, "GridColumns", (RenderFragment)(columns =>
            {
                // Checkbox column gives each row a selection box, matching the single-selection
                // mode.
                columns.OpenComponent<GridCheckboxColumn>(0);
                columns.CloseComponent();

                AddGridColumn(columns, 1, "TermName", Loc("TERM"));
                AddGridColumn(columns, 2, "SectionCode", Loc("SECTION"));

                columns.OpenComponent<GridColumn>(3);
                columns.AddComponentParameter(4, "Field", "StartDate");
                columns.AddComponentParameter(5, "Title", Loc("START_DATE"));
                // The row context arrives as object and is cast to TermCourseSectionModel.
                // ToShortDateString formats the start date in the current culture.
                columns.AddAttribute(6, "Template", (RenderFragment<object>)(context => cell =>
                {
                    var section = context as TermCourseSectionModel;
                    cell.OpenElement(0, "span");
                    cell.AddContent(1, section.StartDate.ToShortDateString());
                    cell.CloseElement();
                }));
                columns.CloseComponent();

                AddGridColumn(columns, 7, "PrimaryFacultyName", Loc("FACULTY"));
                AddGridColumn(columns, 8, "CampusName", Loc("CAMPUS"));
                AddGridColumn(columns, 9, "InstructionalMethodName", Loc("INSTR_METHOD"));
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Post-grade form. It has no validator components and no OnValidSubmit; posting runs from
        /// a plain click on HandleCompletePostGradeClick, so the form's validation is not triggered
        /// by the button.
        /// </summary>
        private void RenderPostGradeForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikForm>(0);
            builder.AddComponentParameter(1, "Model", Model);
            builder.AddAttribute(2, "FormItems", (RenderFragment)RenderPostGradeFormItems);
            builder.AddAttribute(3, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<TelerikButton>(0);
                buttons.AddComponentParameter(1, "ButtonType", ButtonType.Button);
                // Post is disabled and shows a spinner while isPosting is true, so a second click
                // during a post is ignored.
                buttons.AddComponentParameter(2, "Enabled", !isPosting);
                buttons.AddComponentParameter(3, "ThemeColor", "primary");
                buttons.AddComponentParameter(4, "OnClick", ClickCallback(HandleCompletePostGradeClick));
                buttons.AddComponentParameter(5, "Icon", FontIcon.PlusCircle);
                buttons.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
                {
                    AddBusyIndicator(content, 0, isPosting);
                    // The button text is postGradeLabel, the same value used as the title of the
                    // last form group.
                    content.AddContent(1, postGradeLabel);
                }));
                buttons.CloseComponent();

                AddButton(buttons, 7, Loc("CANCEL"), ClickCallback(HandleCancelPostClick), themeColor: "base", buttonType: ButtonType.Button);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Post-grade items: read-only status, then status-dependent info groups, optional term
        /// dates for a drop, and finally the grade entry group.
        /// </summary>
        private void RenderPostGradeFormItems(RenderTreeBuilder builder)
        {
            AddCourseStatusGroup(builder, 0, includeGradeScale: false);

            // Grade info is shown only for a course in status "CG": term, section, numeric and
            // letter grade, and units.
            if (Model.Status == "CG")
            {
                AddFormGroup(builder, 1, Loc("GRADE_INFO"), 3, group =>
                {
                    AddReadOnlyItem(group, 0, "TermCode", Loc("TERM"));
                    AddReadOnlyItem(group, 1, "SectionCode", Loc("SECTION"));
                    AddReadOnlyItem(group, 2, "NumericGrade", Loc("NUMERIC_GRADE"));
                    AddReadOnlyItem(group, 3, "LetterGrade", Loc("GRADE"));
                    AddUnitsItems(group, 4);
                });
            }

            // Registration info is shown for status "AS" or "AC", with the term code, name,
            // section and term dates all read-only.
            if (Model.Status == "AS" || Model.Status == "AC")
            {
                AddFormGroup(builder, 2, Loc("REGISTRATION_INFO"), 3, group =>
                {
                    AddReadOnlyItem(group, 0, "TermCode", Loc("TERM_CODE"));
                    AddReadOnlyItem(group, 1, "TermName", Loc("TERM_NAME"));
                    AddReadOnlyItem(group, 2, "SectionCode", Loc("SECTION"));
                    AddReadOnlyItem(group, 3, "TermStartDate", Loc("TERM_START"));
                    AddReadOnlyItem(group, 4, "TermEndDate", Loc("TERM_END"));
                });
            }

            // Term dates show only in drop mode and when a term is selected. Each value is turned
            // into text here, outside the lambda, so the group renders plain strings. A missing
            // date shows the localized "not set" text instead, for example a null AddDropEndDate.
            if (showDropCourseForm && selectedTerm != null)
            {
                string regStartValue = selectedTerm.RegistrationStartDate.HasValue ? selectedTerm.RegistrationStartDate.Value.ToShortDateString() : Loc("NOT_SET");
                string regEndValue = selectedTerm.RegistrationEndDate.HasValue ? selectedTerm.RegistrationEndDate.Value.ToShortDateString() : Loc("NOT_SET");
                string addDropStartValue = selectedTerm.AddDropStartDate.HasValue ? selectedTerm.AddDropStartDate.Value.ToShortDateString() : Loc("NOT_SET");
                string addDropEndValue = selectedTerm.AddDropEndDate.HasValue ? selectedTerm.AddDropEndDate.Value.ToShortDateString() : Loc("NOT_SET");

                AddFormGroup(builder, 3, Loc("TERM_INFORMATION"), 4, group =>
                {
                    AddTermDateItem(group, 0, "regstart", Loc("REGISTRATION_START_DATE"), regStartValue);
                    AddTermDateItem(group, 1, "regend", Loc("REGISTRATION_END_DATE"), regEndValue);
                    AddTermDateItem(group, 2, "adddropstart", Loc("ADD_DROP_START_DATE"), addDropStartValue);
                    AddTermDateItem(group, 3, "adddropend", Loc("ADD_DROP_END_DATE"), addDropEndValue);
                });
            }

            // The grade entry group uses four columns and takes its title from postGradeLabel.
            AddFormGroup(builder, 4, postGradeLabel, 4, RenderPostGradeItems);
        }

        /// <summary>
        /// Grade entry fields. An optional term picker comes first, then either the drop fields or
        /// the final-grade fields.
        /// </summary>
        private void RenderPostGradeItems(RenderTreeBuilder builder)
        {
            // A term must be picked when posting a grade for another term or when the record has
            // no status yet (null or empty).
            if (postingOtherGrade || string.IsNullOrEmpty(Model.Status))
            {
                builder.OpenComponent<FormItem>(0);
                builder.AddComponentParameter(1, "ColSpan", 3);
                builder.AddAttribute(2, "Template", (RenderFragment)(template =>
                {
                    template.OpenElement(0, "label");
                    template.AddContent(1, Loc("TERM"));
                    template.CloseElement();
                    template.OpenComponent<TermRequiredComboBox>(2);
                    // Term changes go to HandleGradingTermChange as the term id; the shown value
                    // comes from gradingTermId.
                    template.AddComponentParameter(3, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, HandleGradingTermChange));
                    template.AddComponentParameter(4, "SelectedValue", gradingTermId);
                    template.CloseComponent();
                }));
                builder.CloseComponent();
            }

            // Drop and final-grade fields sit in separate regions (3 and 4), so toggling
            // showDropCourseForm swaps one set for the other cleanly.
            if (showDropCourseForm)
            {
                builder.OpenRegion(3);
                RenderDropCourseItems(builder);
                builder.CloseRegion();
            }
            else
            {
                builder.OpenRegion(4);
                RenderFinalGradeItems(builder);
                builder.CloseRegion();
            }
        }

        /// <summary>
        /// Drop fields: drop option, numeric and letter grade, status date, retake switch and
        /// reason.
        /// </summary>
        private void RenderDropCourseItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(0);
            builder.AddComponentParameter(1, "ColSpan", 3);
            builder.AddAttribute(2, "Template", (RenderFragment)(template =>
            {
                // Vertical radio list of _dropOptions, showing Name and storing Id in
                // _selectedDropOption.
                template.OpenComponent<TelerikRadioGroup<SelectOptionModel, int>>(0);
                template.AddComponentParameter(1, "Data", _dropOptions);
                template.AddComponentParameter(2, "TextField", "Name");
                template.AddComponentParameter(3, "ValueField", "Id");
                template.AddComponentParameter(4, "Layout", RadioGroupLayout.Vertical);
                template.AddComponentParameter(5, "Value", _selectedDropOption);
                template.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _selectedDropOption = value));
                template.AddComponentParameter(7, "ValueExpression", (Expression<Func<int>>)(() => _selectedDropOption));
                template.CloseComponent();
            }));
            builder.CloseComponent();

            // Numeric grade changes go through HandleNumericGradeChanged rather than straight into
            // Model, so that handler decides what is stored.
            AddNumericGradeItem(builder, 3, value => HandleNumericGradeChanged(value), "120px");
            // Drop mode draws letter grades from dropGradeLetters, not from the course grade
            // scale; both inputs are narrowed to 120px.
            AddLetterGradeItem(builder, 4, dropGradeLetters, "120px");

            builder.OpenComponent<FormItem>(5);
            builder.AddComponentParameter(6, "Field", "StatusDateOnly");
            builder.AddAttribute(7, "Template", (RenderFragment)(template =>
            {
                AddFormLabel(template, 0, null, Loc("STATUS_DATE"));
                // Nullable DateOnly picker bound to Model.StatusDateOnly; clearing it stores null.
                template.OpenComponent<TelerikDatePicker<DateOnly?>>(1);
                template.AddComponentParameter(2, "Value", Model.StatusDateOnly);
                template.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<DateOnly?>(this, value => Model.StatusDateOnly = value));
                template.AddComponentParameter(4, "ValueExpression", (Expression<Func<DateOnly?>>)(() => Model.StatusDateOnly));
                template.CloseComponent();
            }));
            builder.CloseComponent();

            AddCanRetakeItem(builder, 8);
            // The reason is stored in Model.Comment; only the label differs from the comment field
            // in the other forms.
            AddCommentItem(builder, 9, Loc("REASON"));
        }

        /// <summary>
        /// Final-grade fields: numeric grade, read-only grade scale, letter grade, retake switch
        /// and comment.
        /// </summary>
        private void RenderFinalGradeItems(RenderTreeBuilder builder)
        {
            // Numeric changes go to HandleNumericFinalGradeChanged, and no width is passed, so the
            // box keeps its default width.
            AddNumericGradeItem(builder, 0, value => HandleNumericFinalGradeChanged(value), null);

            builder.OpenComponent<FormItem>(1);
            builder.AddComponentParameter(2, "Field", "SelectedGradeScale");
            // Both the FormItem and the text box are disabled, so the grade scale name is
            // display-only and its ValueChanged is never raised from the UI.
            builder.AddComponentParameter(3, "Enabled", false);
            builder.AddAttribute(4, "Template", (RenderFragment)(template =>
            {
                AddFormLabel(template, 0, null, Loc("GRADE_SCALE"));
                template.OpenComponent<TelerikTextBox>(1);
                template.AddComponentParameter(2, "Enabled", false);
                template.AddComponentParameter(3, "Value", Model.SelectedGradeScale);
                template.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.SelectedGradeScale = value));
                template.AddComponentParameter(5, "ValueExpression", (Expression<Func<string>>)(() => Model.SelectedGradeScale));
                template.CloseComponent();
            }));
            builder.CloseComponent();

            // Letter grades come from gradeScale.LetterGrades, so gradeScale must be loaded before
            // this form renders.
            AddLetterGradeItem(builder, 5, gradeScale.LetterGrades, null);
            AddCanRetakeItem(builder, 6);
            AddCommentItem(builder, 7, Loc("COMMENT"));
        }

        /// <summary>
        /// Default form showing the course record; its only form button is Close, wired to
        /// HandleCloseForm.
        /// </summary>
        private void RenderCourseForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikForm>(0);
            builder.AddComponentParameter(1, "Model", Model);
            builder.AddAttribute(2, "FormItems", (RenderFragment)RenderCourseFormItems);
            builder.AddAttribute(3, "FormButtons", (RenderFragment)(buttons =>
                AddButton(buttons, 0, Loc("CLOSE"), ClickCallback(HandleCloseForm))));
            builder.CloseComponent();
        }

        /// <summary>
        /// Course items chosen by Model.Status. The status checks are separate ifs, but the values
        /// tested ("CG", "AS" or "AC", "PC", a leading "I", blank) cannot match together, so at
        /// most one status section renders. Status must be non-null here because Trim and
        /// StartsWith are called on it.
        /// </summary>
        private void RenderCourseFormItems(RenderTreeBuilder builder)
        {
            AddCourseStatusGroup(builder, 0, includeGradeScale: false);

            // Graded course ("CG"): term and section are read-only; the grade, units, retake and
            // comment can be edited unless isReadonly is set.
            if (Model.Status == "CG")
            {
                AddFormGroup(builder, 1, Loc("GRADE_INFO"), 3, group =>
                {
                    AddReadOnlyItem(group, 0, "TermCode", Loc("TERM"));
                    AddReadOnlyItem(group, 1, "SectionCode", Loc("SECTION"));

                    // No template is given, so the FormItem builds its own editor for NumericGrade
                    // from the model property.
                    group.OpenComponent<FormItem>(2);
                    group.AddComponentParameter(3, "Enabled", !isReadonly);
                    group.AddComponentParameter(4, "Field", "NumericGrade");
                    group.AddComponentParameter(5, "LabelText", Loc("NUMERIC_GRADE"));
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(6);
                    group.AddComponentParameter(7, "Enabled", !isReadonly);
                    group.AddComponentParameter(8, "Field", "LetterGrade");
                    group.AddAttribute(9, "Template", (RenderFragment)(template =>
                    {
                        AddFormLabel(template, 0, "letterGrades", Loc("GRADE"));
                        // This combo stores the letter grade's Id in Model.LetterGradeId. The
                        // post-grade forms instead store the grade Code in Model.LetterGrade.
                        template.OpenComponent<TelerikComboBox<LetterGradeEditModel, int?>>(1);
                        template.AddComponentParameter(2, "Id", "letterGrades");
                        template.AddComponentParameter(3, "Data", gradeScale.LetterGrades);
                        template.AddComponentParameter(4, "TextField", "Code");
                        template.AddComponentParameter(5, "ValueField", "Id");
                        template.AddComponentParameter(6, "Enabled", !isReadonly);
                        template.AddComponentParameter(7, "Value", Model.LetterGradeId);
                        template.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => Model.LetterGradeId = value));
                        template.AddComponentParameter(9, "ValueExpression", (Expression<Func<int?>>)(() => Model.LetterGradeId));
                        template.CloseComponent();
                    }));
                    group.CloseComponent();

                    AddUnitsItems(group, 10);
                    AddCanRetakeItem(group, 11);
                    AddCommentItem(group, 12, Loc("COMMENT"));
                });

                // Save and remove-grade buttons render only when the page is editable.
                if (!isReadonly)
                {
                    AddButtonGroup(builder, 2, buttons =>
                    {
                        AddButton(buttons, 0, Loc("SAVE_CHANGES"), ClickCallback(HandleEditCourseClick), FontIcon.CheckCircle);
                        AddButton(buttons, 1, Loc("REMOVE_GRADE"), ClickCallback(HandleRemoveGradeClick), FontIcon.CheckCircle);
                    });
                }
            }

            // Registered course ("AS" or "AC"): read-only term and section, editable units and
            // grade scale.
            if (Model.Status == "AS" || Model.Status == "AC")
            {
                AddFormGroup(builder, 3, Loc("REGISTRATION_INFO"), 3, group =>
                {
                    AddReadOnlyItem(group, 0, "TermCode", Loc("TERM"));
                    AddReadOnlyItem(group, 1, "SectionCode", Loc("SECTION"));
                    AddUnitsItems(group, 2);
                    // Here the grade scale combo only needs the page to be editable; unlike the
                    // registration form, no section selection is required.
                    AddGradeScaleItem(group, 3, !isReadonly);
                });

                if (!isReadonly)
                {
                    AddButtonGroup(builder, 4, buttons =>
                    {
                        AddButton(buttons, 0, Loc("SAVE_CHANGES"), ClickCallback(HandleEditCourseClick), FontIcon.CheckCircle, "primary");
                        // The title becomes a tooltip explaining that this posts a grade for a
                        // prior term.
                        AddButton(buttons, 1, Loc("ADD_PREVIOUS_GRADE"), ClickCallback(HandlePostPriorCourseGradeClick), FontIcon.Plus, title: Loc("POST_GRADE_FOR_PRIOR_TERM"));
                        AddButton(buttons, 2, Loc("UNREGISTER"), ClickCallback(HandleUnregisterCourseClick), FontIcon.CancelCircle);
                        AddButton(buttons, 3, Loc("POST_GRADE"), ClickCallback(HandlePostCourseGradeClick), FontIcon.CheckCircle);

                        // Drop is built inline with a Visible flag. Inside this branch the status
                        // is always "AC" or "AS", so the button shows whenever this group renders.
                        buttons.OpenComponent<TelerikButton>(4);
                        buttons.AddComponentParameter(5, "Visible", Model.Status == "AC" || Model.Status == "AS");
                        buttons.AddComponentParameter(6, "OnClick", ClickCallback(HandleDropCourseClick));
                        buttons.AddAttribute(7, "ChildContent", TextContent(Loc("DROP_COURSE")));
                        buttons.CloseComponent();
                    });
                }
            }

            // Pending course ("PC"): term and section, then confirm, prerequisites and remove
            // buttons.
            if (Model.Status == "PC")
            {
                AddTermSectionGroup(builder, 5);

                if (!isReadonly)
                {
                    AddButtonGroup(builder, 6, buttons =>
                    {
                        AddButton(buttons, 0, Loc("CONFIRM"), ClickCallback(HandleConfirmCourseClick), FontIcon.Check);
                        AddButton(buttons, 1, Loc("VIEW_PREREQUISITES"), ClickCallback(HandleViewPrerequisitesClick));
                        // Remove on a pending course uses the same handler as Unregister on a
                        // registered course.
                        AddButton(buttons, 2, Loc("REMOVE"), ClickCallback(HandleUnregisterCourseClick), FontIcon.CancelCircle);
                    });

                    // Corequisites group appears only if some linked course has LinkType "C";
                    // _course must already be loaded.
                    if (_course.LinkedCourses.Any(w => w.LinkType == "C"))
                    {
                        AddFormGroup(builder, 7, Loc("COREQUISITE_COURSES"), null, group =>
                        {
                            group.OpenComponent<FormItem>(0);
                            group.AddAttribute(1, "Template", (RenderFragment)RenderCorequisites);
                            group.CloseComponent();
                        });
                    }
                }
            }

            // Statuses starting with "I" get only a Remove button, handled by
            // HandleRemoveCourseClick. The StartsWith check is culture-sensitive.
            if (Model.Status.StartsWith("I"))
            {
                AddTermSectionGroup(builder, 8);

                if (!isReadonly)
                {
                    AddButtonGroup(builder, 9, buttons =>
                        AddButton(buttons, 0, Loc("REMOVE"), ClickCallback(HandleRemoveCourseClick), FontIcon.CancelCircle));
                }
            }

            // A saved record (Id above 0) with a blank status, for example "  " after Trim, offers
            // register, prerequisites and post-grade actions. A new record with Id 0 gets none of
            // them.
            if (Model.Status.Trim() == "" && Model.Id > 0 && !isReadonly)
            {
                // These buttons sit in a bare FormItem template, not inside a FormGroup as the
                // other button rows do.
                builder.OpenComponent<FormItem>(10);
                builder.AddAttribute(11, "Template", (RenderFragment)(buttons =>
                {
                    AddButton(buttons, 0, Loc("REGISTER"), ClickCallback(HandleRegisterCourseClick), FontIcon.PlusCircle);
                    AddButton(buttons, 1, Loc("VIEW_PREREQUISITES"), ClickCallback(HandleViewPrerequisitesClick));
                    AddButton(buttons, 2, Loc("POST_GRADE"), ClickCallback(HandlePostCourseGradeClick), FontIcon.CheckCircle);
                }));
                builder.CloseComponent();
            }

            // The course form always shows prerequisites without an override option.
            if (showPrerequisites)
            {
                AddPrerequisitesItem(builder, 12, false);
            }
        }

        /// <summary>
        /// Card listing corequisite courses with a short message; each course code is a link
        /// button.
        /// </summary>
        private void RenderCorequisites(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikCard>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(0);
                card.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(0, "span");
                    header.AddContent(1, Loc("COREQUISITE_COURSES_MESSAGE"));
                    header.CloseElement();
                }));
                card.CloseComponent();

                card.OpenComponent<CardBody>(2);
                card.AddAttribute(3, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<TelerikGrid<CourseLinkListModel>>(0);
                    // Only links with LinkType "C" are listed, matching the check in
                    // RenderCourseFormItems.
                    body.AddComponentParameter(1, "Data", _course.LinkedCourses.Where(w => w.LinkType == "C"));
                    body.AddAttribute(2, "GridColumns", (RenderFragment)(columns =>
                    {
                        columns.OpenComponent<GridColumn>(0);
                        columns.AddComponentParameter(1, "Title", Loc("COURSE_CODE"));
                        columns.AddAttribute(2, "Template", (RenderFragment<object>)(context => cell =>
                        {
                            var item = context as CourseLinkListModel;
                            cell.OpenElement(0, "span");
                            cell.AddAttribute(1, "style", "white-space: nowrap;");
                            cell.OpenElement(2, "button");
                            cell.AddAttribute(3, "class", "btn-link");
                            // Each row's lambda captures that row's item, so a click passes the
                            // clicked corequisite to HandleCoreqItemClick.
                            cell.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleCoreqItemClick(item)));
                            cell.AddContent(5, item.Code);
                            cell.CloseElement();
                            cell.CloseElement();
                        }));
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(3);
                        columns.AddComponentParameter(4, "Title", Loc("COURSE_NAME"));
                        columns.AddAttribute(5, "Template", (RenderFragment<object>)(context => cell =>
                        {
                            // The name column casts the row context the same way as the code
                            // column and shows the linked course name as plain text.
                            var linkedCourse = context as CourseLinkListModel;
                            cell.OpenElement(0, "span");
                            cell.AddContent(1, linkedCourse.Name);
                            cell.CloseElement();
                        }));
                        columns.CloseComponent();
                    }));
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Modal, centered confirmation window for removing a grade. It asks for a reason and runs
        /// HandleRemoveGradeCompletedClick.
        /// </summary>
        private void RenderRemoveGradeWindow(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikWindow>(0);
            builder.AddComponentParameter(1, "Class", "sys-window");
            // Shown while isRemovingCourseGrade is true. The window is always in the tree, and
            // only the flag controls whether it appears.
            builder.AddComponentParameter(2, "Visible", isRemovingCourseGrade);
            builder.AddComponentParameter(3, "Modal", true);
            builder.AddComponentParameter(4, "Centered", true);
            // Clicking the overlay may close the window, besides the Cancel button and the
            // title-bar close action.
            builder.AddComponentParameter(5, "CloseOnOverlayClick", true);
            builder.AddAttribute(6, "WindowTitle", TextContent(Loc("REMOVE_GRADE")));
            builder.AddAttribute(7, "WindowContent", (RenderFragment)(content =>
            {
                content.OpenElement(0, "div");
                content.AddAttribute(1, "class", "container");
                content.OpenElement(2, "p");
                content.AddContent(3, Loc("ARE_YOU_SURE_YOU_WANT_TO_REMOVE_THIS_GRADE"));
                content.CloseElement();
                content.OpenElement(4, "p");
                content.AddContent(5, Loc("PLEASE_SPECIFIY_THE_REASON_FOR_THIS_GRADE_REMOVAL"));
                content.CloseElement();
                content.OpenElement(6, "p");
                content.OpenComponent<TelerikTextBox>(7);
                // The reason box is locked while isDeleting, so the text cannot change during the
                // removal.
                content.AddComponentParameter(8, "Enabled", !isDeleting);
                content.AddComponentParameter(9, "Value", removeGradeReason);
                content.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<string>(this, value => removeGradeReason = value));
                content.AddComponentParameter(11, "ValueExpression", (Expression<Func<string>>)(() => removeGradeReason));
                content.CloseComponent();
                content.CloseElement();
                content.CloseElement();

                content.OpenElement(12, "div");
                content.AddAttribute(13, "class", "container-fluid");
                content.OpenElement(14, "div");
                content.AddAttribute(15, "class", "d-flex justify-content-end");

                content.OpenComponent<TelerikButton>(16);
                content.AddComponentParameter(17, "ButtonType", ButtonType.Button);
                content.AddComponentParameter(18, "Class", "mx-2");
                content.AddComponentParameter(19, "ThemeColor", "primary");
                // Remove is enabled only when the reason has non-whitespace text and no removal is
                // running. For example, a reason of "   " keeps it disabled.
                content.AddComponentParameter(20, "Enabled", !string.IsNullOrWhiteSpace(removeGradeReason) && !isDeleting);
                content.AddComponentParameter(21, "OnClick", ClickCallback(HandleRemoveGradeCompletedClick));
                content.AddAttribute(22, "ChildContent", (RenderFragment)(label =>
                {
                    // The spinner inside the Remove button shows while isDeleting.
                    AddBusyIndicator(label, 0, isDeleting);
                    label.AddContent(1, Loc("REMOVE"));
                }));
                content.CloseComponent();

                content.OpenComponent<TelerikButton>(23);
                content.AddComponentParameter(24, "ButtonType", ButtonType.Button);
                content.AddComponentParameter(25, "Class", "mx-0");
                content.AddComponentParameter(26, "Enabled", !isDeleting);
                // Cancel and the title-bar close action both call
                // HandleCloseRemoveCourseGradeClick, so every close path goes through the same
                // handler.
                content.AddComponentParameter(27, "OnClick", ClickCallback(HandleCloseRemoveCourseGradeClick));
                content.AddAttribute(28, "ChildContent", TextContent(Loc("CANCEL")));
                content.CloseComponent();

                content.CloseElement();
                content.CloseElement();
            }));
            builder.AddAttribute(8, "WindowActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<WindowAction>(0);
                actions.AddComponentParameter(1, "Name", "Close");
                actions.AddComponentParameter(2, "OnClick", ClickCallback(HandleCloseRemoveCourseGradeClick));
                actions.CloseComponent();
            }));
            // Stores the rendered TelerikWindow in _removeCourseGradeWindow after each render, for
            // code that needs the component instance.
            builder.AddComponentReferenceCapture(9, value => _removeCourseGradeWindow = (TelerikWindow)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Status group with course, status and audit, plus an optional grade scale. The column
        /// count follows the item count: 4 with the grade scale, 3 without.
        /// </summary>
        private void AddCourseStatusGroup(RenderTreeBuilder builder, int sequence, bool includeGradeScale)
        {
            AddFormGroup(builder, sequence, Loc("COURSE_STATUS"), includeGradeScale ? 4 : 3, group =>
            {
                AddReadOnlyItem(group, 0, "CourseCode", Loc("COURSE"));
                AddReadOnlyItem(group, 1, "StatusName", Loc("STATUS"));
                AddAuditItem(group, 2);
                if (includeGradeScale)
                {
                    // The grade scale can be chosen only when the page is editable and a section
                    // is selected in the grid.
                    AddGradeScaleItem(group, 3, !isReadonly && selectedTermCourseSections.Any());
                }
            });
        }

        /// <summary>
        /// Read-only term and section group, used by the registration form and the "PC" and "I"
        /// statuses.
        /// </summary>
        private void AddTermSectionGroup(RenderTreeBuilder builder, int sequence)
        {
            AddFormGroup(builder, sequence, Loc("REGISTRATION_INFO"), 3, group =>
            {
                AddReadOnlyItem(group, 0, "TermCode", Loc("TERM"));
                AddReadOnlyItem(group, 1, "SectionCode", Loc("SECTION"));
            });
        }

        /// <summary>
        /// Wraps a row of buttons in an unlabeled FormGroup. With null columns, no column layout is
        /// set, and the buttons go in one FormItem template.
        /// </summary>
        private static void AddButtonGroup(RenderTreeBuilder builder, int sequence, RenderFragment buttons)
        {
            AddFormGroup(builder, sequence, null, null, group =>
            {
                group.OpenComponent<FormItem>(0);
                group.AddAttribute(1, "Template", buttons);
                group.CloseComponent();
            });
        }

        /// <summary>
        /// Every form group passes through here. The region isolates the numbers used inside from
        /// the caller's sequence.
        /// </summary>
        private static void AddFormGroup(RenderTreeBuilder builder, int sequence, string label, int? columns, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormGroup>(0);
            // Columns and spacing are set only when a count is given; otherwise the FormGroup uses
            // its own defaults.
            if (columns.HasValue)
            {
                builder.AddComponentParameter(1, "Columns", columns.Value);
                builder.AddComponentParameter(2, "ColumnSpacing", "18px");
            }
            // LabelText is passed even when null, as it is for button groups.
            builder.AddComponentParameter(3, "LabelText", label);
            builder.AddAttribute(4, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Disabled FormItem bound by property name to the enclosing TelerikForm's Model, showing
        /// that property's value without allowing edits.
        /// </summary>
        private static void AddReadOnlyItem(RenderTreeBuilder builder, int sequence, string field, string label)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            builder.AddComponentParameter(1, "Enabled", false);
            builder.AddComponentParameter(2, "Field", field);
            builder.AddComponentParameter(3, "LabelText", label);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Comment field spanning three columns, bound to Model.Comment. Callers choose the label,
        /// such as "comment" or "reason".
        /// </summary>
        private static void AddCommentItem(RenderTreeBuilder builder, int sequence, string label)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            builder.AddComponentParameter(1, "ColSpan", 3);
            builder.AddComponentParameter(2, "Field", "Comment");
            builder.AddComponentParameter(3, "LabelText", label);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Label styled like Telerik form labels. The for attribute is added only when an input id
        /// is given, so a null forId leaves the label unlinked.
        /// </summary>
        private static void AddFormLabel(RenderTreeBuilder builder, int sequence, string forId, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "label");
            if (forId != null)
            {
                builder.AddAttribute(1, "for", forId);
            }
            builder.AddAttribute(2, "class", "k-label k-form-label");
            builder.AddContent(3, text);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Audit switch bound to Model.IsAudit. Changing it also changes which sections the grid
        /// lists.
        /// </summary>
        private void AddAuditItem(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            // The item is enabled when the status is non-blank or the record is unsaved. For
            // example, Id 0 is enabled, while Id 5 with status "" is disabled, which is exactly
            // the case that shows the register buttons.
            builder.AddComponentParameter(1, "Enabled", Model.Status.Trim() != "" || Model.Id <= 0);
            builder.AddComponentParameter(2, "Field", "IsAudit");
            builder.AddAttribute(3, "Template", (RenderFragment)(template =>
            {
                AddFormLabel(template, 0, "isAudit", Loc("AUDIT"));
                template.OpenComponent<TelerikSwitch<bool>>(1);
                template.AddComponentParameter(2, "OnLabel", Loc("YES"));
                template.AddComponentParameter(3, "OffLabel", Loc("NO"));
                // Besides the two-way ValueChanged binding, OnChange also passes the change to
                // HandleIsAuditValueChange.
                template.AddComponentParameter(4, "OnChange", EventCallback.Factory.Create<object>(this, HandleIsAuditValueChange));
                template.AddComponentParameter(5, "Value", Model.IsAudit);
                template.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Model.IsAudit = value));
                template.AddComponentParameter(7, "ValueExpression", (Expression<Func<bool>>)(() => Model.IsAudit));
                template.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Yes/no switch bound to Model.CanRetake, shared by the drop, final-grade and
        /// graded-course forms.
        /// </summary>
        private void AddCanRetakeItem(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            builder.AddComponentParameter(1, "Field", "CanRetake");
            builder.AddAttribute(2, "Template", (RenderFragment)(template =>
            {
                AddFormLabel(template, 0, null, Loc("CAN_RETAKE"));
                template.OpenComponent<TelerikSwitch<bool>>(1);
                template.AddComponentParameter(2, "OnLabel", Loc("YES"));
                template.AddComponentParameter(3, "OffLabel", Loc("NO"));
                template.AddComponentParameter(4, "Value", Model.CanRetake);
                template.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Model.CanRetake = value));
                template.AddComponentParameter(6, "ValueExpression", (Expression<Func<bool>>)(() => Model.CanRetake));
                template.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Grade scale combo over availableGradeScales; the selected GradeScaleId is stored in
        /// Model.GradeScaleId. The caller decides whether it is enabled.
        /// </summary>
        private void AddGradeScaleItem(RenderTreeBuilder builder, int sequence, bool enabled)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            builder.AddComponentParameter(1, "Field", "GradeScaleId");
            builder.AddAttribute(2, "Template", (RenderFragment)(template =>
            {
                template.OpenComponent<SetupLabel>(0);
                // SetupLabel gets Required, a for id matching the combo's Id and a settings route.
                // The "{instid}" placeholder is passed through unchanged.
                template.AddComponentParameter(1, "Required", true);
                template.AddComponentParameter(2, "For", "gradescales");
                template.AddComponentParameter(3, "Route", "/settings/config/{instid}/academics/gradescales");
                template.AddComponentParameter(4, "Name", Loc("GRADE_SCALE"));
                template.CloseComponent();

                template.OpenComponent<TelerikComboBox<TermCourseSectionGradeScaleModel, int?>>(5);
                template.AddComponentParameter(6, "Data", availableGradeScales);
                template.AddComponentParameter(7, "Id", "gradescales");
                template.AddComponentParameter(8, "Enabled", enabled);
                template.AddComponentParameter(9, "TextField", "Name");
                template.AddComponentParameter(10, "ValueField", "GradeScaleId");
                template.AddComponentParameter(11, "Width", "100%");
                template.AddComponentParameter(12, "Value", Model.GradeScaleId);
                template.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => Model.GradeScaleId = value));
                template.AddComponentParameter(14, "ValueExpression", (Expression<Func<int?>>)(() => Model.GradeScaleId));
                template.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders the credit, clock-hour and continuing-education inputs in one region. Each gets
        /// its own min and max and a setter writing back into Model.
        /// </summary>
        private void AddUnitsItems(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            AddUnitsItem(builder, 0, "CreditHours", "CREDITS", "CREDITS", "creditHours",
                Model.MinimumCreditHours, Model.MaximumCreditHours, Model.CreditHours,
                value => Model.CreditHours = value, () => Model.CreditHours);
            AddUnitsItem(builder, 1, "ClockHours", "HOURS", "HOURS", "clockHours",
                Model.MinimumClockHours, Model.MaximumClockHours, Model.ClockHours,
                value => Model.ClockHours = value, () => Model.ClockHours);
            AddUnitsItem(builder, 2, "ContinuingEdUnits", "CONTINUING_ED_UNITS", "CONTINUING_EDUCATION_UNITS", "continuingEdUnits",
                Model.MinimumContinuingEdUnits, Model.MaximumContinuingEdUnits, Model.ContinuingEdUnits,
                value => Model.ContinuingEdUnits = value, () => Model.ContinuingEdUnits);
            builder.CloseRegion();
        }

        /// <summary>
        /// One bounded decimal input. The current value, setter and expression are passed
        /// separately because the helper cannot bind to a Model property directly.
        /// </summary>
        private void AddUnitsItem(RenderTreeBuilder builder, int sequence, string field, string labelKey, string inputLabelKey, string inputId,
            decimal minimum, decimal maximum, decimal value, Action<decimal> setValue, Expression<Func<decimal>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            builder.AddComponentParameter(1, "Field", field);
            // The label shows the allowed range. With minimum 1 and maximum 4 for credits, it
            // reads like "Credits (Min: 1 / Max: 4)". Decimals print with their stored scale, so
            // 3.0m appears as "3.0".
            builder.AddComponentParameter(2, "LabelText", $"{Loc(labelKey)} ({Loc("MIN")}: {minimum} / {Loc("MAX")}: {maximum})");
            builder.AddAttribute(3, "Template", (RenderFragment)(template =>
            {
                AddFormLabel(template, 0, inputId, Loc(inputLabelKey));
                template.OpenComponent<TelerikNumericTextBox<decimal>>(1);
                template.AddComponentParameter(2, "Id", inputId);
                // The numeric box's Min and Max limit entries to the same range shown in the
                // label.
                template.AddComponentParameter(3, "Min", minimum);
                template.AddComponentParameter(4, "Max", maximum);
                template.AddComponentParameter(5, "Enabled", !isReadonly);
                // The value is captured at render time. After setValue updates Model, the next
                // render passes the new value back in.
                template.AddComponentParameter(6, "Value", value);
                template.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<decimal>(this, setValue));
                template.AddComponentParameter(8, "ValueExpression", valueExpression);
                template.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Nullable numeric grade limited to 1 through 100 with two decimals. The caller supplies
        /// the change handler and an optional width.
        /// </summary>
        private void AddNumericGradeItem(RenderTreeBuilder builder, int sequence, Action<decimal?> onChanged, string width)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            builder.AddComponentParameter(1, "Field", "NumericGrade");
            builder.AddAttribute(2, "Template", (RenderFragment)(template =>
            {
                AddFormLabel(template, 0, null, Loc("NUMERIC_GRADE"));
                template.OpenComponent<TelerikNumericTextBox<decimal?>>(1);
                template.AddComponentParameter(2, "Max", 100m);
                template.AddComponentParameter(3, "Decimals", 2);
                template.AddComponentParameter(4, "Min", 1m);
                if (width != null)
                {
                    template.AddComponentParameter(5, "Width", width);
                }
                template.AddComponentParameter(6, "Value", Model.NumericGrade);
                // Changes go only to onChanged; Model.NumericGrade changes only if that handler
                // sets it, while the expression still points at it for validation.
                template.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, onChanged));
                template.AddComponentParameter(8, "ValueExpression", (Expression<Func<decimal?>>)(() => Model.NumericGrade));
                template.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Letter-grade combo over the given list. Both post-grade modes use it, so both route
        /// changes through HandleFinalLetterGradeChanged.
        /// </summary>
        private void AddLetterGradeItem(RenderTreeBuilder builder, int sequence, IEnumerable<LetterGradeEditModel> letterGrades, string width)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            builder.AddComponentParameter(1, "Field", "LetterGrade");
            builder.AddAttribute(2, "Template", (RenderFragment)(template =>
            {
                AddFormLabel(template, 0, null, Loc("LETTER_GRADE"));
                template.OpenComponent<TelerikComboBox<LetterGradeEditModel, string>>(1);
                template.AddComponentParameter(2, "Data", letterGrades);
                template.AddComponentParameter(3, "TextField", "Code");
                // Text and value are both Code, so the selection is stored as the grade code
                // string.
                template.AddComponentParameter(4, "ValueField", "Code");
                if (width != null)
                {
                    template.AddComponentParameter(5, "Width", width);
                }
                template.AddComponentParameter(6, "Value", Model.LetterGrade);
                template.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, value => HandleFinalLetterGradeChanged(value)));
                template.AddComponentParameter(8, "ValueExpression", (Expression<Func<string>>)(() => Model.LetterGrade));
                template.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Disabled text box showing a precomputed date string. It has no ValueChanged, so the
        /// value cannot be changed from the UI.
        /// </summary>
        private static void AddTermDateItem(RenderTreeBuilder builder, int sequence, string inputId, string label, string value)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            builder.AddAttribute(1, "Template", (RenderFragment)(template =>
            {
                AddFormLabel(template, 0, inputId, label);
                template.OpenComponent<TelerikTextBox>(1);
                template.AddComponentParameter(2, "Id", inputId);
                template.AddComponentParameter(3, "Enabled", false);
                // The expression points at the captured string, which gives the input an
                // expression without binding it to a Model property.
                template.AddComponentParameter(4, "ValueExpression", (Expression<Func<string>>)(() => value));
                template.AddComponentParameter(5, "Value", value);
                template.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Comment box plus an override button. The registration-hold and prerequisite overrides
        /// both use it, and both write to Model.Comment, so the two boxes share one comment.
        /// </summary>
        private void AddOverrideComment(RenderTreeBuilder builder, int sequence, Func<Task> onOverride, string buttonKey)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikTextBox>(0);
            builder.AddComponentParameter(1, "Width", "50%");
            builder.AddComponentParameter(2, "Placeholder", Loc("COMMENT"));
            builder.AddComponentParameter(3, "Value", Model.Comment);
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Comment = value));
            builder.AddComponentParameter(5, "ValueExpression", (Expression<Func<string>>)(() => Model.Comment));
            builder.CloseComponent();
            builder.AddMarkupContent(6, "<span>&nbsp; </span>");
            // The button is a plain Button type, so it runs onOverride without submitting the
            // surrounding form.
            AddButton(builder, 7, Loc(buttonKey), ClickCallback(onOverride), themeColor: "primary", buttonType: ButtonType.Button);
            builder.CloseRegion();
        }

        /// <summary>
        /// Bordered prerequisites panel with a close icon and a met or not-met message. The
        /// override block appears only when the prerequisites are not met and allowOverride is
        /// true. The detailed rule view follows.
        /// </summary>
        private void AddPrerequisitesItem(RenderTreeBuilder builder, int sequence, bool allowOverride)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            builder.AddAttribute(1, "Template", (RenderFragment)(template =>
            {
                template.OpenElement(0, "div");
                template.AddAttribute(1, "class", "p-2");
                template.AddAttribute(2, "style", "margin-top: 0.8rem; border: 1px solid #333333ff;");

                template.OpenElement(3, "span");
                template.AddAttribute(4, "style", "float: right; cursor: pointer;");
                template.AddAttribute(5, "title", Loc("CLOSE"));
                // The close icon is a clickable span rather than a button, and it calls
                // HandleClosePrerequisitesClick.
                template.AddAttribute(6, "onclick", ClickCallback(HandleClosePrerequisitesClick));
                template.AddMarkupContent(7, "<i class=\"fal fa-2x fa-window-close\"></i>");
                template.CloseElement();

                // prerequisiteData must be loaded before showPrerequisites is set; its IsOk
                // chooses which message appears.
                if (prerequisiteData.IsOk)
                {
                    template.OpenElement(8, "div");
                    template.AddAttribute(9, "class", "h6");
                    template.AddContent(10, Loc("PREREQUISITES_MET_BY_STUDENT"));
                    template.CloseElement();
                }
                else
                {
                    template.OpenElement(11, "div");
                    template.AddAttribute(12, "class", "p-4");
                    template.OpenElement(13, "div");
                    template.AddAttribute(14, "class", "h6");
                    template.AddContent(15, Loc("PREREQUISITES_NOT_MET_BY_STUDENT"));
                    template.CloseElement();
                    if (allowOverride)
                    {
                        template.OpenElement(16, "div");
                        template.OpenElement(17, "p");
                        template.AddContent(18, Loc("PROVIDE_PREREQ_OVERRIDE_COMMENT"));
                        template.CloseElement();
                        AddOverrideComment(template, 19, HandleOverrideRequisiteAndRegisterClick, "OVERRIDE_PREREQUISITES_AND_REGISTER");
                        template.CloseElement();
                    }
                    template.CloseElement();
                }

                // The rule-by-rule evaluation renders in both cases, combining the student's
                // results with the course's prerequisite groups.
                template.OpenComponent<CoursePrerequisites>(20);
                template.AddComponentParameter(21, "ShowInEvaluationMode", true);
                template.AddComponentParameter(22, "StudentPrereqResults", prereqRuleResults);
                template.AddComponentParameter(23, "CourseRuleGroups", _course.CoursePrerequisiteGroups);
                template.AddComponentParameter(24, "Id", Model.CourseId);
                template.CloseComponent();

                template.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Plain bound column for a field name and title, used for the simple text columns of the
        /// section grid.
        /// </summary>
        private static void AddGridColumn(RenderTreeBuilder builder, int sequence, string field, string title)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Field", field);
            builder.AddComponentParameter(2, "Title", title);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Small spinner kept in the tree and toggled with the hidden attribute. Blazor omits the
        /// attribute when busy is true and adds it when false.
        /// </summary>
        private static void AddBusyIndicator(RenderTreeBuilder builder, int sequence, bool busy)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "hidden", !busy);
            builder.AddAttribute(2, "class", "mr-2");
            builder.OpenComponent<TelerikLoader>(3);
            builder.AddComponentParameter(4, "Class", "loader-indicator");
            builder.AddComponentParameter(5, "ThemeColor", "light");
            builder.AddComponentParameter(6, "Type", LoaderType.InfiniteSpinner);
            builder.AddComponentParameter(7, "Size", "sm");
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Button helper that sets only the options given. A null or missing argument leaves that
        /// TelerikButton parameter unset, so the component's own default applies.
        /// </summary>
        private static void AddButton(RenderTreeBuilder builder, int sequence, string text, EventCallback<MouseEventArgs> onClick,
            FontIcon? icon = null, string themeColor = null, ButtonType? buttonType = null, string title = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikButton>(0);
            if (buttonType.HasValue)
            {
                builder.AddComponentParameter(1, "ButtonType", buttonType.Value);
            }
            if (themeColor != null)
            {
                builder.AddComponentParameter(2, "ThemeColor", themeColor);
            }
            builder.AddComponentParameter(3, "OnClick", onClick);
            if (title != null)
            {
                builder.AddComponentParameter(4, "Title", title);
            }
            if (icon.HasValue)
            {
                builder.AddComponentParameter(5, "Icon", icon.Value);
            }
            builder.AddAttribute(6, "ChildContent", TextContent(text));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps a plain string as a RenderFragment for ChildContent or WindowTitle parameters.
        /// </summary>
        private static RenderFragment TextContent(string text) => content => content.AddContent(0, text);

        /// <summary>
        /// Creates the callback with this component as receiver, so Blazor re-renders the page
        /// after the async handler finishes.
        /// </summary>
        private EventCallback<MouseEventArgs> ClickCallback(Func<Task> handler) => EventCallback.Factory.Create<MouseEventArgs>(this, handler);

        /// <summary>
        /// Same as the async overload, for handlers that return void.
        /// </summary>
        private EventCallback<MouseEventArgs> ClickCallback(Action handler) => EventCallback.Factory.Create<MouseEventArgs>(this, handler);

        /// <summary>
        /// Looks up UI text through the _loc indexer using upper-case keys such as "REGISTER".
        /// </summary>
        private string Loc(string key) => _loc[key];
    }
}
