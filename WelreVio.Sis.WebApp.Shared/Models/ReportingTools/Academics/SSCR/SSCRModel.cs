using System.Text.Json.Serialization;

namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;

// A record's data travels as its own record type, named in "$type".
[JsonPolymorphic]
[JsonDerivedType(typeof(SSCRModel), "SSCR")]
[JsonDerivedType(typeof(SSCR001Model), "SSCR001")]
[JsonDerivedType(typeof(SSCR002Model), "SSCR002")]
[JsonDerivedType(typeof(SSCR003Model), "SSCR003")]
[JsonDerivedType(typeof(SSCR004Model), "SSCR004")]
public class SSCRModel
{
    public string? RecordType { get; set; }

    public string? StudentCurrentSSN { get; set; }
}
