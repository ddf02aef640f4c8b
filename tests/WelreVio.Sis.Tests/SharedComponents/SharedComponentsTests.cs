/*
 * Exercises three shared building blocks: the generic CRUD item list over a real shifts service,
 * the save and cancel form buttons, and the notification component. The list test primes Api with
 * one shift, resolves the service from the container, and checks that the delete request carries
 * that shift's id. The other two tests need no API at all.
 */
using Bunit;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Tests.SharedComponents;

public class SharedComponentsTests : BunitTestContext
{
    public SharedComponentsTests()
    {
        Services.AddLocalizationService();
        Services.AddTelerikBlazor();
        Services.AddNotificationService();
        Services.AddIdentityAuthorization();
        Services.AddBlazorServices();
    }

    [Fact]
    public void Item_list_shows_its_service_items_and_deletes_one_through_it()
    {
        Api.Respond("/api/AcademicsAPI/Shifts", new[] { new { id = 4, name = "Evening", code = "EV" } });
        var service = Services.GetRequiredService<IShiftsService>();

        // The same model type serves as both type arguments, and the service comes from the
        // container, so the list reads and deletes through the app's own service.
        var list = Render<CrudItemList<ShiftModel, ShiftModel>>(p => p.Add(x => x.EntityService, service));
        list.WaitForAssertion(() => Assert.Contains("Evening", list.Markup));
        // The trash icon sits inside the clickable element, so its parent is clicked; the DELETE
        // must then target shift 4.
        list.Find(".fa-trash").ParentElement!.Click();

        list.WaitForAssertion(() => Assert.Contains(Api.Requests,
            r => r.Method == HttpMethod.Delete && r.Uri.AbsolutePath == "/api/AcademicsAPI/Shifts/4"));
    }

    [Fact]
    public void Form_buttons_raise_save_and_cancel_and_hide_when_read_only()
    {
        var saved = false;
        var cancelled = false;
        var buttons = Render<FormButtonsComponent>(p => p
            .Add(x => x.OnSaveEvent, (MouseEventArgs _) => saved = true)
            .Add(x => x.OnCancelEvent, (MouseEventArgs _) => cancelled = true));

        // Button 0 raises save and button 1 raises cancel; with isReadonly no buttons are rendered
        // at all.
        buttons.FindAll("button")[0].Click();
        buttons.FindAll("button")[1].Click();
        var readOnly = Render<FormButtonsComponent>(p => p.Add(x => x.isReadonly, true));

        Assert.True(saved);
        Assert.True(cancelled);
        Assert.Empty(readOnly.FindAll("button"));
    }

    [Fact]
    public void Notification_shows_a_success_message()
    {
        var notifier = Render<NotificationComponent>();

        // The call goes through InvokeAsync so it runs on the renderer's dispatcher, and the
        // message appears only after a re-render, hence the wait.
        notifier.InvokeAsync(() => notifier.Instance.ShowSuccess("Saved the term"));

        notifier.WaitForAssertion(() => Assert.Contains("Saved the term", notifier.Markup));
    }
}
