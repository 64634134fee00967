using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scenes.LoadData();
        Scenes.RegisterAll();

        string line;
        // Ends at end of input, on a quit request, or when a command returns false.
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (!Commands.Run(line))
            {
                break;
            }
        }
        if (Application.QuitRequested)
        {
            Console.WriteLine("the game asked to quit");
        }
    }
}
