/*
 * One SSCR process run: its name, type and batch status, the configuration used, certification
 * dates, user and system file names, storage identifier and two option flags.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;

public class SSCRProcessModel
{
    public BatchProcessStatusEnum BatchProcessStatus { get; set; }

    public DateOnly DateOfPreviousCertification { get; set; }

    public DateOnly? DateSentByUser { get; set; }

    public int Id { get; set; }

    public bool IncludeNewStudentsInTheFile { get; set; }

    public bool IsThisBeingProcessedDuringTheVacation { get; set; }

    /// <summary>
    /// Starts empty, which Required rejects, so a name must be given.
    /// </summary>
    [Required]
    public string Name { get; set; } = string.Empty;

    public string? OriginalFileNameSubmitedByUser { get; set; }

    public string? OriginalFileNameSubmitedGeneratedBySytem { get; set; }

    /// <summary>
    /// A Range lower bound of 1 rejects the default 0, so a configuration must be chosen.
    /// </summary>
    [Range(1, int.MaxValue)]
    public int SSCRConfigurationId { get; set; }

    public string? StorageIdentifierGeneratedBySytem { get; set; }

    /// <summary>
    /// EnumDataType fails validation for an int value not defined in SSCRProcessTypeEnum.
    /// </summary>
    [EnumDataType(typeof(SSCRProcessTypeEnum))]
    public SSCRProcessTypeEnum ProcessType { get; set; }

    public DateTime? DateOfCertification { get; set; }
}
