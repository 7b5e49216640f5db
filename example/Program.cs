// The start: plays the engine's part for the game's first scene and prints what came of it.
// Usage: dotnet run --project example [-- --without <core bundle>]
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string folder = Path.Combine(AppContext.BaseDirectory, "Game");
        string[] missing = args.SkipWhile(o => o != "--without").Skip(1).Take(1).ToArray();
        bool[] existed = FirstScene.SaveFiles.Select(o => File.Exists(Path.Combine(folder, o))).ToArray();

        FirstScene.Boot(folder, missing);
        Host.StepUntil(() => Host.SceneRequests.Count > 0 || Host.QuitRequested);

        if (Host.QuitRequested)
        {
            Console.WriteLine("The game quit: a core bundle did not load (" + string.Join(", ", missing) + ").");
            return 0;
        }

        // The data the game created or loaded is written back through its own save methods, so the
        // next run loads it.
        GameController.SaveGameData();
        GameController.SaveHighscores();
        GameController.SaveGameSettings();
        GameController.SaveAchievements();

        Console.WriteLine("Save files in " + folder + ":");
        for (int i = 0; i < existed.Length; i++)
        {
            Console.WriteLine("  " + FirstScene.SaveFiles[i] + (existed[i] ? ": loaded" : ": created"));
        }
        Console.WriteLine("Language: " + GameController._controller.GameSettings._language);
        Console.WriteLine("Core bundles loaded:");
        foreach (string bundle in FirstScene.CoreBundles)
        {
            Console.WriteLine("  " + bundle + ": " + (AssetBundleHelper._helper.IsBundleLoaded(bundle) ? "loaded" : "missing"));
        }
        string[] addOns = FirstScene.AddOns.Where(AssetBundleHelper._helper.IsBundleLoaded).ToArray();
        Console.WriteLine("Add-ons loaded: " + (addOns.Length > 0 ? string.Join(", ", addOns) : "none"));
        Console.WriteLine("Scene asked for: " + Host.SceneRequests[0]);
        foreach (string error in Host.Errors)
        {
            Console.WriteLine("Error: " + error);
        }
        return 0;
    }
}
