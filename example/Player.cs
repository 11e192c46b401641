// The player's side of the start: reads typed commands, one a line, and does what the player
// would do on the phone (taps, swipes, tilts, keys, the app going to the background), then lets
// the frames run. `show` prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Turns each typed command into simulated phone input on the running game, then advances the
/// engine by a frame or two so the scripts react before the next command is read. Start runs first:
/// it registers the scenes, loads scene 0 and runs one frame. Do splits a line into words and
/// dispatches to Find, Send, Press, Swipe and Drag, which look up active scene objects by name and
/// deliver messages, touches or drag events to them. Show reads the scene objects back and prints
/// the visible texts and images per root, the dino's costume, the cans, the garbage and any playing
/// confetti.
/// </summary>
public static class Player
{
    /// <summary>
    /// Indexed by a can's trashCanType, which Scenes.Can sets to 1 to 4, so slot 0 is never
    /// printed; a can of type 2 shows as "red".
    /// </summary>
    static readonly string[] canColours = { "", "green", "red", "yellow", "blue" };

    /// <summary>Loads the startup scene, as the phone does when the game is opened.</summary>
    public static void Start()
    {
        // The builders are registered before Load(0) so the engine can build scene 0 from its
        // index.
        Scenes.Register();
        Engine.Load(0);
        Engine.Frame();
    }

