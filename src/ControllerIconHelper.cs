/*
 * Holds the keyboard, Xbox and PlayStation icon assets in a persistent instance reached through
 * _helper.
 */
using UnityEngine;

public class ControllerIconHelper : MonoBehaviour
{
    public static ControllerIconHelper _helper;
    public KeyboardIcons KeyboardIcons { get; private set; }
    public ButtonIcons XboxIcons { get; private set; }
    public ButtonIcons PsIcons { get; private set; }
    
    private void Awake()
    {
        _helper = this;
        DontDestroyOnLoad(this);
    }

    public void Setup()
    {
        // Setup needs the three ui bundles already loaded in AssetBundleHelper; otherwise these
        // properties end up null.
        KeyboardIcons = AssetBundleHelper._helper.LoadAsset<KeyboardIcons>("ui/keyboard_icons", "Keyboard Icons.asset");
        XboxIcons = AssetBundleHelper._helper.LoadAsset<ButtonIcons>("ui/xbox_icons", "Xbox Icons.asset");
        PsIcons = AssetBundleHelper._helper.LoadAsset<ButtonIcons>("ui/ps_icons", "Ps Icons.asset");
    }
}
