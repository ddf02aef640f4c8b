using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.WebApp.Shared.Models.ConstantLists
{
    /// <summary>
    /// Builds the communication option lists on each call, so the names follow the current culture.
    /// </summary>
    public class CommunicationsConstantLists : ICommunicationsConstantLists
    {
        private readonly IStringLocalizer<SharedResourceStrings> _loc;

        public CommunicationsConstantLists(IStringLocalizer<SharedResourceStrings> loc)
        {
            _loc = loc;
        }

        public List<SelectOptionModel> GetInteractionDefinitionTypes()
        {
            // Type ids 1 to 5, the same ids the interaction result form uses for InteractionTypeId.
            return new List<SelectOptionModel>
            {
                new SelectOptionModel { Name = _loc["MEETING"], Id = 1 },
                new SelectOptionModel { Name = _loc["PHONECALL"], Id = 2 },
                new SelectOptionModel { Name = _loc["EMAIL"], Id = 3 },
                new SelectOptionModel { Name = _loc["TEXTMESSAGE"], Id = 4 },
                new SelectOptionModel { Name = _loc["WEBMESSAGE"], Id = 5 }
            };
        }

        public List<SelectOptionModel> GetInteractionDepartments()
        {
            // The codes are the department values the interaction lists filter by.
            return new List<SelectOptionModel>
            {
                new SelectOptionModel { Code = "academics", Name = _loc["ACADEMICS"] },
                new SelectOptionModel { Code = "admissions", Name = _loc["ADMISSIONS"] }
            };
        }

        public List<SelectOptionModel> GetInteractionStatuses()
        {
            return new List<SelectOptionModel>
            {
                new SelectOptionModel { Name = _loc["SCHEDULED"], Id = 1 },
                new SelectOptionModel { Name = _loc["COMPLETED"], Id = 2 },
                new SelectOptionModel { Name = _loc["CANCELED"], Id = 3 }
            };
        }
    }
}
