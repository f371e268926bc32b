// The start: plays the engine's part of loading scenes and takes the player's commands from standard input.
using System;

static class Program
{
    static void Main(string[] args)
    {
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null && Host.Execute(line, Console.Out)) { }
    }
}
