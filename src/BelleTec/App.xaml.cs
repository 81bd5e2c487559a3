namespace BelleTec;

public partial class App : Application
{
	/// <summary>
	/// Registers an app-wide Entry mapping, so every text field created after this gets a white
	/// underline tint.
	/// </summary>
	public App()
	{

        InitializeComponent();

#if ANDROID
        Microsoft.Maui.Handlers.EntryHandler.Mapper.AppendToMapping("Underline", (handler, view) =>
        {
            #region Android
            handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.
            ValueOf(Microsoft.Maui.Controls.Compatibility.Platform.Android.ColorExtensions.ToAndroid
            (Colors.White));
            #endregion
        });
#endif

        MainPage = new AppShell();
	}
}
