using WelreVio.Sis.WebApp.Shared.Models.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Academics.Components.Registration;

public partial class CourseRegistrationProcess
{
    void SetSelectedRegistrationType(string value)
    {
        _selectedRegistrationType = value;
    }

    void RaiseSelectedCourseSectionsChanged(IEnumerable<TermCourseSectionModel> list)
    {
        SelectedCourseSectionsChanged(list);
    }

    void SetPageSize(int value)
    {
        _pageSize = value;
    }

    void SetSelectedTemplateId(int value)
    {
        _selectedTemplateId = value;
    }

    /// <summary>
    /// Sequence numbers in these builders are fixed per source position so the Blazor diff can
    /// match frames between renders. Keep each number constant and unique within its method, and
    /// never compute one at run time.
    /// </summary>
    void BuildGridPagerSettings(RenderTreeBuilder builder)
    {
        // Setting PagerInputType.Input lets the user type a page number. The page-size dropdown
        // offers the values in _gridPageSizes.
        builder.OpenComponent<GridPagerSettings>(51);
        builder.AddComponentParameter(52, "InputType", PagerInputType.Input);
        builder.AddComponentParameter(53, "PageSizes", _gridPageSizes);
        builder.CloseComponent();
    }

    /// <summary>
    /// Export and search always render. The label and Continue button appear only when the page is
    /// editable, so a read-only view can still export and filter.
    /// </summary>
    void BuildCourseSectionToolBar(RenderTreeBuilder builder)
    {
        // When isReadonly is true, the Continue button is never built, so HandleContinueClick
        // cannot be reached from this toolbar.
        if (!isReadonly)
        {
            builder.OpenElement(55, "span");
            builder.AddContent(56, _loc["SELECT_ONE_OR_MORE_COURSE_SECTIONS"].Value);
            // The non-breaking space keeps a visible gap before the button, because ordinary
            // whitespace would collapse.
            builder.AddContent(57, " \u00A0 ");
            builder.CloseElement();
            builder.AddMarkupContent(58, "\n                                        ");
            builder.OpenComponent<TelerikButton>(59);
            builder.AddComponentParameter(60, "ThemeColor", "primary");
            builder.AddComponentParameter(61, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleContinueClick));
            // Continue stays disabled until _continueEnabled is set, which the selection handling
            // controls.
            builder.AddComponentParameter(62, "Enabled", _continueEnabled);
            builder.AddAttribute(63, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.AddContent(64, _loc["CONTINUE"].Value);
            }));
            builder.CloseComponent();
        }
        // The k-toolbar-spacer span pushes the export and search controls to the far end of the
        // toolbar.
        builder.AddMarkupContent(65, "<span class=\"k-toolbar-spacer\"></span>\n                                    ");
        builder.OpenComponent<GridCommandButton>(66);
        // The "ExcelExport" command name is a fixed grid command. With any other string, this
        // button would not trigger the export.
        builder.AddComponentParameter(67, "Command", "ExcelExport");
        builder.AddAttribute(68, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenElement(69, "i");
            childBuilder.AddAttribute(70, "title", _loc["EXPORT_TO_EXCEL"].Value);
            childBuilder.AddAttribute(71, "style", "color: green;");
            childBuilder.AddAttribute(72, "class", "far fa-file-excel");
            childBuilder.CloseElement();
        }));
        builder.CloseComponent();
        // Sequence 73 follows 72 from the nested lambda. That is fine because child fragments have
        // their own frame ranges, but the numbers must stay unique in this method.
        builder.AddMarkupContent(73, "\n                                    ");
        builder.OpenComponent<GridSearchBox>(74);
        builder.AddComponentParameter(75, "Class", "course-grid-search");
        builder.CloseComponent();
    }

    /// <summary>
    /// Each Field string must match a property name on TermCourseSectionModel exactly, or the
    /// column binds to nothing. Renaming a model property needs the same change here.
    /// </summary>
    void BuildCourseSectionColumns(RenderTreeBuilder builder)
    {
        // The checkbox column drives row selection. RaiseSelectedCourseSectionsChanged receives
        // the resulting list.
        builder.OpenComponent<GridCheckboxColumn>(77);
        builder.CloseComponent();
        builder.AddMarkupContent(78, "\n                                    ");
        builder.OpenComponent<GridColumn>(79);
        builder.AddComponentParameter(80, "Field", "CourseCode");
        builder.AddComponentParameter(81, "Title", _loc["COURSE"].Value);
        // A checkbox-list filter suits columns with a small set of repeated values, such as
        // course, section, campus and faculty. Free-text columns keep the default filter.
        builder.AddComponentParameter(82, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();
        builder.AddMarkupContent(83, "\n                                    ");
        builder.OpenComponent<GridColumn>(84);
        builder.AddComponentParameter(85, "Field", "SectionCode");
        builder.AddComponentParameter(86, "Title", _loc["SECTION"].Value);
        builder.AddComponentParameter(87, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();
        builder.AddMarkupContent(88, "\n                                    ");
        builder.OpenComponent<GridColumn>(89);
        builder.AddComponentParameter(90, "Width", "300px");
        builder.AddComponentParameter(91, "Field", "CourseName");
        builder.AddComponentParameter(92, "Title", _loc["COURSE_NAME"].Value);
        builder.CloseComponent();
        builder.AddMarkupContent(93, "\n                                    ");
        builder.OpenComponent<GridColumn>(94);
        builder.AddComponentParameter(95, "Field", "CampusName");
        builder.AddComponentParameter(96, "Title", _loc["CAMPUS"].Value);
        builder.AddComponentParameter(97, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();
        builder.AddMarkupContent(98, "\n\n                                    ");
        builder.OpenComponent<GridColumn>(99);
        builder.AddComponentParameter(100, "Field", "StartDate");
        builder.AddComponentParameter(101, "Title", _loc["START"].Value);
        // The template shows only the date part. ToShortDateString follows the current culture, so
        // "3/9/2025" in en-US reads as "09/03/2025" in en-GB.
        builder.AddAttribute(102, "Template", (RenderFragment<object>)(startDateContext => childBuilder =>
        {
            // Grid rows are expected to be TermCourseSectionModel. Any other item type makes the
            // cast yield null, and the next access throws.
            var termCourseSection = startDateContext as TermCourseSectionModel;
            childBuilder.OpenElement(103, "span");
            childBuilder.AddContent(104, termCourseSection.StartDate.ToShortDateString());
            childBuilder.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(105, "\n                                    ");
        builder.OpenComponent<GridColumn>(106);
        builder.AddComponentParameter(107, "Field", "EndDate");
        builder.AddComponentParameter(108, "Title", _loc["END"].Value);
        // This mirrors the StartDate template, with the same culture-dependent short date and the
        // same row type expectation.
        builder.AddAttribute(109, "Template", (RenderFragment<object>)(endDateContext => childBuilder =>
        {
            var termCourseSection = endDateContext as TermCourseSectionModel;
            childBuilder.OpenElement(110, "span");
            childBuilder.AddContent(111, termCourseSection.EndDate.ToShortDateString());
            childBuilder.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(112, "\n                                    ");
        builder.OpenComponent<GridColumn>(113);
        builder.AddComponentParameter(114, "Field", "MaximumStudents");
        builder.AddComponentParameter(115, "Title", _loc["MAX_STUDENTS"].Value);
        builder.CloseComponent();
        builder.AddMarkupContent(116, "\n                                    ");
        builder.OpenComponent<GridColumn>(117);
        builder.AddComponentParameter(118, "Field", "StudentCount");
        builder.AddComponentParameter(119, "Title", _loc["REGISTERED"].Value);
        builder.CloseComponent();
        builder.AddMarkupContent(120, "\n                                    ");
        builder.OpenComponent<GridColumn>(121);
        builder.AddComponentParameter(122, "Field", "PrimaryFacultyName");
        builder.AddComponentParameter(123, "Title", _loc["FACULTY"].Value);
        builder.AddComponentParameter(124, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();
    }

    void BuildContinueButtonContent(RenderTreeBuilder builder)
    {
        builder.AddContent(145, _loc["CONTINUE"].Value);
    }

    /// <summary>
    /// The three buttons let staff save and leave, discard, or return to editing. Each
    /// ButtonType.Button keeps a click from submitting any enclosing form.
    /// </summary>
    void BuildSaveSelectedStudentsCard(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CardHeader>(150);
        builder.AddAttribute(151, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.AddContent(152, _loc["SAVE_SELECTED_STUDENTS"].Value);
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(153, "\n                                ");
        builder.OpenComponent<CardBody>(154);
        builder.AddAttribute(155, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenElement(156, "h5");
            childBuilder.AddContent(157, _loc["YOU_CAN_SAVE_THE_SELECTED_STUDENTS_AND_COME_BACK_TO_CONTINUE_WORKING_ON_THE_REGISTRATION_FOR_THIS_COURSE_SECTION_AT_A_LATER_TIME"].Value);
            childBuilder.CloseElement();
            childBuilder.AddMarkupContent(158, "\n                                    ");
            childBuilder.OpenElement(159, "div");
            childBuilder.AddAttribute(160, "class", "pt-2");
            childBuilder.OpenComponent<TelerikButton>(161);
            childBuilder.AddComponentParameter(162, "ButtonType", ButtonType.Button);
            childBuilder.AddComponentParameter(163, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleContinueSelectMade));
            childBuilder.AddAttribute(164, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddContent(165, _loc["SAVE_AND_EXIT"].Value);
            }));
            childBuilder.CloseComponent();
            childBuilder.AddMarkupContent(166, "\n                                        ");
            childBuilder.OpenComponent<TelerikButton>(167);
            childBuilder.AddComponentParameter(168, "ButtonType", ButtonType.Button);
            childBuilder.AddComponentParameter(169, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleContinueSelectMade));
            childBuilder.AddAttribute(170, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddContent(171, _loc["DISCARD_MY_WORK"].Value);
            }));
            childBuilder.CloseComponent();
            childBuilder.AddMarkupContent(172, "\n                                        ");
            childBuilder.OpenComponent<TelerikButton>(173);
            childBuilder.AddComponentParameter(174, "ButtonType", ButtonType.Button);
            // Only Continue Working routes to HandleCancelSelectMade, which leaves the current
            // selection in place.
            childBuilder.AddComponentParameter(175, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelSelectMade));
            childBuilder.AddAttribute(176, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddContent(177, _loc["CONTINUE_WORKING"].Value);
            }));
            childBuilder.CloseComponent();
            childBuilder.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The header and body are separate methods with their own sequence ranges (184–212 and 216+),
    /// so the two halves can change without renumbering each other.
    /// </summary>
    void BuildStudentSelectionCard(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CardHeader>(182);
        builder.AddAttribute(183, "ChildContent", (RenderFragment)BuildStudentSelectionHeader);
        builder.CloseComponent();
        builder.AddMarkupContent(213, "\n\n                            ");
        builder.OpenComponent<CardBody>(214);
        builder.AddAttribute(215, "ChildContent", (RenderFragment)BuildStudentSelectionBody);
        builder.CloseComponent();
    }

    void BuildStudentSelectionHeader(RenderTreeBuilder builder)
    {
        // The close icon is a span with an onclick callback rather than a button. Its cursor style
        // is what signals it can be clicked.
        builder.OpenElement(184, "span");
        builder.AddAttribute(185, "style", "float: right; cursor: pointer;");
        builder.AddAttribute(186, "title", _loc["CLOSE"].Value);
        builder.AddAttribute(187, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCloseStudentSelectionClick));
        builder.AddMarkupContent(188, "<i class=\"fal fa-2x fa-window-close\"></i>");
        builder.CloseElement();
        builder.AddMarkupContent(189, "\n                                ");
        builder.OpenElement(190, "div");
        builder.OpenElement(191, "label");
        builder.AddContent(192, _loc["TERM"].Value);
        builder.AddContent(193, " ");
        builder.OpenElement(194, "b");
        // _selectedTerm must be non-null whenever this card is rendered, because its Name is read
        // directly.
        builder.AddContent(195, _selectedTerm.Name);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(196, "\n                                ");
        builder.OpenElement(197, "label");
        builder.AddContent(198, _loc["COURSE_SECTION_S"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(199, "\n                                ");
        builder.OpenElement(200, "ul");
        // Every section in the loop reuses the same sequence numbers 201–212. That is expected for
        // loops. Without @key, items are matched by position, so reordering the list re-renders
        // rows in place.
        foreach (var courseSection in _selectedTermCourseSections)
        {
            builder.OpenElement(201, "li");
            builder.OpenElement(202, "b");
            builder.AddContent(203, courseSection.CourseCode);
            builder.AddContent(204, " - ");
            // The course code, section code and name render inside one bold element; faculty
            // follows outside it.
            builder.AddContent(205, courseSection.SectionCode);
            builder.AddContent(206, "  ");
            builder.AddContent(207, courseSection.CourseName);
            builder.CloseElement();
            builder.AddContent(208, " ");
            builder.AddContent(209, _loc["FACULTY"].Value);
            builder.AddContent(210, ": ");
            builder.OpenElement(211, "b");
            builder.AddContent(212, courseSection.PrimaryFacultyName);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    void BuildStudentSelectionBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(216, "fieldset");
        // A disabled fieldset disables every native input inside it in one place, so read-only
        // mode need not be set on each control.
        builder.AddAttribute(217, "disabled", isReadonly);
        builder.OpenElement(218, "div");
        builder.OpenElement(219, "div");
        builder.AddAttribute(220, "class", "py-2");
        builder.OpenElement(221, "b");
        builder.AddContent(222, _loc["STUDENT_SELECTION"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(223, "\n                                        ");
        // The splitter holds two panes. The left pane has the tabs for picking students, and the
        // right pane shows the students already selected.
        builder.OpenComponent<TelerikSplitter>(224);
        builder.AddAttribute(225, "SplitterPanes", (RenderFragment)BuildStudentSelectionPanes);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    void BuildStudentSelectionPanes(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SplitterPane>(226);
        builder.AddAttribute(227, "ChildContent", (RenderFragment)BuildStudentTabStrip);
        builder.CloseComponent();
        // Sequence numbers jump from 227 to 500 to leave room for the numbers used by the tab
        // content built inside the first pane.
        builder.AddMarkupContent(500, "\n                                                ");
        builder.OpenComponent<SplitterPane>(501);
        builder.AddAttribute(502, "ChildContent", (RenderFragment)BuildSelectedStudentsPane);
        builder.CloseComponent();
    }

    void BuildStudentTabStrip(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikTabStrip>(228);
        // Only the change event is bound, not ActiveTabIndex itself. The tab strip keeps its own
        // active index, and HandleStudentTabChanged just reacts to switches.
        builder.AddComponentParameter(229, "ActiveTabIndexChanged", EventCallback.Factory.Create<int>(this, HandleStudentTabChanged));
        builder.AddAttribute(230, "ChildContent", (RenderFragment)BuildStudentTabs);
        builder.CloseComponent();
    }

    /// <summary>
    /// Tab order is groups, then planned or recommended, then required. The index passed to
    /// HandleStudentTabChanged follows this order, so reordering the tabs changes what each index
    /// means.
    /// </summary>
    void BuildStudentTabs(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TabStripTab>(231);
        builder.AddComponentParameter(232, "Title", _loc["STUDENT_GROUPS"].Value);
        builder.AddAttribute(233, "ChildContent", (RenderFragment)BuildStudentGroupsTab);
        builder.CloseComponent();
        // The gaps 233→332 and 335→416 reserve the ranges used by each tab's own content builder.
        builder.AddMarkupContent(332, "\n\n\n                                                        ");
        builder.OpenComponent<TabStripTab>(333);
        builder.AddComponentParameter(334, "Title", _loc["PLANNED_RECOMMENDED"].Value);
        builder.AddAttribute(335, "ChildContent", (RenderFragment)BuildPlannedRecommendedTab);
        builder.CloseComponent();
        builder.AddMarkupContent(416, "\n                                                        ");
        builder.OpenComponent<TabStripTab>(417);
        builder.AddComponentParameter(418, "Title", _loc["REQUIRED"].Value);
        builder.AddAttribute(419, "ChildContent", (RenderFragment)BuildRequiredTab);
        builder.CloseComponent();
    }
}
