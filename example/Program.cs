// The start: does the host's part. It loads the scene, then reads the player's actions from standard
// input, one a line, until the input ends, and after each prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Scene.Load clears the engine, builds and activates the scene and runs its first frame, so the
// first Show already sees what Start set up.
Scene scene = Scene.Load();
Show();

// ReadLine returns null only at the end of input, which ends the loop.
for (string line; (line = Console.ReadLine()) != null;)
{
    // Runs of spaces are dropped, so a blank line gives an empty array and FirstOrDefault yields
    // null.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);

    try
    {
        switch (words.FirstOrDefault())
        {
            // A blank line runs no frame and skips Show.
            case null:
                continue;
            case "tap":
                // Tapping runs no frame, so Show prints only what the button's action changed at
                // once. A missing name makes words[1] throw IndexOutOfRangeException, which prints
                // the usage line.
                if (!scene.Tap(words[1]))
                {
                    Console.WriteLine("No button \"" + words[1] + "\" on screen.");
                }
                break;
            case "down":
            case "move":
                // The touch stays in Input.touches until "up", so a later "wait" keeps the finger
                // down; down and move differ only in name.
                Input.touches = new[] { new Touch { position = new Vector2(Number(words[1]), Number(words[2])) } };
                Engine.Frame();
                break;
            case "up":
                Input.touches = new Touch[0];
                Engine.Frame();
                break;
            case "wait":
                // Zero or a negative count runs no frame but still prints the screen.
                for (int frame = int.Parse(words[1]); frame > 0; frame--)
                {
                    Engine.Frame();
                }
                break;
            default:
                throw new FormatException();
        }
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
    {
        // Unparsable numbers and unknown actions land here too; continue skips Show.
        Console.WriteLine("Actions: tap BUTTON, down X Y, move X Y, up, wait FRAMES");
        continue;
    }

    Show();
}

// Invariant culture, so "1.5" parses the same whatever the machine's number format.
static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

// Goes by activeInHierarchy, so a flag inside a hidden panel counts as hidden.
static string Shown(GameObject thing, string shown, string hidden) => thing.activeInHierarchy ? shown : hidden;

void Show()
{
    GameScript game = GameScript.MainGame;
    UIScript ui = game.UIManager;
    Console.WriteLine("--");

    if (ui.TermsPrompt.activeInHierarchy)
    {
        Console.WriteLine("Terms prompt");
    }

    if (ui.FloorNumText.gameObject.activeInHierarchy)
    {
        Console.WriteLine($"{ui.FloorNumText.text}   doors {ui.DoorsEnteredText.text}   time {ui.TimeText.text}");
    }

    if (ui.FinalTime.gameObject.activeInHierarchy)
    {
        Console.WriteLine($"Results: time {ui.FinalTime.text}, doors {ui.FinalDoorsEntered.text}" + Shown(ui.NewRecord, "   NEW RECORD", "")
            + Shown(ui.NewLowestTime, "   new lowest time", "") + Shown(ui.NewLowestDoorsEntered, "   new fewest doors", ""));
    }

    if (ui.LowestTime_Time.gameObject.activeInHierarchy)
    {
        Console.WriteLine($"Records: lowest time {ui.LowestTime_Time.text} ({ui.LowestTime_DoorsEntered.text} doors), "
            + $"fewest doors {ui.LowestDoorsEntered_DoorsEntered.text} ({ui.LowestDoorsEntered_Time.text})");
    }

    if (ui.OptionsMenu.activeInHierarchy)
    {
        // A shown "not" icon means that setting is off.
        Console.WriteLine("Options: sound " + Shown(scene.Options.SoundNotIcon, "off", "on") + ", music " + Shown(scene.Options.MusicNotIcon, "off", "on")
            + Shown(scene.Options.CreditsPage, ", credits page", ""));
    }

    Console.WriteLine("Buttons: " + string.Join(", ", scene.ButtonsOnScreen()));

    if (game.JoyStickInput.JoyStick.activeInHierarchy)
    {
        Console.WriteLine($"Joystick at {game.JoyStickInput.JoyStick.transform.position}, stick at {game.JoyStickInput.Stick.transform.localPosition}");
    }

    if (game.Player.gameObject.activeInHierarchy)
    {
        PlayerScript player = game.Player;
        FloorsManagerScript floors = game.FloorManager;
        // Scene.Load adds "Floor 1" first, so floor N is child N - 1; floor 10 is child 9.
        FloorScript floor = floors.transform.GetChild(floors.CurrentFloorNum - 1).GetComponent<FloorScript>();
        Console.WriteLine($"Player at {player.transform.position}, turned {player.transform.rotation.eulerAngles.y}, "
            + $"eyes {Shown(player.EyeL, "L", "-")}{Shown(player.EyeR, "R", "-")}, {player.PlayerAnim.state}");
        Console.WriteLine("Doors at " + string.Join(", ", floor.Doors.Select(door => door.position)) + Shown(floor.gameObject, "", " (floor hidden)")
            + "; cheat marker at " + floors.CheatMarker.position);
    }
}
