/*
 * Loads the asset bundles at startup and then builds the core helpers from them. The coroutine
 * requests every core bundle plus the optional content packs, waits until nothing is still
 * loading, and quits if any core bundle is missing. It then instantiates the stage, skins and
 * localization prefabs and applies the saved language. It reads GameController._controller's
 * settings, so the game controller must already be set up when this runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class Init : MonoBehaviour {

	private void Awake() {
		DontDestroyOnLoad(this);
	}

	public System.Collections.IEnumerator LoadAssets() {
		// Favours loading speed over frame smoothness while the bundles stream in.
		Application.backgroundLoadingPriority = ThreadPriority.High; // fast

		List<string> coreBundles = new List<string>(){
			"main/skins",
			"main/stages",
			"main/localization",
			"worlds/alpine",
			"worlds/canyon",
			"worlds/swamp",
			"worlds/volcano",
			"worlds/savanna",
			"worlds/city",
			"worlds/sky",
			"worlds/antarctic",
			"worlds/bay",
			"worlds/moon",
			"worlds/void"
		};
		coreBundles.Add("ui/keyboard_icons");
		coreBundles.Add("ui/xbox_icons");
		coreBundles.Add("ui/ps_icons");
		foreach (string bundleName in coreBundles) {
			AssetBundleHelper._helper.LoadBundle(bundleName, false);
		}

		string[] dependencies1 = {"dlc/worlds/facility", "dlc/worlds/beach"};
		// Each pack names the world bundles it depends on; beach is named by three packs.
		AssetBundleHelper._helper.TryLoadDLC("dlc/pack1", dependencies1);
		string[] dependencies2 = {"dlc/worlds/underwater", "dlc/worlds/beach"};
		AssetBundleHelper._helper.TryLoadDLC("dlc/pack2", dependencies2);
		string[] dependencies3 = {"dlc/worlds/shrine", "dlc/worlds/beach"};
		AssetBundleHelper._helper.TryLoadDLC("dlc/pack3", dependencies3);
		string[] dependencies4 = {"dlc/worlds/picnic", "dlc/worlds/psychedelic"};
		AssetBundleHelper._helper.TryLoadDLC("dlc/sunflower", dependencies4);

		// Waits one frame at a time until the helper reports no bundle in progress.
		while (AssetBundleHelper._helper.GetLoadingBundles().Count > 0) {
			yield return null;
		}


		// Only core bundles are checked here. A content pack that failed to load does not stop the
		// game, but a missing core bundle quits the application.
		foreach (string bundleName in coreBundles) {
			if (!AssetBundleHelper._helper.IsBundleLoaded(bundleName)) {
				Application.Quit();
				yield break;
			}
		}


		// Instantiate default prefabs after all bundles are loaded
        AssetBundleRequest stageHelperRequest = AssetBundleHelper._helper.GetBundle("main/stages").LoadAssetAsync("Assets/_Objects/Core/Stage Helper.prefab");
        yield return stageHelperRequest;
        Instantiate(stageHelperRequest.asset);

		AssetBundleRequest skinsHelperRequest = AssetBundleHelper._helper.GetBundle("main/skins").LoadAssetAsync("Assets/_Objects/Core/Skins Helper.prefab");
		yield return skinsHelperRequest;
        Instantiate(skinsHelperRequest.asset);

		AssetBundleRequest localizationRequest = AssetBundleHelper._helper.GetBundle("main/localization").LoadAssetAsync("Assets/_Objects/Core/Localization Controller.prefab");
		yield return localizationRequest;
        Instantiate(localizationRequest.asset);


        GameController._controller.AlpineAssets = AssetBundleHelper._helper.LoadAsset<WorldAssets>("worlds/alpine", "Assets/_Data/Worlds/Alpine Assets.asset");
        GameController._controller.MoonAssets = AssetBundleHelper._helper.LoadAsset<WorldAssets>("worlds/moon", "Assets/_Data/Worlds/Moon Assets.asset");

        // Runs after the localization prefab is instantiated above, and the loading text is set
        // only once a language has been chosen.
        LocalizationController._controller.SetLocalization(GameController._controller.GameSettings._language);
        FadeController._controller.SetLoadingText();
        ControllerIconHelper._helper.Setup();

		yield return new WaitForLagSpike();
    }
}
