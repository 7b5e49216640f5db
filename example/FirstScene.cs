// The game's first scene as the engine would load it, with blank placeholder bundles in place of the built asset bundles; used by the example and by the tests that boot the game.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Boot is the only public entry; it registers bundles and the scene, and Build runs later, when
/// the host loads that scene.
/// </summary>
public static class FirstScene
{
    /// <summary>
    /// Boot uses this one constant for both RegisterScene and LoadFirstScene, so the registered and
    /// requested scene names always match.
    /// </summary>
    public const string Name = "First Scene";

    /// <summary>
    /// The bundles that Init.LoadAssets reads, without which the game quits.
    /// </summary>
    public static readonly string[] CoreBundles = {
        "main/skins", "main/stages", "main/localization",
        "worlds/alpine", "worlds/canyon", "worlds/swamp", "worlds/volcano", "worlds/savanna", "worlds/city",
        "worlds/sky", "worlds/antarctic", "worlds/bay", "worlds/moon", "worlds/void",
        "ui/keyboard_icons", "ui/xbox_icons", "ui/ps_icons"
    };

    /// <summary>
    /// Boot registers none of these; Program only asks the bundle helper which of them count as
    /// loaded.
    /// </summary>
    public static readonly string[] AddOns = { "dlc/pack1", "dlc/pack2", "dlc/pack3", "dlc/sunflower" };

    /// <summary>
    /// The order matters: Build maps indices 0 to 3 to the game data, highscore, settings and
    /// achievements paths, and Program prints its existed flags in this same order.
    /// </summary>
    public static readonly string[] SaveFiles = { "GameData.sav", "Highscores.sav", "Settings.json", "Achievements.json" };

    /// <summary>
    /// Starts the engine stand-in afresh with its paths in folder, serves every core bundle but the
    /// ones named in missing, and loads the first scene.
    /// </summary>
    public static void Boot(string folder, params string[] missing)
    {
        // Both resets come before anything is registered, so the registrations below are not
        // cleared by them.
        Host.Reset();
        Steamworks.SteamHost.Reset();
        // CreateDirectory does nothing if the folder already exists, so a later run reuses the
        // earlier save files.
        Directory.CreateDirectory(folder);
        // Data and persistent paths are the same folder, so the save files land beside the
        // StreamingAssets folder.
        Host.DataPath = folder;
        Host.PersistentDataPath = folder;
        Host.StreamingAssetsPath = Path.Combine(folder, "StreamingAssets");

        foreach (string bundle in CoreBundles)
        {
            // A name in missing that is not a core bundle has no effect, and an empty missing
            // serves all 17; Boot(folder, "main/skins") registers the other 16.
            if (Array.IndexOf(missing, bundle) < 0)
            {
                // The key is the full path, for example folder/StreamingAssets/main/skins;
                // Path.Combine keeps the forward slash inside the name.
                Host.RegisterBundle(Path.Combine(Host.StreamingAssetsPath, bundle), CreateBundle(bundle));
            }
        }

        // The lambda captures folder, so Build runs with the same paths when the host loads the
        // scene, not at this point.
        Host.RegisterScene(Name, () => Build(folder));
        Host.LoadFirstScene(Name);
    }

