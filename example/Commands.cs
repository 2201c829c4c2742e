/*
 * Runs one text command per call against the live scene: it finds the named buttons, scrollbars,
 * input fields and colliders, acts on them, and writes any problem to the output writer. Execute
 * splits the line into words and picks the verb without regard to case. After most verbs it
 * advances the engine by one frame, even when the helper only printed an error. Blank lines do
 * nothing. Unknown verbs, and known verbs with too few or bad arguments, print Usage and run no
 * frame. Object lookups match exact names and skip inactive objects and anything under a disabled
 * Canvas.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start's commands, one a line. Every command but wait and quit is followed by one frame;
/// wait runs its own frames.
/// </summary>
public class Commands
{
    public const string Usage = "commands: click NAME | key KEY | axis NAME VALUE | press NAME VALUE | release NAME | "
        + "type NAME TEXT | enter NAME [OTHER] | leave NAME [OTHER] | hit NAME SPEED [OTHER] | wait SECONDS | show | quit";

    readonly TextWriter output;

    public Commands(TextWriter output = null)
    {
        // With no writer given, messages go to the console.
        this.output = output ?? Console.Out;
    }

    /// <summary>Set once quit has run.</summary>
    public bool Quitted { get; private set; }

    public void Execute(string line)
    {
        // A null separator splits on any whitespace, so runs of spaces and tabs count as one
        // break. A null line becomes empty and returns before any frame.
        var words = (line ?? string.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        string rest = string.Join(" ", words.Skip(1));
        float number = 0;
        // This needs at least three words so that a name sits between the verb and the number. For
        // "axis Vertical 0.5", number is 0.5 and beforeNumber is "Vertical". The invariant culture
        // makes "0.5" parse the same on any locale.
        bool numberLast = words.Length > 2 && float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        // This drops the verb and the last word, so "press Gear Bar 1" gives "Gear Bar". It is
        // built for every line but only used when numberLast holds.
        string beforeNumber = string.Join(" ", words.Skip(1).Take(words.Length - 2));
        switch (words[0].ToLowerInvariant())
        {
            case "click":
                Click(rest);
                break;
            case "key":
                // The parse ignores case, so "space" and "Space" name the same key.
                if (Enum.TryParse(rest, true, out KeyCode key))
                    Input.PressKey(key);
                else
                    Say("no key " + rest);
                break;
            // When a guard fails, for example "axis Vertical" with no value, control falls to
            // default: Usage is printed and no frame runs.
            case "axis" when numberLast:
                Input.SetAxis(beforeNumber, number);
                break;
            case "press" when numberLast:
                Press(beforeNumber, number);
                break;
            case "release" when words.Length > 1:
                Release(rest);
                break;
            case "type" when words.Length > 1:
                // Only words[1] is the field name, so it cannot hold spaces. Everything after it
                // becomes the text, and no further words clears the field.
                var field = Named<InputField>(words[1]);
                if (field == null)
                    Say("no active input field " + words[1]);
                else
                    field.text = string.Join(" ", words.Skip(2));
                break;
            case "enter" when words.Length > 1:
                Trigger(words, "OnTriggerEnter");
                break;
            case "leave" when words.Length > 1:
                Trigger(words, "OnTriggerExit");
                break;
            case "hit" when words.Length > 2:
                Hit(words);
                break;
            // Exactly one numeric argument is required. The return skips the extra frame, because
            // Run advances time itself.
            case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                EngineHost.Run(seconds);
                return;
            case "show":
                Show();
                break;
            case "quit":
                EngineHost.Quit();
                Quitted = true;
                return;
            default:
                Say(Usage);
                return;
        }
        EngineHost.Frame();
    }

    void Say(string text) => output.WriteLine(text);

    /// <summary>
    /// Returns the first visible match in the order FindObjectsOfType yields. With duplicate names,
    /// which one wins is not controlled here.
    /// </summary>
    static T Named<T>(string name) where T : Component =>
        UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name && Visible(c));

    /// <summary>Active and not under a switched-off canvas.</summary>
    static bool Visible(Component c)
    {
        // Walks from the component up to the root. A disabled Canvas anywhere above hides the
        // component even when its GameObject is active.
        for (var t = c.transform; t != null; t = t.parent)
        {
            var canvas = t.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled)
                return false;
        }
        return c.gameObject.activeInHierarchy;
    }

    void Click(string name)
    {
        // All visible buttons with the name are gathered first, so the message can tell a locked
        // button ("not interactable") from a missing one.
        var buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.name == name && Visible(b)).ToArray();
        var button = buttons.FirstOrDefault(b => b.interactable);
        if (button != null)
            button.onClick.Invoke();
        else
            Say(buttons.Length > 0 ? name + " is not interactable" : "no active button " + name);
    }

    void Press(string name, float value)
    {
        var bar = Named<Scrollbar>(name);
        if (bar == null)
        {
            Say("no active scrollbar " + name);
            return;
        }
        // The value is set before the pointer-down event. The scrollbar then stays pressed until a
        // later release command sends pointer-up.
        bar.value = value;
        bar.OnPointerDown(new PointerEventData(EventSystem.current));
    }

    void Release(string name)
    {
        var bar = Named<Scrollbar>(name);
        if (bar == null)
            Say("no active scrollbar " + name);
        else
            bar.OnPointerUp(new PointerEventData(EventSystem.current));
    }

    /// <summary>NAME may hold spaces when no OTHER follows it.</summary>
    void Trigger(string[] words, string message)
    {
        // The whole rest is tried as the name first. Only if no object has that name, and there
        // are at least two words, does the last word become OTHER. Example: "enter Finish Zone"
        // targets "Finish Zone" against the player's collider if that object exists, and otherwise
        // targets "Finish" against the collider of "Zone".
        string name = string.Join(" ", words.Skip(1)), otherName = null;
        if (GameObject.Find(name) == null && words.Length > 2)
        {
            name = string.Join(" ", words.Skip(1).Take(words.Length - 2));
            otherName = words[words.Length - 1];
        }
        var target = GameObject.Find(name);
        var other = otherName != null ? ColliderOf(otherName) : PlayerCollider();
        if (target == null)
            Say("no active object " + name);
        else if (other == null)
            Say("no collider " + (otherName ?? "of the player's car"));
        else
            EngineHost.SendTrigger(target, other, message);
    }

    void Hit(string[] words)
    {
        // Unlike Trigger, NAME is only words[1]. SPEED is words[2], and OTHER defaults to the
        // collider on the object named "Terrain". A bad speed prints Usage, but Execute still runs
        // its frame afterwards.
        var target = GameObject.Find(words[1]);
        var other = ColliderOf(words.Length > 3 ? words[3] : "Terrain");
        if (!float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float speed))
            Say(Usage);
        else if (target == null)
            Say("no active object " + words[1]);
        else if (other == null)
            Say("no collider " + (words.Length > 3 ? words[3] : "Terrain"));
        else
            EngineHost.SendCollision(target, other, speed);
    }

    static Collider ColliderOf(string name) => GameObject.Find(name)?.GetComponent<Collider>();

    static Collider PlayerCollider()
    {
        var gm = GameManager.instance;
        // Yields null when there is no GameManager instance or it has no player transform yet.
        // Trigger then reports the missing player collider.
        return gm != null && gm.playerTransform != null ? gm.playerTransform.GetComponent<Collider>() : null;
    }

    void Show()
    {
        Say("Scene: " + SceneManager.GetActiveScene().name);
        Say("Gold: " + PlayerData.Gold);
        // Locked buttons are still listed, with "(locked)" added, so show reveals buttons that
        // click would refuse.
        var buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(Visible)
            .Select(b => b.interactable ? b.name : b.name + " (locked)");
        Say("Buttons: " + string.Join(", ", buttons));
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            // Only enabled, visible labels with text are printed, one line each as "name: text".
            if (text.enabled && Visible(text) && !string.IsNullOrEmpty(text.text))
                Say(text.name + ": " + text.text);
        }
    }
}
