/*
 * Lets the user choose whether a US international record is for a student or an exchange visitor,
 * and shows the matching detail form. On start it reads the stored JSON in Details into _entity
 * and sets the radio selection from it; choosing a type replaces _entity with a blank model of
 * that kind. BuildRenderTree picks the child form from the runtime type of _entity and captures a
 * reference to it. HandleSave asks that child for its JSON, or returns the stored text unchanged
 * when it could not be read.
 */
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Text.Json;

using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics.International;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Academics.Components.International;

public class USStudentInternationalDetails : ComponentBase
{
    /// <summary>
    /// Serialized JSON of the stored record; null means there is no record yet, which starts a
    /// blank student model.
    /// </summary>
    [Parameter]
    public string? Details { get; set; }

    [Inject]
    private IAcademicsConstantLists _lists { get; set; } = null!;
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

    [CascadingParameter]
    bool isReadonly { get; set; }

    /// <summary>
    /// The selected radio value; it starts at Student and decides which child HandleSave asks for
    /// JSON.
    /// </summary>
    public int Type { get; set; } = (int)USInternationalType.Student;

    public USStudentInternationalDetailsJson _entity { get; set; } = new USStudentDetailsJson();
    private List<CountryModel> _countries { get; set; } = new List<CountryModel>();
    private List<SelectOptionModel> _usStudentTypes { get; set; } = new List<SelectOptionModel>();
    /// <summary>
    /// Stored details that could not be read; HandleSave returns them unchanged until a type is
    /// chosen, so a save does not overwrite them with a blank model.
    /// </summary>
    private string? _unreadableDetails;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "mt-2 mb-2");
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "for", "intStudent");
        builder.AddAttribute(4, "class", "k-label k-form-label");
        builder.AddContent(5, _loc["INTERNATIONAL_STUDENT_TYPE"].Value);
        builder.CloseElement();

        // The radio group is bound two-way to Type, and OnChange also resets the model, so a click
        // both moves the selection and swaps the form below it.
        builder.OpenComponent<TelerikRadioGroup<SelectOptionModel, int>>(7);
        builder.AddAttribute(8, "Id", "intStudent");
        builder.AddAttribute(9, "Data", _usStudentTypes);
        builder.AddAttribute(10, "OnChange", EventCallback.Factory.Create<object>(this, HandleStudentTypeChanged));
        builder.AddAttribute(11, "ValueField", "Id");
        builder.AddAttribute(12, "TextField", "Name");
        builder.AddAttribute(13, "Layout", RadioGroupLayout.Vertical);
        builder.AddAttribute(14, "Value", Type);
        builder.AddAttribute(15, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { Type = value; }));
        builder.AddAttribute(16, "ValueExpression", (Expression<Func<int>>)(() => Type));
        builder.CloseComponent();
        builder.CloseElement();

        // Pattern matching on the model's runtime type chooses the child. Each branch uses its own
        // sequence numbers, 17 to 19 and 20 to 22, so Blazor treats the two forms as different
        // components and rebuilds when the type flips. The captured reference is what HandleSave
        // later calls.
        if (_entity is USStudentDetailsJson studentDetails)
        {
            builder.OpenComponent<USStudentDetails>(17);
            builder.AddAttribute(18, "_entity", studentDetails);
            builder.AddComponentReferenceCapture(19, value => usStudentRef = (USStudentDetails)value);
            builder.CloseComponent();
        }
        else if (_entity is USExchangeVisitorDetailsJson exchangeVisitorDetails)
        {
            builder.OpenComponent<USExchangeVisitorDetails>(20);
            builder.AddAttribute(21, "_entity", exchangeVisitorDetails);
            builder.AddComponentReferenceCapture(22, value => usExchangeVisitorRef = (USExchangeVisitorDetails)value);
            builder.CloseComponent();
        }
    }

    protected override void OnInitialized()
    {
        if(Details is null)
            _entity = new USStudentDetailsJson();
        else {
            try {
            // On a deserialisation failure the exception is logged and the stored details are
            // kept, so a save does not replace them with the blank model shown.
            _entity = JsonSerializer.Deserialize<USStudentInternationalDetailsJson>(Details);
            }
            catch (Exception e) {
                Console.WriteLine("failed to deserialize details : " + e.Message);
                _unreadableDetails = Details;
            }


            // Type follows whatever model ended up in _entity; after a failed read that is still
            // the default student model, so the radio shows Student.
            Type = (int)_entity.USInternationalType;
        }
        _usStudentTypes = _lists.GetUSInternationStudentTypes();
        StateHasChanged();
    }

    /// <summary>
    /// These hold the last rendered child. Until a child renders, the field is the instance created
    /// here, whose own model is its default blank one.
    /// </summary>
    private USStudentDetails usStudentRef = new USStudentDetails();
    private USExchangeVisitorDetails usExchangeVisitorRef = new USExchangeVisitorDetails();

    /// <summary>
    /// newValue must be a boxed int, since each comparison unboxes it. Clearing _unreadableDetails
    /// first means that once the user picks any value, saving writes the model now shown rather
    /// than the old stored text. A value matching neither type leaves Type and _entity unchanged
    /// but still rerenders.
    /// </summary>
    public void HandleStudentTypeChanged(object newValue)
    {
        _unreadableDetails = null;
        if ((int)newValue == (int)USInternationalType.Student) //USStudent
        {
            Type = (int)newValue;
            _entity = new USStudentDetailsJson();
        }
        else if ((int)newValue == (int)USInternationalType.ExchangeVisitor) //ExchangeVisitor
        {
            Type = (int)newValue;
            _entity = new USExchangeVisitorDetailsJson();
        }
        StateHasChanged();
    }

    /// <summary>
    /// The checks run in a fixed order: unread stored text first, then the child matching Type,
    /// then plain serialization of _entity for any other Type value. For example, Details that
    /// failed to parse come back unchanged even though a blank student form is on screen.
    /// </summary>
    public string HandleSave()
    {
        if (_unreadableDetails != null)
        {
            return _unreadableDetails;
        }
        if (Type == (int)USInternationalType.Student)
        {
            return usStudentRef.HandleSave();
        }
        else if (Type == (int)USInternationalType.ExchangeVisitor)
        {
            return usExchangeVisitorRef.HandleSave();
        }
        else
        {
            return JsonSerializer.Serialize(_entity);
        }
    }
}