    /// <summary>
    /// The scene's objects, each set up before it wakes: the game controller with its important
    /// objects, Init and the logo.
    /// </summary>
    private static void Build(string folder)
    {
        GameObject gameObject = new GameObject("Game Controller");
        gameObject.SetActive(false);
        GameController gameController = gameObject.AddComponent<GameController>();
        gameController._gameDataPath = Path.Combine(folder, SaveFiles[0]);
        gameController._highscoreDataPath = Path.Combine(folder, SaveFiles[1]);
        gameController._gameSettingsPath = Path.Combine(folder, SaveFiles[2]);
        gameController._achievementsPath = Path.Combine(folder, SaveFiles[3]);
        gameController._combinedPpProfile = new PostProcessingProfile();
        gameController._stagePpProfile = new PostProcessingProfile();
        gameController._p1Mat = new Material();
        gameController._p2Mat = new Material();
        // Each entry is built through Prefab, so each holds one component of its type plus
        // whatever its setup adds.
        gameController._importantObjects = new[] {
            Prefab<ScreenResolutionChangeDetector>("Screen Resolution Change Detector"),
            Prefab<SteamManager>("Steam Manager"),
            Prefab<InputController>("Input Controller"),
            FadeControllerPrefab(),
            Prefab<MusicController>("Music Controller", o => o.gameObject.AddComponent<AudioSource>().loop = true),
            Prefab<AssetBundleHelper>("Asset Bundle Helper"),
            Prefab<AchievementController>("Achievement Controller"),
            Prefab<AchievementHelper>("Achievement Helper", o => o._achievements = new AchievementData[0]),
            Prefab<LeaderboardsController>("Leaderboards Controller"),
            Prefab<ControllerIconHelper>("Controller Icon Helper")
        };
        gameObject.SetActive(true);

        // Init is active as soon as it exists; the logo below gets a reference to it through
        // _init.
        GameObject initObject = new GameObject("Init");
        Init init = initObject.AddComponent<Init>();

        GameObject logoObject = new GameObject("Logo");
        // The logo is kept inactive for the same reason as the controller: its fields are set
        // before it wakes.
        logoObject.SetActive(false);
        logoObject.AddComponent<Image>();
        TelvodorGamesLogo logo = logoObject.AddComponent<TelvodorGamesLogo>();
        logo._init = init;
        logo._initScale = 0.8f;
        logo._finalScale = 1f;
        logo._fadeDuration = 0.5f;
        logo._scaleDuration = 1f;
        logoObject.SetActive(true);
    }

    /// <summary>
    /// Host.Asset creates an object under name; the callback adds T, and then setup, if given,
    /// fills the new component.
    /// </summary>
    private static GameObject Prefab<T>(string name, Action<T> setup = null) where T : Component
    {
        return Host.Asset(name, o => {
            T component = o.AddComponent<T>();
            setup?.Invoke(component);
        });
    }

    private static GameObject FadeControllerPrefab()
    {
        // Builds Fade (with Image and FadeObject) and Loading as children of the controller, with
        // Loading Text nested under Loading.
        return Prefab<FadeController>("Fade Controller", fade => {
            fade._fadeDuration = 0.5f;
            GameObject fadeObject = Child(fade, "Fade");
            fadeObject.AddComponent<Image>();
            fade._fadeObject = fadeObject.AddComponent<FadeObject>();
            fade._fadeObject._material = new Material();
            fade._loadingGroup = Child(fade, "Loading").AddComponent<CanvasGroup>();
            fade._loadingText = Child(fade._loadingGroup, "Loading Text").AddComponent<TextMeshProUGUI>();
        });
    }

