using UnityEngine;

public class CocoWorldSubmenu : WorldSubmenu
{
	public override void Initialize()
	{
		// The worlds are added in pack order, so their place in the list depends on which packs
		// are loaded.
		_worldOffset = 0;
		string path = "dlc/pack1";
		if (AssetBundleHelper._helper.IsBundleLoaded(path))
		{
			MainMenuOption mainMenuOption = AssetBundleHelper._helper.LoadAsset<MainMenuOption>(path, "Assets/_DLC/_Data/Main Menu/Worlds/W12.asset");
			_options = _options.Append(mainMenuOption);
		}
		string path2 = "dlc/pack2";
		if (AssetBundleHelper._helper.IsBundleLoaded(path2))
		{
			MainMenuOption mainMenuOption2 = AssetBundleHelper._helper.LoadAsset<MainMenuOption>(path2, "Assets/_DLC/_Data/Main Menu/Worlds/W13.asset");
			_options = _options.Append(mainMenuOption2);
		}
		string path3 = "dlc/pack3";
		if (AssetBundleHelper._helper.IsBundleLoaded(path3))
		{
			MainMenuOption mainMenuOption3 = AssetBundleHelper._helper.LoadAsset<MainMenuOption>(path3, "Assets/_DLC/_Data/Main Menu/Worlds/W14.asset");
			_options = _options.Append(mainMenuOption3);
		}
		// Unlike the other world submenu, this one is always initialized, even with no options.
		base.Initialize();
	}
}
