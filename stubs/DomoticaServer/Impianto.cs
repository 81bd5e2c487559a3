// Stand-in for an impianto's web server (see Program.cs): one HTTP answer for each connection.
using System.Net.Sockets;
using System.Text;
using System.Web;

namespace DomoticaServer;

public static class Impianto
{
    /// <summary>
    /// Answers each connection of the listener until it is stopped.
    /// </summary>
    public static async Task Serve(TcpListener listener, string user, string password, bool offline)
    {
        while (true)
        {
            var client = await listener.AcceptTcpClientAsync();
            _ = Task.Run(async () =>
            {
                using (client)
                {
                    var stream = client.GetStream();
                    var request = new StringBuilder();
                    var buffer = new byte[1024];
                    int read;
                    // Only the text up to the blank line after the headers is read, so a request
                    // body is never read and the HTTP method is not checked.
                    while (!request.ToString().Contains("\r\n\r\n") && (read = await stream.ReadAsync(buffer)) > 0)
                        request.Append(Encoding.ASCII.GetString(buffer, 0, read));
                    var target = request.ToString().Split(' ').ElementAtOrDefault(1) ?? "/";
                    Console.WriteLine("GET " + target);
                    // Status line, headers and body go in one write: the app reads one receive.
                    await stream.WriteAsync(Encoding.ASCII.GetBytes(Answer(target, user, password, offline)));
                }
            });
        }
    }

    static string Answer(string target, string user, string password, bool offline)
    {
        var path = target.Split('?')[0];
        var query = target.Contains('?') ? target[(target.IndexOf('?') + 1)..] : "";
        var fields = HttpUtility.ParseQueryString(query);
        return path switch
        {
            "/read.php" when query == "TST" => Reply("200 OK", offline ? "CAL error: impianto offline" : "CAL OK"),
            "/login.php" when fields["id"] == user && fields["pass"] == password => Reply("302 Found", "", "Location: /login.html\r\n"),
            "/login.php" => Reply("403 Forbidden", "Credenziali errate"),
            "/login.html" or "/public/home.html" or "/public/CambioPasswd.html" => Reply("200 OK", $"<html><body>{path}</body></html>"),
            _ => Reply("404 Not Found", "Non trovato"),
        };
    }

    static string Reply(string status, string body, string headers = "") =>
        $"HTTP/1.1 {status}\r\n{headers}Content-Type: text/html\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n{body}";
}
