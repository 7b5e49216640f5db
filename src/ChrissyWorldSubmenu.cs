/*
 * Adds a world submenu's entries from downloadable bundles before the shared WorldSubmenu setup
 * runs. It sets _worldOffset from how many of the three numbered pack bundles are loaded. If the
 * sunflower bundle is loaded, it appends four more world options, and it removes the submenu when
 * no options remain.
 */
using System;
using UnityEngine;

public class ChrissyWorldSubmenu : WorldSubmenu
{
	public override void Initialize()
	{
		_worldOffset = 14;
		// The offset starts at 14 and drops by one for each missing pack: with only pack2 missing
		// it becomes 13, and with none loaded it becomes 11.
		for (int i = 0; i < 3; i++)
		{
			string path = "dlc/pack" + (i + 1).ToString();
			if (!AssetBundleHelper._helper.IsBundleLoaded(path))
			{
				_worldOffset--;
			}
		}
		string sunflowerPath = "dlc/sunflower";
		if (AssetBundleHelper._helper.IsBundleLoaded(sunflowerPath))
		{
			MainMenuOption[] toAdd = new MainMenuOption[]
			{
				AssetBundleHelper._helper.LoadAsset<MainMenuOption>(sunflowerPath, "Assets/_DLC/_Data/Main Menu/Worlds/W15.asset"),
				AssetBundleHelper._helper.LoadAsset<MainMenuOption>(sunflowerPath, "Assets/_DLC/_Data/Main Menu/Worlds/W16.asset"),
				AssetBundleHelper._helper.LoadAsset<MainMenuOption>(sunflowerPath, "Assets/_DLC/_Data/Main Menu/Worlds/W17.asset"),
				AssetBundleHelper._helper.LoadAsset<MainMenuOption>(sunflowerPath, "Assets/_DLC/_Data/Main Menu/Worlds/W18.asset")
			};
			_options = _options.AppendArray(toAdd);
		}
		// An empty menu is destroyed instead of initialized, so base.Initialize never runs without
		// options.
		if (_options.Length == 0)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			base.Initialize();
		}
	}
}
