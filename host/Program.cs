using System;
using UnityEngine;

// Does what the engine does with the first scene (a GameObject holding Intro and Boot), then runs
// frames. The argument is the number of frames to run (300 by default: ten seconds of game time).
public static class Program
{
    public static void Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
        GameObject boot = new GameObject("Boot");
        boot.AddComponent<Intro>();
        boot.AddComponent<Boot>();
        Player.Run(frames);
        Console.WriteLine("Ran {0} frames, {1:0.00} s of game time.", Time.frameCount, Time.time);
    }
}
