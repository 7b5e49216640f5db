using System;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Input: polling per player, the two-player split and its notices, key
/// rebinding and the button prompts, through InputController as the booted game holds it.
/// </summary>
public class InputTests
{
    // A key's Pressed, Held and Released each hold for the right frames, for its player and Any.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ConfirmGoesPressedHeldReleasedForPlayerTwoAndAny(bool gamepad)
    {
        TestGame.Boot();
        Action<bool> hold = held => {
            if (gamepad) ReInputHost.SetButton(1, "Confirm", held);
            else if (held) Input.HostPress(KeyCode.RightShift);
            else Input.HostRelease(KeyCode.RightShift);
        };
        Func<PlayerIndex, string> state = index => (InputController.GetKeyPressed(InputKeyType.Confirm, index) ? "P" : "")
            + (InputController.GetKey(InputKeyType.Confirm, index) ? "H" : "") + (InputController.GetKeyReleased(InputKeyType.Confirm, index) ? "R" : "");
        var seen = new List<string>();
        foreach (bool held in new[] { true, true, false, false })
        {
            hold(held);
            Host.Step();
            seen.Add(state(PlayerIndex.Two) + state(PlayerIndex.Any) + "/" + state(PlayerIndex.One));
        }

        Assert.Equal(new[] { "PP/", "HH/", "RR/", "/" }, seen);
        Assert.Empty(Host.Errors);
    }

    // The stick is doubled, then the disc is mapped onto the square (a diagonal reaches the corner).
    [Theory]
    [InlineData(0.3536f, 0.3536f, 1f, 1f)]
    [InlineData(0.25f, 0f, 0.5f, 0f)]
    [InlineData(1f, -1f, 1f, -1f)]
    public void StickIsDoubledAndMappedFromDiscToSquare(float x, float y, float mappedX, float mappedY)
    {
        TestGame.Boot();
        ReInputHost.SetAxis(0, "Move Horizontal", x);
        ReInputHost.SetAxis(0, "Move Vertical", y);
        Host.Step();

        Vector2 input = InputController.GetAxisInput(PlayerIndex.One);

        Assert.Equal(mappedX, input.x, 3);
        Assert.Equal(mappedY, input.y, 3);
    }

    // Any sums both players' axes (opposite keys cancel) but sees either player's direction.
    [Fact]
    public void AnySumsBothPlayersAxesAndSeesEitherDirection()
    {
        TestGame.Boot();
        Input.HostPress(KeyCode.D);
        Input.HostPress(KeyCode.LeftArrow);
        Host.Step();

        Assert.Equal(1f, InputController.GetAxisValue(InputAxisType.X, PlayerIndex.One));
        Assert.Equal(-1f, InputController.GetAxisValue(InputAxisType.X, PlayerIndex.Two));
        Assert.Equal(0f, InputController.GetAxisInput(PlayerIndex.Any).x);
        Assert.True(InputController.GetAxisPressed(InputAxisType.X, true, PlayerIndex.Any));
        Assert.True(InputController.GetAxisPressed(InputAxisType.X, false, PlayerIndex.Any));
        Assert.False(InputController.GetAxisPressed(InputAxisType.X, false, PlayerIndex.One));
    }

    // A direction counts as pressed only past half deflection (stick drift never scrolls a menu).
    [Theory]
    [InlineData(0.4f, false)]
    [InlineData(0.6f, true)]
    public void AxisDirectionCountsOnlyPastHalfDeflection(float value, bool pressed)
    {
        TestGame.Boot();
        ReInputHost.SetAxis(0, "Move Vertical", value);
        Host.Step();

        Assert.Equal(pressed, InputController.GetAxisPressed(InputAxisType.Y, true, PlayerIndex.One));
    }

    // The split hands one pad to each player and back; PauseChecker reports a disconnect once
    // and the overlay, every half second of real time.
    [Fact]
    public void SplitGivesEachPlayerOnePadAndPauseCheckerReportsDisconnects()
    {
        TestGame.Boot();
        var connected = new List<int>();
        Action<int> onConnected = connected.Add;
        InputController.OnPlayerConnected += onConnected;
        try
        {
            Joystick pad1 = ReInputHost.ConnectJoystick("Xbox Controller");
            Joystick pad2 = ReInputHost.ConnectJoystick("DualShock 4");
            Assert.Equal(new Controller[] { pad1, pad2 }, ReInput.players.GetPlayer(0).controllers.Controllers);

            InputController.StartMultiplayer();
            Assert.Equal(new Controller[] { pad1 }, ReInput.players.GetPlayer(0).controllers.Controllers);
            Assert.Equal(new Controller[] { pad2 }, ReInput.players.GetPlayer(1).controllers.Controllers);
            Assert.Equal(new[] { 0, 0, 0, 1 }, connected);

            var results = new List<PauseCheckResult>();
            new GameObject("Stage Controller").AddComponent<PauseChecker>().OnCheckComplete += results.Add;
            Host.Step();
            Time.timeScale = 0f;
            ReInputHost.DisconnectJoystick(pad2);
            Steamworks.SteamHost.SetOverlayActive(true);
            Host.StepSeconds(0.55f);
            Host.StepSeconds(0.5f);

            Assert.Equal(new[] { "False:", "True:1", "True:" }, results.Select(o => o._overlayActive + ":" + string.Join(",", o._disconnectedPlayers)));

            InputController.EndMultiplayer();
            Assert.Equal(new Controller[] { pad1 }, ReInput.players.GetPlayer(0).controllers.Controllers);
            Assert.False(ReInput.players.GetPlayer(1).isPlaying);
            Assert.Empty(Host.Errors);
        }
        finally
        {
            InputController.OnPlayerConnected -= onConnected;
        }
    }

