using System.Collections.Concurrent;
using System.Diagnostics;

namespace BelleTec.Tests;

/// <summary>
/// The stand-in phone started as a user starts it, with a data folder of its own; lines are typed
/// into it and what it prints is read back.
/// </summary>
sealed class PhoneSession : IDisposable
{
    readonly string dataFolder = Directory.CreateTempSubdirectory("belletec-").FullName;
    BlockingCollection<string> output;
    Process phone;

    public PhoneSession() => Start();

    public string Preferences => File.ReadAllText(Path.Combine(dataFolder, "preferences.txt"));

    void Start()
    {
        var start = new ProcessStartInfo("dotnet", [Path.Combine(AppContext.BaseDirectory, "Phone.dll")])
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.Environment["BELLETEC_DATA"] = dataFolder;
        phone = Process.Start(start);
        var lines = output = new BlockingCollection<string>();
        new Thread(() =>
        {
            for (string line; (line = phone.StandardOutput.ReadLine()) != null;)
                lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
    }

    /// <summary>
    /// Types the lines, then show; returns all that the phone printed up to the end of the screen.
    /// </summary>
    public string Type(params string[] lines)
    {
        foreach (var line in lines.Append("show"))
            phone.StandardInput.WriteLine(line);
        var printed = new List<string>();
        string next;
        do
        {
            Assert.True(output.TryTake(out next, TimeSpan.FromSeconds(30)), "the phone stopped answering:\n" + string.Join("\n", printed));
            printed.Add(next);
        } while (next != "---");
        return string.Join("\n", printed);
    }

    /// <summary>
    /// Closes the app and starts it again on the same data.
    /// </summary>
    public void Restart()
    {
        phone.StandardInput.WriteLine("quit");
        phone.WaitForExit();
        Start();
    }

    /// <summary>
    /// Adds an impianto through the form, as a user fills it in.
    /// </summary>
    public string Add(string nome, string server, bool login = false, string pass = "secret", string porta = null)
    {
        var screen = Type();
        if (!screen.Contains("[nome_ins:"))
            screen = Type("tap add_icon3");
        var lines = new List<string> { "type nome_ins " + nome, "type host_ins " + server, "type user_ins admin", "type pass_ins " + pass };
        if (porta != null)
            lines.Add("type porta_ins " + porta);
        if (screen.Contains("[x]") != login)
            lines.Add("tap logStart");
        return Type([.. lines, "tap Ok"]);
    }

    public void Dispose()
    {
        phone.Kill();
        phone.WaitForExit();
        Directory.Delete(dataFolder, true);
    }
}
