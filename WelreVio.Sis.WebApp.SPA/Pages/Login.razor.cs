/*
 * Renders a login form and a collapsed registration form, and drives both through the injected
 * AuthService. When parameters are set, any query string on the current URI is saved to session
 * storage through JS interop as the return target. A valid login stores the returned token and
 * user name the same way. It then reads the saved return target back and redirects to it if it
 * resolves under the app's base URI, or to the root otherwise. Failures, including thrown
 * exceptions, appear as text under the matching form.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.SPA.Services;
using WelreVio.Web.Shared.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages;

[Route("/login/{action}")]
public class Login : ComponentBase
{
    /// <summary>
    /// Bound from the {action} route segment; the value "login-failed" sends the user to the root
    /// with a full reload.
    /// </summary>
    [Parameter] public string Action { get; set; }

    private LoginModel loginModel = new();

    private RegisterModel registerModel = new();
    /// <summary>
    /// Set only after a non-empty token comes back; from then on BuildRenderTree renders just the
    /// success note and loader instead of the forms.
    /// </summary>
    private bool loggedIn { get; set; }
    /// <summary>
    /// Written by HandleRegister and shown under the registration form by AddMessage; while null
    /// the span renders empty.
    /// </summary>
    private string registrationMessage { get; set; }
    /// <summary>
    /// Written by HandleLogin for both success and failure and shown under the login form.
    /// </summary>
    private string loginMessage { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (loggedIn)
        {
            builder.AddMarkupContent(0, "<div class=\"p-4\">Login succeeded!</div>");
            builder.OpenComponent<TelerikLoader>(1);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(loader => loader.AddContent(3, "Loading...")));
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "p-4");
        builder.AddMarkupContent(6, "<h4>Login or Register</h4>");
        builder.AddMarkupContent(7, "<div class=\"p-4\"><span class=\"h5\">Development Testing Mode - Uses Local Authentication</span></div>");

        builder.OpenComponent<CollapseCard>(8);
        // Card titles come from the localizer, while the field labels and button texts below are
        // fixed strings.
        builder.AddAttribute(9, "LabelText", (string)_loc["LOGIN"]);
        builder.AddAttribute(10, "BodyContent", (RenderFragment)(body =>
        {
            body.OpenComponent<EditForm>(11);
            body.AddAttribute(12, "Model", loginModel);
            // HandleLogin runs only after DataAnnotationsValidator accepts the model, so both
            // [Required] fields are filled before AuthService is called.
            body.AddAttribute(13, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleLogin));
            body.AddAttribute(14, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<DataAnnotationsValidator>(15);
                form.CloseComponent();
                form.OpenComponent<ValidationSummary>(16);
                form.CloseComponent();

                // Each input gets the current value, a setter callback that writes edits back into
                // the model, and a property expression that lets EditForm tie validation messages
                // to the right field.
                AddInputGroup(form, 17, "loginUsername", "Username", null, loginModel.Username, value => loginModel.Username = value, () => loginModel.Username);
                AddInputGroup(form, 18, "loginPassword", "Password", "password", loginModel.Password, value => loginModel.Password = value, () => loginModel.Password);
                AddMessage(form, 19, loginMessage);
                form.AddMarkupContent(20, "<button type=\"submit\" class=\"btn btn-primary\">Login</button>");
            }));
            body.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<CollapseCard>(21);
        builder.AddAttribute(22, "LabelText", (string)_loc["REGISTER"]);
        // Registration starts collapsed, so the login card is what the user sees first.
        builder.AddAttribute(23, "Collapsed", true);
        builder.AddAttribute(24, "BodyContent", (RenderFragment)(body =>
        {
            body.OpenComponent<EditForm>(25);
            body.AddAttribute(26, "Model", registerModel);
            body.AddAttribute(27, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleRegister));
            body.AddAttribute(28, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<DataAnnotationsValidator>(29);
                form.CloseComponent();
                form.OpenComponent<ValidationSummary>(30);
                form.CloseComponent();

                AddInputGroup(form, 31, "registerUsername", "Username", null, registerModel.Username, value => registerModel.Username = value, () => registerModel.Username);
                AddInputGroup(form, 32, "registerPassword", "Password", "password", registerModel.Password, value => registerModel.Password = value, () => registerModel.Password);
                AddInputGroup(form, 33, "confirmPassword", "Confirm Password", "password", registerModel.ConfirmPassword, value => registerModel.ConfirmPassword = value, () => registerModel.ConfirmPassword);
                form.AddMarkupContent(34, "<button type=\"submit\" class=\"btn btn-primary\">Register</button>");
                AddMessage(form, 35, registrationMessage);
            }));
            body.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Opening a region gives this helper its own sequence numbering, so the inner numbers 0 to 9
    /// repeat safely on every call and never clash with the caller's numbers such as 17, 18 and 31.
    /// </summary>
    private void AddInputGroup(RenderTreeBuilder builder, int sequence, string id, string label, string type, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "form-group");
        builder.AddMarkupContent(2, $"<label for=\"{id}\">{label}</label>");
        builder.OpenComponent<InputText>(3);
        builder.AddAttribute(4, "id", id);
        builder.AddAttribute(5, "class", "form-control");
        // A null type leaves InputText at its default text input; passing "password" masks the
        // entry.
        if (type != null)
        {
            builder.AddAttribute(6, "type", type);
        }
        builder.AddAttribute(7, "Value", value);
        builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.AddAttribute(9, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Wraps the message in its own region for the same reason as AddInputGroup, so callers pass
    /// only one outer sequence number.
    /// </summary>
    private static void AddMessage(RenderTreeBuilder builder, int sequence, string message)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "form-group");
        builder.OpenElement(2, "span");
        builder.AddContent(3, message);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();

        // The navigation forces a reload and replaces the history entry; the method still goes on
        // to the query-string step below.
        if (Action == "login-failed")
        {
            Navigation.NavigateTo("/", true, true);
        }

        // Uri.Query includes the leading "?", for example "?returnUrl=/messages", and is empty
        // when the URI has no query.
        var queryString = new Uri(Navigation.Uri).Query;

        if (queryString.IsNotEmpty())
        {
            // The returned task is not awaited, so the method goes on without waiting for the
            // store to finish.
            _jsRuntime.InvokeVoidAsync("saveUserSessionSetting", "returnUrl", queryString);
        }
    }

    private async Task HandleLogin()
    {
        try
        {
            // An empty token counts as a failed login; any exception from the service is caught at
            // the end and its message is appended to loginMessage.
            var accessToken = await AuthorizationService.Login(loginModel.Username, loginModel.Password);

            if (accessToken.IsNotEmpty())
            {
                loggedIn = true;
                loginMessage = "Login successful, redirecting...";

                // Token and user name are stored under separate keys, the token first.
                await _jsRuntime.InvokeVoidAsync("saveUserSessionSetting", "x-user-token-value", accessToken);
                await _jsRuntime.InvokeVoidAsync("saveUserSessionSetting", "x-user-token-name", loginModel.Username);

                // check if there is a return url
                var retUrl = await _jsRuntime.InvokeAsync<string>("getUserSessionSetting", "returnUrl");

                // Splitting on "?returnUrl=" leaves the target in the second element:
                // "?returnUrl=/messages" gives ["", "/messages"]. With no stored value the array
                // is empty, and the root is used.
                var urlParts = retUrl.IsNotEmpty() ? retUrl.Split("?returnUrl=") : Array.Empty<string>();

                // Only targets that resolve under the app's base URI are followed; anything else
                // falls back to the root.
                if (urlParts.Length > 1 && IsLocalUrl(urlParts[1]))
                {
                    var returnUrl = urlParts[1];
                    Navigation.NavigateTo(returnUrl, false);
                }
                else
                {
                    Navigation.NavigateTo("/", false);
                }
            }
            else { loginMessage = "Login failed, please try again"; }
        }
        catch (Exception ex) { loginMessage = $"Login failed, please try again.  ({ex.Message})"; }
    }

    /// <summary>
    /// Resolves the URL against the base URI and compares prefixes case-insensitively. A relative
    /// "students/5" resolves under the base and passes. An absolute URL on another host resolves to
    /// itself and fails the prefix check, and a null or empty URL returns false.
    /// </summary>
    private bool IsLocalUrl(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return false;
        }

        var baseUri = new Uri(Navigation.BaseUri);
        return Uri.TryCreate(baseUri, url, out var target)
            && target.AbsoluteUri.StartsWith(baseUri.AbsoluteUri, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// The service result is compared with true; any other value is written into the failure
    /// message. The page does not navigate either way, so the user can log in right after
    /// registering.
    /// </summary>
    private async Task HandleRegister()
    {
        try
        {
            var result = await AuthorizationService.Register(registerModel.Username, registerModel.Password, registerModel.ConfirmPassword);

            if (result == true) { registrationMessage = "Registration successful, please login"; }
            else { registrationMessage = $"Registration failed, please try again.  ({result})"; }
        }
        catch (Exception ex) { registrationMessage = $"Registration failed, please try again.  ({ex.Message})"; }
    }

    [Inject] private IJSRuntime _jsRuntime { get; set; }

    [Inject] private NavigationManager Navigation { get; set; }

    [Inject] private AuthService AuthorizationService { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    /// <summary>
    /// [Required] on both fields makes the login form block submission until a username and a
    /// password are entered.
    /// </summary>
    public class LoginModel
    {
        [Required]
        public string Username
        {
            get;
            set;
        }

        [Required]

        public string Password
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Compare ties ConfirmPassword to Password, so a mismatch blocks the registration submit with
    /// the given message before AuthService is called.
    /// </summary>
    public class RegisterModel
    {
        [Required]
        public string Username
        {
            get;
            set;
        }

        [Required]
        [System.ComponentModel.DataAnnotations.DataType(System.ComponentModel.DataAnnotations.DataType.Password)]
        public string Password
        {
            get;
            set;
        }

        [Required]
        [System.ComponentModel.DataAnnotations.DataType(System.ComponentModel.DataAnnotations.DataType.Password)]
        [Compare("Password", ErrorMessage = "The password and confirmation password do not match.")]
        public string ConfirmPassword
        {
            get;
            set;
        }
    }
}
