/*
 * Declares calls scoped to one program. Reads return parsed lists, while add, save and remove
 * return the raw HTTP response, so callers must check its status themselves.
 */
using WelreVio.Sis.WebApp.Shared.Models.Admissions;

namespace WelreVio.Sis.WebApp.Shared.Services.Admissions;

/// <summary>
/// The admissions side of a program: its entrance exams and required document definitions.
/// </summary>
public interface IProgramsService
{
    Task<List<ProgramExamModel>> GetProgramExamsAsync(int programId);

    Task<HttpResponseMessage> AddProgramExamAsync(int programId, int examId);

    Task<HttpResponseMessage> RemoveProgramExamAsync(int programId, int examId);

    Task<List<ProgramDocumentDefinitionModel>> GetProgramDocumentDefinitionsAsync(int programId);

    /// <summary>
    /// Sends the whole list for one program in a single call.
    /// </summary>
    Task<HttpResponseMessage> SaveProgramDocumentDefinitionsAsync(int programId, List<ProgramDocumentDefinitionModel> model);

    /// <summary>
    /// Removes one definition, chosen by program id and definition id.
    /// </summary>
    Task<HttpResponseMessage> RemoveProgramDocumentDefinitionAsync(int programId, int documentDefinitionId);
}
