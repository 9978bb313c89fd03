// The host's part: saves the level and taxi the selection screens would have saved, starts at the
// Loading scene and turns typed commands into frames, button clicks and trigger entries.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Level and taxi index come from the first two arguments, defaulting to level 1 and taxi 0; a
// non-numeric argument makes int.Parse throw.
PlayerPrefs.SetInt("CurrentLevel", args.Length > 0 ? int.Parse(args[0]) : 1);
PlayerPrefs.SetInt("CarSelected", args.Length > 1 ? int.Parse(args[1]) : 0);
// Must come before Load, which finds the scene's builder by name in the list Register fills.
Scenes.Register();
Engine.Load("Loading");
Console.WriteLine("Commands: wait SECONDS, click METHOD, enter OBJECT, show");

string line;
while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
{
    // Splitting into at most two parts keeps an object name that contains spaces whole for enter.
    var words = line.Trim().Split(' ', 2);
    // Looked up again for every command because a scene load replaces every object; it is null
    // while no active GamePlay exists, and then click and enter are refused.
    var game = UnityEngine.Object.FindObjectOfType(typeof(GamePlay)) as GamePlay;
    var arg = words.Length > 1 ? words[1] : "";
    // wait N runs N/0.02 frames, rounded, so wait 1 runs 50; the number is read with the invariant
    // culture, so the decimal separator is a dot.
    if (words[0] == "wait")
        Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
    else if (words[0] == "click" && game != null && typeof(GamePlay).GetMethod(arg, Type.EmptyTypes) is { } button)
        button.Invoke(game, null);
    else if (words[0] == "enter" && game != null && Engine.Objects.FirstOrDefault(o => o.name == arg && o.activeInHierarchy) is { } target)
        Engine.Trigger(game.Taxi[game.taxiIndex], target);
    else if (words[0] == "show")
    {
        Console.WriteLine($"Scene {Engine.Scene}, timeScale {Time.timeScale}, sound {AudioListener.volume}, accelerometer {RCC_Settings.Instance.useAccelerometerForSteering}, steering wheel {RCC_Settings.Instance.useSteeringWheelForSteering}");
        foreach (var root in Engine.Objects.Where(o => o.transform.parent == null)) Show(root.transform, "  ", root.name != "Canvas");
        var keys = new[] { "CurrentLevel", "CarSelected", "CarControlTU", "Currency", "ArrowBlue", "GiftPacks", "TireCollected", "BlackBox", "UnlockedLevels" };
        Console.WriteLine("PlayerPrefs: " + string.Join(", ", keys.Concat(Enumerable.Range(1, 5).Select(i => "Level" + i + "Stars")).Select(k => k + " " + PlayerPrefs.GetInt(k))));
    }
    else if (line.Trim() != "")
        Console.WriteLine("Cannot do: " + line);
}

// An inactive object is skipped together with its whole subtree; Skip(1) drops the Transform,
// which GameObject's constructor always puts first among the components.
static void Show(Transform t, string indent, bool world)
{
    if (!t.gameObject.activeSelf) return;
    var parts = t.gameObject.GetComponents<Component>().Skip(1).Select(c => c.ToString());
    Console.WriteLine(indent + t.name + (world ? $" at {t.position} facing {t.forward}" : "") + (parts.Any() ? " [" + string.Join(", ", parts) + "]" : ""));
    foreach (Transform child in t) Show(child, indent + "  ", world);
}