    // A duplicate key is shown red and Apply refused; a good key is applied, saved and used.
    [Fact]
    public void RebindingRefusesADuplicateAndAppliesAGoodKey()
    {
        KeyConfigMenu menu = OpenKeyConfigMenu();
        Tap(KeyCode.S, 8);
        Tap(KeyCode.LeftShift);
        Capture(KeyCode.S);
        TextMeshProUGUI[] p1 = menu._gridLayoutGroup.GetComponentsInChildren<TextMeshProUGUI>();
        Assert.Equal(new[] { "S", "S" }, new[] { p1[2].text, p1[8].text });
        Assert.Equal(Color.red, p1[8].color);

        Tap(KeyCode.S);
        Tap(KeyCode.D, 2);
        Tap(KeyCode.LeftShift);
        Host.StepSeconds(0.6f);
        Assert.True(menu.gameObject.activeSelf);
        Assert.Same(menu._menuSfx._sfxDenied, menu.GetComponent<AudioSource>().clip);

        Tap(KeyCode.W);
        Tap(KeyCode.A);
        Tap(KeyCode.LeftShift);
        Capture(KeyCode.K);
        Assert.Equal(Color.white, p1[2].color);
        Tap(KeyCode.S);
        Tap(KeyCode.D, 2);
        Tap(KeyCode.LeftShift);
        Host.StepSeconds(0.6f);

        Assert.False(menu.gameObject.activeSelf);
        GameSettings saved = SaveHelper.Load<GameSettings>(GameController._controller._gameSettingsPath);
        Assert.Equal(KeyCode.K, saved._p1Config._keyConfigs.First(o => o._type == InputKeyType.Camera)._keyCode);
        Input.HostPress(KeyCode.K);
        Host.Step(2);
        Assert.True(InputController.GetKey(InputKeyType.Camera, PlayerIndex.One));
        Assert.Empty(Host.Errors);
    }

    // Reset shows the default layouts, and Apply then restores them.
    [Fact]
    public void ResetRestoresTheDefaultLayouts()
    {
        KeyConfigMenu menu = OpenKeyConfigMenu(() => GameController._controller.GameSettings._p2Config._keyConfigs.First(o => o._type == InputKeyType.Pause)._keyCode = KeyCode.K);
        TextMeshProUGUI pause = menu._gridLayoutGroup2.transform.GetChild(6).GetComponent<TextMeshProUGUI>();
        Assert.Equal("K", pause.text);

        Tap(KeyCode.S, 9);
        Tap(KeyCode.LeftShift);
        Assert.Equal("Return", pause.text);
        Tap(KeyCode.D, 2);
        Tap(KeyCode.LeftShift);

        Assert.Equal(KeyCode.Return, GameController._controller.GameSettings._p2Config._keyConfigs.First(o => o._type == InputKeyType.Pause)._keyCode);
        Assert.Empty(Host.Errors);
    }

    // Function keys and mouse buttons are outside the allowed range and not captured.
    [Theory]
    [InlineData(KeyCode.F5)]
    [InlineData(KeyCode.Mouse0)]
    public void CaptureRefusesKeysOutsideTheAllowedRange(KeyCode refused)
    {
        KeyConfigMenu menu = OpenKeyConfigMenu();
        Tap(KeyCode.LeftShift);
        TextMeshProUGUI up = menu._gridLayoutGroup.transform.GetChild(0).GetComponent<TextMeshProUGUI>();

        Capture(refused);
        Assert.Equal("< Press a Key >", up.text);
        Capture(KeyCode.LeftAlt);
        Assert.Equal("Left Alt", up.text);
    }

    // A saved config whose Confirm shares Pause's key moves Confirm to Shift; any other clash
    // gives the default layout.
    [Theory]
    [InlineData(InputKeyType.Pause, KeyCode.LeftShift, KeyCode.K)]
    [InlineData(InputKeyType.Camera, KeyCode.LeftShift, KeyCode.Space)]
    public void LoadedConfigWithAClashIsRepaired(InputKeyType other, KeyCode confirm, KeyCode pause)
    {
        TestGame.Boot();
        GameController._controller.GameSettings._p1Config._keyConfigs.FindAll(o => o._type == InputKeyType.Confirm || o._type == other).ForEach(o => o._keyCode = KeyCode.K);
        GameController.SaveGameSettings();

        Assert.True(GameController.LoadGameSettings());
        List<InputKey> keys = GameController._controller.GameSettings._p1Config._keyConfigs;
        Assert.Equal(confirm, keys.First(o => o._type == InputKeyType.Confirm)._keyCode);
        Assert.Equal(pause, keys.First(o => o._type == InputKeyType.Pause)._keyCode);
    }

