#if ANDROID
using Microsoft.Maui.LifecycleEvents;
using Plugin.Firebase.Core.Platforms.Android;
#endif

namespace BelleTec;

public static class MauiProgram
{
    /// <summary>
    /// Crea l'applicazione MAUI con App come pagina iniziale
    /// </summary>
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>();
#if ANDROID
        builder.ConfigureLifecycleEvents(events => events.AddAndroid(android =>
            android.OnCreate((activity, _) => CrossFirebase.Initialize(activity, () => Platform.CurrentActivity))));
#endif
        return builder.Build();
    }
}
