using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one world per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Shared set-up: boots the game through its first scene, as the example does, in a fresh folder.
/// </summary>
public static class TestGame
{
    public static string Boot(params string[] missing)
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
        FirstScene.Boot(folder, missing);
        Host.StepUntil(() => Host.SceneRequests.Count > 0 || Host.QuitRequested);
        return folder;
    }
}