    // The keyboard prompt shows the player's bound key with its label; a key without an icon is
    // reported and hidden.
    [Theory]
    [InlineData(0, true)]
    [InlineData(1, false)]
    public void KeyboardPromptShowsThePlayersBoundKey(int playerId, bool found)
    {
        TestGame.Boot();
        var shift = new Sprite(new Rect(0f, 0f, 200f, 100f));
        ControllerIconHelper._helper.KeyboardIcons._keyboardIconConfigs = new[] {
            new KeyboardIconConfig { _keyCode = KeyCode.LeftShift, _sprite = shift, _text = "Shift" }
        };

        ControllerIcon icon = Icon(o => {
            o._isKeyboardButton = true;
            o._customizeKeyboard = true;
            o._inputKeyType = InputKeyType.Confirm;
            o._playerIndex = playerId;
        });

        Image image = icon.GetComponent<Image>();
        Assert.Equal(found, image.enabled);
        Assert.Equal(found ? shift : null, image.sprite);
        Assert.Equal(found ? "Shift" : null, icon.GetComponentInChildren<TextMeshProUGUI>()?.text);
        Assert.Equal(found ? 0 : 1, Host.Errors.Count);
    }

    // The gamepad prompt comes from the PlayStation set for a DualShock, else the Xbox set, and
    // is hidden with no pad.
    [Theory]
    [InlineData("DualShock 4", "ps")]
    [InlineData("Xbox Controller", "xbox")]
    [InlineData(null, null)]
    public void GamepadPromptFollowsThePlayersPad(string pad, string set)
    {
        TestGame.Boot();
        var sprites = new Dictionary<string, Sprite> { ["ps"] = new Sprite(), ["xbox"] = new Sprite() };
        ControllerIconHelper._helper.PsIcons._buttonIconConfigs = new[] { new ButtonIconConfig { _button = ButtonIconType.South, _icon = sprites["ps"] } };
        ControllerIconHelper._helper.XboxIcons._buttonIconConfigs = new[] { new ButtonIconConfig { _button = ButtonIconType.South, _icon = sprites["xbox"] } };
        ControllerIcon icon = Icon(o => o._button = ButtonIconType.South);
        if (pad != null) ReInputHost.ConnectJoystick(pad);

        icon.UpdateImage(0);

        Image image = icon.GetComponent<Image>();
        Assert.Equal(set != null, image.enabled);
        Assert.Equal(set != null ? sprites[set] : null, image.sprite);
        Assert.Empty(Host.Errors);
    }

    private static ControllerIcon Icon(Action<ControllerIcon> setup)
    {
        var go = new GameObject("Icon");
        go.SetActive(false);
        go.AddComponent<Image>();
        setup(go.AddComponent<ControllerIcon>());
        go.SetActive(true);
        return go.GetComponent<ControllerIcon>();
    }

    /// <summary>
    /// Boots, then opens the key config menu from the options (a main menu with no submenus takes
    /// it back) and waits until it takes input.
    /// </summary>
    private static KeyConfigMenu OpenKeyConfigMenu(Action beforeOpen = null)
    {
        TestGame.Boot();
        beforeOpen?.Invoke();
        var mainMenu = new GameObject("Main Menu");
        mainMenu.SetActive(false);
        MainMenu._menu = mainMenu.AddComponent<MainMenu>();

        var go = new GameObject("Key Config Menu");
        go.SetActive(false);
        KeyConfigMenu menu = go.AddComponent<KeyConfigMenu>();
        menu._gridLayoutGroup = Grid(go, 9);
        menu._gridLayoutGroup2 = Grid(go, 9);
        menu._bottomBarGroup = Grid(go, 3);
        menu._selectionBar = new GameObject("Selection Bar").AddComponent<RectTransform>();
        menu._box = new GameObject("Box").AddComponent<RectTransform>();
        menu._box.gameObject.AddComponent<CanvasGroup>();
        menu._menuSfx = FirstScene.Blank(new MenuSfx());
        go.SetActive(true);
        Host.StepSeconds(0.6f);
        return menu;
    }

    private static GridLayoutGroup Grid(GameObject parent, int count)
    {
        GridLayoutGroup grid = new GameObject("Grid").AddComponent<GridLayoutGroup>();
        grid.transform.SetParent(parent.transform, false);
        for (int i = 0; i < count; i++)
        {
            new GameObject("Slot " + i).AddComponent<TextMeshProUGUI>().transform.SetParent(grid.transform, false);
        }
        return grid;
    }

    private static void Tap(KeyCode key, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            Input.HostPress(key);
            Host.Step();
            Input.HostRelease(key);
            Host.Step();
        }
    }

    /// <summary>
    /// Presses a key while the menu waits for one; the capture ends on the next frame.
    /// </summary>
    private static void Capture(KeyCode key)
    {
        Input.HostPress(key);
        Host.Step(2);
        Input.HostRelease(key);
        Host.Step();
    }
}
