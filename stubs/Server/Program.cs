// Stands in for the app's backend API server: `dotnet run --project stubs/Server -- PORT` serves the API on
// http://127.0.0.1:PORT/prism/api/v1.0/ until Enter is pressed or the process is stopped.
using System;
using System.Threading;

namespace Dorladex.Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 0;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: Dorladex.Server [PORT]");
                return 2;
            }

            using (var server = ApiServer.Start(port))
            {
                server.Log = Console.WriteLine;
                Console.WriteLine("Listening on " + server.BaseUrl);
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
                // With a console attached, Enter stops the server; with no input (a background run), only a signal does.
                new Thread(() => { if (Console.ReadLine() != null) stop.Set(); }) { IsBackground = true }.Start();
                stop.Wait();
            }
            return 0;
        }
    }
}