    /// <summary>Does one typed command; false once the player quits.</summary>
    public static bool Do(string line)
    {
        // RemoveEmptyEntries drops the empty words that repeated spaces would leave, so a blank
        // line gives no words and the loop goes on.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "wait": Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            // Every word after the method name is joined back with single spaces into one string
            // argument: "press B OnClick two words" sends "two words" to B's OnClick.
            case "press": Press(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null); break;
            // This guarded case is tested before the plain swipe case below. "swipe cans left"
            // swipes low, at 7% of the screen height, while "swipe left" swipes at mid height.
            case "swipe" when words.Length == 3 && words[1] == "cans": Swipe(words[2], Screen.height * 0.07f); break;
            case "swipe": Swipe(words[1], Screen.height * 0.5f); break;
            case "tap": Send(words[1], "OnMouseDown"); Engine.Frame(); break;
            case "drag": Drag(words[1]); break;
            case "tilt": Input.acceleration = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), 0, 0); Engine.Frame(); break;
            // The key name is parsed ignoring case, so "escape" and "Escape" give the same
            // KeyCode; two frames are run after the press.
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); Engine.Frame(); Engine.Frame(); break;
            case "background": Engine.PauseApplication(true); Engine.Frame(); break;
            case "foreground": Engine.PauseApplication(false); Engine.Frame(); break;
            case "show": Show(); break;
            // This is the only path that returns false, which ends the read loop in Program.
            case "quit": return false;
            default: Console.WriteLine("unknown command: " + line); break;
        }
        return true;
    }

    /// <summary>The topmost active object of that name: the newest one, a copy of a prefab too.</summary>
    static GameObject Find(string name)
        => Engine.SceneObjects.LastOrDefault(g => (g.name == name || g.name == name + "(Clone)") && g.activeInHierarchy);

    /// <summary>
    /// A missing or inactive object prints a message instead of throwing; SendMessage gets a null
    /// argument when none was given.
    /// </summary>
    static void Send(string name, string method, string argument = null)
    {
        GameObject g = Find(name);
        if (g == null) Console.WriteLine("no active object " + name);
        else g.SendMessage(method, argument);
    }

    /// <summary>Clicks a button: its handler, with the string argument set on the button when there is one.</summary>
    static void Press(string name, string method, string argument)
    {
        Send(name, method, argument);
        Engine.Frame();
    }

    /// <summary>
    /// The touch starts at the horizontal centre and ends 200 pixels away. On a 1080-wide screen,
    /// "right" goes from x 540 to 740, and "down" lowers y by 200. Any other word ends the touch
    /// where it began. A frame runs after each phase, so each one is seen in its own frame.
    /// </summary>
    static void Swipe(string direction, float y)
    {
        float x = Screen.width / 2f, dx = direction == "left" ? -200 : direction == "right" ? 200 : 0, dy = direction == "down" ? -200 : 0;
        Input.Touch(new Vector2(x, y), TouchPhase.Began);
        Engine.Frame();
        Input.Touch(new Vector2(x + dx, y + dy), TouchPhase.Ended);
        Engine.Frame();
    }

    /// <summary>Drags the menu's garbage onto the object and lets go.</summary>
    static void Drag(string target)
    {
        // The handler is the first component on any active object that takes begin-drag events. It
        // is also cast to the drag and end-drag interfaces below.
        GameObject to = Find(target);
        var handler = Engine.SceneObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>())
            .FirstOrDefault(b => b is IBeginDragHandler);
        if (to == null || handler == null) { Console.WriteLine("nothing to drag onto " + target); return; }
        // The event data is built without an EventSystem and the same object is passed to all
        // three calls.
        var data = new PointerEventData(null);
        ((IBeginDragHandler)handler).OnBeginDrag(data);
        // The mouse is moved onto the target before OnDrag and the frame, so the drop happens at
        // the target's world position.
        Input.MoveMouse(to.transform.position);
        ((IDragHandler)handler).OnDrag(data);
        Engine.Frame();
        ((IEndDragHandler)handler).OnEndDrag(data);
        Engine.Frame();
    }

    /// <summary>
    /// A component counts as visible when its object is active and no Canvas on it or on any
    /// ancestor is disabled.
    /// </summary>
    static bool Visible(Component c)
    {
        if (!c.gameObject.activeInHierarchy) return false;
        for (Transform t = c.transform; t != null; t = t.parent)
        {
            Canvas canvas = t.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled) return false;
        }
        return true;
    }

    /// <summary>Prints the screen: each visible text by screen, then the play area.</summary>
    public static void Show()
    {
        Console.WriteLine("screen:");
        // Only active root objects are walked; each root's texts and images are gathered from its
        // children.
        foreach (GameObject root in Engine.SceneObjects.Where(g => g.transform.parent == null && g.activeInHierarchy))
        {
            // Texts named "Text" are the labels Scenes.Btn puts on buttons, so they are reported
            // under the button's name. Empty texts are skipped.
            var texts = root.GetComponentsInChildren<Text>().Where(t => t.enabled && Visible(t) && t.text != "")
                .Select(t => (t.name == "Text" ? t.transform.parent.name : t.name) + " \"" + t.text.Replace("\n", " ") + "\"").ToList();
            // Images are listed only when they are not on a Selectable and have no Text child,
            // inactive ones included, so buttons and labelled panels are not printed twice.
            texts.AddRange(root.GetComponentsInChildren<Image>().Where(i => i.enabled && Visible(i) && i.GetComponent<Selectable>() == null
                && i.GetComponentInChildren<Text>(true) == null).Select(i => "[" + i.name + "]"));
            if (texts.Count > 0) Console.WriteLine("  " + root.name + ": " + string.Join(" | ", texts));
        }
        GameObject dino = GameObject.Find("Dino");
        if (dino)
        {
            GameObject costume = dino.GetComponent<DinoController>().costume;
            Console.WriteLine("  dino: " + (costume.activeSelf ? "wears " + costume.GetComponent<SpriteRenderer>().sprite.name : "no costume"));
        }
        // Cans are ordered by x position. A can on the "Behind" sorting layer is marked
        // "(behind)".
        var cans = Engine.SceneObjects.Select(g => g.GetComponent<TrashCan>()).Where(c => c != null).OrderBy(c => c.transform.position.x)
            .Select(c => canColours[c.trashCanType] + (c.GetComponent<Renderer>().sortingLayerName == "Behind" ? " (behind)" : "")).ToList();
        if (cans.Count > 0) Console.WriteLine("  cans, left to right: " + string.Join(", ", cans));
        // Shadow items are left out. Rain pieces are only counted, while other garbage is printed
        // with its tag, coin mark and 2D position.
        var garbage = Engine.SceneObjects.Select(g => g.GetComponent<GarbageItem>()).Where(g => g != null && !g.isShadow).ToList();
        var falling = garbage.Where(g => !g.isRain).Select(g => g.tag + (g.secondTag == "coin" ? " coin" : "") + " at " + (Vector2)g.transform.position).ToList();
        if (falling.Count > 0) Console.WriteLine("  garbage: " + string.Join(", ", falling));
        if (garbage.Any(g => g.isRain)) Console.WriteLine("  garbage rain: " + garbage.Count(g => g.isRain) + " pieces");
        // Confetti is reported only for an instantiated copy whose particle system is playing.
        if (Engine.SceneObjects.Any(g => g.name == "Confetti(Clone)" && g.GetComponentInChildren<ParticleSystem>().isPlaying))
            Console.WriteLine("  confetti");
    }
}
