// Stand-in for an impianto's web server: answers the plant test, the login and the app's pages,
// on 127.0.0.1 and the port given. Usage: DomoticaServer PORT USER PASSWORD [offline]
using System.Net;
using System.Net.Sockets;
using DomoticaServer;

if (args.Length < 3)
{
    Console.WriteLine("usage: DomoticaServer PORT USER PASSWORD [offline]");
    return 1;
}
var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
listener.Start();
Console.WriteLine($"impianto on 127.0.0.1:{args[0]}, user {args[1]}" + (args.Length > 3 ? ", offline" : ""));
await Impianto.Serve(listener, args[1], args[2], args.Length > 3 && args[3] == "offline");
return 0;
