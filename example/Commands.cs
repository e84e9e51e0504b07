/*
 * Runs one typed command line against the live scene and writes what it finds to the given writer.
 * Run matches the command word: ui walks the active hierarchy through ActiveObjects, Roots and
 * Walk to print labels, partly filled sprites and fighters, while click, press and release resolve
 * a NAME#N through Find and send NGUI messages in Tap. Commands that act on the game (key, a found
 * tap, stick, wait) call Host.Frame afterwards so the game reacts before the next line. Run
 * returns false once quit is typed or Host.QuitRequested is set, and true otherwise.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

// The typed commands: what a player's taps and the screen would be.
public static class Commands
{
    const string Usage = "commands: ui | click NAME[#N] | press NAME[#N] | release NAME[#N] | wait SECONDS | key KEY | stick X Y | quit";

    public static bool Run(string line, TextWriter output)
    {
        // A null separator array splits on any whitespace and empty entries are dropped, so "
        // click   Play " gives two words.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            // A blank line does nothing but still reports whether a quit was requested.
            return !Host.QuitRequested;
        }
        // The command word matches in any case; the when clauses check argument counts and
        // numbers, and a command whose clause fails falls through to default.
        switch (words[0].ToLowerInvariant())
        {
            case "quit":
                return false;
            case "ui":
                PrintScreen(output);
                break;
            case "click" when words.Length == 2:
                Tap<UIButton>(words[1], "OnClick", null, output);
                break;
            case "press" when words.Length == 2:
                Tap<UIEventTrigger>(words[1], "OnPress", true, output);
                break;
            case "release" when words.Length == 2:
                Tap<UIEventTrigger>(words[1], "OnPress", false, output);
                break;
            case "wait" when words.Length == 2 && TryNumber(words[1], out float seconds):
                // Sixty frames per second of waiting: 0.5 gives 30 frames, 0.01 rounds 0.6 up to
                // 1, and a negative time gives none.
                int frames = (int)Math.Round(seconds * 60);
                // The loop stops early once a quit is requested.
                for (int i = 0; i < frames && !Host.QuitRequested; i++)
                {
                    Host.Frame();
                }
                break;
            case "key" when words.Length == 2:
                // Enum.TryParse ignores case here, so "space" finds KeyCode.Space.
                if (Enum.TryParse(words[1], true, out KeyCode key))
                {
                    Host.PressKey(key);
                    Host.Frame();
                }
                else
                {
                    output.WriteLine("no key named " + words[1]);
                }
                break;
            case "stick" when words.Length == 3 && TryNumber(words[1], out float x) && TryNumber(words[2], out float y):
                Stick(x, y, output);
                break;
            // Also reached by a known command with the wrong number of words or a number that does
            // not parse.
            default:
                output.WriteLine(Usage);
                break;
        }
        // true keeps the caller reading lines; false tells it to stop.
        return !Host.QuitRequested;
    }

    static bool TryNumber(string text, out float value)
    {
        // Invariant culture makes "0.5" parse the same under any system locale; NumberStyles.Float
        // accepts a sign, a decimal point and an exponent.
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    // The scene root first, then the objects the game made at run time without a parent.
    static List<Transform> Roots()
    {
        // FindObjectsOfType returns only active objects, so inactive roots never appear; when the
        // scene root is absent, Remove returns false and the order stays as found.
        List<Transform> roots = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).ToList();
        GameObject scene = SceneBuilder.Root;
        if (scene != null && roots.Remove(scene.transform))
        {
            roots.Insert(0, scene.transform);
        }
        return roots;
    }

    // Active objects in hierarchy order, each with its path (names from the scene root down).
    static IEnumerable<(GameObject obj, string path)> ActiveObjects()
    {
        foreach (Transform root in Roots())
        {
            // The scene root itself is not listed and its children's paths begin with their own
            // names; any other root begins its paths with its name.
            string start = root.gameObject == SceneBuilder.Root ? null : root.name;
            foreach (var item in Walk(root, start))
            {
                yield return item;
            }
        }
    }

    static IEnumerable<(GameObject obj, string path)> Walk(Transform t, string path)
    {
        // An inactive object cuts off its whole subtree.
        if (!t.gameObject.activeInHierarchy)
        {
            yield break;
        }
        if (path != null)
        {
            yield return (t.gameObject, path);
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            // Depth first, parent before children: a child "Start" under "Menu" under the scene
            // root gets the path "Menu/Start".
            foreach (var item in Walk(child, path == null ? child.name : path + "/" + child.name))
            {
                yield return item;
            }
        }
    }

    static void PrintScreen(TextWriter output)
    {
        // Fighters are gathered during the walk and printed after every label and sprite line.
        List<CharacterInformation> fighters = new List<CharacterInformation>();
        foreach (var (obj, path) in ActiveObjects())
        {
            UILabel label = obj.GetComponent<UILabel>();
            if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
            {
                // Multi-line text stays on one output line, with " | " between its lines.
                output.WriteLine(path + ": " + label.text.Replace("\n", " | "));
            }
            UISprite sprite = obj.GetComponent<UISprite>();
            // Only a partly filled sprite is printed, as its fill to two decimals: 0.5 prints
            // 0.50; full sprites are skipped.
            if (sprite != null && sprite.enabled && sprite.fillAmount < 1)
            {
                output.WriteLine(path + ": " + sprite.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
            }
            CharacterInformation fighter = obj.GetComponent<CharacterInformation>();
            if (fighter != null)
            {
                fighters.Add(fighter);
            }
        }
        foreach (CharacterInformation fighter in fighters)
        {
            Vector3 p = fighter.mainRig.position;
            bool armed = fighter.GetComponent<CharacterFighting>().hasWeapon;
            // The position is the main rig's z and y rounded to whole units; x is left out.
            output.WriteLine(string.Format(CultureInfo.InvariantCulture, "fighter {0}: {1} at (z {2}, y {3}) {4}",
                fighter.name, fighter.isAlive ? "alive" : "dead", Math.Round(p.z), Math.Round(p.y), armed ? "with weapon" : "unarmed"));
        }
    }

    // NAME#N picks the N-th active object of that name with the component T (entries the game makes
    // share one name); a copy made at run time also answers to its original's name, without "(Clone)".
    static GameObject Find<T>(string name) where T : Component
    {
        int n = 1;
        int hash = name.LastIndexOf('#');
        // hash > 0 keeps a leading '#' in the name, and a suffix that is not an integer stays in
        // the name: "Play#2" asks for the second Play, "Play#x" for an object named Play#x.
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int index))
        {
            n = index;
            name = name.Substring(0, hash);
        }
        foreach (var (obj, _) in ActiveObjects())
        {
            // n counts down only over matches that carry T, in walk order; an N of 0 or less never
            // reaches zero, so nothing is found.
            if ((obj.name == name || obj.name == name + "(Clone)") && obj.GetComponent<T>() != null && --n == 0)
            {
                return obj;
            }
        }
        return null;
    }

    // A tap reaches an NGUI button on screen whose collider, where it has one, is on; NGUI passes
    // it on as a message (OnClick, or OnPress with pressed or released).
    static void Tap<T>(string name, string message, object pressed, TextWriter output) where T : Component
    {
        GameObject button = Find<T>(name);
        Collider collider = button == null ? null : button.GetComponent<Collider>();
        // A button whose collider is turned off counts as not on screen; one with no collider
        // still counts.
        if (button == null || (collider != null && !collider.enabled))
        {
            output.WriteLine("no button named " + name + " on screen");
            return;
        }
        // OnClick is sent with no argument, while OnPress gets true or false.
        if (pressed == null)
        {
            button.SendMessage(message);
        }
        else
        {
            button.SendMessage(message, pressed);
        }
        Host.Frame();
    }

    static void Stick(float x, float y, TextWriter output)
    {
        // The first GameJoystick found is the one used.
        GameJoystick joystick = UnityEngine.Object.FindObjectOfType<GameJoystick>();
        if (joystick == null)
        {
            output.WriteLine("no joystick on screen");
            return;
        }
        GameObject obj = joystick.gameObject;
        // Releasing first makes each stick command a fresh press; stick 0 0 leaves the stick
        // released.
        obj.SendMessage("OnPress", false);
        if (x != 0 || y != 0)
        {
            obj.SendMessage("OnPress", true);
            // The drag offset is the input scaled by the radius: stick 1 0 with a radius of 80
            // drags by (80, 0).
            obj.SendMessage("OnDrag", new Vector2(x * joystick.radius, y * joystick.radius));
        }
        Host.Frame();
    }
}
