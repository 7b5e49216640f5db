/*
 * Appends one world option for each loaded pack bundle, checking pack1, pack2 and pack3 in that
 * order, then runs the shared WorldSubmenu setup. With pack1 and pack3 loaded, the options gain
 * W12 then W14, and _worldOffset stays 0. Unlike the other world submenu, this one always calls
 * base.Initialize, even when no option was added.
 */
using UnityEngine;

public class CocoWorldSubmenu : WorldSubmenu
{
	public override void Initialize()
	{
		_worldOffset = 0;
		string pack1Path = "dlc/pack1";
		if (AssetBundleHelper._helper.IsBundleLoaded(pack1Path))
		{
			MainMenuOption worldOption = AssetBundleHelper._helper.LoadAsset<MainMenuOption>(pack1Path, "Assets/_DLC/_Data/Main Menu/Worlds/W12.asset");
			_options = _options.Append(worldOption);
		}
		string pack2Path = "dlc/pack2";
		if (AssetBundleHelper._helper.IsBundleLoaded(pack2Path))
		{
			MainMenuOption worldOption = AssetBundleHelper._helper.LoadAsset<MainMenuOption>(pack2Path, "Assets/_DLC/_Data/Main Menu/Worlds/W13.asset");
			_options = _options.Append(worldOption);
		}
		string pack3Path = "dlc/pack3";
		if (AssetBundleHelper._helper.IsBundleLoaded(pack3Path))
		{
			MainMenuOption worldOption = AssetBundleHelper._helper.LoadAsset<MainMenuOption>(pack3Path, "Assets/_DLC/_Data/Main Menu/Worlds/W14.asset");
			_options = _options.Append(worldOption);
		}
		base.Initialize();
	}
}
