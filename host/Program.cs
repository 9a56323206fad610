// Stands in for the Unity player: loads the main scene, then runs frames and the UI events read from standard input.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Builds the scene, then a background thread queues lines from standard input while this
    /// thread runs a loop paced to 60 frames a second. All queued lines run before each frame, so
    /// scene code stays on this thread.
    /// </summary>
    public static int Main(string[] args)
    {
        SceneBuilder.Load();
        var lignes = new BlockingCollection<string>();
        var lecteur = new Thread(() =>
        {
            string ligne;
            while ((ligne = Console.ReadLine()) != null) lignes.Add(ligne);
            // At end of input, CompleteAdding lets IsCompleted turn true once the queue drains,
            // which ends the loop.
            lignes.CompleteAdding();
        });
        // A background thread, so a ReadLine still blocked does not keep the process alive.
        lecteur.IsBackground = true;
        lecteur.Start();
        var chrono = Stopwatch.StartNew();
        long frames = 0;
        while (!lignes.IsCompleted)
        {
            while (lignes.TryTake(out string ligne)) Commands.Execute(ligne, Console.Out);
            Frame();
            frames++;
            // Wait time is the target moment of frame n minus the elapsed time. After 60 frames at
            // 900 ms it sleeps 100 ms. When more than 100 ms behind, the frame count is reset to
            // the elapsed time so the loop does not rush to catch up.
            long attente = frames * 1000 / 60 - chrono.ElapsedMilliseconds;
            if (attente < -100) frames = chrono.ElapsedMilliseconds * 60 / 1000;
            else if (attente > 0) Thread.Sleep((int)attente);
        }
        // After input ends, Engine.RunUntilIdle is called before exiting with 0.
        Engine.RunUntilIdle();
        return 0;
    }

    static void Frame()
    {
        try
        {
            Engine.Step();
        }
        catch (Exception e)
        {
            // Unlike Commands, this prints only the type and message, with no unwrapping and no
            // stack location.
            Console.Out.WriteLine("error: frame: " + e.GetType().Name + ": " + e.Message);
        }
    }
}
