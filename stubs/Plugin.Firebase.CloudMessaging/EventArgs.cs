// Stand-in for the event arguments of the Firebase Cloud Messaging plugin (see CrossFirebaseCloudMessaging.cs).
namespace Plugin.Firebase.CloudMessaging.EventArgs;

public class FCMTokenChangedEventArgs(string token) : System.EventArgs
{
    public string Token { get; } = token;
}

public class FCMNotificationReceivedEventArgs : System.EventArgs
{
}
