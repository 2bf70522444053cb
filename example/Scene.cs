using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code as the engine would load it, and the buttons on its panels.
/// </summary>
public class Scene
{
    public OptionMenuScript Options;

    /// <summary>
    /// Panels from the bottom up: a button works while its panel shows and no panel above it does.
    /// </summary>
    GameObject[] layers;
    List<(string name, GameObject panel, Action press)> buttons;

    /// <summary>
    /// Unloads what was there, builds the scene inactive with every reference set, then activates
    /// it (Awake, OnEnable) and runs its first frame (Start).
    /// </summary>
    public static Scene Load()
    {
        Engine.Clear();
        GameObject root = new GameObject("Scene");
        root.SetActive(false);

        GameObject gameObject = Make("Game", root);
        GameScript game = gameObject.AddComponent<GameScript>();
        gameObject.AddComponent<SaveLoadScript>();

        GameObject canvas = Make("Canvas", root);
        GameObject menu = Make("Menu", canvas);
        GameObject records = Make("Records", menu);
        GameObject results = Make("Results", menu);
        GameObject optionsMenu = Make("OptionsMenu", menu);
        GameObject hud = Make("HUD", canvas);

        // Added before UIScript, whose Start hides the options menu, so that this Start runs first.
        OptionMenuScript options = optionsMenu.AddComponent<OptionMenuScript>();
        options.SoundNotIcon = Make("SoundNotIcon", optionsMenu);
        options.MusicNotIcon = Make("MusicNotIcon", optionsMenu);
        options.CreditsPage = Make("CreditsPage", optionsMenu);

        // Added before PlayerScript, whose Update reads the stick that this Update sets.
        JoyStickScript joyStick = Add<JoyStickScript>("Input", canvas);
        joyStick.JoyStick = new GameObject("JoyStick", typeof(RectTransform));
        joyStick.JoyStick.transform.parent = joyStick.transform;
        ((RectTransform)joyStick.JoyStick.transform).rect = new Rect { width = 200 };
        joyStick.Stick = Make("Stick", joyStick.JoyStick);

        UIScript ui = canvas.AddComponent<UIScript>();
        ui.Menu = menu;
        ui.MainMenu = Make("MainMenu", menu);
        ui.OptionsMenu = optionsMenu;
        ui.TermsPrompt = Make("TermsPrompt", canvas);
        ui.FloorNumText = Add<Text>("FloorNumText", hud);
        ui.DoorsEnteredText = Add<Text>("DoorsEnteredText", hud);
        ui.TimeText = Add<Text>("TimeText", hud);
        ui.FinalDoorsEntered = Add<Text>("FinalDoorsEntered", results);
        ui.FinalTime = Add<Text>("FinalTime", results);
        ui.NewRecord = Make("NewRecord", results);
        ui.NewLowestTime = Make("NewLowestTime", results);
        ui.NewLowestDoorsEntered = Make("NewLowestDoorsEntered", results);
        ui.LowestTime_Time = Add<Text>("LowestTime_Time", records);
        ui.LowestTime_DoorsEntered = Add<Text>("LowestTime_DoorsEntered", records);
        ui.LowestDoorsEntered_Time = Add<Text>("LowestDoorsEntered_Time", records);
        ui.LowestDoorsEntered_DoorsEntered = Add<Text>("LowestDoorsEntered_DoorsEntered", records);
        ui.Music = Add<MusicManagerScript>("Music", canvas);
        ui.Music.DefaultMusic = Sound("DefaultMusic", ui.Music.gameObject);
        ui.Music.CompletedMusic = Sound("CompletedMusic", ui.Music.gameObject);
        ui.Sound = Sound("Click", canvas);

        // The room: a 10 by 10 floor with its middle at 0, a wall on each side, two door markers on
        // each wall, turned to face the room.
        GameObject walls = Make("Walls", root);
        walls.SetActive(false);
        Box(Make("Wall", walls, 0, 5.25f), 11, 0.5f, false);
        Box(Make("Wall", walls, 0, -5.25f), 11, 0.5f, false);
        Box(Make("Wall", walls, -5.25f, 0), 0.5f, 11, false);
        Box(Make("Wall", walls, 5.25f, 0), 0.5f, 11, false);

        GameObject markers = Make("DoorMarkers", root);
        foreach ((float x, float y, float angle) in new[] { (-2.5f, 5f, 0f), (2.5f, 5f, 0f), (-2.5f, -5f, 180f), (2.5f, -5f, 180f), (-5f, 2.5f, 90f), (-5f, -2.5f, 90f), (5f, 2.5f, 270f), (5f, -2.5f, 270f) })
        {
            Make("Marker", markers, x, y).transform.rotation = Quaternion.Euler(0, 0, angle);
        }

        FloorsManagerScript floors = Add<FloorsManagerScript>("Floors", root);
        floors.gameObject.SetActive(false);
        floors.DoorMarkers = markers.transform;
        floors.CheatMarker = Make("CheatMarker", root).transform;
        floors.Audio = floors.gameObject.AddComponent<AudioSource>();
        floors.GoUpSound = new AudioClip { name = "GoUp" };
        floors.GoDownSound = new AudioClip { name = "GoDown" };

        // Floor 1 is the first child. The first door of each floor leads down, the others up by 1 to
        // 5 floors, none above floor 10: six doors at most, for eight markers.
        for (int number = 1; number <= 10; number++)
        {
            FloorScript floor = Add<FloorScript>("Floor " + number, floors.gameObject);
            floor.Doors = Enumerable.Range(0, Math.Min(6, 11 - number)).Select(up => Door(floor.gameObject, up == 0 ? "GoDown" : "GoUp" + up)).ToList();
        }

        PlayerScript player = Add<PlayerScript>("Player", root);
        player.PlayerCollider = Box(player.gameObject, 1, 1, false);
        player.PlayerAnim = player.gameObject.AddComponent<Animator>();
        player.PlayerAnim.state = "Player_Idle";
        foreach (string trigger in new[] { "Idle", "MoveFront", "MoveSide" })
        {
            player.PlayerAnim.controller[trigger] = "Player_" + trigger;
        }
        player.EyeL = Make("EyeL", player.gameObject, -0.2f, 0.2f);
        player.EyeR = Make("EyeR", player.gameObject, 0.2f, 0.2f);
        player.StartingPosition = Vector3.zero;

        game.UIManager = ui;
        game.JoyStickInput = joyStick;
        game.FloorManager = floors;
        game.Player = player;
        game.Walls = walls.transform;

        Scene scene = new Scene { Options = options };
        scene.layers = new[] { menu, optionsMenu, options.CreditsPage, ui.TermsPrompt };
        scene.buttons = new List<(string, GameObject, Action)>
        {
            ("accept", ui.TermsPrompt, ui.AcceptTerms),
            ("terms", ui.TermsPrompt, options.GoToTerms),
            ("privacy", ui.TermsPrompt, options.GoToPolicy),
            ("play", menu, ui.StartGame),
            ("options", menu, () => ui.EnableOptionsMenu(true)),
            ("close-options", optionsMenu, () => ui.EnableOptionsMenu(false)),
            ("sound", optionsMenu, options.SoundToggle),
            ("music", optionsMenu, options.MusicToggle),
            ("credits", optionsMenu, () => options.EnableCreditsPage(true)),
            ("terms", optionsMenu, options.GoToTerms),
            ("privacy", optionsMenu, options.GoToPolicy),
            ("close-credits", options.CreditsPage, () => options.EnableCreditsPage(false)),
            ("store", options.CreditsPage, options.StoreDevPage),
        };

        root.SetActive(true);
        Engine.Frame();
        return scene;
    }

