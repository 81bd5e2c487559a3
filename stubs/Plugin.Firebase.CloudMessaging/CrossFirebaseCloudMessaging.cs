// Stand-in for the Firebase Cloud Messaging plugin (Plugin.Firebase.CloudMessaging), which is not
// served here: no Firebase behind it. It keeps the token, tells its owner of each request the app
// makes (topics subscribed and unsubscribed, token asked for), and lets its owner raise TokenChanged.
namespace Plugin.Firebase.CloudMessaging;

public static class CrossFirebaseCloudMessaging
{
    /// <summary>
    /// The one push service of the app.
    /// </summary>
    public static FirebaseCloudMessaging Current { get; } = new();
}

public class FirebaseCloudMessaging
{
    string token = "";

    /// <summary>
    /// Raised with a line for each request of the app: "subscribe T", "unsubscribe T", "token".
    /// </summary>
    public event Action<string>? Requested;

    public event EventHandler<EventArgs.FCMNotificationReceivedEventArgs>? NotificationReceived;
    public event EventHandler<EventArgs.FCMTokenChangedEventArgs>? TokenChanged;

    public Task SubscribeToTopicAsync(string topic)
    {
        Requested?.Invoke("subscribe " + topic);
        return Task.CompletedTask;
    }

    public Task UnsubscribeFromTopicAsync(string topic)
    {
        Requested?.Invoke("unsubscribe " + topic);
        return Task.CompletedTask;
    }

    public Task<string> GetTokenAsync()
    {
        Requested?.Invoke("token");
        return Task.FromResult(token);
    }

    /// <summary>
    /// Gives the device a new token, as Firebase does, and raises TokenChanged.
    /// </summary>
    public void ChangeToken(string token)
    {
        this.token = token;
        TokenChanged?.Invoke(this, new EventArgs.FCMTokenChangedEventArgs(token));
    }
}
