/*
 * A download result: a message and the output document as a string.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ClearingHouse;

public class GenericDownloadFileResponseModel
{
    public string? Message { get; set; }

    public string? OutputDocument { get; set; }
}
