// The start of the game here: does Unity's part (scenes, frames, input) and reads one command a line.
using System;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static void Main()
        {
            Scenes.Register();
            // A fixed seed gives the same random numbers on every run, so the same command lines
            // give the same output.
            UnityEngine.Random.InitState(1);
            Engine.LoadScene("Level1");
            var commands = new Commands();
            commands.Step();
            Console.WriteLine(commands.Screen());
            string line;
            while (!commands.Quit && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are skipped without an echo or a screen.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine();
                Console.WriteLine("> " + line);
                string message = commands.Run(line);
                if (message.Length > 0) Console.WriteLine(message);
                // No screen is printed after the command that sets Quit.
                if (!commands.Quit) Console.WriteLine(commands.Screen());
            }
        }
    }
}