    public IEnumerable<string> ButtonsOnScreen()
    {
        return buttons.Where(b => Shows(b.panel)).Select(b => b.name);
    }

    /// <summary>
    /// A tap on the named button: the click sound, then its action, as the scene's buttons do.
    /// False, with nothing done, when no such button is on screen.
    /// </summary>
    public bool Tap(string name)
    {
        (string name, GameObject panel, Action press) button = buttons.FirstOrDefault(b => b.name == name && Shows(b.panel));

        if (button.press == null)
        {
            return false;
        }

        GameScript.MainGame.UIManager.PlayClickSound();
        button.press();
        return true;
    }

    bool Shows(GameObject panel)
    {
        return panel.activeInHierarchy && !layers.Skip(Array.IndexOf(layers, panel) + 1).Any(above => above.activeInHierarchy);
    }

    static GameObject Make(string name, GameObject parent, float x = 0, float y = 0)
    {
        GameObject made = new GameObject(name);
        made.transform.parent = parent.transform;
        made.transform.localPosition = new Vector3(x, y, 0);
        return made;
    }

    static T Add<T>(string name, GameObject parent) where T : Component
    {
        return Make(name, parent).AddComponent<T>();
    }

    static BoxCollider2D Box(GameObject owner, float width, float height, bool trigger)
    {
        BoxCollider2D box = owner.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    static AudioSource Sound(string name, GameObject parent)
    {
        AudioSource source = Add<AudioSource>(name, parent);
        source.clip = new AudioClip { name = name };
        return source;
    }

    /// <summary>
    /// A door zone tagged "Door", with the smaller zone inside it that takes the player on.
    /// </summary>
    static Transform Door(GameObject floor, string way)
    {
        GameObject door = Make("Door", floor);
        door.tag = "Door";
        Box(door, 2, 2, true);
        GameObject inside = Make(way, door);
        inside.tag = way;
        Box(inside, 1, 1, true);
        return door.transform;
    }
}
