// Starts the ETS Inside server stand-in (see StandInServer) until Ctrl-C or the end of standard input.
using System.Net;
using EtsInsideServer;

var projectName = "ETS Inside";
var version = "1.0";
var address = IPAddress.Loopback;
var port = 8081;
for (var i = 0; i + 1 < args.Length; i += 2)
{
    switch (args[i])
    {
        case "--project": projectName = args[i + 1]; break;
        case "--version": version = args[i + 1]; break;
        case "--address": address = IPAddress.Parse(args[i + 1]); break;
        case "--port": port = int.Parse(args[i + 1]); break;
        default: Console.Error.WriteLine($"unknown option {args[i]}"); return 2;
    }
}

using (new StandInServer(projectName, version, address, port, Console.Out))
{
    Console.WriteLine($"ETS Inside stand-in '{projectName}' at http://{address}:{port}/, discovery joined on {address}");
    var stop = new TaskCompletionSource();
    Console.CancelKeyPress += (sender, e) =>
    {
        e.Cancel = true;
        stop.TrySetResult();
    };
    _ = Task.Run(() =>
    {
        while (Console.In.ReadLine() != null)
        {
        }
        stop.TrySetResult();
    });
    await stop.Task;
}
Console.WriteLine("stopped");
return 0;
