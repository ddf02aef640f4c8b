/*
 * Client for course records that adds calls for a course's links, books, transaction types and
 * attributes, and turns the prerequisite rules from the server into typed rule objects. GetAsync
 * builds a full edit model from the base fetch plus four more GET requests. SaveAsync picks update
 * or add by the model's Id.
 */
using System.Net.Http.Json;

using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class CoursesService : CrudServiceBase<CourseListModel, CourseEditModel>, ICoursesService
{
    private const string Child = "H";
    public CoursesService(IHttpClientFactory httpClientFactory)
        : base(httpClientFactory)
    { }

    /// <summary>
    /// The requests run one after another: the base record, then links, books, transaction types
    /// and attributes, each awaited before the next starts.
    /// </summary>
    public override async Task<CourseEditModel> GetAsync(int id)
    {
        CourseEditModel? item = await base.GetAsync(id);

        item.LinkedCourses = await GetCourseLinksAsync(id);
        item.CourseBooks = await GetCourseBooks(id);
        item.CourseTransactionTypes = await GetCourseTransactionTypes(id);

        var list = await GetCourseAttributesAsync(id);

        // Only the attribute ids are kept, as the selection the edit form binds to; SaveAsync
        // rebuilds CourseAttributes from this list.
        item.SelectedCourseAttributes = list.Select(s => s.AttributeId).ToList();
        
        // Guarantees at least one prerequisite group, so a course whose groups are null or empty
        // gets a single CourseRuleGroup(1) to edit.
        if (item.CoursePrerequisiteGroups == null || !item.CoursePrerequisiteGroups.Any())
        {
            item.CoursePrerequisiteGroups = new List<CourseRuleGroup>
            {
                new CourseRuleGroup(1)
            };
        }

        foreach (var group in item.CoursePrerequisiteGroups)
        {
            if(group.CoursePrerequisiteItems.Count != 0)
            {
                // The rules are copied before Clear so they are still there to rebuild from; the
                // list is then refilled in the same order with subclasses chosen by Name.
                var item2 = new List<CourseRule>(group.CoursePrerequisiteItems);

                group.CoursePrerequisiteItems.Clear();

                // Each rule becomes at most one typed rule, and a Name that matches none of the
                // nine strings below is dropped. Example: [REQUIRED_COURSE, MIN_GPA, OTHER]
                // becomes [PriorCourseRule, MinGpaRule].
                foreach (var rule in item2)
                {
                    if (rule.Name == "REQUIRED_COURSE")
                    {
                        group.CoursePrerequisiteItems.Add(new PriorCourseRule(rule.Name, rule.Id, rule.ItemId, rule.ItemStatusId, rule.MinimumValue, rule.AllowConcurrent, rule.AllowInProgress));
                    }
                    if (rule.Name == "COURSE_WITH_ATTRIBUTE")
                    {
                        group.CoursePrerequisiteItems.Add(new PriorCourseWithAttributeRule(rule.Name, rule.Id, rule.ItemId, rule.ItemStatusId, rule.MinimumValue, rule.AllowConcurrent, rule.AllowInProgress));
                    }
                    if (rule.Name == "MIN_GPA")
                    {
                        group.CoursePrerequisiteItems.Add(new MinGpaRule(rule.Name, rule.Id, rule.ItemId, rule.MinimumValue));
                    }
                    // The two MAX_ rules are built from MaximumValue and REQUIRED_DOCUMENT from no
                    // value at all; the others take MinimumValue.
                    if (rule.Name == "MAX_CREDITS_REMAINING")
                    {
                        group.CoursePrerequisiteItems.Add(new MaxCreditsRemainingRule(rule.Name, rule.Id, rule.MaximumValue));
                    }
                    if (rule.Name == "MAX_HOURS_REMAINING")
                    {
                        group.CoursePrerequisiteItems.Add(new MaxHoursRemainingRule(rule.Name, rule.Id, rule.MaximumValue));
                    }
                    if (rule.Name == "MIN_CREDITS_COMPLETE")
                    {
                        group.CoursePrerequisiteItems.Add(new MinCreditsCompleteRule(rule.Name, rule.Id, rule.MinimumValue));
                    }
                    if (rule.Name == "MIN_HOURS_COMPLETE")
                    {
                        group.CoursePrerequisiteItems.Add(new MinHoursCompleteRule(rule.Name, rule.Id, rule.MinimumValue));
                    }
                    if (rule.Name == "REQUIRED_TEST")
                    {
                        group.CoursePrerequisiteItems.Add(new RequiredEntraceTestRule(rule.Name, rule.Id, rule.ItemId, rule.ItemStatusId, rule.MinimumValue));
                    }
                    if (rule.Name == "REQUIRED_DOCUMENT")
                    {
                        group.CoursePrerequisiteItems.Add(new RequiredDocumentRule(rule.Name, rule.Id, rule.ItemId, rule.ItemStatusId));
                    }
                }
            }
        }
        return item;
    }

    public async Task<HttpResponseMessage> SaveAsync(CourseEditModel model)
    {
        // Rebuilt from the selected ids on every save, replacing whatever CourseAttributes held.
        // For a new course model.Id is still 0 here, so each attribute carries CourseId 0.
        model.CourseAttributes = model.SelectedCourseAttributes.Select(s => new CourseAttributeModel { CourseId = model.Id, AttributeId = s }).ToList();

        HttpResponseMessage response;
        if (model.Id > 0)
        {
            response = await UpdateAsync(model);
        }
        else
        {
            response = await AddAsync(model);

            if (response.IsSuccessStatusCode)
            {
                // On success the body is read as the new integer key and written back into the
                // model, so the caller holds the id after an add; on failure Id stays as it was.
                model.Id = await response.Content.ReadFromJsonAsync<int>();
            }
        }

        return response;
    }

    public async Task<List<ExtendedCourseListModel>> GetExtendedListAsync()
    {
        // Uses the fixed "Courses" route rather than ControllerName; a null body becomes an empty
        // list.
        var items = await HttpClient.GetFromJsonAsync<ExtendedCourseListModel[]>("Courses");

        if (items == null)
        {
            return new List<ExtendedCourseListModel>();
        }

        return items.ToList();
    }

    public async Task<List<CourseAttributeModel>> GetCourseAttributesAsync(int courseId)
    {
        return await HttpClient.GetFromJsonAsync<List<CourseAttributeModel>>($"{ControllerName}/{courseId}/attributes");
    }

    public async Task<List<CourseLinkListModel>> GetCourseLinksAsync(int courseId)
    {
        return await HttpClient.GetFromJsonAsync<List<CourseLinkListModel>>($"{ControllerName}/{courseId}/Links");
    }

    public async Task<List<BookListModel>> GetCourseBooks(int courseId)
    {
        return await HttpClient.GetFromJsonAsync<List<BookListModel>>($"{ControllerName}/{courseId}/Books");
    }

    public async Task<List<TransactionTypeModel>> GetCourseTransactionTypes(int courseId)
    {
        return await HttpClient.GetFromJsonAsync<List<TransactionTypeModel>>($"{ControllerName}/{courseId}/TransactionTypes");
    }

    public async Task<HttpResponseMessage> SaveCourseLinksAsync(int courseId, CourseEditModel model)
    {
        // Posts the whole edit model, not only its links, to the Links sub-route; courseId sets
        // the route independently of model.Id.
        return await HttpClient.PostAsJsonAsync($"{ControllerName}/{courseId}/Links", model);
    }

    public async Task<HttpResponseMessage> SaveCourseBooksAsync(int courseId, CourseEditModel model)
    {
        return await HttpClient.PostAsJsonAsync($"{ControllerName}/{courseId}/Books", model);
    }


    public async Task<HttpResponseMessage> SaveCourseTransactionTypesAsync(int courseId, CourseEditModel model)
    {
        return await HttpClient.PostAsJsonAsync($"{ControllerName}/{courseId}/TransactionTypes", model);
    }
}
