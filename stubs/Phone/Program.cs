// The stand-in phone's start: the phone's services, its UI thread, then the app through
// MauiProgram.CreateMauiApp(); each line typed is a tap, or the answer to an open alert.
using System.Reflection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Phone;

var dataFolder = Environment.GetEnvironmentVariable("BELLETEC_DATA")
    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".belletec-phone");
Directory.CreateDirectory(dataFolder);

static void SetService(Type essential, string setter, object service) =>
    essential.GetMethod(setter, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, [service]);

var network = new PhoneConnectivity();
SetService(typeof(Preferences), "SetDefault", new PhonePreferences(Path.Combine(dataFolder, "preferences.txt")));
SetService(typeof(FileSystem), "SetCurrent", new PhoneFileSystem(dataFolder));
SetService(typeof(Connectivity), "SetCurrent", network);
SetService(typeof(Vibration), "SetDefault", new PhoneVibration());
DependencyService.RegisterSingleton<IFontNamedSizeService>(new PhoneFontSizes());

var ui = new UiThread();
DispatcherProvider.SetCurrent(ui);
var screen = new Screen(network);
ui.Run(screen.Start, () => screen.Asking);

string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    ui.Run(() =>
    {
        if (!screen.Answer(line))
            screen.Command(line);
    }, () => screen.Asking);
}
