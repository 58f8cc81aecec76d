// Starts in MainMenu and reads commands, one a line, from standard input or the file named as the argument.
using System;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        var host = Host.Start();
        string line;
        while ((line = input.ReadLine()) != null && host.Run(line)) { }
    }
}
