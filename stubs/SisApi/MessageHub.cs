// Stand-in for the Communications API's SignalR hub "messageHub": accepts the app's connections; no background jobs run here to send notices.
using Microsoft.AspNetCore.SignalR;

namespace SisApi;

/// <summary>
/// The app only listens on this hub (ReceiveSystemNotificationMessage); it calls no hub methods.
/// </summary>
public class MessageHub : Hub
{
}
