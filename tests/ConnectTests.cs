using System.Net;
using System.Net.Sockets;
using DomoticaServer;

namespace BelleTec.Tests;

/// <summary>
/// Connect, auto-login, change password and the Web page, against the stand-in impianto server on
/// a free loopback port.
/// </summary>
public class ConnectTests
{
    /// <summary>
    /// Port 0 lets the OS choose a free port, which is read back from LocalEndpoint after Start.
    /// The Serve task is discarded rather than awaited, so each call leaves its own server
    /// answering in the background, and the listener is never stopped here.
    /// </summary>
    static int Server(bool offline = false, string password = "secret")
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        _ = Impianto.Serve(listener, "admin", password, offline);
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    [Fact]
    public void ConnectOpensTheWebPageOfTheImpianto()
    {
        var port = Server();
        // This password contains '#' so the test can check that the app escapes it when it builds
        // the login URL.
        var other = Server(password: "se#cret");
        using var phone = new PhoneSession();
        phone.Add("Casa", "127.0.0.1:" + port);
        phone.Add("Cancelletto", "127.0.0.1:" + other, pass: "se#cret");
        var screen = phone.Type("tap Connect 1");
        // The Web page shows back_2, the host, home and a WebView. Its URL is the plant's
        // login.php with id=admin and pass=secret as the query, followed directly by
        // /public/home.html?MODE=WEB.
        Assert.Contains($"--- Web\n<back_2.png>\n127.0.0.1\n<home.png>\nWebView: http://127.0.0.1:{port}/login.php?id=admin&pass=secret/public/home.html?MODE=WEB", screen);
        phone.Type("back");
        Assert.Contains($"WebView: http://127.0.0.1:{other}/login.php?id=admin&pass=se%23cret/", phone.Type("tap Connect 2"));
    }

    [Fact]
    public void AutomaticLoginConnectsAtTheNextStart()
    {
        var port = Server();
        using var phone = new PhoneSession();
        phone.Add("Casa", "127.0.0.1:" + port, login: true);
        phone.Restart();
        // After Restart, and before any tap, the Web page already shows the login URL, so the
        // saved automatic login connected at start.
        Assert.Contains($"--- Web\n<back_2.png>\n127.0.0.1\n<home.png>\nWebView: http://127.0.0.1:{port}/login.php", phone.Type());
    }

    [Fact]
    public void ChangePasswordOpensItsPage()
    {
        var port = Server();
        using var phone = new PhoneSession();
        phone.Add("Casa", "127.0.0.1:" + port);
        // Cambia Password is only on screen once Expand has opened row 1's menu.
        var screen = phone.Type("tap Expand 1", "tap Cambia Password 1");
        Assert.Contains($"--- Web\n<back_2.png>\n127.0.0.1\n<home.png>\nWebView: http://127.0.0.1:{port}/public/CambioPasswd.html", screen);
    }

    [Fact]
    public void WebHomeAndBackReturnToAMainScreenThatStillConnects()
    {
        var port = Server();
        using var phone = new PhoneSession();
        phone.Add("Casa", "127.0.0.1:" + port);
        var home = $"WebView: http://127.0.0.1:{port}/login.php?id=admin&pass=secret/public/home.html?MODE=WEB";
        Assert.Contains($"WebView: http://127.0.0.1:{port}/public/home.html?MODE=WEB", phone.Type("tap Connect 1", "tap home"));
        // Both back_2 on the page and the phone's back return to MainPage, and Connect then opens
        // the same login URL again.
        Assert.Contains("--- MainPage", phone.Type("tap back_2"));
        Assert.Contains(home, phone.Type("tap Connect 1"));
        Assert.Contains("--- MainPage", phone.Type("back"));
        Assert.Contains(home, phone.Type("tap Connect 1"));
    }

    [Fact]
    public void ConnectErrorsShowTheirAlerts()
    {
        var port = Server();
        var offline = Server(offline: true);
        using var phone = new PhoneSession();
        phone.Add("Sbagliata", "127.0.0.1:" + port, pass: "wrong");
        phone.Add("Offline", "127.0.0.1:" + offline);
        phone.Add("Spenta", "127.0.0.1:1");
        phone.Add("Sicura", "https://127.0.0.1:" + port);

        // Each row fails in a different way. A wrong password gets 403 from login.php. Offline
        // gets a CAL error from read.php?TST. Port 1 can't be reached. Each failure shows its own
        // alert.
        Assert.Contains("[alert] Errore: Credenziali errate, verifica che i dati inseriti siano corretti [OK]", phone.Type("tap Connect 1"));
        Assert.Contains("[alert] Errore: Impossibile connettersi con l'impianto, potrebbe essere offline [OK]", phone.Type("tap Connect 2"));
        Assert.Contains("[alert] Errore: Non riesco a connettermi al server, controlla che il link inserito sia corretto [OK]", phone.Type("tap Connect 3"));
        // The server check reaches the stand-in, which speaks no TLS, so the https login fails.
        Assert.Contains("[alert] Errore: Credenziali errate", phone.Type("tap Connect 4"));
        // With the network switched off, Connect shows the no-internet alert and the main page
        // stays on screen.
        var screen = phone.Type("network off", "tap Connect 1");
        Assert.Contains("[alert] Connessione: NON hai accesso ad internet, verifica la tua connessione di rete [OK]", screen);
        Assert.Contains("--- MainPage", screen);
    }
}
