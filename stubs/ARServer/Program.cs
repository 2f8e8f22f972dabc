// Stand-in for the AR configuration server that NetServer talks to: `ARServer PORT FOLDER` serves FOLDER
// on http://127.0.0.1:PORT/ until Enter is pressed (with no input: until stopped) (see ConfigServer for what it answers).
using System;

namespace ARServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length != 2 || !int.TryParse(args[0], out port) || port < 0)
            {
                Console.Error.WriteLine("usage: ARServer PORT FOLDER");
                return 2;
            }
            using (var server = new ConfigServer(port, args[1]))
            {
                Console.WriteLine("AR configuration server stand-in on " + server.Address + " serving " + server.Folder);
                if (Console.ReadLine() == null) System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
            return 0;
        }
    }
}