    private static GameObject Child(Component parent, string name)
    {
        GameObject child = new GameObject(name);
        // Passing false keeps the child's local position, rotation and scale as they are instead
        // of preserving its world pose.
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>
    /// A blank bundle under each core name, holding the assets the game reads from it.
    /// </summary>
    private static AssetBundle CreateBundle(string name)
    {
        // Names without a case below, such as worlds/canyon, return a bundle that holds nothing
        // but its name.
        AssetBundle bundle = new AssetBundle { name = name };
        switch (name)
        {
            case "main/stages":
                bundle.Add("Assets/_Objects/Core/Stage Helper.prefab", Prefab<StageHelper>("Stage Helper", o => {
                    o._stageSetGroups = new StageSetGroup[0];
                    o._medalSets = new MedalSet[0];
                }));
                break;
            case "main/skins":
                bundle.Add("Assets/_Objects/Core/Skins Helper.prefab", Prefab<SkinsHelper>("Skins Helper", o => {
                    // One pattern, id 0; Blank fills its picture, sound and material fields that
                    // are still null.
                    o._patterns = new[] { Blank(new SkinPattern { _id = 0, _name = "Plain" }) };
                    // Colour ids run without gaps up to player two's default, 8.
                    o._colors = Enumerable.Range(0, 9).Select(i => new SkinColor { _id = i, _name = "Colour " + i, _color = new Color(i / 8f, 0f, 0f) }).ToArray();
                }));
                break;
            case "main/localization":
                bundle.Add("Assets/_Objects/Core/Localization Controller.prefab", Prefab<LocalizationController>("Localization Controller", o => {
                    // Enum.GetValues gives one Localization per Language value, in value order,
                    // English first.
                    o._localizations = Array.ConvertAll((Language[])Enum.GetValues(typeof(Language)), CreateLocalization);
                }));
                break;
            case "worlds/alpine":
                // The index matches the world's position in CoreBundles: alpine is 0 and moon 9.
                bundle.Add("Assets/_Data/Worlds/Alpine Assets.asset", Blank(new WorldAssets { _index = 0, _decorations = new GameObject[0] }));
                break;
            case "worlds/moon":
                bundle.Add("Assets/_Data/Worlds/Moon Assets.asset", Blank(new WorldAssets { _index = 9, _decorations = new GameObject[0] }));
                break;
            case "ui/keyboard_icons":
                // The icon assets use bare file names as keys, while the main and world assets use
                // full Assets paths.
                bundle.Add("Keyboard Icons.asset", new KeyboardIcons { _keyboardIconConfigs = new KeyboardIconConfig[0] });
                break;
            case "ui/xbox_icons":
                bundle.Add("Xbox Icons.asset", new ButtonIcons { _buttonIconConfigs = new ButtonIconConfig[0] });
                break;
            case "ui/ps_icons":
                bundle.Add("Ps Icons.asset", new ButtonIcons { _buttonIconConfigs = new ButtonIconConfig[0] });
                break;
        }
        return bundle;
    }

    /// <summary>
    /// One language over the shipped texts, with blank voice clips.
    /// </summary>
    private static Localization CreateLocalization(Language language)
    {
        // For English this reads BaseDirectory/Localization/English.json; a missing file throws in
        // File.ReadAllText, and the exception leaves Build.
        string path = Path.Combine(AppContext.BaseDirectory, "Localization", language + ".json");
        return new Localization {
            _language = language,
            _name = language.ToString(),
            _texts = new TextAsset(File.ReadAllText(path)),
            _voiceSfx = Blank(new VoiceSfx()),
            _brianVoiceSfx = Blank(new VoiceSfx()),
            _dlcFallbacks = new Localization.DlcFallback[0]
        };
    }

    /// <summary>
    /// Fills the asset's empty picture, sound and material fields with blank placeholders; an array
    /// of them gets one blank entry.
    /// </summary>
    public static T Blank<T>(T asset)
    {
        // GetFields without binding flags returns only public fields.
        foreach (FieldInfo field in asset.GetType().GetFields())
        {
            Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
            // The type must match exactly, so a field typed Texture2D or Object gets no
            // placeholder; a Texture field gets a 1 by 1 Texture2D.
            UnityEngine.Object blank = type == typeof(AudioClip) ? new AudioClip(1f)
                : type == typeof(Sprite) ? new Sprite()
                : type == typeof(Texture) ? new Texture2D(1, 1)
                : type == typeof(Material) ? new Material()
                : null;
            // Fields that are already set keep their values, so a second Blank on the same asset
            // changes nothing.
            if (blank == null || field.GetValue(asset) != null)
            {
                continue;
            }
            if (field.FieldType.IsArray)
            {
                // The array gets exactly one entry, the blank.
                Array array = Array.CreateInstance(type, 1);
                array.SetValue(blank, 0);
                field.SetValue(asset, array);
            }
            else
            {
                field.SetValue(asset, blank);
            }
        }
        // The same instance comes back, so Blank can wrap an object initializer inline.
        return asset;
    }
}
