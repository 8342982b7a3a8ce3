using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: builds the scene, runs its first frame, then plays the typed commands of README.md
/// from the file named as the argument, or else from standard input, one a line.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        var runner = new Runner();
        Scene.Build();
        runner.Frame();
        string line;
        while (!runner.Ended && (line = input.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                runner.Execute(line);
            }
            catch (Exception e)
            {
                Exception inner = e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.WriteLine("error: " + inner.GetType().Name + ": " + inner.Message);
                Console.WriteLine(inner.StackTrace);
            }
        }
        return 0;
    }
}
