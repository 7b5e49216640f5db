/*
 * Boots the game with TestGame.Boot and checks the outcome: a plain start asks only for Intro and
 * has the core bundles, game data, English and a 60 frame target in place, while booting with
 * "main/stages" quits before any scene request.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void FirstSceneLoadsTheCoreBundlesAndAsksForTheIntro()
    {
        TestGame.Boot();

        Assert.Equal(new[] { "Intro" }, Host.SceneRequests);
        Assert.All(FirstScene.CoreBundles, o => Assert.True(AssetBundleHelper._helper.IsBundleLoaded(o)));
        Assert.NotNull(GameController._controller.GameData);
        Assert.Equal(Language.English, LocalizationController._currentLocalization._language);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MissingCoreBundleQuits()
    {
        TestGame.Boot("main/stages");

        Assert.True(Host.QuitRequested);
        Assert.Empty(Host.SceneRequests);
    }
}
