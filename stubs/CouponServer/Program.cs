// Stands in for the remote coupon servers: command-line start of the loopback coupon server (see Server.cs).
// dotnet run --project stubs/CouponServer -- --port 8470 [--data file] [--state folder]
using System;
using System.Threading;

namespace CouponServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8470;
            string dataFile = null, stateFolder = null;
            for (int i = 0; i < args.Length; i += 2)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                if (args[i] == "--port" && value != null) port = int.Parse(value);
                else if (args[i] == "--data" && value != null) dataFile = value;
                else if (args[i] == "--state" && value != null) stateFolder = value;
                else
                {
                    Console.Error.WriteLine("usage: CouponServer [--port 8470] [--data coupons.json] [--state folder]");
                    return 2;
                }
            }
            var server = new Server();
            server.Start(port, dataFile, stateFolder);
            Console.WriteLine("CouponServer listening on http://127.0.0.1:" + server.Port + "/");
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.Wait();
            server.Stop();
            return 0;
        }
    }
}
