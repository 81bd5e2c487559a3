// Stand-ins for the phone's own services that MAUI Essentials reads: preferences kept in a file,
// the app's data folder, the network state and the vibration motor.
using System.Globalization;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace Phone;

class PhonePreferences(string file) : IPreferences
{
    readonly Dictionary<string, string> values = File.Exists(file)
        ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
        : new();

    public T Get<T>(string key, T defaultValue, string sharedName = null) =>
        values.TryGetValue(key, out var value) ? (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture) : defaultValue;

    public void Set<T>(string key, T value, string sharedName = null)
    {
        values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
        File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
    }

    /// <summary>
    /// ContainsKey, Remove and Clear throw here, unlike MAUI's Preferences, and sharedName is
    /// ignored, so all keys share one file.
    /// </summary>
    public bool ContainsKey(string key, string sharedName = null) => throw new NotSupportedException();
    public void Remove(string key, string sharedName = null) => throw new NotSupportedException();
    public void Clear(string sharedName = null) => throw new NotSupportedException();
}

class PhoneFileSystem(string dataFolder) : IFileSystem
{
    public string AppDataDirectory => dataFolder;
    /// <summary>
    /// Only AppDataDirectory is served; the cache folder and the package files throw, unlike MAUI's
    /// FileSystem.
    /// </summary>
    public string CacheDirectory => throw new NotSupportedException();
    public Task<Stream> OpenAppPackageFileAsync(string filename) => throw new NotSupportedException();
    public Task<bool> AppPackageFileExistsAsync(string filename) => throw new NotSupportedException();
}

class PhoneConnectivity : IConnectivity
{
    public NetworkAccess NetworkAccess { get; private set; } = NetworkAccess.Internet;
    public IEnumerable<ConnectionProfile> ConnectionProfiles => [];
    public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

    /// <summary>
    /// Turns the network on or off and tells the app, as the phone does.
    /// </summary>
    public void Switch(bool on)
    {
        NetworkAccess = on ? NetworkAccess.Internet : NetworkAccess.None;
        ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(NetworkAccess, ConnectionProfiles));
    }
}

class PhoneVibration : IVibration
{
    public bool IsSupported => true;
    public void Vibrate(TimeSpan duration) => Console.WriteLine($"[vibrazione] {duration.TotalMilliseconds} ms");
    /// <summary>
    /// Only the timed Vibrate works, and it just prints; Vibrate() and Cancel throw.
    /// </summary>
    public void Vibrate() => throw new NotSupportedException();
    public void Cancel() => throw new NotSupportedException();
}

class PhoneFontSizes : IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Large => 22,
        NamedSize.Medium => 18,
        NamedSize.Small => 14,
        _ => 16,
    };
}
