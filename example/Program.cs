// The start: plays the game from commands typed one a line, printing the state after each.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Game.Start(args.Contains("taps"));
        Console.WriteLine(Game.State());
        string line;
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line.Trim());
            Game.Run(line.Trim());
            Console.WriteLine(Game.State());
        }
    }
}
