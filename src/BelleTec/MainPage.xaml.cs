/*
 * Keeps a list of saved installations (Domotica records read through DatabaseTools), lets the user
 * add, edit and delete them, and opens one in a Web page after checking that it responds. A
 * connection starts from Connect_Clicked or CheckDefault and goes through Connetti. Connetti
 * builds a login URL with CreaLink, probes the server with a raw HTTP request in ComandoTest, and
 * then follows the login URL with ProvaLink. Shared state: accesso holds the current network
 * access, idLogon mirrors the "impLogon" preference, and lastModified carries the record being
 * edited from CambioEdit_Tapped to Edit_Clicked. The page also subscribes to Firebase Cloud
 * Messaging topics.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Plugin.Firebase.CloudMessaging;

namespace BelleTec;

public partial class MainPage : ContentPage
{
    /// <summary>
    /// Last known network access. Connetti and CambioPass_Tapped read it, and
    /// Connesso_ConnectivityChanged keeps it current.
    /// </summary>
    NetworkAccess accesso;
    bool animations = true;
    /// <summary>
    /// Set by CambioEdit_Tapped. Edit_Clicked only writes to the database when this is non-null,
    /// and both Edit_Clicked and Annulla_Clicked clear it.
    /// </summary>
    Domotica lastModified;
    /// <summary>
    /// ID of the installation to connect to at startup, with -1 meaning none. After each
    /// Preferences.Set it is re-read so it stays equal to the stored "impLogon" value.
    /// </summary>
    int idLogon = -1;

    [Obsolete]
    public MainPage()
    {
        // The handler is attached before the current value is read, so later changes keep accesso
        // up to date.
        Connectivity.ConnectivityChanged += Connesso_ConnectivityChanged;
        accesso = Connectivity.NetworkAccess;
        // Loaded before CheckDefault runs, because CheckDefault decides from it whether to
        // auto-connect.
        idLogon = Preferences.Get("impLogon", -1);
        // Refresh, PrimoAccesso and CheckDefault are async void, so the constructor starts them
        // without waiting for them to finish.
        Refresh('a');
        GetSystemLanguage();
        InitializeComponent();

        // Lets verificaDuePunti hide the separate port field while the host text already carries a
        // port.
        host_ins.TextChanged += verificaDuePunti;

        PrimoAccesso();

        // The topic calls are started without await, so their results are not observed here.
        CrossFirebaseCloudMessaging.Current.SubscribeToTopicAsync("all");
        CrossFirebaseCloudMessaging.Current.UnsubscribeFromTopicAsync("test");
        CrossFirebaseCloudMessaging.Current.SubscribeToTopicAsync("android");
        CrossFirebaseCloudMessaging.Current.NotificationReceived += Current_NotificationReceived;
        CrossFirebaseCloudMessaging.Current.TokenChanged += Current_TokenChanged;
        // Auto-connects to the idLogon record when one has been chosen.
        CheckDefault();
    }

    /// <summary>
    /// Only requests the current token; the returned value is not kept.
    /// </summary>
    private async void Current_TokenChanged(object sender, Plugin.Firebase.CloudMessaging.EventArgs.FCMTokenChangedEventArgs e)
    {
        await CrossFirebaseCloudMessaging.Current.GetTokenAsync();
    }

    private void Current_NotificationReceived(object sender, Plugin.Firebase.CloudMessaging.EventArgs.FCMNotificationReceivedEventArgs e)
    {
    }

    #region Chiamate
    #region Eventi
    /// <summary>
    /// The button's rotation serves as the open/closed state of this list item's credentials panel.
    /// A rotation within ±10 degrees counts as closed: the button turns to 180 and "Credenziali"
    /// and "Back_Cred" are shown. Any other rotation counts as open and hides them. The animations
    /// flag chooses between a 350 ms spring turn and an instant one.
    /// </summary>
    private void Expand_Clicked(object sender, EventArgs e)
    {
        ImageButton b = (ImageButton)sender;
        var parent = b.Parent;
        var credenziali = (StackLayout)parent.FindByName("Credenziali");
        var background = (Frame)parent.FindByName("Back_Cred");

        if (b.Rotation < 10 && b.Rotation > -10)
        {
            if (animations == true)
            {
                b.RotateTo(180, 350, Easing.SpringOut);
            }
            else
            {
                b.RotateTo(180, 0, Easing.Linear);
            }

            credenziali.IsVisible = true;
            background.IsVisible = true;
        }
        else
        {
            if (animations == true)
            {
                b.RotateTo(0, 350, Easing.SpringOut);
            }
            else
            {
                b.RotateTo(180, 0, Easing.Linear);
            }

            credenziali.IsVisible = false;
            background.IsVisible = false;
        }
    }

    /// <summary>
    /// When the database holds no records, fills the add form with a default name, ticks start-up
    /// login and opens the form. Errors are swallowed.
    /// </summary>
    async void PrimoAccesso()
    {
        try
        {
            var l = await DatabaseTools.Leggi();
            if (l.Count < 1)
            {
                nome_ins.Text = "Mia Casa";
                logStart.IsChecked = true;
                Add.IsVisible = true;
            }
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Passes no button or indicator, and Connetti's null checks at its end skip restoring them.
    /// </summary>
    async void CheckDefault()
    {
        try
        {
            if (idLogon != -1)
            {
                var dom = await DatabaseTools.LeggiElemento(idLogon);
                Connetti(dom, null, null);
            }
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Hides the button and starts the item's spinner; Connetti shows and stops them again when it
    /// finishes. The record ID is read from the hidden "id" label in the same item.
    /// </summary>
    private async void Connect_Clicked(object sender, EventArgs e)
    {
        ImageButton b = (sender as ImageButton);
        b.IsVisible = false;
        await barra.ProgressTo(0, 100, Easing.Linear);
        var parent = b.Parent;
        var ID = (Label)parent.FindByName("id");
        var LoadingIndicator = (ActivityIndicator)parent.FindByName("LoadingIndicator");
        LoadingIndicator.IsRunning = true;
        var imp = await DatabaseTools.LeggiElemento(Convert.ToInt32(ID.Text));
        Connetti(imp, b, LoadingIndicator);
    }
    #endregion

    #region Metodi

    /// <summary>
    /// Makes a synchronous GET with a 5 s timeout and redirects followed. It returns true only when
    /// the final response path contains "/login.html". Any exception, including a timeout or an
    /// HTTP error status raised by GetResponse, gives false. Connetti calls it as the credentials
    /// check once ComandoTest has returned 0.
    /// </summary>
    bool ProvaLink(string url)
    {
        try
        {
            if(url.Length < 1 || url == null)
                return false; // Takes care of the empty and the null strings..
            if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
                return false; // Checks it is well formed and absolute..
            var request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "GET";
            request.AllowAutoRedirect = true;
            request.Timeout = 5000;
            using var response = request.GetResponse();
            if (response.ResponseUri.AbsolutePath.Contains("/login.html") == true)
                return true; 
            else
                return false; 
        }
        catch (Exception) { return false; }
    }

    private void Connesso_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
    {
        accesso = e.NetworkAccess;
    }

    string CreaLink(Domotica d)
    {
        string link = "";
        if (!d.host.Contains("/lo"))
        {
            link = d.host + ":" + d.porta + "/login.php?id="+Uri.EscapeDataString(d.user)+"&pass="+Uri.EscapeDataString(d.pass);
        }
        else
        {
            string[] tempLink = d.host.Split("/lo");
            link = tempLink[0] + ":" + d.porta + "/login.php?id=" + Uri.EscapeDataString(d.user) + "&pass=" + Uri.EscapeDataString(d.pass);
        }

        if (!d.host.Contains("http://") && !d.host.Contains("https://"))
        {
            link = "http://" + link;
        }

        return link;
    }

    /// <summary>
    /// Opens a TCP connection to the URL's host and port, sends a fixed GET for /read.php?TST and
    /// reads a single receive of up to 256 bytes. It returns 0 when the reply contains "CAL" but
    /// not "error", and 2 when it contains both. It returns 1 in every other case: nothing
    /// received, no "CAL", or any exception such as a bad URL or a refused connection.
    /// </summary>
    private async Task<int> ComandoTest(string url)
    {
        try
        {
            Uri uri = new Uri(url);
            using Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            // With linger on, Close can wait up to 30 s for unsent data.
            socket.LingerState = new LingerOption(true, 30);
            socket.ReceiveTimeout = 30000;
            await socket.ConnectAsync(uri.Host, uri.Port);
            if(socket.Connected == false)
            {
                Console.WriteLine("Socket non connesso!!");
            }
            string message = "GET /read.php?TST HTTP/1.1\r\nHost: 127.0.0.1\r\nConnection: keep-alive\r\nAccept: text/html\r\nUser-Agent: AppIxroFen\r\n\r\n";
            byte[] msg = Encoding.ASCII.GetBytes(message);
            byte[] response = new byte[256];
            await socket.SendAsync(msg, SocketFlags.None);
            int ricevuti = await socket.ReceiveAsync(response);
            // The whole 256-byte buffer is decoded, and unused bytes stay zero. Only this first
            // receive is searched, so text arriving in a later segment is not seen.
            string catturato = Encoding.ASCII.GetString(response);
            socket.Close();
            if (ricevuti < 1)
                return 1;
            else if (catturato.Contains("CAL"))
            {
                if (catturato.Contains("error"))
                    return 2;
                return 0; // Comando fatto correttamente
            }
            return 1;
        }
        catch (Exception ex)
        {
            Console.WriteLine("Entrato in eccezione a riga 237: " + ex.StackTrace);
            return 1;
        }
    }

    /// <summary>
    /// Moves the progress bar to 0.3 and requires Internet access. On ComandoTest 1 it reports the
    /// server as unreachable, and on 2 it reports the installation as offline. On 0 it checks
    /// credentials with ProvaLink and, if they pass, opens Web. Any exception shows the
    /// wrong-credentials alert.
    /// </summary>
    private async void Connetti(Domotica dom, ImageButton clkbtn, ActivityIndicator indicator)
    {
        string linkfinale = "";
        await barra.ProgressTo(0.3, 300, Easing.Linear);

        try
        {
            if (accesso == NetworkAccess.Internet)
            {
                linkfinale = CreaLink(dom);
                var prova = await ComandoTest(linkfinale);
                switch (prova)
                {
                    case 1:
                        // Err domain
                        await DisplayAlert("Errore", "Non riesco a connettermi al server, controlla che il link inserito sia corretto",
                            "OK");
                        break;
                    case 2:
                        await DisplayAlert("Errore", "Impossibile connettersi con l'impianto, potrebbe essere offline",
                            "OK");
                        break;
                    case 0:
                        // Link funzionante
                        if (ProvaLink(linkfinale) == true)
                        {
                            await barra.ProgressTo(1, 300, Easing.Linear);
                            // Web receives the login URL and the stored host. Web uses the host as
                            // its title.
                            await Navigation.PushAsync(new Web(linkfinale, dom.host, true));
                        }
                        else
                        {
                            await DisplayAlert("Errore",
                                "Credenziali errate, verifica che i dati inseriti siano corretti", "OK");
                        }
                        break;
                }
            }
            else
            {
                await DisplayAlert("Connessione", "NON hai accesso ad internet, verifica la tua connessione di rete", "OK");
            }
        }
        catch (Exception)
        {
            await DisplayAlert("Errore", "Credenziali errate, verifica che i dati inseriti siano corretti",
                "OK");
        }

        // These steps sit outside the try, so the bar, the spinner and the button are restored
        // after every outcome, including errors.
        await barra.ProgressTo(0, 100, Easing.Linear);
        if (indicator != null)
            indicator.IsRunning = false;
        if (clkbtn != null)
            clkbtn.IsVisible = true;
    }

    private async void Aggiungi_Clicked(object sender, EventArgs e)
    {
        try
        {
            if (host_ins.Text != null && nome_ins.Text != null && user_ins.Text != null && pass_ins.Text != null)
            {
                string port = "";
                string host = "";
                string[] separati = host_ins.Text.ToLower().Split(':');
                if (separati.Length > 2)
                {
                    try
                    {
                        if (int.TryParse(separati[2], out _))
                        {
                            host = host_ins.Text.Split(":")[0].Replace(" ", "").ToLower() + ":" + host_ins.Text.Split(":")[1].Replace(" ", "").ToLower();
                            port = host_ins.Text.Split(":")[2].Replace(" ", "").ToLower();
                        }
                        else
                        {
                            host = host_ins.Text.Replace(" ", "").ToLower();
                            port = porta_ins.Text.Replace(" ", "").ToLower();
                        }
                    }
                    catch (Exception)
                    {
                        // If porta_ins.Text is null, this line throws again. The outer catch then
                        // shows "Compila tutti i campi".
                        host = host_ins.Text.Replace(" ", "").ToLower();
                        port = porta_ins.Text.Replace(" ", "").ToLower();
                    }
                }
                else
                {
                    if (host_ins.Text.Contains(":") && !separati[0].Contains("http"))
                    {
                        host = host_ins.Text.Split(":")[0].Replace(" ", "").ToLower();
                        port = host_ins.Text.Split(":")[1].Replace(" ", "").ToLower();
                    }

                    else
                    {
                        host = host_ins.Text.Replace(" ", "").ToLower();
                        port = porta_ins.Text.Replace(" ", "").ToLower();
                    }
                }

                try
                {
                    // User and password are trimmed, but only host and port have spaces removed
                    // and are lowercased.
                    await DatabaseTools.Aggiungi(new Domotica
                    {
                        host = host,
                        nome = nome_ins.Text,
                        user = user_ins.Text.Trim(),
                        pass = pass_ins.Text.Trim(),
                        porta = port
                    });
                    // The new record's ID is found by looking up its name, then stored as the
                    // start-up installation.
                    if(logStart.IsChecked == true)
                    {
                        Preferences.Set("impLogon", (await DatabaseTools.TrovaByNome(nome_ins.Text)).ID);
                        idLogon = Preferences.Get("impLogon", -1);
                    }
                }
                catch (Exception)
                {
                    await DisplayAlert("Errore", "Impossibile salvare l'impianto", "OK");
                }
                finally
                {
                    // In finally, so the list is reloaded and the form cleared whether or not the
                    // save worked.
                    Refresh('a');
                    Add.IsVisible = false;
                    nome_ins.Text = null;
                    pass_ins.Text = null;
                    user_ins.Text = null;
                    host_ins.Text = null;
                    porta_ins.Text = null;
                    logStart.IsChecked = false;
                    ErrLog.Text = "";
                }
            }
            else
            {
                ErrLog.Text = "Compila tutti i campi";
            }
        }
        catch (Exception)
        {
            ErrLog.Text = "Compila tutti i campi";
        }
    }

    private bool VerificaLinkInserito(string h, string p)
    {
        try
        {
            string link = "http://";
            if (p.Length < 1)
            {
                link = link + h;
            }
            else
            {
                link = link + h + ":" + p;
            }

            return Uri.IsWellFormedUriString(link, UriKind.Absolute);
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Parses the host the same way as Aggiungi_Clicked, then updates the record held in
    /// lastModified, keeping its ID.
    /// </summary>
    private async void Edit_Clicked(object sender, EventArgs e)
    {
        try
        {
            if (host_ins.Text != null && nome_ins.Text != null && user_ins.Text != null && pass_ins.Text != null)
            {
                string port = "";
                string host = "";
                string[] separati = host_ins.Text.ToLower().Split(':');
                if (separati.Length > 2)
                {
                    try
                    {
                        if (int.TryParse(separati[2], out _))
                        {
                            host = host_ins.Text.Split(":")[0].Replace(" ", "").ToLower() + ":" + host_ins.Text.Split(":")[1].Replace(" ", "").ToLower();
                            port = host_ins.Text.Split(":")[2].Replace(" ", "").ToLower();
                        }
                        else
                        {
                            host = host_ins.Text.Replace(" ", "").ToLower();
                            port = porta_ins.Text.Replace(" ", "").ToLower();
                        }
                    }
                    catch (Exception)
                    {
                        host = host_ins.Text.Replace(" ", "").ToLower();
                        port = porta_ins.Text.Replace(" ", "").ToLower();
                    }
                }
                else
                {
                    if (host_ins.Text.Contains(":") && !separati[0].Contains("http"))
                    {
                        host = host_ins.Text.Split(":")[0].Replace(" ", "").ToLower();
                        port = host_ins.Text.Split(":")[1].Replace(" ", "").ToLower();
                    }

                    else
                    {
                        host = host_ins.Text.Replace(" ", "").ToLower();
                        port = porta_ins.Text.Replace(" ", "").ToLower();
                    }
                }

                try
                {
                    if (lastModified != null)
                    {
                        await DatabaseTools.Modifica(new Domotica
                        {
                            ID = lastModified.ID,
                            host = host,
                            nome = nome_ins.Text,
                            user = user_ins.Text.Trim(),
                            pass = pass_ins.Text.Trim(),
                            porta = port
                        });
                    }

                    // The record is looked up again by its new name so its ID can be compared with
                    // the start-up choice. A checked box makes it the start-up record. An
                    // unchecked box clears the choice only if this record was the one chosen.
                    var ret = await DatabaseTools.TrovaByNome(nome_ins.Text);
                    if (logStart.IsChecked == true)
                    {
                        if (ret.ID != idLogon)
                        {
                            Preferences.Set("impLogon", ret.ID);
                        }
                    }
                    else
                    {
                        if (ret.ID == idLogon)
                        {
                            Preferences.Set("impLogon", -1);
                        }
                    }
                    idLogon = Preferences.Get("impLogon", -1);
                }
                catch (Exception)
                {
                    await DisplayAlert("Errore", "Impossibile salvare l'impianto", "OK");
                }
                finally
                {
                    // Always returns the form to add mode, whether or not the edit succeeded.
                    Refresh('u');
                    Add.IsVisible = false;
                    nome_ins.Text = null;
                    pass_ins.Text = null;
                    user_ins.Text = null;
                    host_ins.Text = null;
                    porta_ins.Text = null;
                    logStart.IsChecked = false;
                    ErrLog.Text = "";
                    lastModified = null;
                    mod.IsVisible = false;
                    add.IsVisible = true;
                }
            }
            else
            {
                ErrLog.Text = "Compila tutti i campi";
            }
        }
        catch (Exception)
        {
            ErrLog.Text = "Compila tutti i campi";
        }
    }

    /// <summary>
    /// Switches the form to edit mode, loads the record named by the item's "id" label, fills in
    /// the fields and remembers the record in lastModified. The start-up box is ticked when the
    /// record is the start-up one, and is never unticked here.
    /// </summary>
    private async void CambioEdit_Tapped(object sender, EventArgs e)
    {
        add.IsVisible = false;
        mod.IsVisible = true;
        var parent = (sender as StackLayout).Parent;
        var xLabel = (Label)parent.FindByName("id");
        Titolo_modifica.Text = "Modifica impianto";

        var domo = await DatabaseTools.LeggiElemento(Convert.ToInt32(xLabel.Text));
        lastModified = domo;

        nome_ins.Text = domo.nome;
        host_ins.Text = domo.host;
        user_ins.Text = domo.user;
        pass_ins.Text = domo.pass;
        porta_ins.Text = domo.porta;
        if (domo.ID == idLogon)
        {
            logStart.IsChecked = true;
        }
        Add.IsVisible = true;
    }

    /// <summary>
    /// Toggles the form and sets its title to add mode. The add and modify buttons are left as they
    /// are.
    /// </summary>
    private void Mostra_Clicked(object sender, EventArgs e)
    {
        Titolo_modifica.Text = "Aggiungi impianto";
        if (Add.IsVisible == false)
        {
            Add.IsVisible = true;
        }
        else
        {
            Add.IsVisible = false;
        }
    }

    private async void Delete_Tapped(object sender, EventArgs e)
    {
        var delete = await DisplayAlert("Eliminazione impianto", "Sei sicuro/a di voler rimovuere questo impianto?", "Si", "No");
        if (delete)
        {
            var parent = (sender as StackLayout).Parent;
            var xLabel = (Label)parent.FindByName("id");
            try
            {
                var dom = await DatabaseTools.LeggiElemento(Convert.ToInt32(xLabel.Text));
                string host;
                if (!dom.host.Contains("http://") && !dom.host.Contains("https://"))
                {
                    host = dom.host;
                }
                else
                {
                    host = dom.host.Split("/")[2];
                }
                host = host + "." + dom.porta;
                await Plugin.Firebase.CloudMessaging.CrossFirebaseCloudMessaging.Current.UnsubscribeFromTopicAsync(host);
                if (idLogon == Convert.ToInt32(xLabel.Text))
                {
                    Preferences.Set("impLogon", -1);
                }
            }
            catch (Exception)
            {

            }
            
            // Outside the try, so the record is deleted even when reading it or unsubscribing
            // failed.
            await DatabaseTools.Elimina(Convert.ToInt32(xLabel.Text));
            Refresh('d');
            Vibration.Vibrate(200);
        }
    }

    /// <summary>
    /// Hides the form, returns to add mode if it was editing, and clears the fields and
    /// lastModified.
    /// </summary>
    private void Annulla_Clicked(object sender, EventArgs e)
    {
        try
        {
            Add.IsVisible = false;
            ErrLog.Text = "";
            if (mod.IsVisible == true)
            {
                mod.IsVisible = false;
                add.IsVisible = true;
                Titolo_modifica.Text = "Aggiungi impianto";
            }
            nome_ins.Text = null;
            pass_ins.Text = null;
            user_ins.Text = null;
            host_ins.Text = null;
            porta_ins.Text = null;
            logStart.IsChecked = false;
            ErrLog.Text = "";
            lastModified = null;
        }
        catch (Exception)
        {

        }
    }

    /// <summary>
    /// Both flag branches do the same thing: every call re-reads all records and rebinds
    /// Lista_domo, setting its context to null first.
    /// </summary>
    private async void Refresh(char flag)
    {
        if (flag == 'u')
        {
            var lnew = await DatabaseTools.Leggi();
            Lista_domo.BindingContext = null;
            Lista_domo.BindingContext = lnew;
        }
        else
        {
            var list = await DatabaseTools.Leggi();
            Lista_domo.BindingContext = null;
            Lista_domo.BindingContext = list;
        }
    }

    private void GetSystemLanguage()
    {
        try
        {
            var cultura = System.Globalization.CultureInfo.CurrentUICulture;
        }
        catch (Exception)
        {
        }
    }

    private async void CambioPass_Tapped(object sender, EventArgs e)
    {
        var parent = (sender as StackLayout).Parent;
        var xLabel = (Label)parent.FindByName("id");
        string link = "";

        var dom = await DatabaseTools.LeggiElemento(Convert.ToInt32(xLabel.Text));
        if (!dom.host.StartsWith("http"))
        {
            link = "http://" + dom.host;
        }
        else
        {
            link = dom.host;
        }
        await barra.ProgressTo(0.3, 300, Easing.Linear);
        if (dom.host.EndsWith("/login.html"))
            link = link.Replace("/login.html", "");
        link = link + ":" + dom.porta + "/public/CambioPasswd.html";
        if (accesso == NetworkAccess.Internet)
        {
            await barra.ProgressTo(1, 300, Easing.Linear);
            await Navigation.PushAsync(new Web(link, dom.host, true));
        }
        else
        {
            await this.DisplayAlert("Errore", "Errore nel collegamento con la domotica, controlla la tua connessione a internet", "Ok");
        }
        await barra.ProgressTo(0, 100, Easing.Linear);
    }

    /// <summary>
    /// Toggles masking of pass_ins, found in the button's parent Grid, and swaps the eye icon to
    /// match.
    /// </summary>
    private void Password_Clicked(object sender, EventArgs e)
    {
        ImageButton btn = (ImageButton)sender;
        Entry ent = (Entry)((Grid)btn.Parent).FindByName("pass_ins");
        if (ent.IsPassword)
        {
            btn.Source = "eye_closed";
            ent.IsPassword = false;
        }
        else
        {
            btn.Source = "eye";
            ent.IsPassword = true;
        }
    }

    /// <summary>
    /// Applies the same port rule as the form parsing to decide whether porta_ins is shown. Empty
    /// text shows the field. Three or more pieces with a numeric third hide it, while a non-numeric
    /// third leaves it as it was. Two pieces with no "http" in the first hide it.
    /// </summary>
    private void verificaDuePunti(object sender, EventArgs e)
    {
        Entry ent = (Entry)sender;
        if (ent.Text == null || ent.Text == "")
        {
            porta_ins.IsVisible = true;
        }
        else
        {
            var numero = ent.Text.Split(":");
            if (numero.Length > 0)
            {
                if (numero.Length > 2)
                {
                    try
                    {
                        if (int.TryParse(numero[2], out _))
                        {
                            porta_ins.IsVisible = false;
                        }
                    }
                    catch (Exception)
                    {
                        porta_ins.IsVisible = true;
                    }
                    
                }
                else
                {
                    if (host_ins.Text.Contains(":") && !numero[0].Contains("http"))
                        porta_ins.IsVisible = false;
                    else
                        porta_ins.IsVisible = true;
                }
            }
            else
            {
                porta_ins.IsVisible = true;
            }
        }
    }

    /// <summary>
    /// Lets a tap on the surrounding area toggle the start-up checkbox.
    /// </summary>
    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        if(logStart.IsChecked == true)
        {
            logStart.IsChecked = false;
        }
        else
        {
            logStart.IsChecked = true;
        }
    }
    #endregion
    #endregion
}
