/*
 * Starts the game: builds the scene, then plays it from commands typed one a line on standard
 * input, printing what the screen shows after each. `exit` or the end of input quits.
 */
using System;
using TORVEVIK.UnityToolkit;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Console.WriteLine("Saved data: " + PersitantDataUtils.GetFullPersitantPath("SavedData.json"));
        Console.WriteLine(GameScene.Usage);
        GameScene scene = GameScene.Build();
        scene.Frames(1);
        Console.WriteLine(scene.Describe());

        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "exit")
        {
            Console.WriteLine(scene.Run(line));
        }
        StandIn.SendApplicationQuit();
    }
}
