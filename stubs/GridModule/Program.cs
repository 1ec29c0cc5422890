// Stand-in for the grid module device, run from the command line:
//   mono GridModule.exe [address (default 127.0.0.1)] [password]
using System;
using System.Threading;

namespace GridModule
{
    static class Program
    {
        static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "127.0.0.1";
            new Device().Start(address, args.Length > 1 ? args[1] : null);
            Console.WriteLine("GridModule stand-in listening on " + address + ":7259");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
