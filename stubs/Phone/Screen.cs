// Stand-in for the phone's screen: the window that MAUI draws into, shown as text. It gives the
// window and each page shown a handler, answers the app's alerts, and takes taps and typing.
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Handlers;

namespace Phone;

class Screen(PhoneConnectivity network)
{
    static readonly MethodInfo sendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.NonPublic | BindingFlags.Instance);
    IMauiContext context;
    Window window;
    TaskCompletionSource<bool> question;
    string yes;

    /// <summary>
    /// Starts the app as the phone does: MauiProgram, then the app's window.
    /// </summary>
    public void Start()
    {
        var push = Plugin.Firebase.CloudMessaging.CrossFirebaseCloudMessaging.Current;
        push.Requested += request => Console.WriteLine("[push] " + request);
        var mauiApp = BelleTec.MauiProgram.CreateMauiApp();
        context = new MauiContext(new PhoneServices(mauiApp.Services, Alert));
        window = (Window)mauiApp.Services.GetRequiredService<IApplication>().CreateWindow(new ActivationState(context));
        Attach(window, new PhoneWindowHandler());
        Console.WriteLine($"[phone] {CurrentPage.GetType().Name} is on the screen; type show");
        // Firebase gives a started app its device token.
        push.ChangeToken(Guid.NewGuid().ToString("N"));
    }

    Page CurrentPage
    {
        get
        {
            // As the phone's Shell renderer does, the Shell's content page is made when first shown.
            if (window.Page.Handler == null)
                Attach(window.Page, new PhoneViewHandler());
            var page = window.Page is not Shell shell ? window.Page
                : shell.CurrentPage ?? ((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();
            if (page.Handler == null)
                Attach(page, new PhoneViewHandler());
            return page;
        }
    }

    void Attach(Element element, IElementHandler handler)
    {
        handler.SetMauiContext(context);
        element.Handler = handler;
    }

    Task<bool> Alert(Page page, AlertArguments alert)
    {
        var buttons = alert.Accept == null ? alert.Cancel : alert.Accept + "/" + alert.Cancel;
        Console.WriteLine($"[alert] {alert.Title}: {alert.Message} [{buttons}]");
        // An alert with no Accept button resolves to false at once, unlike a phone, where the
        // alert stays open until it is dismissed.
        if (alert.Accept == null)
            return Task.FromResult(false);
        yes = alert.Accept;
        question = new TaskCompletionSource<bool>();
        return question.Task;
    }

    /// <summary>
    /// Whether an alert waits for the user's answer.
    /// </summary>
    public bool Asking => question != null;

    /// <summary>
    /// Takes a typed line as the answer to the open alert, if there is one.
    /// </summary>
    public bool Answer(string line)
    {
        var open = question;
        question = null;
        // The answer is compared with the Accept text, ignoring case, and any other line counts as
        // Cancel.
        open?.SetResult(string.Equals(line.Trim(), yes, StringComparison.OrdinalIgnoreCase));
        return open != null;
    }

    /// <summary>
    /// Runs one typed command: show, type NAME TEXT, tap WHAT [ROW], back, network on|off.
    /// </summary>
    public void Command(string line)
    {
        var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        var page = CurrentPage;
        try
        {
            switch (words.FirstOrDefault())
            {
                case "show":
                    Console.WriteLine($"--- {page.GetType().Name}");
                    Print(page);
                    Console.WriteLine("---");
                    break;
                case "type" when words.Length > 1:
                    var entry = Find(page, words[1]) as Entry ?? throw new ArgumentException("not a field: " + words[1]);
                    entry.Text = words.Length > 2 ? words[2] : "";
                    break;
                case "tap" when words.Length > 1:
                    var what = line.Trim()[4..].Trim();
                    var last = what.LastIndexOf(' ');
                    if (last > 0 && int.TryParse(what[(last + 1)..], out var row))
                        Tap(Find(Row(page, row), what[..last]));
                    else
                        Tap(Find(page, what));
                    break;
                case "back":
                    if (!window.Page.SendBackButtonPressed())
                        Console.WriteLine("[back] nothing to go back to");
                    break;
                case "network" when words.Length > 1:
                    network.Switch(words[1] == "on");
                    break;
                default:
                    Console.WriteLine("commands: show | type NAME TEXT | tap WHAT [ROW] | back | network on|off | quit");
                    break;
            }
        }
        catch (ArgumentException e)
        {
            Console.WriteLine("[phone] " + e.Message);
        }
    }

    static void Tap(Element target)
    {
        switch (target)
        {
            case Button button:
                button.SendClicked();
                return;
            case ImageButton button:
                button.SendClicked();
                return;
            case CheckBox box:
                // A CheckBox tap only flips IsChecked, and no platform touch is raised.
                box.IsChecked = !box.IsChecked;
                return;
        }
        for (var e = target; e != null; e = e.Parent)
        {
            if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap)
            {
                // The non-public SendTapped is called by reflection with no gesture data, so only
                // the first tap recognizer of the nearest ancestor runs and its
                // NumberOfTapsRequired is not checked.
                sendTapped.Invoke(tap, [view, null]);
                return;
            }
        }
        Console.WriteLine("[tap] nothing happens");
    }

    static IEnumerable<Element> Visible(Element e)
    {
        if (e is VisualElement v && !v.IsVisible)
            yield break;
        yield return e;
        foreach (var child in ((IVisualTreeElement)e).GetVisualChildren().OfType<Element>())
            foreach (var d in Visible(child))
                yield return d;
    }

    static Element Row(Page page, int row) =>
        (Visible(page).FirstOrDefault(e => BindableLayout.GetItemsSource(e) != null) as IVisualTreeElement)?.GetVisualChildren()
            .ElementAtOrDefault(row - 1) as Element ?? throw new ArgumentException("no row " + row);

    static Element Find(Element root, string what) =>
        Visible(root).FirstOrDefault(e => e.StyleId == what || Text(e) == what || Image(e) is { } image && (image == what || Path.GetFileNameWithoutExtension(image) == what))
        ?? throw new ArgumentException("not on the screen: " + what);

    static string Text(Element e) => e switch
    {
        Label label => label.Text,
        Button button => button.Text,
        _ => null,
    };

    static string Image(Element e) => ((e switch
    {
        Button button => button.ImageSource,
        ImageButton button => button.Source,
        Image image => image.Source,
        _ => null,
    }) as FileImageSource)?.File;

    static void Print(Element root)
    {
        var row = 0;
        foreach (var e in Visible(root))
        {
            if (e.Parent != null && BindableLayout.GetItemsSource(e.Parent) != null)
                Console.WriteLine($"-- riga {++row}");
            var line = e switch
            {
                Label label when !string.IsNullOrEmpty(label.Text) => label.Text,
                Entry entry => $"[{entry.StyleId}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}] ({entry.Placeholder})",
                Button or ImageButton => $"<{Text(e) ?? (e.StyleId == null ? Image(e) : e.StyleId + ": " + Image(e))}>",
                CheckBox box => box.IsChecked ? "[x]" : "[ ]",
                WebView web => "WebView: " + (web.Source as UrlWebViewSource)?.Url,
                _ => null,
            };
            if (line != null)
                Console.WriteLine(line);
        }
    }
}

