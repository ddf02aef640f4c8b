using System.Net;
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared;

namespace WelreVio.Web.Shared.Framework
{
    /// <summary>
    /// The app's pop-up notices. The layout renders one instance and cascades it to every page as
    /// <c>notifier</c>; pages call ShowSuccess, ShowError, ShowWarning and ShowInfo, or hand an API
    /// response to IsOkResponse. It also announces a change of the user's default institution to
    /// the parts that subscribe to InstitutionChanged.
    /// </summary>
    public partial class NotificationComponent : ComponentBase
    {
        /// <summary>How long a success, info or warning notice stays open, in milliseconds.</summary>
        private const int DefaultCloseAfter = 5000;

        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
        [Inject] private NavigationManager _navigationManager { get; set; } = null!;

        private TelerikNotification? _notification;

        /// <summary>Info notices that lead to a page; they are drawn here, with their link.</summary>
        private readonly List<LinkNotice> _linkNotices = new();

        private sealed record LinkNotice(string Text, string Url);

        /// <summary>The text of the last notice shown; empty before the first.</summary>
        private string _lastText = string.Empty;

        /// <summary>Raised when the user's default institution changes.</summary>
        public event Action? InstitutionChanged;

        /// <summary>Tells every subscriber that the default institution has changed.</summary>
        public void NotifyInsitutionChanged()
        {
            InstitutionChanged?.Invoke();
        }

        /// <summary>The text of the last notice shown, or an empty string.</summary>
        public string GetNotificationText()
        {
            return _lastText;
        }

        /// <summary>Shows a notice as given.</summary>
        public void Show(NotificationModel model)
        {
            _lastText = model.Text ?? string.Empty;
            _notification?.Show(model);
        }

        public void ShowSuccess(string message)
        {
            Show(new NotificationModel { Text = message, ThemeColor = "success", CloseAfter = DefaultCloseAfter });
        }

        public void ShowWarning(string message)
        {
            Show(new NotificationModel { Text = message, ThemeColor = "warning", CloseAfter = DefaultCloseAfter });
        }

        /// <summary>
        /// An info notice. With closeAfter 0 it stays until closed; with a url a click on it
        /// opens that page.
        /// </summary>
        public void ShowInfo(string message, int closeAfter = DefaultCloseAfter, string url = "")
        {
            if (string.IsNullOrEmpty(url))
            {
                Show(new NotificationModel { Text = message, ThemeColor = "info", CloseAfter = closeAfter });
                return;
            }

            _lastText = message;
            var notice = new LinkNotice(message, url);
            _linkNotices.Add(notice);
            StateHasChanged();
            if (closeAfter > 0)
            {
                _ = CloseLaterAsync(notice, closeAfter);
            }
        }

        /// <summary>
        /// An error notice; it stays until closed. The details (often the body of a failed API
        /// response) are added to the message in readable form.
        /// </summary>
        public void ShowError(string message, string? details = null)
        {
            var detailText = ReadableDetails(details);
            var text = string.IsNullOrWhiteSpace(detailText) ? message : $"{message}: {detailText}";
            Show(new NotificationModel { Text = text, ThemeColor = "error", CloseAfter = 0 });
        }

        /// <summary>Closes every open notice.</summary>
        public void HideAll()
        {
            _notification?.HideAll();
            if (_linkNotices.Count > 0)
            {
                _linkNotices.Clear();
                StateHasChanged();
            }
        }

        private void HandleLinkClick(LinkNotice notice)
        {
            Close(notice);
            _navigationManager.NavigateTo(notice.Url);
        }

        private void Close(LinkNotice notice)
        {
            _linkNotices.Remove(notice);
            StateHasChanged();
        }

        private async Task CloseLaterAsync(LinkNotice notice, int closeAfter)
        {
            await Task.Delay(closeAfter);
            await InvokeAsync(() =>
            {
                if (_linkNotices.Remove(notice))
                {
                    StateHasChanged();
                }
            });
        }

        /// <summary>
        /// True when the response reports success; then the success message, if one is given, is
        /// shown. Otherwise an error notice with the response's status and body is shown.
        /// </summary>
        public async Task<bool> IsOkResponse(HttpResponseMessage response, string? successMessage = null)
        {
            if (response.IsSuccessStatusCode)
            {
                if (!string.IsNullOrEmpty(successMessage))
                {
                    ShowSuccess(successMessage);
                }

                return true;
            }

            var body = response.Content == null ? null : await response.Content.ReadAsStringAsync();
            var title = response.StatusCode switch
            {
                HttpStatusCode.Unauthorized or HttpStatusCode.Forbidden => _loc["YOU_ARE_NOT_AUTHORIZED_TO_PERFORM_THIS_ACTION"].Value,
                HttpStatusCode.NotFound => _loc["NOT_FOUND"].Value,
                _ => _loc["REQUEST_FAILED"].Value
            };
            ShowError($"{title} ({(int)response.StatusCode})", body);
            return false;
        }

        /// <summary>
        /// Reads the message out of a problem-details or validation body (title, detail and the
        /// field errors); any other text is returned as it is.
        /// </summary>
        private static string? ReadableDetails(string? details)
        {
            if (string.IsNullOrWhiteSpace(details))
            {
                return details;
            }

            var trimmed = details.Trim();
            if (!trimmed.StartsWith('{'))
            {
                return trimmed.Trim('"');
            }

            try
            {
                using var document = JsonDocument.Parse(trimmed);
                var root = document.RootElement;
                var parts = new List<string>();

                foreach (var name in new[] { "title", "Title", "detail", "Detail", "message", "Message" })
                {
                    if (root.TryGetProperty(name, out var value) && value.ValueKind == JsonValueKind.String)
                    {
                        var text = value.GetString();
                        if (!string.IsNullOrWhiteSpace(text) && !parts.Contains(text))
                        {
                            parts.Add(text);
                        }
                    }
                }

                if ((root.TryGetProperty("errors", out var errors) || root.TryGetProperty("Errors", out errors))
                    && errors.ValueKind == JsonValueKind.Object)
                {
                    foreach (var field in errors.EnumerateObject())
                    {
                        var messages = field.Value.ValueKind == JsonValueKind.Array
                            ? field.Value.EnumerateArray().Select(e => e.ToString())
                            : new[] { field.Value.ToString() };
                        parts.Add($"{field.Name}: {string.Join(" ", messages)}");
                    }
                }

                return parts.Count > 0 ? string.Join(" ", parts) : trimmed;
            }
            catch (JsonException)
            {
                return trimmed;
            }
        }
    }
}
