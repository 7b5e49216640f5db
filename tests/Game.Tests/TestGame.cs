using System;
using System.IO;
using System.Linq;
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

    /// <summary>
    /// Placeholder stage content put in front of what StageHelper holds (its add-on slots stay
    /// after it): eight stage set groups of stagesPerSet stages, each with an encore set, and a
    /// medal set of ten stages for each of the eleven regular worlds. buildStage fills each stage
    /// prefab; without it a stage is a blank object.
    /// </summary>
    public static void AddStages(int stagesPerSet = 3, Action<GameObject> buildStage = null)
    {
        World[] worlds = Enumerable.Range(0, GameController.REGULAR_WORLD_COUNT).Select(i => FirstScene.Blank(new World {
            _index = i, _name = "World " + (i + 1), _color = Color.white, _externalDecoIndices = new int[0]
        })).ToArray();
        Func<string, int, Stage> stage = (name, world) => FirstScene.Blank(new Stage {
            _name = name, _stagePrefab = Host.Asset(name, buildStage), _falloutHeight = -10f, _goldTime = 30f, _platinumTime = 20f
        });
        Func<int, bool, StageSet> set = (index, encore) => FirstScene.Blank(new StageSet {
            _index = index, _starWorth = index + 1,
            _difficulty = new Difficulty { _name = "Difficulty " + index, _abbreviation = "D" + index, _color = Color.white },
            _stages = Enumerable.Range(0, stagesPerSet).Select(j => new StageWorldPair {
                _stage = stage((encore ? "Encore " : "Stage ") + index + "-" + (j + 1), j % worlds.Length), _world = worlds[j % worlds.Length]
            }).ToArray()
        });
        StageSetGroup[] groups = Enumerable.Range(0, 8).Select(i => new StageSetGroup {
            _index = i, _stageSet = set(i, false), _encoreSet = set(i, true), _allowedDeaths = 3
        }).ToArray();
        MedalSet[] medalSets = worlds.Select(world => new MedalSet {
            _index = world._index, _world = world,
            _stages = Enumerable.Range(0, GameController.STAGES_PER_WORLD).Select(j => stage("Stage W" + (world._index + 1) + "-" + (j + 1), world._index)).ToArray()
        }).ToArray();

        StageHelper._helper._stageSetGroups = groups.Concat(StageHelper._helper._stageSetGroups).ToArray();
        StageHelper._helper._medalSets = medalSets.Concat(StageHelper._helper._medalSets).ToArray();
    }
}
