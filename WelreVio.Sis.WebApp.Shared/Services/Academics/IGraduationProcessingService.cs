/*
 * Declares the graduation processing contract, which is CRUD plus SaveAsync and run calls.
 * StartNew takes a name, an optional student group id and lists of program, campus and status ids,
 * while SendNotifications and ReevaluateAsync each take one record id.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.WebApp.Shared.Services.Academics;

public interface IGraduationProcessingService : ICrudService<GraduationProcessingListModel, GraduationProcessingEditModel>
{
    Task<HttpResponseMessage> SaveAsync(GraduationProcessingEditModel model);

    Task<HttpResponseMessage> StartNew(string name, int? studentGroupId, List<int> programIds, List<int> campusIds, List<int> statusIds);

    Task<HttpResponseMessage> SendNotifications(int id);

    Task<HttpResponseMessage> ReevaluateAsync(int id);
}
