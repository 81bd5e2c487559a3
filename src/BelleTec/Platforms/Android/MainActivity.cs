/*
 * The app's Android launcher activity runs as a single top instance, so a new intent for the
 * running activity comes to OnNewIntent rather than starting another one.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Plugin.Firebase.CloudMessaging;

namespace BelleTec;

[Activity(Theme = "@style/Maui.MainTheme.NoActionBar", MainLauncher = true, LaunchMode = LaunchMode.SingleTop,
    ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
public class MainActivity : MauiAppCompatActivity
{
    protected override void OnNewIntent(Intent intent)
    {
        base.OnNewIntent(intent);
        // The intent goes to the Firebase Cloud Messaging plugin after the activity's own
        // handling.
        FirebaseCloudMessagingImplementation.OnNewIntent(intent);
    }
}
