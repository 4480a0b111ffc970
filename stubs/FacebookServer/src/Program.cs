// Stands in for the Facebook REST API: starts the stand-in server (FacebookServer.cs) from the command line.
// FacebookServer.exe [--port N] [--data file.xml]: port 0 or none picks a free port; the data file
// defaults to data.xml beside the exe. Prints the base URL, then serves until killed.
using System;
using System.IO;
using System.Threading;

namespace FacebookStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port = 0;
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                    port = int.Parse(args[i + 1]);
                else if (args[i] == "--data")
                    data = args[i + 1];
                else
                {
                    Console.Error.WriteLine("usage: FacebookServer.exe [--port N] [--data file.xml]");
                    return 2;
                }
            }

            FacebookServer server = new FacebookServer(Path.GetFullPath(data), port);
            server.Start();
            Console.WriteLine(server.BaseUrl);
            Console.Out.Flush();
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
