// The start: dotnet run --project example -- SCRIPT
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- SCRIPT");
            // Exit code 2 when there is not exactly one script path. A script with unreadable
            // lines still ends with 0.
            return 2;
        }
        new Host { Print = Console.WriteLine }.Run(File.ReadAllLines(args[0]));
        return 0;
    }
}