class PhoneWindowHandler : WindowHandler
{
    /// <summary>
    /// Both handlers give a bare object as the platform element, so nothing is drawn.
    /// </summary>
    protected override object CreatePlatformElement() => new();
}

class PhoneViewHandler() : ViewHandler<IView, object>(ViewMapper)
{
    protected override object CreatePlatformView() => new();
}

/// <summary>
/// The app's services, with the phone's alerts and an animation manager whose ticker is off, as on
/// a phone whose animations are turned off: each animation ends at once.
/// </summary>
class PhoneServices(IServiceProvider app, Func<Page, AlertArguments, Task<bool>> alert) : IKeyedServiceProvider
{
    readonly IAnimationManager animations = new AnimationManager(new StillTicker());

    public object GetService(Type type) => type == typeof(IAnimationManager) ? animations : app.GetService(type);

    public object GetKeyedService(Type type, object key) =>
        key is "Microsoft.Maui.Controls.DisplayAlert" ? alert : ((IKeyedServiceProvider)app).GetKeyedService(type, key);

    public object GetRequiredKeyedService(Type type, object key) =>
        GetKeyedService(type, key) ?? throw new InvalidOperationException("no service " + type);
}

class StillTicker : Ticker
{
    public StillTicker() => SystemEnabled = false;
}
