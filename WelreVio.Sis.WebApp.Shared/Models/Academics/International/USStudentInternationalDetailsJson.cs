using System.Text.Json.Serialization;

namespace WelreVio.Sis.WebApp.Shared.Models.Academics.International;

/// <summary>
/// The US-specific international details stored as JSON in
/// StudentInternationalInformationModel.CountryDefinedExtraDetailsJson. Serialised through this
/// base type, the JSON carries a discriminator so it reads back as the derived kind.
/// </summary>
[JsonPolymorphic(TypeDiscriminatorPropertyName = "$kind")]
[JsonDerivedType(typeof(USStudentDetailsJson), (int)USInternationalType.Student)]
[JsonDerivedType(typeof(USExchangeVisitorDetailsJson), (int)USInternationalType.ExchangeVisitor)]
public class USStudentInternationalDetailsJson
{
    public USInternationalType USInternationalType { get; set; }
    public string? SevisNumber { get; set; }
    public string? AdmissionNumber { get; set; }
    public string? I20Remarks { get; set; }
}
