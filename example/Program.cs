using System;
using UnityEngine;

/// <summary>
/// The start: registers the scenes, loads "Menu" and runs the commands read from standard input.
/// Debug lines reach the console through the engine.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        EngineHost.LoadScene("Menu");
        for (int i = 0; i < 5; i++)
            EngineHost.Frame();
        var commands = new Commands(Console.Out);
        string line;
        while (!commands.Quitted && (line = Console.ReadLine()) != null)
            commands.Execute(line);
        if (!commands.Quitted)
            EngineHost.Quit();
    }
}
