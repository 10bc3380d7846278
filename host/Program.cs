// The start: reads commands from standard input, one a line, and prints what each did.
using System;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string data = "data";
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--data") data = args[i + 1];
            var host = new GameHost(data, null, Array.IndexOf(args, "--fps") >= 0);
            Console.Write(host.Start());
            string line;
            while (!host.Quit && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                Console.Write(host.Run(line));
            }
        }
    }
}
