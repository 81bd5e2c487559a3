/*
 * These tests drive the app's main page through PhoneSession the way a user taps, and check the
 * printed screen, the push requests and the saved preferences. They cover the push topics and
 * token request at start, and the first-start form filled in for Mia Casa. They also cover a
 * host:port split into host and porta, the refusal of incomplete forms, editing, and deleting
 * after a Si/No question. The last test covers the form's eye, Annulla, add and expand controls.
 */
namespace BelleTec.Tests;

/// <summary>
/// The main screen's jobs, through the stand-in phone as a user taps.
/// </summary>
public class MainScreenTests
{
    [Fact]
    public void StartSubscribesThePushTopicsAndAsksForTheNewToken()
    {
        using var phone = new PhoneSession();
        // No taps are typed, so the assertions only see what the app did by itself at start.
        var screen = phone.Type();
        // The three topic requests must come next to each other and in this order.
        Assert.Contains("[push] subscribe all\n[push] unsubscribe test\n[push] subscribe android", screen);
        Assert.Contains("[push] token", screen);
        Assert.Contains("--- MainPage", screen);
    }

    [Fact]
    public void FirstStartOpensTheFormForMiaCasaWithAutomaticLogin()
    {
        using var phone = new PhoneSession();
        var screen = phone.Type();
        // On a first start the form is already open, with Mia Casa as nome and automatic login
        // ticked.
        Assert.Contains("[nome_ins: Mia Casa]", screen);
        Assert.Contains("[x]\nLogin automatico", screen);
    }

    [Fact]
    public void AddSplitsHostAndPortKeepsTheLoginAndListsItAfterARestart()
    {
        using var phone = new PhoneSession();
        // After host:port is typed into host_ins, this form shows no porta_ins field.
        Assert.DoesNotContain("[porta_ins:", phone.Type("type host_ins 127.0.0.1:8080"));
        var screen = phone.Add("Mia Casa", "127.0.0.1:8080", login: true);
        Assert.Contains("-- riga 1\n<Expand: expand_white.png>\nMia Casa", screen);
        Assert.DoesNotContain("[nome_ins:", screen);
        // The ticked login leaves exactly impLogon=1 in the preferences file.
        Assert.Equal("impLogon=1", phone.Preferences.Trim());
        phone.Add("Mare", "http://127.0.0.1", porta: "8081");
        Assert.Contains("[host_ins: http://127.0.0.1] (Server)\n[porta_ins: 8081] (Porta)", phone.Type("tap Expand 2", "tap Modifica 2"));

        // The row is still listed after a restart, so it was stored and not only shown.
        phone.Restart();
        Assert.Contains("-- riga 1\n<Expand: expand_white.png>\nMia Casa", phone.Type());
    }

    [Fact]
    public void AnEmptyFieldAsksToFillThemAll()
    {
        using var phone = new PhoneSession();
        // With nome filled in, host and password typed and user left empty, Ok shows Compila tutti
        // i campi and adds no row.
        var screen = phone.Type("type host_ins 127.0.0.1:8080", "type pass_ins secret", "tap Ok");
        Assert.Contains("Compila tutti i campi", screen);
        Assert.DoesNotContain("-- riga 1", screen);
        screen = phone.Type("type host_ins http://127.0.0.1:8080/", "type user_ins admin", "tap Ok");
        Assert.Contains("Compila tutti i campi", screen);
        Assert.DoesNotContain("-- riga 1", screen);
    }

    [Fact]
    public void EditFillsTheFormAndConfirmSavesItAndTheLogin()
    {
        using var phone = new PhoneSession();
        phone.Add("Casa", "http://127.0.0.1:8080");
        var form = phone.Type("tap Expand 1", "tap Modifica 1");
        Assert.Contains("Modifica impianto\n[nome_ins: Casa] (Nome)\n[host_ins: http://127.0.0.1] (Server)\n[porta_ins: 8080] (Porta)\n[user_ins: admin] (Utente)", form);
        Assert.Contains("[ ]\nLogin automatico", form);

        // Tapping the Login automatico label ticks the box through a tap recognizer on it or an
        // ancestor. Conferma then saves the new name and the login.
        var screen = phone.Type("type nome_ins Casa Mare", "tap Login automatico", "tap Conferma");
        Assert.Contains("-- riga 1\n<Expand: expand_white.png>\nCasa Mare", screen);
        Assert.DoesNotContain("[nome_ins:", screen);
        Assert.Equal("impLogon=1", phone.Preferences.Trim());
        Assert.Contains("[host_ins: http://127.0.0.1] (Server)\n[porta_ins: 8080] (Porta)", phone.Type("tap Expand 1", "tap Modifica 1"));
    }

    [Fact]
    public void DeleteAsksThenUnsubscribesClearsTheLoginAndVibrates()
    {
        using var phone = new PhoneSession();
        phone.Add("Casa", "127.0.0.1:8080", login: true);
        // Answering No to the Si/No alert keeps the row.
        var asked = phone.Type("tap Expand 1", "tap Elimina 1", "No");
        Assert.Contains("[alert] Eliminazione impianto: Sei sicuro/a di voler rimovuere questo impianto? [Si/No]", asked);
        Assert.Contains("-- riga 1", asked);

        var screen = phone.Type("tap Elimina 1", "Si");
        Assert.Contains("[push] unsubscribe 127.0.0.1.8080", screen);
        Assert.Contains("[vibrazione] 200 ms", screen);
        Assert.DoesNotContain("-- riga 1", screen);
        Assert.Equal("impLogon=-1", phone.Preferences.Trim());
        // An https address gives the same topic as the plain host:port, so the scheme is not part
        // of it.
        phone.Add("Sicura", "https://127.0.0.1:8080");
        Assert.Contains("[push] unsubscribe 127.0.0.1.8080", phone.Type("tap Expand 1", "tap Elimina 1", "Si"));
    }

    [Fact]
    public void FormHelpersShowHideClearAndTick()
    {
        using var phone = new PhoneSession();
        // A password field prints one '*' for each character until eye shows the text.
        Assert.Contains("[pass_ins: ******]", phone.Type("type pass_ins secret"));
        Assert.Contains("[pass_ins: secret]", phone.Type("tap eye"));
        // The first-start form has the box ticked, so this tap unticks it.
        Assert.Contains("[ ]\nLogin automatico", phone.Type("tap Login automatico"));

        var closed = phone.Type("type host_ins 127.0.0.1:8080", "tap Annulla");
        Assert.DoesNotContain("[nome_ins:", closed);
        // After Annulla, add_icon3 opens an empty form, and tapping it again closes the form.
        var reopened = phone.Type("tap add_icon3");
        Assert.Contains("[nome_ins: ] (Nome)\n[host_ins: ] (Server)\n[porta_ins: ] (Porta)", reopened);
        Assert.DoesNotContain("[nome_ins:", phone.Type("tap add_icon3"));

        phone.Add("Casa", "127.0.0.1:8080");
        // Expand opens row 1's menu, and a second tap closes it.
        Assert.Contains("Modifica\nElimina\nCambia Password", phone.Type("tap Expand 1"));
        Assert.DoesNotContain("Modifica", phone.Type("tap Expand 1"));
    }
}
