namespace WelreVio.Sis.WebApp.Shared.Models.Academics.International;

/// <summary>
/// The kind of US international record: 1 a student (I-20), 2 an exchange visitor (DS-2019).
/// </summary>
public enum USInternationalType
{
    Student = 1,
    ExchangeVisitor = 2
}
